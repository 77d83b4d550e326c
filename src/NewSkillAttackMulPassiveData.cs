/*
 * Inspector settings for the attack-multiplier passive: hit-effect prefab name, effect lifetime,
 * buff value, and attack cycle length.
 */
using UnityEngine;

public class NewSkillAttackMulPassiveData : NewSkillGeneralData
{
    [Space(2f)]
    [Header("双倍攻击--受击特效")]
    public string applyGameObjectName;
    [Space(2f)]
    [Header("生存时间--受击特效")]
    public float interval= 3f;
    
    [Space(2f)]
    [Header("攻击加成倍数")]
    public  float radio =0.5f;
    [Space(2f)]
    [Header("攻击触发周期")]
    public int triggerNum = 3;
}
