/*
 * Inspector settings for the heal-on-attack passive: hit-effect prefab name, effect lifetime in
 * seconds, heal fraction of max HP, and attack cycle length.
 */
using UnityEngine;

public class NewSkillAttackAbsorbHpPassiveData : NewSkillGeneralData
{
    [Space(2f)]
    [Header("吸血攻击--受击特效")]
    public string applyGameObjectName;
    [Space(2f)]
    [Header("吸血攻击--持续时间")]
    public float interval= 3f;
    
    [Space(2f)]
    [Header("吸血比率")]
    public  float radio =0.5f;
    [Space(2f)]
    [Header("出发周期")]
    public int triggerNum = 3;
}
