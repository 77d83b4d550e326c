using UnityEngine;

/// <summary>
/// Marks the character whose HUD the player sees; PlayerManager switches it on.
/// </summary>
public class PlayerCharacterUI : MonoBehaviour
{
    public bool Active = false;
}
