/// <summary>
/// Event trigger kinds; ET_UPDATE, valued zero, is the only member.
/// </summary>
public enum EventTriggerType
{
    ET_UPDATE,
}
