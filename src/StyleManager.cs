using UnityEngine;

/// <summary>
/// The GUI skins of the scene, by index.
/// </summary>
public class StyleManager : MonoBehaviour
{
    public GUISkin[] Skins = new GUISkin[0];

    /// <summary>
    /// Null when there is no skin at that index.
    /// </summary>
    public GUISkin GetSkin(int index)
    {
        return index >= 0 && index < Skins.Length ? Skins[index] : null;
    }
}
