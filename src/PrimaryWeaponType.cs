using UnityEngine;

///<summary>
///原始武器类型
///</summary>
public enum PrimaryWeaponType
{
    /// <summary>
    /// NONE is 0, so a default-initialised weapon type means empty-handed.
    /// </summary>
    NONE      = 0, //空手

    //冷兵器
    MELEE     = 1, //近战
    //热兵器
    GUN       = 2, //枪
    //多功效
    BOW       = 3, //弓
    STAFF     = 4, //法杖
    //单功效
    BOOMERANG = 5, //回旋镖
}
