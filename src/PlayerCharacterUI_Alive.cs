using UnityEngine;

/// <summary>
/// Declares no members, and nothing in these files refers to it.
/// </summary>
public class PlayerCharacterUI_Alive
{
}
