/*
 * A thrown item that flies out on a curve and comes back to its holder. When the item is held,
 * WeaponAttack detaches it and starts the flight. For forwardTime seconds FixedUpdate follows the
 * sideways swing, then it steers straight back to the remembered parent on each step. A
 * Player-tagged contact reattaches it, and other valid contacts take damage through their
 * DamageManager. bWeaponUse is true while the item is held and false while it is in flight.
 */
using UnityEngine;

public class HuiXuanBiao : ItemInventory
{
   
    public float forwardTime = 3f;

    public float hSpeed = 5f;
    public float vSpeed = 10f;
    Vector3 _hSpeed = Vector3.zero;
    Vector3 _vSpeed = Vector3.zero;
    Vector3 _acceleration = Vector3.zero;
    float dt;
    float time;

    GameObject parent;
    TweenRotation trAnim;

    bool attacking=false;
    void Start()
    {
        // Start must run before the first throw, because ResetData enables this tween.
        trAnim = GetComponent<TweenRotation>();
        trAnim.enabled = false;
    }
    public override void WeaponAttack(GameObject owner)
    {
        if (!bWeaponUse)
        {
            return;
        }
        base.WeaponAttack(owner);
        ResetData();
    }

    void ResetData()
    {
        dt = 0;

        // With no target the aim point is forwardTime*vSpeed ahead, so the curve time equals
        // forwardTime and the swing ends as the return begins: 3 s at 10 gives 30 units and a time
        // of 3.
        Vector3 targetPos = Vector3.zero;
        if (!target)
        {
            targetPos = Owner.transform.position + Owner.transform.forward.normalized * forwardTime * vSpeed;
        }
        else
        {
            targetPos = target.transform.position;
        }

        _vSpeed = Owner.transform.forward.normalized * vSpeed;

        float distance = Vector3.Distance(Owner.transform.position, targetPos);
        time = distance / vSpeed;

        // The swing always goes to the owner's right at full hSpeed, and 2*hSpeed/time brings the
        // sideways drift back to zero at time.
        _hSpeed = Vector3.Cross(Owner.transform.up, Owner.transform.forward);
        _hSpeed = _hSpeed.normalized * hSpeed;
        _acceleration = 2 * _hSpeed / time;

        // The item must have a parent here, because that parent is both the return target and
        // where the item is reattached on a catch.
        parent = transform.parent.gameObject;
        transform.parent = null;
        bWeaponUse = false;

        trAnim.enabled = true;
    }

    void FixedUpdate()
    {
        if (bWeaponUse)
        {
            return;
        }
        // If no player manager is left, the thrown item is destroyed instead of flying on.
        if (!MainUI.Instance.playerManager)
        {
            Destroy(gameObject);
            return;
        }

        dt += Time.fixedDeltaTime;

        if (dt > forwardTime)
        {
            // The item re-aims at the parent on every step, so the return follows a moving holder.
            Quaternion dir = Quaternion.LookRotation(parent.transform.position - transform.position, Vector3.up);
            transform.rotation = dir;
            transform.position += transform.forward.normalized * vSpeed * Time.fixedDeltaTime;
        }
        else
        {

            Vector3 currH = Vector3.zero;
            if (dt < 0.5f * time)
            {
                currH = _hSpeed - _acceleration * dt;
            }
            else
            {
                currH = -_acceleration * (dt - 0.5f * time);
            }

            transform.Translate(currH * Time.fixedDeltaTime, Space.World);
            transform.Translate(_vSpeed * Time.fixedDeltaTime, Space.World);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Any Player-tagged collider ends the flight, and the spin stops even when the item was
        // already held.
        if (other.CompareTag("Player"))
        {
            if(!bWeaponUse)
            {
                bWeaponUse = true;
                transform.parent = parent.transform;
            }
            trAnim.enabled = false;
            return;
        }

        if (!CanHit(other))
        {
            return;
        }
        DamageManager manager = other.gameObject.GetComponent<DamageManager>();
        if (manager != null)
        {
            manager.ApplayDamage(Damage, Vector3.zero,Owner);

            //播放武器攻击后就在播放的攻击对对象产生的效果
            if (Owner)
            {
                Owner.GetComponent<CharacterAttack>().ApplyCommonAttackEffect(other.gameObject, CharacterAttack.AttackType.Ranged);
                Owner.SendMessage("OnApplyHitBack", other.gameObject);
            }
            other.gameObject.SendMessage("OnLockStateChange", Owner);
        }
    }

    bool CanHit(Collider other)
    {
        if (other.CompareTag("Ground"))
        {
            return false;
        }

        Collider _collider = other.GetComponent<Collider>();
        if (_collider && _collider.isTrigger)
        {
            return false;
        }

        if (Owner.GetInstanceID() == other.gameObject.GetInstanceID())
        {
            return false;
        }

        bool isObj = other.CompareTag("Player") || other.CompareTag("Enemy") || other.CompareTag("DamageObj") || other.CompareTag("Monster");
        if (!isObj)
        {
            return false;
        }

        return true;
    }


    public override void LogicUpdate()
    {
       
    }
 
}
