/*
 * Moves a projectile straight along its forward axis each frame and removes it after a fixed
 * lifetime; InitData records the shooter and can aim it at a target. When it enters a qualifying
 * collider, it spawns an effect, deals its damage through the hit object's DamageManager and
 * notifies shooter and victim by message. It then loses some damage per hit, so it can pass
 * through several targets before it disappears.
 */
using UnityEngine;

/// <summary>
/// 箭弹
/// </summary>
public class ArrowBullet : MonoBehaviour {

    public GameObject explosive;

    [HideInInspector]
    public int damage;
    [HideInInspector]
    public GameObject owner;
    [HideInInspector]
    public GameObject target;

    //每次命中敌人扣除的伤害
    public int damageAttenuation = 5;
    //子弹飞行速度
    public float speed = 4;
    //生命周期
    public float lifetime = 2;

    public void InitData(GameObject owner, GameObject target = null)
    {
        this.owner = owner;
        this.target = target;

        if (target)
        {
            transform.LookAt(target.transform);
        }
    }

    void Start()
    {
        // Timed removal runs regardless of hits, so an arrow whose damage never reaches zero still
        // disappears after lifetime seconds.
        Destroy(gameObject, lifetime);
    }

    void Update()
    {
        transform.position += transform.forward.normalized * speed * Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!CanHit(other))
            return;

        if (explosive)
        {
            GameObject explode = Instantiate(explosive, transform.position, transform.rotation);

             //2秒后自动销毁
            Destroy(explode, 2);
        }
        DamageManager damageManager = other.gameObject.GetComponent<DamageManager>();
        if (damageManager)
        {
            damageManager.ApplayDamage(damage, Vector3.zero, owner);

            if (owner)
            {
                owner.GetComponent<CharacterAttack>().ApplyCommonAttackEffect(other.gameObject,
                    CharacterAttack.AttackType.Ranged);
                owner.SendMessage("OnApplyHitBack", other.gameObject);
            }

            other.gameObject.SendMessage("OnLockStateChange", owner);
        }
        // Attenuation applies to every accepted hit, even one without a DamageManager. For
        // example, damage 12 with attenuation 5 becomes 7, then 2, then 0, so the arrow is removed
        // on its third hit.
        damage = Mathf.Max(0, damage - damageAttenuation);

        //销毁本身
        if (damage == 0)
        {
            Destroy(gameObject);
        }
    }

    private bool CanHit(Collider other)
    {
        if (other.CompareTag("Ground"))
        {
            return false;
        }

        Collider collider = other.GetComponent<Collider>();
        if (collider && collider.isTrigger)
        {
            return false;
        }

        if (owner.GetInstanceID() == other.gameObject.GetInstanceID())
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
}	
