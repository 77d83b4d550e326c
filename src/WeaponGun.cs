/*
 * A hand gun that fires a fan of bulletNumber pooled bullets per attack. Each bullet is tagged
 * after the owning system and shows the child model for the weapon's level. Level and fury
 * settings come from the serialized LevelArgs list in the same way as in the duck gun.
 */
using UnityEngine;
using System.Collections.Generic;
using NorriLia;

// 枪子弹信息
[System.Serializable]
public class HandGunLevelArgs : WeaponLevelArgs
{
    public bool penetration;
    /// <summary>
    /// Degrees added to fireAreaAngle to widen this level's fan.
    /// </summary>
    public float fireAreaAngleAddition = 0f;
    public int bulletNumber = 1;

}

/// <summary>
/// 枪
/// </summary>
public class WeaponGun : ItemInventory
{
    public List<HandGunLevelArgs> LevelArgs;
    public float fireAreaAngle = 30f;

    public override void WeaponAttack(GameObject owner)
    {      
        if (!owner || !bWeaponUse ||!Missle)
        {
            return;
        }

        base.WeaponAttack(owner);

        // base.WeaponAttack has already run by the time the overheat check stops the shot.
        if (IsMaxHot)
        {
            return;
        }

        HandGunLevelArgs args = (bFury ? GetFuryArgs() : GetLevelArgs()) as HandGunLevelArgs;
        // The step is width divided by bulletNumber, so 3 bullets over 30 degrees fire at -15, -5
        // and +5 of the yaw. A single bullet fires along the yaw.
        float addAngle = args.bulletNumber > 1 ? (fireAreaAngle + args.fireAreaAngleAddition) * 0.5f : 0f;
        float angleStep = (fireAreaAngle + args.fireAreaAngleAddition) / args.bulletNumber;
               
        for(int i = 0; i < args.bulletNumber; i++)
        {
            Vector3 rotate = owner.transform.rotation.eulerAngles;
            Quaternion q = Quaternion.AngleAxis(angleStep * i + rotate.y - addAngle, owner.transform.up);
             GameObject bullet = ObjectPool.Instance.GetGameObject(Missle, bulletInitPos, q,false);
             bullet.tag = system.gameObject.tag +"Bullet";
            // The bullet prefab must contain a child named "level" followed by the weapon's Level.
            Transform t= bullet.transform.Find("level"+ Level);
            t.gameObject.SetActive(true);
             BulletGun bulletBase = bullet.GetComponent<BulletGun>();
            bulletBase.InitData(args, owner, target,false);
        }

        owner.transform.rotation = originQ;
        //播放音效
        AudioController.Play("Hit",transform.position, transform.parent);
    }



    public override WeaponLevelArgs GetLevelArgs(int? lv = null)
    {
        int tempLv = lv.HasValue ? lv.Value : level;
        tempLv = Mathf.Min(tempLv, LevelArgs.Count);
        return LevelArgs[tempLv - 1];
    }

    
    public override WeaponLevelArgs GetFuryArgs()
    {
        if(!bFury)
        {
            ZDebug.LogError("Weapon Is Not Fury!");
            return LevelArgs[level-1];
        }
        HandGunLevelArgs args = LevelArgs[LevelArgs.Count-1];
        HandGunLevelArgs tempArgs = (HandGunLevelArgs)args.Clone();
        tempArgs.attackSpeed = furyArgs.attackSpeed;
        tempArgs.speed = furyArgs.bulletSpeed;
        return tempArgs;
    }
}
