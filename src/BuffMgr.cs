/*
 * Keeps a registry of buff entities, grouping them into buckets keyed by each buff's tag and
 * indexing them by their numeric index. AddNewBuff creates a tag's bucket on first use through the
 * buff's own GenNewBucket, then lets the bucket accept or reject the entity. A rejected buff is
 * not put in the index map. DelBuff clears a buff from both maps, provided a bucket for the given
 * tag exists.
 */
using System.Collections.Generic;

/// <summary>
/// 管理buff实体的建立和销毁
/// </summary>
public class BuffMgr : Singleton<BuffMgr>
{
    Dictionary<string, BuffBucketBase> bucketMap = new Dictionary<string, BuffBucketBase>();
    Dictionary<long, BuffBase> buffMap = new Dictionary<long, BuffBase>();

    public BuffMgr()
    {

    }

    public void Clear()
    {
        bucketMap.Clear();
        buffMap.Clear();
    }


    /// <summary>
    /// 这仅仅是注册,从逻辑上讲,还不属于游戏的一部分.
    /// </summary>
    /// <param name="newBuff"></param>
    public bool AddNewBuff(BuffBase newBuff)
    {
        if (!bucketMap.ContainsKey(newBuff.tag))
        {
            bucketMap.Add(newBuff.tag, newBuff.GenNewBucket());
        }
        if (bucketMap[newBuff.tag].AddEntity(newBuff) == false)
        {
            return false;
        }
        // Dictionary.Add throws if a buff with the same index is already registered, and this
        // happens after the bucket has accepted the entity.
        buffMap.Add(newBuff.index, newBuff);
        return true;
    }

    /// <summary>
    /// 删除新加的buff
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="tag"></param>
    public void DelBuff(long idx,string tag)
    {
        if (bucketMap.ContainsKey(tag))
        {
            bucketMap[tag].DelEntity(idx);
            buffMap.Remove(idx);
        }
    }

    public BuffBucketBase GetBuffBucket(string tag)
    {
        if (bucketMap.ContainsKey(tag))
        {
            return bucketMap[tag];
        }
        return null;
    }

    public void DelBuffBucket(string tag)
    {
        if (bucketMap.ContainsKey(tag))
        {
            bucketMap.Remove(tag);
        }
    }
}
