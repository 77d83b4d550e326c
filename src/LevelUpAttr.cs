using System;

/// <summary>
/// One row of CharacterStatus.levelExps: the EXP that leaves the level and what the level gives.
/// </summary>
[Serializable]
public class LevelUpAttr
{
    public int exp;
    public int Hp;
    public float camera_length;
    public string hpInfo;
    public string weaponInfo;
    public int weaponLevel;
}
