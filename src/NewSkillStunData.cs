/*
 * Stun settings: duration in seconds (default 0) and effect name.
 */
using System;
using UnityEngine;

public class NewSkillStunData : NewSkillGeneralData
{
    [Space(2)]
    [Header("晕眩持续时间")]
    public float lastingTime;
    [Space(2)]
    [Header("晕眩状态特效")]
    public String applyEffName;
}
