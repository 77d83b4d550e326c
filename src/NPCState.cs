/// <summary>
/// Whether an NPC's store is open.
/// </summary>
public enum NPCState
{
    Close,
    Open,
}
