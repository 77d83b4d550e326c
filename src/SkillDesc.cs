/*
 * Serializable holder pairing a name with a ScriptableObject asset; both start null.
 */
using System;
using UnityEngine;

/// <summary>
/// 技能描述。
/// </summary>
[System.Serializable]
public class SkillDesc
{
    public string name;

    public ScriptableObject data;

    public SkillDesc()
    {
    }
}
