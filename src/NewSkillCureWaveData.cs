/*
 * Inspector settings for the healing skill: effect name, fraction of maximum HP restored, and
 * effect duration in seconds.
 */
using System;
using UnityEngine;

public class NewSkillCureWaveData : NewSkillGeneralData
{
     [Space(2)]
     [Header("治疗波特效")]
     public String applyGameObjectName;
     [Space(2)]
     [Header("治疗波--回复比率")]
     public float radio = 0.5f;
     [Space(2)]
     [Header("治疗波特效--持续时间")]
     public float lastingTime =3f;
}
