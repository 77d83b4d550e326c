using System.Collections.Generic;

/// <summary>
/// 技能信息: ID, trigger type and the values per level.
/// </summary>
[System.Serializable]
public class SkillData
{
    public int ID;
    public string Name;
    public NewSkillTriggerType TriggerType;
    public List<SkillLevel> Levels = new List<SkillLevel>();
}
