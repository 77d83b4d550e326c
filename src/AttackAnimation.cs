/*
 * Serializable record pairing an attack's clip with its name, time and blend mode.
 */
using System;
using UnityEngine;

[Serializable]
public class AttackAnimation
{
    public AnimationClip Motion;

    public string AttackName;
    public float AttackTime;
    public AnimationBlendMode BlendMode;
}
