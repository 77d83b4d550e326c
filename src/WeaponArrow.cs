/*
 * Fires one arrow per attack, facing the owner's forward with this weapon's damage, unless there
 * is no owner or the weapon is overheated.
 */
using UnityEngine;

public class WeaponArrow : ItemInventory
{
    public override void WeaponAttack(GameObject owner)
    {
        if (!owner || IsMaxHot)
        {
            return;
        }

        base.WeaponAttack(owner);

        if (Missle)
        {
            GameObject go = Instantiate(Missle, bulletInitPos, Quaternion.identity);            
            go.transform.forward = owner.transform.forward;

            ArrowBullet arrow = go.GetComponent<ArrowBullet>();
            if (arrow != null)
            {
                arrow.damage = Damage;
                arrow.InitData(owner, target);
            }
        }
    }
}
