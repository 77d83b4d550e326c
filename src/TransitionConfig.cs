/// <summary>
/// One transition row: source and target tags, condition, priority, trigger type.
/// </summary>
public class TransitionConfig
{
     public int TemplateID;
	 public string FromTag;
	 public string ToTag;
	 public string Condition;
	 public int Priority;
     public EventTriggerType EventTrigger;
}
