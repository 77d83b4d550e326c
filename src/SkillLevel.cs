/// <summary>
/// 技能等级参数: the value a skill has at one level.
/// </summary>
[System.Serializable]
public class SkillLevel
{
    public int Level;
    public float Value;
}
