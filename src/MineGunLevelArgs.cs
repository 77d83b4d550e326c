/*
 * Mine gun level settings: fuse lifetime in seconds and explosion radius.
 */
using UnityEngine;

[System.Serializable]
public class MineGunLevelArgs : WeaponLevelArgs
{
    public float lifetime = 5f;
    public float explosionRange = 10f;
}
