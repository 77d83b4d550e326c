/*
 * Inspector settings for the bat transformation: appearance effect prefab name, effect lifetime,
 * and delay before the avatar change.
 */
using UnityEngine;

public class NewSkillChangeIntoBatData : NewSkillGeneralData
{
    [Space(2f)]
    [Header("变成蝙蝠--出现特效")]
    public string applyGameObjectName;
    [Space(2f)]
    [Header("变成蝙蝠--特效持续时间")]
    public float lastingTime=3;
    [Space(2f)]
    [Header("变成蝙蝠--变身触法时间")]
    public float triggerTime = 0.5f;
}
