/*
 * Drives a spawned projectile. Each physics step it moves at a fixed speed, either straight along
 * its facing or toward obj. It destroys itself after lifetime seconds. On a qualifying trigger hit
 * it calls TryChangeAvatar on the hit CharacterSystem and then destroys itself.
 */
using UnityEngine;

public class MoFaDan : MonoBehaviour
{
    public GameObject obj;
    public string excludeName;
    public float speed = 4;
    public float lifetime = 2;
    public float angularVelocity = 2;

	void Start()
	{
		Destroy(gameObject, lifetime);
	}
	
	void FixedUpdate ()
	{
        // Unity's null check also treats a destroyed target as missing, so the shot then keeps
        // flying along its unchanged forward direction. Example: speed 4 with a 0.02 s step moves
        // 0.08 units.
        if (!obj)
        {
            transform.position += transform.forward.normalized * speed * Time.fixedDeltaTime;
        }
        else
        {
            Vector3 dir = (obj.transform.position - transform.position).normalized;
            transform.position += dir * speed * Time.fixedDeltaTime;
        }
	}
    
    void OnTriggerEnter(Collider other)
    {
        if (!CanHit(other))
        {
            return;
        }

        CharacterSystem cTarget = other.gameObject.GetComponent<CharacterSystem>();
        if (cTarget && !cTarget.bFatStatus)
        {
            cTarget.TryChangeAvatar("ji", false);
        }

        // Reached for every accepted hit, even when the collider has no CharacterSystem.
        Destroy(gameObject);
    }

    bool CanHit(Collider other)
    {
        if (other.CompareTag("Ground"))
        {
            return false;
        }
        string topLevelName = FireArmor.GetTopLevelName(other.gameObject);
        if (topLevelName == excludeName)
        {
            return false;
        }

        bool bCanHit = other.CompareTag("Player") ||
                       other.CompareTag("Enemy") ||
                       other.CompareTag("DamageObj") ||
                       other.CompareTag("Monster");

        if (!bCanHit)
        {
            return false;
        }
        return true;
    }
}
