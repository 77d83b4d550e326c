/// <summary>
/// @brief 道具类型: Weapon items are the ones GameManager offers on the death panel.
/// </summary>
public enum ItemType
{
    Weapon,
    Consumable,
}
