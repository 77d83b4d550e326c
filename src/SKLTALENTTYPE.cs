/// <summary>
/// 天赋技能类型: the index of a talent skill in SkillManager.Skills.
/// </summary>
public enum SKLTALENTTYPE
{
    SpeedUp,
}
