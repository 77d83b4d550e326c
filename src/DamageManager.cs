/*
 * Base damage component for characters: it decides invincibility, keeps the last hit time and
 * offers virtual damage and particle hooks. After an unblocked hit it updates the victim's combo
 * records and both sides' fury, and may drop candy from the victim. It requires the attacker and
 * the victim to carry CharacterStatus.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DamageManager : MonoBehaviour
{
    #region 无敌状态的处理

     /// <summary>
     /// True when the CharacterSystem marks the avatar as not damageable. Otherwise it reads the
     /// first valid bool in this tag's buff bucket, and is false without a CharacterSystem, a tag,
     /// a bucket or a valid entry.
     /// </summary>
     public bool bInvincible
    {        
        get
        {
            var cs = GetComponent<CharacterSystem>();
            if(cs != null && !cs.bAvatarDamageable) //只有真正的玩家才能在准备无敌状态下没伤害  注意几种情况 1.召唤怪 2.第二个分身
            {
                return true;
            }
            if (cs == null)
            {
                return false;
            }
            string selftag = cs.selfTag;
            if (string.IsNullOrEmpty(selftag))
            {
                return false;
            }
            var buffKey = selftag + BuffTargetDesc.jingZhongZhao;

            // The component and the buff lookup are repeated on every read.
            var buffBucket = Singleton<BuffMgr>.GetInst().GetBuffBucket(buffKey) as BuffBucketGeneral<bool>;
            if (buffBucket == null)
            {
                return false;
            }
            bool found = false;
            var val = buffBucket.GetValidVal(ref found, GetValEnum.FirstValid);
            if (found)
            {
                return val;
            }
            return false;
        } 
    }
    #endregion

    #region Get from Character status

    /// <summary>
    /// Real time of the last damage call, including hits that were absorbed; null until the first
    /// one.
    /// </summary>
    public System.Nullable<float> lastHitTime = null;
    
    #endregion

    public virtual int ApplayDamage(int damage, Vector3 dirdamge, GameObject attacker)
    {
        #region Overrided this function in CharacterStatus.cs
        #endregion

        return 0;
    }

    public virtual void AddParticle(Vector3 pos)
    {
        #region Overrided this function in CharacterStatus.cs

        #endregion
    }

    /// <summary>
    /// Records the target on the attacker and may drop candy. Unless the victim is fattening, it
    /// then adds to the attacker's combo and to both sides' fury.
    /// </summary>
    protected void RefreshComboRecords(GameObject attacker)
    {
        if (!attacker)
            return;

        attacker.GetComponent<CharacterStatus>().ObjectOfAttack = this.gameObject;

        CharacterStatus status = this.GetComponent<CharacterStatus>();
        // 掉落蜜饯
        DropCandy(status);

        // A fattening victim gains no combo, and neither side gains fury.
        if (status.fatSwitch.isFatting)
        {
            return;
        }

        // 攻击者的 inventory 以及 combo数值
        CharacterInventory attackerInvent = attacker.GetComponent<CharacterInventory>();
        // The weapon's comboIncrement replaces the attacker's default when a weapon is equipped.
        float comboNewVal = attacker.GetComponent<CharacterStatus>().comboDefaultVal;
        if (attackerInvent && attackerInvent.currentWeapon)
        {
            comboNewVal = attackerInvent.currentWeapon.GetComponent<ItemInventory>().comboIncrement;
        }

        // 受击者的 combo纪录
        Dictionary<int, float> dictComboCount = status.comboRecords;
        int attackerID = attacker.GetInstanceID();

        // Repeat hits are capped at comboMax: 9 plus 1.5 becomes 10. A first hit stores the
        // increment as it is.
        if (dictComboCount.ContainsKey(attackerID))
        {
            dictComboCount[attackerID] += comboNewVal;
            dictComboCount[attackerID] = Mathf.Min(dictComboCount[attackerID], status.comboMax);
        }
        else
        {
            dictComboCount.Add(attackerID, comboNewVal);
        }

        // Both fury values rise by their own PerFuryValue, capped at MaxFuryValue.
        if (attackerInvent)
        {
            attackerInvent.furyValue = Mathf.Min(attackerInvent.furyValue + attackerInvent.PerFuryValue, attackerInvent.MaxFuryValue);
        }
        CharacterInventory targetInvent = GetComponent<CharacterInventory>();
        if (targetInvent)
        {
            targetInvent.furyValue = Mathf.Min(targetInvent.furyValue + targetInvent.PerFuryValue, targetInvent.MaxFuryValue);
        }    
    }

    #region 掉落蜜饯
    private void DropCandy(CharacterStatus status)
    {
        // The roll is 1 to 99, so values from 60 up, about 40%, drop 1 to 3 candies when money is
        // at least MinCandyDropLimit. Money falls by the count and each candy spawns 2 units
        // above.
        int roll = Random.Range(1, 100);
        var inv = status.character.characterInventory;
        if (inv && roll >= 60 && inv.Money >= inv.MinCandyDropLimit)
        {
            int ranCnt = Random.Range(1,4);

            inv.Money -= ranCnt;
            for (int i = 0; i < ranCnt; i++)
            {
                GameObject gameobj = NorriLia.SingletonMonoBehavior<NorriLia.ObjectPool>.Instance.GetGameObject(inv.candyMP,
                    gameObject.transform.position + Vector3.up * 2f, gameObject.transform.rotation);
            }
        }
    }
    #endregion
}
