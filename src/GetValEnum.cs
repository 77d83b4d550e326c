using UnityEngine;

/// <summary>
/// @brief 获取属性数值简易枚举(Sum: 累积, FirstValid: 第一个有效值)
/// </summary>
public enum GetValEnum
{
    /// <summary>
    /// FirstValid is 0, so it is the default mode rather than Sum.
    /// </summary>
    FirstValid,
    Sum,
}
