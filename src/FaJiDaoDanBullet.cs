/*
 * A projectile that flies along its owner's forward axis while swinging out to a random side and
 * back, rejoining that line at the aimed distance. InitData fixes the aim point, flight time and
 * sideways velocity once, and FixedUpdate follows that curve each physics step. OnTriggerEnter
 * uses CanHit to filter contacts and, on a hit, spawns an area-damage explosion when one is set
 * before removing the projectile. Start also removes it after lifetime seconds.
 */
using UnityEngine;
using NorriLia;

public class FaJiDaoDanBullet : MonoBehaviour
{
    public GameObject explosive;

    // 受力运动
    public float lifetime = 2.0f;
    public float hSpeed = 5f;
    public float vSpeed = 10f;
    float elapsed;
    float time;
    Vector3 _hSpeed = Vector3.zero;
    Vector3 _vSpeed = Vector3.zero;
    Vector3 _acceleration = Vector3.zero;

    private int damage;
    private GameObject owner;
    private GameObject target;
    void Start()
    {
        Destroy(gameObject, lifetime);
    }

    public void InitData(GameObject owner,GameObject target,int damage)
    {
        this.owner = owner;
        this.target = target;
        this.damage = damage;
        Vector3 targetPos = Vector3.zero;
        // Without a target the aim point is lifetime*vSpeed ahead, so the flight time equals
        // lifetime: 2 s at 10 gives 20 units and a time of 2.
        if (!target)
        {
            targetPos = owner.transform.position + owner.transform.forward.normalized * lifetime * vSpeed;
        }
        else
        {
            targetPos = target.transform.position;
        }

        _vSpeed = owner.transform.forward.normalized * vSpeed;

        float distance = Vector3.Distance(owner.transform.position, targetPos);
        // The target's position is read only here, so a target that moves later is not followed.
        time = distance / vSpeed;

        // 随机左右
        if (Random.Range(0, 2) == 0)
        {
            _hSpeed = Vector3.Cross(owner.transform.up, owner.transform.forward);
        }
        else
        {
            _hSpeed = Vector3.Cross(owner.transform.forward, owner.transform.up);
        }
        _hSpeed = _hSpeed.normalized * Random.Range(0.0f, hSpeed);
        // Sideways speed falls to zero at time/2 and reaches -_hSpeed at time. With time 2 and
        // speed 4 the acceleration is 4, the drift peaks at 2 units after 1 s and is back to 0 at
        // 2 s.
        _acceleration = 2 * _hSpeed / time;
    }

    void FixedUpdate()
    {
        elapsed += Time.fixedDeltaTime;

        Vector3 currH = Vector3.zero;
        if (elapsed < 0.5f * time)
        {
            currH = _hSpeed - _acceleration * elapsed;
        }
        else
        {
            currH = -_acceleration * (elapsed - 0.5f * time);
        }

        transform.Translate(currH * Time.fixedDeltaTime, Space.World);
        transform.Translate(_vSpeed * Time.fixedDeltaTime, Space.World);
        // Turns the projectile to face its combined velocity for this step.
        transform.localRotation = Quaternion.LookRotation((currH + _vSpeed) * Time.fixedDeltaTime, transform.up);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!CanHit(other))
        {
            return;
        }

        if (!explosive)
        {
            Destroy(gameObject);
        }
        else
        {
            GameObject explosion = Instantiate(explosive, transform.position, Quaternion.identity);
            var aoe = explosion.GetComponent<AOEAttenuationDamage>();
            aoe.ApplyDamage(damage, this.gameObject, owner);
            Destroy(gameObject);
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

        if (owner.GetInstanceID() == other.gameObject.GetInstanceID())
        {
            return false;
        }

        bool isObj = other.CompareTag("Player") || other.CompareTag("Enemy")|| other.CompareTag("DamageObj") || other.CompareTag("Monster");
        if (!isObj)
        {
            return false;
        }

        return true;
    }
}
