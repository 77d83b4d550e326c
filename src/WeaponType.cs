/// <summary>
/// @brief 武器种类: the kinds of weapon the game has.
/// </summary>
public enum WeaponType
{
    None,
    Gun,
    DuckGun,
    MineGun,
    Shotgun,
    Arrow,
    FaJiDaoDan,
    HuiXuanBiao,
    YuFaZhang,
}
