/*
 * Stacking passive speed buff. Each CandySpeed event adds a BuffFloat and records when it expires,
 * and one shared effect is spawned on the target while buffs are tracked. OnStay drops buffs whose
 * time has passed and removes the effect once none remain. Cleanup removes every tracked buff,
 * expired or not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NewSkillSpeedPassive : NewSkillGeneral
{
    public NewSkillSpeedPassiveData m_data;
    public GameObject applyEFF;

    //这个有限队列的容器
    public List<BufWithExpireTime> effExpreList = new List<BufWithExpireTime>();

    public NewSkillSpeedPassive(long aOwnerId, String aSubAvatarnm, int aInstanceid, string subTag, ScriptableObject aData, NewSkillTriggerType tp, bool canSwap)
    {
        this.subTag = subTag;
        this.m_canSwap = canSwap;
        this.skillTriggerType = tp;

        CTImpl(aOwnerId, aSubAvatarnm, aInstanceid);
        m_data = aData as NewSkillSpeedPassiveData;
        OnInit();
    }

    protected override NewSkillGeneralData data
    {
        get { return m_data; }
    }

    protected override bool triggerAnimOnInit
    {
        get
        {
            return false;
        }
    }

    public override void OnStay()
    {
        base.OnStay();

        //该逻辑特殊 派生于最普通的行为 只是这个行为增加了一个创建后的保持时间 即因该经过时间后效果消失
        //通过CD本质上可以实现 但方法是不通用的 当然就回过头来修改基类吧  其实也不错 支持将逻辑完成 cd只是一种行为
        if (CleanBufs())
        {
            CleanEff();
        }
    }

    /// <summary>
    /// Overrides OnEvent directly, so the base class's Anim-type filter does not apply here.
    /// </summary>
    public override void OnEvent(eventTp etp, List<object> paramAction, object paramPred)
    {
        if (etp != NewSkillBase.eventTp.CandySpeed)
        {
            return;
        }

        //prepare new Buffer 暂时复用相同的BufferID
        BuffFloat bf = new BuffFloat();
        bf.val = m_data.radio;
        bf.instanceTagPre = tag;
        bf.targetTag = BuffTargetDesc.speedPassive;
        Singleton<BuffMgr>.GetInst().AddNewBuff(bf);

        // Example: events at t=0 and t=10 with interval 25 give buffs removed after t=25 and t=35,
        // and the effect goes after t=35.
        effExpreList.Add(new BufWithExpireTime { bufVal = bf, expireTime = Time.realtimeSinceStartup + m_data.interval }); 

        if (applyEFF == null)
        {
            if (this.target != null && !String.IsNullOrEmpty(m_data.applyGameObjectName))
            {
                applyEFF = CommonParam.GetInst().GenEff(m_data.applyGameObjectName, this.target.transform, true);
            }
        }
    }

    //remove成功 返回true 否则返回false
    public bool CleanBufs()
    {
        List<BufWithExpireTime> newBufList = new List<BufWithExpireTime>();
        foreach (var bufWithExpireTime in effExpreList)
        {
            if (bufWithExpireTime.expireTime != null &&
                bufWithExpireTime.expireTime < Time.realtimeSinceStartup)
            {
                Singleton<BuffMgr>.GetInst().DelBuff(bufWithExpireTime.bufVal.index, bufWithExpireTime.bufVal.tag);
            }
            else
            {
                newBufList.Add(bufWithExpireTime);
            }
        }
        // A new list is built instead of removing entries inside the foreach, which would
        // invalidate the enumerator.
        effExpreList = newBufList;

        if (effExpreList.Count <= 0)
        {
            return true;
        }
        return false;
    }

    public void CleanEff()
    {
        if (applyEFF != null)
        {
            GameObject.Destroy(applyEFF);
            applyEFF = null;
        }
    }

    public override void CleanUpHook()
    {
        CleanBufs();
        // The skill is gone, so the buffs that have not expired yet go with it.
        foreach (var bufWithExpireTime in effExpreList)
        {
            Singleton<BuffMgr>.GetInst().DelBuff(bufWithExpireTime.bufVal.index, bufWithExpireTime.bufVal.tag);
        }
        effExpreList.Clear();

        CleanEff();
    }

    /// <summary>
    /// Pairs a buff with the real time after which CleanBufs removes it.
    /// </summary>
    public class BufWithExpireTime
    {
        public BuffFloat bufVal;
        //相应的超时时间
        public float? expireTime;
    }
}
