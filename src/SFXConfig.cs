using UnityEngine;

/// <summary>
/// One inspector slot per effect. Field names are the serialized keys, so renaming a field loses
/// the value assigned in scenes and prefabs.
/// </summary>
public class SFXConfig : MonoBehaviour
{
    public SFXObject CastTime;               //施法时间特效（读条时的特效）

    public SFXObject BatSmoke;               //蝙蝠模式的黑色烟雾(循环播放)
    public SFXObject ServentSmoke;           //佣人模式的黑色烟雾(循环播放)
    public SFXObject FortSmoke;              //城堡模式的黑色烟雾(循环播放)

    public SFXObject InvincibleBootDuration;//无敌靴特效
    public SFXObject LightingBoots;//闪电靴特效
    public SFXObject TreatmentWaveDuration;//治疗波特效（治疗术持续时间）

    //技能和状态产生的特效
    public SFXObject MeleeDamage_Normal; //巫师近战普通攻击特效
    public SFXObject MeleeDamage_Special; //巫师近战特殊攻击特效（旋风戟）

    public SFXObject RangedDamage_Normal; //射手远程普通攻击特效
    public SFXObject RangedDamage_Special; //射手远程普通攻击特效（找人未找到）

    public SFXObject NoneDamage_Normal; //普通角色攻击特效（找人未找到）
    public SFXObject NoneDamage_Special; //普通角色攻击特效（追追棒）

    //转换形态对人和动物分别产生的特效
    public SFXObject BearDamage_Special; //熊人熊态爪击
    public SFXObject VampireDamage_Special; //吸血鬼蝙蝠态近战攻击（吸血只特效暂时没有）
    public SFXObject ChangeSheepDamage; //（变羊术、恶魔猎人）
    public SFXObject HunterAttack; // (猎人攻击)
    public SFXObject DevilHunterAttack;    //（恶魔猎人攻击）

    //变身，被变身，被定身
    public SFXObject SpecialTurned;//被变成动物特效

    public SFXObject RefrigeratorDuration;//变羊状态下的刺激输出
    public SFXObject FireBootDuration;//火焰靴特效
    public SFXObject FireBootDamage;//火焰靴伤害

    public SFXObject PassiveTreatment;//装备被动治疗特效
    public SFXObject PassiveBowBoots;//装备被动弩靴特效弩靴只有箭的特效
}
