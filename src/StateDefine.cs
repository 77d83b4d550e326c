/*
 * A delegate mapping a GameObject to a TransitionOutContext, plus skill trigger kinds.
 */
using UnityEngine;

public delegate TransitionOutContext GlobalStateCondition(GameObject target);

public enum NewSkillTriggerType
{
    Anim,
    Trigger,
    AnimAndTrigger,
    TouchMonster,
    Passive,
    TouchPlayer,
};
