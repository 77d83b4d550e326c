/*
 * Speed-up settings: effect name, seconds the buff lasts after apply, and a level value.
 */
using System;
using UnityEngine;

public class NewSkillSpeedShoeData : NewSkillGeneralData
{
     [Space(2)]
     [Header("加速特效")]
     public String applyGameObjectName;
     [Space(2)]
     [Header("加速特效--持续时间")]
     public float lastingTime =0.5f;
     [Space(2)]
     [Header("加速等级")]
     public int rankLv = 4;
}
