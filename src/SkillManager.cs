using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The skill table set in the inspector; Skills is indexed by SKLTALENTTYPE.
/// </summary>
public class SkillManager : MonoBehaviour
{
    public List<SkillData> Skills = new List<SkillData>();

    /// <summary>
    /// The entry of the given level in that skill's Levels, or null when there is none.
    /// </summary>
    public SkillLevel GetSkillLevel(int skill, int level)
    {
        return Skills[skill].Levels.Find(l => l.Level == level);
    }
}
