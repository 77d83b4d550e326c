/*
 * Serializable inspector values for a weapon's fury mode, read by ItemInventory.OnFury.
 */
using UnityEngine;

[System.Serializable]
public class FuryArgs
{
    public float duration;
    public float attackSpeed;
    public bool ignoreHotValue;
    public float bulletSpeed;
}
