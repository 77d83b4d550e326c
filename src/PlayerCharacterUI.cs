using UnityEngine;

/// <summary>
/// Marks the character whose HUD the player sees; PlayerManager requires it and switches it on.
/// </summary>
public class PlayerCharacterUI : MonoBehaviour
{
    public bool Active = false;
}
