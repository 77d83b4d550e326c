/*
 * Projectile skill. On apply it picks the nearest character around the owner and turns the owner
 * toward it. It then spawns a projectile ahead of the target and attaches MoFaDan to steer it, and
 * ends itself once the projectile object is gone. The aim point is kept in the static
 * cacheSkill.targetPos, which all instances share and which is cleared on the end stage and on
 * cleanup.
 */
using System;
using UnityEngine;

public class cacheSkill
{
    public static Vector3? targetPos;
}

public class NewSkillShoot : NewSkillGeneral
{
    public NewSkillShootData m_data;
    public GameObject applyEFF;
    protected bool hasResetSpeedUp = false;
    public BuffInt32 bv;
    public bool fired = false;

    public NewSkillShoot(long aOwnerId, String aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        this.m_canSwap = canSwap;
        this.skillTriggerType = tp;

        CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);
        m_data = aData as NewSkillShootData;
        OnInit();
    }

    protected override NewSkillGeneralData data
    {
        get { return m_data; }
    }

    public override void OnStay()
    {
        base.OnStay();

        //check applyGO
        if (fired)
        {
            if (applyEFF == null)
            {
                OnDeath();
            }
        }
    }

    public override void TriggerHook()
    {
        if (!fired && this.target != null && this.owner != null)
        {
            fired = true;

            CharacterCast hitChar = CharacterArray.GetNearestCharacter(owner, m_data.detectRange, m_data.detectDist);
            GameObject char_gameobject = null;
            if (hitChar)
            {
                char_gameobject = hitChar.m_object;
                Vector3 srcPos = owner.transform.position;
                owner.transform.LookAt(hitChar.m_object.transform);
                owner.transform.position = srcPos;

                cacheSkill.targetPos = hitChar.m_object.transform.position;
            }
            else
            {
                cacheSkill.targetPos = target.transform.position + target.transform.forward * 10;
            }

            // start an arrow
            Vector3 startPos = target.transform.position + target.transform.forward.normalized * 0.5f + new Vector3(0, 1, 0);
            applyEFF = CommonParam.GetInst().GenEff(m_data.applyGoName);
            applyEFF.transform.position = startPos;
            Vector3 dir = cacheSkill.targetPos.Value - target.transform.position;
            // Dropping y keeps the projectile's facing level, whatever the height difference.
            dir = new Vector3(dir.x, 0, dir.z);
            applyEFF.transform.LookAt(applyEFF.transform.position + dir * 10);

            MoFaDan mfd = applyEFF.AddComponent<MoFaDan>();
            mfd.obj = char_gameobject;
            mfd.lifetime = m_data.lifetime;
            mfd.angularVelocity = m_data.angularVelocity;
            mfd.speed = m_data.speed;
            // MoFaDan ignores hits on colliders whose top-level name equals the owner's name.
            mfd.excludeName = owner.name;
        }
    }

    public override void TriggerHookEnd()
    {
        cacheSkill.targetPos = null;
    }

    public override void CleanUpHook()
    {
        cacheSkill.targetPos = null;
        if (applyEFF != null)
        {
            GameObject.DestroyImmediate(applyEFF);
            applyEFF = null;
        }
    }
}
