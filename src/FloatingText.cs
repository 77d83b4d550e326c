using UnityEngine;

/// <summary>
/// The text a floating-text prefab shows, set by CharacterStatus.AddFloatingText.
/// </summary>
public class FloatingText : MonoBehaviour
{
    public string Text = string.Empty;
}
