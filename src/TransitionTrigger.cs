/// <summary>
/// Plain data: an action name and the numeric thresholds tied to it.
/// </summary>
public class TransitionTrigger
{
     public string ActionName;
     public float Distance;
     public float SelfHpUnder;
     public float TargetHpAbove;
     public float FleeProbability;
}
