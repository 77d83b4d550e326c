/*
 * Spawns the configured sub-avatars as inactive children when the object wakes and registers each
 * one with the CharacterSystem, then turns key presses into debug actions for as long as
 * canChangeAvatar is set. Each SubAvatarItem holds a prefab plus optional property overrides, and
 * an override is applied only when its bit is set in flag. R spawns a named skill once per press
 * and keeps it in a list; T calls OnDeath on every kept skill and starts a new list. I, O, P, J, K
 * and L ask the character system to change to a named avatar on every frame the key is held.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[Serializable]
public class SubAvatarItem
{
	/// <summary>
	/// Each value is a separate bit, so several overrides can share one field; for example, flag 5
	/// (1 | 4) applies only the name and the rotation.
	/// </summary>
	[System.Flags]
	public enum OverridePrpFlag
	{
		OVERRIDE_NAME = 1
		,OVERRIDE_POS = 1<<1
		,OVERRIDE_ROT = 1<<2
		,OVERRIDE_SCALE = 1<<3
		,OVERRIDE_TAG = 1<<4
		,OVERRIDE_LAYER = 1<<5
	}
	public GameObject subAvatar;
		
	// 按位覆盖子变身的prp 
	public string name;
	public Vector3 pos;
	public Vector3 rot;
	public Vector3 scale;
	public string tag;
	public int layer;
	
	[BitMask(typeof(OverridePrpFlag))]
	public OverridePrpFlag flag;
	
}
public class AvatarBuild : MonoBehaviour
{
	public CharacterSystem csa;
	/// <summary>
	/// Every entry with a non-null prefab yields one instance in Awake; entries with a null prefab
	/// are skipped.
	/// </summary>
	public List<SubAvatarItem> subAvatarManifest = new List<SubAvatarItem>();
	public bool canChangeAvatar = false;							// 用来做条件输出的
	
	// 需要存活期判定用的技能
	List<NewSkillBase> nsbList = new List<NewSkillBase>();
	// 上一帧R是否按住
	bool rKeyHeld = false;
	
	void Awake()
	{
		// The spawned sub-avatars are parented to this object, so they survive scene loads along
		// with it.
		DontDestroyOnLoad(gameObject);
		
		// The CharacterSystem must sit on this same object, because every spawned instance is
		// handed to it.
		csa = GetComponent<CharacterSystem>();
		
		foreach (var subavatar in subAvatarManifest)
		{
			if (subavatar.subAvatar != null)
			{
				GameObject sub = GameObject.Instantiate(subavatar.subAvatar);
				// Parenting comes before the overrides, so pos, rot and scale are taken relative
				// to this transform.
				sub.transform.parent = this.transform;
				sub.SetActive(false);
				
				if ( (subavatar.flag & SubAvatarItem.OverridePrpFlag.OVERRIDE_NAME) != 0)
				{
					sub.name = subavatar.name;
				}
				
				if ( (subavatar.flag & SubAvatarItem.OverridePrpFlag.OVERRIDE_POS) != 0)
				{
					sub.transform.localPosition = subavatar.pos;
				}
				
				if ( (subavatar.flag & SubAvatarItem.OverridePrpFlag.OVERRIDE_ROT) != 0)
				{
					// rot is read as Euler angles in degrees.
					sub.transform.localRotation = Quaternion.Euler(subavatar.rot);
				}
				
				if ( (subavatar.flag & SubAvatarItem.OverridePrpFlag.OVERRIDE_SCALE) != 0)
				{
					sub.transform.localScale = subavatar.scale;
				}
				
				if ( (subavatar.flag & SubAvatarItem.OverridePrpFlag.OVERRIDE_TAG) != 0)
				{
					sub.tag = subavatar.tag;
				}
				
				if ( (subavatar.flag & SubAvatarItem.OverridePrpFlag.OVERRIDE_LAYER) != 0)
				{
					sub.layer = subavatar.layer;
				}
				
				// Registration happens after all overrides, so the character system receives the
				// renamed and retagged instance.
				csa.AddSpecialAvatar(sub);
			}

		}

	}
	
	void Update()
	{
        if (!canChangeAvatar)
        {
            return;
        }
		
		// GetKey is true on every frame the key is held, so R generates a skill only on the frame
		// it goes down.
		if (Input.GetKey(KeyCode.R) && !rKeyHeld)
		{
			NewSkillBase nsb = SingletonBehaviour<NewSkillManager>.GetInst().GenerateSkill("JinZhongZhao", csa.gameObject.GetInstanceID(), csa.subAvatarNM, csa.subAvatarInstanceId, string.Empty, null, null, NewSkillTriggerType.Trigger, true);
			
			// 暂时侵入主角的技能运行状态机
            nsb.OnEvent(NewSkillBase.eventTp.OnMapTrigger, null);
			nsbList.Add(nsb);
		}
		// This is written after the check, so on the next frame it holds whether R was down on
		// this frame.
		rKeyHeld = Input.GetKey(KeyCode.R);
		
		if (Input.GetKey(KeyCode.T))
		{
			foreach (var nsb in nsbList)
			{
				nsb.OnDeath();
			}
			// The list is replaced once every kept skill has been told it died; holding T keeps
			// calling this on each frame, against an empty list after the first.
			nsbList = new List<NewSkillBase>();
		}
		
		
		// 换“变身”
        if (Input.GetKey(KeyCode.I))
        {
			// GetKey returns true on every frame the key is held, so this request repeats until
			// the key is released.
			csa.TryChangeAvatar("emelieshou", false);
        }

        // 换“变身”
        if (Input.GetKey(KeyCode.O))
        {
            csa.TryChangeAvatar("meimei", false);
        }
        
        // 换“变身”
        if (Input.GetKey(KeyCode.P))
        {
            csa.TryChangeAvatar("shangjinlieren", false);
        }
        
        // 换“变身”
        if (Input.GetKey(KeyCode.J))
        {
            csa.TryChangeAvatar("xiongda", false);
        }
        
        // 换“变身”
        if (Input.GetKey(KeyCode.K))
        {
            csa.TryChangeAvatar("xixuegui", false);
        }
        
        // 换“变身”
        if (Input.GetKey(KeyCode.L))
        {
            csa.TryChangeAvatar("yangmei", false);
        }
	}
}
