/*
 * Inspector setting for how many seconds the transformed state lasts before exiting.
 */
using UnityEngine;

public class NewSkillExitFromBatData : NewSkillGeneralData
{
    [Space(2f)]
    [Header("变身状态持续时间")]
    public float exitTime = 10f;
}
