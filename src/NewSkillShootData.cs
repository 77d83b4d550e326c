/*
 * Projectile settings: speed in units per second and lifetime in seconds go to MoFaDan, and
 * detectRange and detectDist are passed to GetNearestCharacter.
 */
using System;
using UnityEngine;

public class NewSkillShootData : NewSkillGeneralData
{
    [Space(2)]
    [Header("魔法弹特效")]
    public String applyGoName;
    [Space(2)]
    [Header("魔法弹--速度")]
    public float speed = 4;
    [Space(2)]
    [Header("魔法弹--角速度")]
    public float angularVelocity = 2;
    [Space(2)]
    [Header("魔法弹--生存时间")]
    public float lifetime = 2;
    [Space(2)]
    [Header("魔法弹--目标侦测角度")]
    public float detectRange = 1;
    [Space(2)]
    [Header("魔法弹--目标侦测距离")]
    public float detectDist = 10;
}
