using UnityEngine;

/// <summary>
/// Switches the castable skill with the avatar: a special avatar brings its own skill (or none),
/// and leaving it gives the character's own skill back.
/// </summary>
public class CharacterSkillManager : CharacterSkillBase
{
    private int normalSkillId = -1;
    private bool inSpecialAvatar = false;

    public void OnSwapInSpecialAvatar(int id)
    {
        if (!inSpecialAvatar)
        {
            inSpecialAvatar = true;
            normalSkillId = skillId;
        }
        skillId = id;
    }

    public void OnSwapInSpecialAvatarWithNoSkill()
    {
        OnSwapInSpecialAvatar(-1);
    }

    public void OnSwapOutSpecialAvatar()
    {
        if (!inSpecialAvatar)
            return;
        inSpecialAvatar = false;
        skillId = normalSkillId;
    }
}
