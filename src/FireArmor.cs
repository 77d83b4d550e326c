/*
 * Damages every collider within damageRange of this object, skipping those whose root object has
 * the same name as excludeGo. Each FixedUpdate gathers the overlapping colliders, and hitMap holds
 * a real-time cooldown per collider GameObject, so each one is damaged at most once per interval.
 * A hit goes through the object's DamageManager and spawns a hit effect that AutoDeath removes
 * after beHitEffLasting seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireArmor : MonoBehaviour
{
    public int damage;
    public float interval;
    public GameObject excludeGo;
    public float beHitEffLasting;
    public string effPrefabNM;
    public float damageRange;

    /// <summary>
    /// Keyed by the collider GameObject's instance ID; expireTime is the real time after which that
    /// object may be damaged again.
    /// </summary>
    Dictionary<long, HitObjWithExipreTime> hitMap = new Dictionary<long, HitObjWithExipreTime>();
    public class HitObjWithExipreTime
    {
        public GameObject hitGo;
        public float? expireTime;
    }

    /// <summary>
    /// Follows parent links up to the root and returns the root's name, or go's own name when it
    /// has no parent. Matching is by name, so every object whose root has that name is excluded.
    /// </summary>
    public static string GetTopLevelName(GameObject go)
    {
        Transform tran = go.transform.parent;
        string retName = go.name;
        while (tran != null)
        {
            retName = tran.gameObject.name;
            tran = tran.parent;
        }
        return retName;
    }
    void FixedUpdate()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, damageRange);
        foreach (var aCol in hitColliders)
        {
            var topLevelNm = GetTopLevelName(aCol.gameObject);
            if (topLevelNm != excludeGo.name)
            {
                if (hitMap.ContainsKey(aCol.gameObject.GetInstanceID()))
                {
                    // A null or passed deadline restarts the cooldown and then damages. E.g. with
                    // interval 0.3, a hit at 10.0 allows the next hit only after 10.3.
                    if (hitMap[aCol.gameObject.GetInstanceID()].expireTime == null ||
                        hitMap[aCol.gameObject.GetInstanceID()].expireTime < Time.realtimeSinceStartup)
                    {
                        hitMap[aCol.gameObject.GetInstanceID()].expireTime = Time.realtimeSinceStartup + interval;
                        DoDamage(aCol);
                    }
                }
                else
                {
                    // First contact damages at once and starts the cooldown in the same step.
                    hitMap.Add(aCol.gameObject.GetInstanceID(), new HitObjWithExipreTime() { hitGo = aCol.gameObject, expireTime = Time.realtimeSinceStartup + interval});

                    DoDamage(aCol);
                }
            }
        }
    }

    void DoDamage(Collider col)
    {
        DamageManager damageManager = col.gameObject.GetComponent<DamageManager>();
        // Colliders without a DamageManager keep their cooldown entry but take no damage and get
        // no effect.
        if (damageManager)
        {
            damageManager.ApplayDamage(this.damage, Vector3.zero, excludeGo);
            damageManager.AddParticle(col.transform.position + Vector3.up);

            var eff = CommonParam.GetInst().GenEff(effPrefabNM, col.transform, true);

            // The spawned hit effect removes itself beHitEffLasting seconds later.
            AutoDeath ad = eff.AddComponent<AutoDeath>();
            ad.expireTime = Time.realtimeSinceStartup + beHitEffLasting;
        }
    }
}
