/*
 * A gun that fires a horizontal fan of pooled bullets, one for each prefab in the current level's
 * list. WeaponAttack picks the fury or the level settings and uses bullets when the owner is the
 * local player, enemyBullets otherwise. It spreads the bullets evenly across fireAreaAngle around
 * the owner's yaw, then restores the owner's rotation to originQ. GetLevelArgs and GetFuryArgs
 * take these settings from the serialized LevelArgs list.
 */
using UnityEngine;
using NorriLia;
using System.Collections.Generic;

public class WeaponDuckGun :ItemInventory
{
    public List<DuckGunLevelArgs> LevelArgs;

    public override void WeaponAttack(GameObject owner)
    {
        if (!owner || IsMaxHot)
        {
            return;
        }

        base.WeaponAttack(owner);
        DuckGunLevelArgs baseArgs = (bFury ? GetFuryArgs() : GetLevelArgs() )as DuckGunLevelArgs;

        if (MainUI.Instance && MainUI.Instance.playerManager && Owner.gameObject.GetInstanceID()
            == MainUI.Instance.playerManager.gameObject.GetInstanceID())
        {
            // Fan step and half-width: 3 bullets over 30 degrees fire at -15, 0 and +15 of the
            // yaw.
            float angleStep = baseArgs.fireAreaAngle / Mathf.Max(1, baseArgs.bullets.Count - 1);
            // A single bullet gets no offset and fires straight along the owner's yaw.
            float addAngle = baseArgs.bullets.Count > 1 ? baseArgs.fireAreaAngle * 0.5f : 0f;
            for (int i = 0; i < baseArgs.bullets.Count; i++)
            {
                Vector3 rotate = Owner.transform.rotation.eulerAngles;
                // The rotation is built from the yaw angle around the owner's up axis, so only the
                // owner's heading is reused.
                Quaternion q = Quaternion.AngleAxis(angleStep * i + rotate.y - addAngle, Owner.transform.up);
                GameObject missle = baseArgs.bullets[i];
                GameObject bullet = ObjectPool.Instance.GetGameObject(missle, bulletInitPos,q, false);

                BulletDuck bulletBase = bullet.GetComponent<BulletDuck>();
                bulletBase.InitData(baseArgs, Owner , target,false);
            }
        }
        else
        {          
            float angleStep = baseArgs.fireAreaAngle / Mathf.Max(1, baseArgs.enemyBullets.Count - 1);
            float addAngle = baseArgs.enemyBullets.Count > 1 ? baseArgs.fireAreaAngle * 0.5f : 0f;
            for (int i = 0; i < baseArgs.enemyBullets.Count; i++)
            {
                Vector3 rotate = Owner.transform.rotation.eulerAngles;
                Quaternion q = Quaternion.AngleAxis(angleStep * i + rotate.y - addAngle, Owner.transform.up);
                GameObject missle = baseArgs.enemyBullets[i];
                GameObject bullet = ObjectPool.Instance.GetGameObject(missle, bulletInitPos,q,false);

                BulletDuck bulletBase = bullet.GetComponent<BulletDuck>();
                bulletBase.InitData(baseArgs, Owner, target, false);
            }
        }

        owner.transform.rotation = originQ;
        AudioController.Play("jiqiang", transform.position, transform.parent);
    }

    public override WeaponLevelArgs GetLevelArgs(int? lv = null)
    {
        // Levels are 1-based and clamped to the list length, so level 5 with three entries returns
        // index 2.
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
        // Fury always builds on the last level entry, with attackSpeed and speed replaced from
        // furyArgs on the result of Clone.
        DuckGunLevelArgs args = LevelArgs[LevelArgs.Count-1];
        DuckGunLevelArgs tempArgs = (DuckGunLevelArgs)args.Clone();
        tempArgs.attackSpeed = furyArgs.attackSpeed;
        tempArgs.speed = furyArgs.bulletSpeed;
        return tempArgs;
    }
}
