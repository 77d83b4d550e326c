/*
 * Inspector settings for the ice box: model prefab name, effect prefab name, and effect lifetime
 * in seconds.
 */
using UnityEngine;

public class NewSkillIceBoxData : NewSkillGeneralData
{
    [Space(2f)]
    [Header("冰箱状态模型")]
    public string applyObjName;
    [Space(2f)]
    [Header("冰箱特效")]
    public string applyEffName;

    [Space(2f)]
    [Header("冰箱特效--持续时间")]
    public float effLastingTime;
}
