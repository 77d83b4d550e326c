using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character's castable skill: skillId indexes NewSkillManager.skillPrefabTemplate, and -1
/// means none. SkillPoint grows by one per level.
/// </summary>
public class CharacterSkillBase : MonoBehaviour
{
    public int SkillPoint = 0;
    public int skillId = -1;

    /// <summary>
    /// Casts the skill while attacking (nothing while the attack is frozen): it aims at the nearest
    /// character in the held weapon's detection cone, is built for the current avatar, and the
    /// avatar's skills get Spell.
    /// </summary>
    public void DeployWithAttacking()
    {
        CharacterSystem cs = GetComponent<CharacterSystem>();
        List<SkillDesc> templates = NewSkillManager.GetInst().skillPrefabTemplate;
        if (cs.IsDead || cs.attackFrozen || skillId < 0 || skillId >= templates.Count)
            return;

        ItemInventory weapon = cs.characterInventory ? cs.characterInventory.weapon : null;
        CharacterCast target = weapon ? CharacterArray.GetNearestCharacter(gameObject, weapon.weaponDetectAngle, weapon.weaponDetectDistance) : null;
        cs.cacheSkill.targetPos = target ? target.m_object.transform.position : (Vector3?)null;

        NewSkillManager.GetInst().GenerateSkill(templates[skillId].name, gameObject.GetInstanceID(), cs.subAvatarNM, cs.subAvatarInstanceId);
        cs.SendSkillEvent(NewSkillBase.eventTp.Spell, null);
    }
}
