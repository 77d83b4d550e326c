/*
 * Inspector settings for the skill: effect prefab name and buff duration in seconds.
 */
using UnityEngine;

public class NewSkillJinZhongZhaoData : NewSkillGeneralData
{
    [Space(2f)]
    [Header("金钟罩特效")]
    public string applyGameObjectName;
    [Space(2f)]
    [Header("金钟罩持续时间")]
    public float lastingTime = 0.5f;
}
