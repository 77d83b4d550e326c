/*
 * Central registry for skill objects, kept across scene loads as a singleton. GenerateSkill turns
 * a skill name into a concrete NewSkillBase subclass using the matching SkillDesc template's data.
 * AddNewSkill registers a skill in SkillList, which Update ticks each frame through OnStay, and in
 * per-owner and per-tag indexes that the query methods copy out. DelNewSkill undoes all three
 * registrations. The DelSkillBaseList methods either clear one index alone or delete each of its
 * skills fully.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//包含了技能的通用逻辑
public class NewSkillManager : SingletonBehaviour<NewSkillManager>
{
    /// <summary>
    /// Only names with an entry here can be generated; the entry's data is passed to the skill's
    /// constructor.
    /// </summary>
    public List<SkillDesc> skillPrefabTemplate = new List<SkillDesc>();

    //绑定技能到角色
    //给角色绑定技能，为了分辨是哪个角色给技能进行绑定，所以要加上instance
    public Dictionary<long, List<NewSkillBase>> mapId2Skill = new Dictionary<long, List<NewSkillBase>>();

    //绑定技能到层
    //给层也绑定技能(层的名称用的是tag，否则会误解)
    //给场景添加技能,tag
    public Dictionary<string, List<NewSkillBase>> mapTag2Skill = new Dictionary<string, List<NewSkillBase>>();
    /// <summary>
    /// Holds every skill passed to AddNewSkill, with no duplicate check; this is the list Update
    /// walks.
    /// </summary>
    public List<NewSkillBase> SkillList = new List<NewSkillBase>();

    public override void Awake()
    {
        base.Awake();
        // Keeps the manager, and with it every registered skill, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    public void Update()
    {
        //多层级问题
        for (int i = 0; i < SkillList.Count;)
        {
            //用SkillList而不用GetSkillBaseById是怕出现新的列表导致删除失败
            NewSkillBase skill = SkillList[i];
            // The checks below handle SkillList shrinking while OnStay runs.
            skill.OnStay();

            //多层级问题解决方案
            if (i >= SkillList.Count)
            {
                break;
            }
            // If slot i now holds another skill, the current one was removed and its successor
            // shifted down, so i stays put. Example: [A, B, C] with A removing itself leaves [B,
            // C], and B runs next at index 0.
            if (skill != SkillList[i])
            {
            }
            else
            {
                i++;
            }
        }
    }

    //只有非瞬发需要传入SkillData和SkillLevel
    //skData目标技能的数据
    //levelData目标技能的等级数据
    NewSkillBase GenNewSkillBase(string name, long id, string subAvatarNM, int instanceId, string subTag, SkillData skData, SkillLevel levelData, ScriptableObject data, NewSkillTriggerType? tp, bool canSwap)
    {
        // The name must match a case exactly, otherwise null is returned. A given tp overrides
        // each case's default trigger: TouchMonster for ZhiLiaoBo, JiaSuXie, JinZhongZhao,
        // BianBianFu, HuoYanDun, MoFaDan and YunXuan; Passive for ZhiLiaoBoPassive, AttackPassive,
        // AttackXixue, SpeedPassive and ExitBianFu; TouchPlayer for BingXiang.
        switch (name)
        {
            case "ZhiLiaoBo":
                {
                    var skill = new NewSkillCureWave(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.TouchMonster, canSwap);
                    // skData and levelData are set after construction, so the constructor receives
                    // neither; both stay null for callers that omit them.
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "JiaSuXie":
                {
                    var skill = new NewSkillSpeedShoe(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.TouchMonster, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "JinZhongZhao":
                {
                    var skill = new NewSkillJinZhongZhao(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.TouchMonster, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "ZhiLiaoBoPassive":
                {
                    var skill = new NewSkillCurlWavePassive(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.Passive, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "AttackPassive":
                {
                    var skill = new NewSkillAttackMulPassive(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.Passive, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "AttackXixue":
                {
                    var skill = new NewSkillAttackAbsorbHpPassive(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.Passive, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "SpeedPassive":
                {
                    var skill = new NewSkillSpeedPassive(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.Passive, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "BianBianFu":
                {
                    var skill = new NewSkillChangeIntoBat(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.TouchMonster, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "ExitBianFu":
                {
                    var skill = new NewSkillExitFromBat(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.Passive, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "HuoYanDun":
                {
                    var skill = new NewSkillFireArmor(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.TouchMonster, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "BingXiang":
                {
                    // Example: BingXiang with tp null gets TouchPlayer; with tp = Passive it gets
                    // Passive.
                    var skill = new NewSkillIceBox(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.TouchPlayer, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "MoFaDan":
                {
                    var skill = new NewSkillShoot(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.TouchMonster, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            case "YunXuan":
                {
                    var skill = new NewSkillStun(id, subAvatarNM, instanceId, subTag, data, tp.HasValue ? tp.Value : NewSkillTriggerType.TouchMonster, canSwap);
                    skill.skData = skData;
                    skill.levelData = levelData;
                    return skill;
                }
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Linear search over the templates; the first SkillDesc whose name matches is used. Null comes
    /// back when no template matches or the switch has no case for that name. This method only
    /// builds the skill and does not pass it to AddNewSkill.
    /// </summary>
    public NewSkillBase GenerateSkill(string name, long id, string subAvatarNM, int instanceId, string subTag = "", SkillData skData = null, SkillLevel levelData = null, NewSkillTriggerType? tp = null, bool canSwap = false)
    {
        foreach (SkillDesc desc in skillPrefabTemplate)
        {
            if (desc.name == name)
            {
                //AI需要生成新技能的话用这个方法
                return GenNewSkillBase(name, id, subAvatarNM, instanceId, subTag, skData, levelData, desc.data, tp, canSwap);
            }
        }
        return null;
    }

    /// <summary>
    /// Registers in up to three places: SkillList and mapId2Skill under ownerId always, and
    /// mapTag2Skill only when tag is non-empty; DelNewSkill undoes each of them.
    /// </summary>
    public void AddNewSkill(NewSkillBase newSkillBase)
    {
        //控制倒计时专用
        SkillList.Add(newSkillBase);

        //以下是控制Skill逻辑的add(OnCast)
        //对id来添加技能
        if (!mapId2Skill.ContainsKey(newSkillBase.ownerId))
        {
            mapId2Skill.Add(newSkillBase.ownerId, new List<NewSkillBase>());
        }

        mapId2Skill[newSkillBase.ownerId].Add(newSkillBase);
        if (string.IsNullOrEmpty(newSkillBase.tag))
            return;

        //对tag来添加技能
        if (!mapTag2Skill.ContainsKey(newSkillBase.tag))
        {
            mapTag2Skill.Add(newSkillBase.tag, new List<NewSkillBase>());
        }
        //比如装载时光药水
        mapTag2Skill[newSkillBase.tag].Add(newSkillBase);
    }

    /// <summary>
    /// List.Remove takes out only the first occurrence, so a skill added twice needs two calls.
    /// Emptied lists lose their key, so ContainsKey tells whether any skill remains for an owner or
    /// tag.
    /// </summary>
    public void DelNewSkill(NewSkillBase oldSkillBase)
    {
        //对SkillList删除技能,只是控制一下倒计时，所以按技能搜索
        SkillList.Remove(oldSkillBase);

        //以下是控制Skill逻辑的remove（OnDestroy）
        //对id删除技能
        if (mapId2Skill.ContainsKey(oldSkillBase.ownerId))
        {                                                                              
            mapId2Skill[oldSkillBase.ownerId].Remove(oldSkillBase);
            //list为空的话，就把这个item去掉
            if (mapId2Skill[oldSkillBase.ownerId].Count <= 0)
            {
                mapId2Skill.Remove(oldSkillBase.ownerId);
            }
        }

        // Mirrors AddNewSkill: an untagged skill was never put in mapTag2Skill.
        if (string.IsNullOrEmpty(oldSkillBase.tag))
            return;

        //对tag删除技能
        if (mapTag2Skill.ContainsKey(oldSkillBase.tag))
        {
            mapTag2Skill[oldSkillBase.tag].Remove(oldSkillBase);
            //list为空的话，就把这个item去掉
            if (mapTag2Skill[oldSkillBase.tag].Count <= 0)
            {
                mapTag2Skill.Remove(oldSkillBase.tag);
            }
        }
    }

    //返回回来的List用的复制的，防止枚举器的问题
    public List<NewSkillBase> GetSkillBaseById(long id)
    {
        // An unknown id yields an empty list, never null; the copy lets callers run DelNewSkill
        // while looping over the result.
        List<NewSkillBase> res = new List<NewSkillBase>();
        if (mapId2Skill.ContainsKey(id))
        {
            res = new List<NewSkillBase>(mapId2Skill[id]);
        }
        return res;
    }

    /// <summary>
    /// Uses an exact string match on subTag; the result is a fresh list, empty when the tag is
    /// unknown.
    /// </summary>
    public List<NewSkillBase> GetSkillBaseByTagAndSubTag(string tag, string subTag)
    {
        List<NewSkillBase> res = new List<NewSkillBase>();
        if (mapTag2Skill.ContainsKey(tag))
        {
            foreach (NewSkillBase skillBase in mapTag2Skill[tag])
            {
                if (skillBase.subTag == subTag)
                {
                    res.Add(skillBase);
                }
            }
        }
        return res;
    }

    //返回回来的List用的复制的，防止枚举器的问题
    public List<NewSkillBase> GetSkillBaseByTag(string tag)
    {
        List<NewSkillBase> res = new List<NewSkillBase>();
        if (mapTag2Skill.ContainsKey(tag))
        {
            res = new List<NewSkillBase>(mapTag2Skill[tag]);
        }
        return res;
    }

    /// <summary>
    /// 删除装备中技能，通过tag删除
    /// </summary>
    /// <param name="tag"></param>
    public void DelSkillBaseListByTag(string tag)
    {   
        // Removes only the tag index; the skills stay in SkillList, still ticked by Update, and in
        // mapId2Skill.
        mapTag2Skill.Remove(tag);
    }

    /// <summary>
    /// 删除装备中技能，通过id删除
    /// 直接删除，不处理的话SkillList里面的逻辑就存在这技能
    /// </summary>
    /// <param name="id"></param>
     public void DelSkillBaseListById(long id)
    {
        // The mapTag2Skill entries of these skills also remain.
        mapId2Skill.Remove(id);
    }

     //给通过id支持
      public void DelSkillBaseListExhaustiveById(long id)
    {
        if (mapId2Skill.ContainsKey(id))
        {
            // The list is copied first because DelNewSkill edits mapId2Skill[id] and removes the
            // key once it empties, which would break a direct foreach. Each skill also leaves
            // SkillList and its tag list.
            List<NewSkillBase> skillList = new List<NewSkillBase>(mapId2Skill[id]);
            foreach (NewSkillBase skillBase in skillList)
            {
                DelNewSkill(skillBase);
            }
        }
        // The key is normally already gone after the loop; Dictionary.Remove on a missing key just
        // returns false.
        mapId2Skill.Remove(id);
    }

    //不想被这个问题困扰
    //关于遍历一个集合的时候，其中枚举器调用的问题，之前对tag的支持有不当，直接修改了
      public void DelSkillBaseListExhaustiveByTag(string tag)
    {
        if (mapTag2Skill.ContainsKey(tag))
        {
            // Same copy-then-delete pattern; DelNewSkill also takes each skill out of SkillList
            // and its owner's list.
            List<NewSkillBase> skillList = new List<NewSkillBase>(mapTag2Skill[tag]);
            foreach (NewSkillBase skillBase in skillList)
            {
                DelNewSkill(skillBase);
            }
        }
        //这只是层tag有技能和没技能的区别
        mapTag2Skill.Remove(tag);
    }

}
