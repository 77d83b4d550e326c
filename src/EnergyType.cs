/// <summary>
/// @brief 能量类型
/// </summary>
public enum EnergyType
{
    /// <summary>
    /// HPMax is 0 and therefore the default; DamageMax is 1.
    /// </summary>
    HPMax,
    DamageMax,
};
