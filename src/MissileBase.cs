using UnityEngine;

/// <summary>
/// Shotgun pellet: flies forward at Speed, turning toward its target when it has one, damages the
/// first character it touches and is destroyed, or after Lifetime.
/// </summary>
public class MissileBase : MonoBehaviour
{
    public float Speed = 15f;
    public float TurnSpeed = 2f;
    public float Lifetime = 1f;
    public GameObject Explosive;

    [HideInInspector]
    public GameObject Owner;
    [HideInInspector]
    public int Damage;
    private GameObject target;

    public void Inz(GameObject target)
    {
        this.target = target;
        Destroy(gameObject, Lifetime);
    }

    void FixedUpdate()
    {
        if (target)
        {
            Quaternion destRot = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, destRot, Time.fixedDeltaTime * TurnSpeed);
        }
        transform.position += transform.forward * Speed * Time.fixedDeltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        GameObject go = other.gameObject;
        // Same targets as BulletBase: characters and damage objects, never the shooter, no triggers.
        if (other.isTrigger || (Owner && go.GetInstanceID() == Owner.GetInstanceID()))
            return;
        if (!(go.CompareTag("Player") || go.CompareTag("Enemy") || go.CompareTag("DamageObj") || go.CompareTag("Monster")))
            return;

        if (Explosive)
            Destroy(Instantiate(Explosive, transform.position, transform.rotation), 2f);

        DamageManager damageManager = go.GetComponent<DamageManager>();
        if (damageManager)
        {
            damageManager.ApplayDamage(Damage, transform.forward, Owner);
            if (Owner)
            {
                Owner.GetComponent<CharacterAttack>().ApplyCommonAttackEffect(go, CharacterAttack.AttackType.Ranged);
                Owner.SendMessage("OnApplyHitBack", go);
            }
            go.SendMessage("OnLockStateChange", Owner);
        }
        Destroy(gameObject);
    }
}
