using UnityEngine;

/// <summary>
/// The player's figure (level, EXP, the stats grown from level-ups and candy, the skill points)
/// kept in PlayerPrefs "PlayerTemp" as comma-separated numbers, so it outlives a death and a run.
/// </summary>
public class PlayerSave : MonoBehaviour
{
    public const string SaveKey = "PlayerTemp";

    public void SaveFigure()
    {
        CharacterStatus s = GetComponent<CharacterStatus>();
        CharacterSkillBase skill = GetComponent<CharacterSkillBase>();
        if (s == null)
            return;
        int[] figure = { s.LEVEL, s.EXP, s.EXPmax, s.STR, s.AGI, s.INT, s.StatusPoint,
            s.BaseDamage, s.BaseHPmax, skill ? skill.SkillPoint : 0 };
        PlayerPrefs.SetString(SaveKey, string.Join(",", figure));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns whether a saved figure was restored; the character then starts with the full HP of
    /// its level.
    /// </summary>
    public bool Load()
    {
        CharacterStatus s = GetComponent<CharacterStatus>();
        string[] figure = PlayerPrefs.GetString(SaveKey).Split(',');
        int[] v = new int[10];
        if (s == null || figure.Length != v.Length)
            return false;
        for (int i = 0; i < v.Length; i++)
        {
            if (!int.TryParse(figure[i], out v[i]))
                return false;
        }
        s.LEVEL = v[0];
        s.EXP = v[1];
        s.EXPmax = v[2];
        s.STR = v[3];
        s.AGI = v[4];
        s.INT = v[5];
        s.StatusPoint = v[6];
        s.BaseDamage = v[7];
        s.BaseHPmax = v[8];
        CharacterSkillBase skill = GetComponent<CharacterSkillBase>();
        if (skill)
            skill.SkillPoint = v[9];
        if (s.LEVEL >= 1 && s.LEVEL <= s.levelExps.Count)
            s.ResetHP();
        return true;
    }
}
