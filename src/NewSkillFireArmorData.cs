/*
 * Inspector settings for the fire armor: aura and hit-effect prefab names, aura lifetime, damage
 * per hit, damage radius, and hit-effect lifetime.
 */
using UnityEngine;

public class NewSkillFireArmorData : NewSkillGeneralData
{
    [Space(2f)]
    [Header("火焰盾特效")]
    public string applyGameObjectName;
    [Space(2f)]
    [Header("火焰盾--受击特效")]
    public string beHitEffPrefabName;
    [Space(2f)]
    [Header("火焰盾特效--持续时间")]
    public float lastTime = 25f;
    [Space(2f)]
    [Header("火焰盾--攻击周期")]
    public float interval = 0.3f;
    [Space(2f)]
    [Header("火焰盾--单次伤害")]
    public int damage = 50;
    [Space(2f)]
    [Header("火焰盾--灼烧范围")]
    public float range = 8f;
    [Space(2f)]
    [Header("火焰盾--受击特效--持续时间")]
    public float beHitEffLasting = 3f;
}
