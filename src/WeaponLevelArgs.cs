/*
 * Serializable per-level weapon stats and UI textures; Clone returns a shallow copy.
 */
using UnityEngine;

[System.Serializable]
public class WeaponLevelArgs :System.ICloneable
{
    public int damage = 10;
    public float speed = 15f;
    public float attackSpeed = 1f;
    public Texture background;
    public Texture forground;
    public float attackDistance = 10f;

    public int nextEnergyPoint = 0;
    public string content;

    /// <summary>
    /// MemberwiseClone copies the fields one by one, so both Texture references are shared with the
    /// original.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }
}
