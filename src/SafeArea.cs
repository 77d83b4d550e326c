/*
 * Trigger zone acting on colliders whose tag is listed in AbleTag. On entry it clears an AI's
 * target, flags AI controller and blackboard as inside the area, nudges the object backwards and
 * generates a named skill tagged with this zone's selfTag. On exit it clears those flags and ends
 * each skill matching both the character's tag and the zone's tag. Because selfTag carries the
 * instance id, exit only ends skills created by this same zone.
 */
using UnityEngine;
using System.Collections.Generic;

public class SafeArea : MonoBehaviour
{
    /// <summary>
    /// Empty by default, so every collider is ignored until tags are assigned.
    /// </summary>
    public string[] AbleTag = new string[0];

	void Start () 
    {
        
	}

    public string selfTag
    {
        get
        {
            // Instance id keeps the tag unique per zone; an id of -1234 gives "SafeArea-1234".
            return "SafeArea" + GetInstanceID();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        bool ignore = true;
        for(int i=0; i< AbleTag.Length; i++)
        {
            if(col.gameObject.CompareTag(AbleTag[i]))
                ignore = false;
        }

        if (!ignore)
        {
            AICharacterController ai = col.gameObject.GetComponent<AICharacterController>();
            if (ai)
            {
                ai.ObjectTarget = null;
                ai.AtSafeArea = true;
            }

            if (col.gameObject.GetComponent<AIBlackBoard>() != null)
                col.gameObject.GetComponent<AIBlackBoard>().AtSafeArea = true;

            // Pushes the object 0.05 units opposite its facing.
            col.gameObject.transform.position += -col.gameObject.transform.forward * 0.05f;

            CharacterSystemAvatar target = col.transform.GetComponent<CharacterSystemAvatar>();
            NewSkillBase skill = SingletonBehaviour<NewSkillManager>.GetInst().GenerateSkill("JinZhongZhao", target.gameObject.GetInstanceID(), target.subAvatarNM, target.subAvatarInstanceId
                                                                            , selfTag, null, null, NewSkillTriggerType.Trigger);
            skill.OnEvent(NewSkillBase.eventTp.OnMapTrigger, null, null);
        }
    }

    void OnTriggerExit(Collider col)
    {
        bool ignore = true;
        for (int i = 0; i < AbleTag.Length; i++)
        {
            if (col.gameObject.CompareTag(AbleTag[i]))
                ignore = false;
        }

        if (!ignore)
        {
            AICharacterController ai = col.gameObject.GetComponent<AICharacterController>();
            if (ai)
            {
                ai.AtSafeArea = false;
            }

            if (col.gameObject.GetComponent<AIBlackBoard>() != null)
                col.gameObject.GetComponent<AIBlackBoard>().AtSafeArea = false;

            CharacterSystem target = col.transform.GetComponent<CharacterSystem>();
            // Matches skills by the character's tag and this zone's selfTag, the same tag passed
            // when the skill was generated on entry.
            List<NewSkillBase> skills = SingletonBehaviour<NewSkillManager>.GetInstance().GetSkillBaseByTagAndSubTag(target.selfTag, selfTag);
            foreach (NewSkillBase skillItem in skills)
            {
                skillItem.OnDeath();
            }
        }
    }
}
