/*
 * Base skill asset; prepareEffName names the effect OnInit spawns on the target.
 */
using UnityEngine;

public class NewSkillGeneralData : ScriptableObject
{
    [Header("通用施法前摇")]
    public string prepareEffName;
}
