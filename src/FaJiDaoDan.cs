/*
 * When given an owner, below maximum heat and with a missile prefab set, runs the base attack. It
 * then spawns a missile at the start point facing the owner's way and hands it owner, target and
 * damage.
 */
using UnityEngine;

/// <summary>
/// 追踪子弹武器
/// </summary>
public class FaJiDaoDan : ItemInventory
{
    /// <summary>
    /// 我方角色使用该武器攻击，进入攻击状态
    /// </summary>
    /// <param name="owner"></param>
    public override void WeaponAttack(GameObject owner)
    {
        if (owner && !IsMaxHot && Missle)
        {
            base.WeaponAttack(owner);

            //实例化子弹并
            GameObject go = Instantiate(Missle, bulletInitPos, Quaternion.identity);
            go.transform.forward = owner.transform.forward;

            FaJiDaoDanBullet bullet = go.GetComponent<FaJiDaoDanBullet>();
            bullet.InitData(Owner, target, Damage);
        }
    }
}
