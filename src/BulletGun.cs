/*
 * Moves a bullet straight ahead each frame at its level speed. A handgun bullet without
 * penetration is also stopped by obstacles; other bullets use only the base hit rules.
 */
using UnityEngine;

/// <summary>
/// 手枪的子弹：直线飞行，先奥模型的确定
/// </summary>
public class BulletGun : BulletBase
{
    void Update()
    {
        Vector3 moveDir = transform.forward.normalized;
        Vector3 movePos = moveDir * LevelArgs.speed * Time.deltaTime;
        transform.position += movePos;
    }

    protected override bool CanHit(GameObject other)
    {
        bool result = base.CanHit(other);

        HandGunLevelArgs handGun = LevelArgs as HandGunLevelArgs;
        if (handGun != null)
        {
            if (!handGun.penetration)
            {
                result |= other.CompareTag("Obstacle");
            }
        }
        
        return result;
    }
}
