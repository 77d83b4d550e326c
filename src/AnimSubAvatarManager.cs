/*
 * Avatar form that can be damaged but cannot attack. It hooks a character's inventory, skills and
 * entity registration when swapped in. On swap-in it caches the character's CharacterSystem in cs
 * and registers this avatar in EntityManager. It then moves the inventory into the special avatar,
 * informs the skill manager and may cast a skill. On swap-out it reverses the registration and
 * inventory swap using that cached cs, so swap-in must come first.
 */
using UnityEngine;

public class AnimSubAvatarManager : SubAvatarManager
{
    public override bool bAvatarDamageable
    {
        get { return true; }
    }

    public override bool bAvatarAttackable
    {
        get { return false; }
    }

    public override void OnAvatarSwapIn(GameObject go)
    {
        cs = go.GetComponent<CharacterSystem>();

        // Each swap-in raises the counter, which is then passed to GenerateSkill.
        instanceId++;
        // The key joins the character's instance ID and this object's name: ID 1234 with name
        // "Mech" gives "1234Mech". OnAvatarSwapOut must build the same key.
        Singleton<EntityManager>.GetInst().AddEntity(cs.gameObject.GetInstanceID().ToString()+this.gameObject.name, this.gameObject);

        CharacterInventory ci = cs.GetComponent<CharacterInventory>();

        if(ci != null)
            ci.SwapIntoSpecialAvatar(archors,weaponIdx);

        CharacterSkillManager skillManager= cs.GetComponent<CharacterSkillManager>();

        if (skillManager != null)
        {
            // A negative skillId means the avatar has no skill.
            if (skillId < 0)
                skillManager.OnSwapInSpecialAvatarWithNoSkill();
            else
                skillManager.OnSwapInSpecialAvatar(skillId);
        }

        if (!string.IsNullOrEmpty(skillName2CastOnSwapIn))
        {
            SingletonBehaviour<NewSkillManager>.GetInst()
                .GenerateSkill(skillName2CastOnSwapIn, cs.gameObject.GetInstanceID(), this.gameObject.name, instanceId);
        }
    }

    public override void OnAvatarSwapOut(GameObject go)
    {
        // Uses cs from the last swap-in, not the go argument.
        Singleton<EntityManager>.GetInst().DelEntity(cs.gameObject.GetInstanceID().ToString() + this.gameObject.name);

        CharacterInventory ci = cs.GetComponent<CharacterInventory>();

        if (ci != null)
            ci.SwapOutSpecialAvatar(true);

        cs.GetComponent<CharacterAttack>().CleanDamageStat();
    }

    void Awake()
    {

    }

    // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
