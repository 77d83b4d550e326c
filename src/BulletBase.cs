/*
 * Shared behaviour for pooled bullets: InitData stores shooter, target and level arguments and
 * derives a lifetime, after which the object returns to the pool. A trigger contact that passes
 * CanHit leads to DoExplosive, which spawns the effect, applies damage and hit messages, and
 * releases the bullet at once. Subclasses supply movement and may widen CanHit or fill
 * ResetExplodeData.
 */
using UnityEngine;
using System.Collections;

using NorriLia;

/// <summary>
/// 子弹基类
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class BulletBase : MonoBehaviour 
{
    public GameObject Explosive;

    protected WeaponLevelArgs LevelArgs;
    //攻击发起着
    protected GameObject Owner;
    protected GameObject Target;

    //生存时间
    protected float Lifetime = 0.0f;

    protected virtual void OnEnable()
    {
        // Clearing the arguments on each enable keeps a reused pooled object from starting its
        // timer with values from its previous use; the coroutine then waits until InitData sets
        // them.
        LevelArgs = null;
        StartCoroutine(AutoReleaseObject());
    }

    private IEnumerator AutoReleaseObject()
    {
        while (LevelArgs == null)
        {
            yield return null;
        }

        yield return new WaitForSeconds(Lifetime);

        ObjectPool.Instance.ReleaseGameObject(gameObject);
    }

    public virtual void InitData(WeaponLevelArgs levelArgs, GameObject owner, GameObject target = null, bool snycDir = true)
    {
        this.Owner = owner;
        this.Target = target;
        this.LevelArgs = levelArgs;
        // Lifetime is the time needed to cover the attack distance at bullet speed; for example,
        // distance 10 at speed 5 gives 2 seconds.
        this.Lifetime = LevelArgs.attackDistance / LevelArgs.speed;

        if (snycDir)
        {
            transform.forward = owner.transform.forward;
        }
    }

    protected virtual bool CanHit(GameObject other)
    {
        if (other.CompareTag("GroundCol"))
        {
            return false;
        }
        
        Collider collider = other.GetComponent<Collider>();
        if (collider && collider.isTrigger)
        {
            return false;
        }
        
        if (Owner.GetInstanceID() == other.gameObject.GetInstanceID())
        {
            return false;
        }
        
        bool result = other.CompareTag("Player") || other.CompareTag("Enemy") 
            || other.CompareTag("DamageObj")
            || other.CompareTag("Monster");
        
        if (!result)
        {
            return false;
        }

        return true;
    }

    protected virtual void DoExplosive(GameObject other)
    {
        if (Explosive)
        {
            GameObject explosive = Instantiate(Explosive, transform.position, transform.rotation);
            // Subclasses can adjust the spawned effect here before its two-second removal.
            ResetExplodeData(explosive);
            Destroy(explosive, 2);
        }

        if (other)
        {
            DamageManager damageManager = other.GetComponent<DamageManager>();
            if (damageManager)
            {
                damageManager.ApplayDamage(LevelArgs.damage, Vector3.zero, Owner);

                if (Owner)
                {
                    Owner.GetComponent<CharacterAttack>().ApplyCommonAttackEffect(other, CharacterAttack.AttackType.Ranged);
                    Owner.SendMessage("OnApplyHitBack", other);
                }

                other.SendMessage("OnLockStateChange", Owner);
            }
        }
        
        // Release happens whether or not the hit object took damage, so any accepted contact ends
        // the bullet.
        ObjectPool.Instance.ReleaseGameObject(gameObject);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!CanHit(other.gameObject))
        {
            return;
        }

        DoExplosive(other.gameObject);
    }

    protected virtual void ResetExplodeData(GameObject obj)
    {

    }
}
