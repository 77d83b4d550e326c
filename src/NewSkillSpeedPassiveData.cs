/*
 * Passive speed settings: effect name, seconds each stacked buff lasts, and the value each buff
 * carries.
 */
using System;
using UnityEngine;

public class NewSkillSpeedPassiveData : NewSkillGeneralData
{
     [Space(2)]
     [Header("旋风特效")]
     public String applyGameObjectName;
     [Space(2)]
     [Header("旋风特效--持续时间")]
     public float interval = 25.0f;
     [Space(2)]
     [Header("速度上升--加因子")]
     public float radio = 25.0f;
}
