/*
 * Buff framework in which a buff carries a value and a validity check, and a bucket groups buffs
 * that share a tag (instanceTagPre + targetTag) and works out their effective value. Each concrete
 * buff type builds its matching bucket through GenNewBucket, copying its own tags so the bucket
 * will accept it. AddEntity takes buffs of the bucket's value type whose tag matches, and
 * DelEntity removes one by its global index. GetValidVal returns either the first valid buff's
 * value or, for the numeric buckets, the sum over the valid buffs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 
 * BuffBase: 一个实体
 * BuffBucketBase: 抽象实体的容器
 * BuffBucketManager: Buff桶管理类
 * 
 * 规定：1：只有桶能对数据进行处理，Buff不能改变任何数据
 *
 **/

/*
 * 定义尽可能精简的Buff基础类
 */
 /*
 
 起到两个作用：
 时间 + 数据
 */ 


public class ValidVeriy
{
	/// <summary>
	/// The base check reports every buff as valid, so a buff stays valid until its vv is replaced.
	/// </summary>
	public virtual bool GetValid()
	{
		return true;
	}
}
public class TimeValidVeriy:ValidVeriy
{
	/// <summary>
	/// Absolute time on the realtimeSinceStartup clock; null counts as invalid, not as permanent.
	/// </summary>
	public float? expireTime;
	public override bool GetValid()
	{
		if(expireTime == null)
			return false;
		
		// For example, with expireTime 12.5 the buff is valid at 12.4 and invalid from 12.5
		// onward.
		if(expireTime != null && Time.realtimeSinceStartup >= expireTime)
			return false;

		return true;
	}
}

public abstract class BuffBase
{
    // 目标（针对谁生效）
    public string targetTag ;
    // 实例标识（由谁生效）
    public string instanceTagPre;
    // 流水标识
    private long m_index;

    /// <summary>
    /// The default never expires; assign a TimeValidVeriy to give the buff a lifetime.
    /// </summary>
    public ValidVeriy vv = new ValidVeriy();
    
    
    // 静态指数，生成全局id，用于区别不同父亲产生的buff
    public static int nextIndex = 0;

    // 构造函数
    public BuffBase()
    {
        m_index = nextIndex ++;
    }

    // 当前索引
    public long index
    {
        get
        {
            return m_index;
        }
    }

    // 当前标志
     public string tag
    {
        get
        {
            // Plain concatenation; for example, instanceTagPre "p1" and targetTag "hp" give
            // "p1hp", which must equal the bucket's tag for AddEntity to accept the buff.
            return instanceTagPre + targetTag;
        }
    }

    public bool isValid()
    {
        return vv.GetValid();
    }
    
    // 作用：给桶工厂一个机会来生成bucket
    // 为什么呢：事实上自动回复的buff不需要存储到管理容器
    // 再者，不同类型的数据用的算法也有所不同，除了直接支持各种基本、或者结构类型
    // 提供一个接口，用户可以自己实现buff桶算法
    public virtual BuffBucketBase GenNewBucket()
    {
        // Null means this buff type provides no bucket.
        return null;
    }
}

/**
 * 条件为T的BuffBase
 **/
public abstract class BuffVal<T> : BuffBase
{
     public T val;
     public BuffVal():base()
     {
     }

    /// <summary>
    /// BuffVal also returns null; only the concrete subclasses below create buckets.
    /// </summary>
    public override BuffBucketBase GenNewBucket()
    {
        return null;
    }
}

public class BuffGeneral<T> : BuffVal<T>
{
     public BuffGeneral():base()
     {
     }

    public override BuffBucketBase GenNewBucket()
    {
        // BuffBucketGeneral does not override GetValFromList, so the Sum policy on it yields
        // default with valid false, while FirstValid works.
        return new BuffBucketGeneral<T>
        {
            instanceTagPre = instanceTagPre,
            targetTag = targetTag
        };
    }

}

public class BuffInt64 : BuffVal<long>
{
     public BuffInt64():base()
     {
     }
    public override BuffBucketBase GenNewBucket()
    {
        // The tags are copied so this buff itself passes the new bucket's tag check in AddEntity.
        return new BuffBucketInt64
        {            
            instanceTagPre = instanceTagPre,
            targetTag = targetTag
        };
    }
}
public class BuffUInt64 : BuffVal<UInt64>
{
     public BuffUInt64():base()
     {
     }
    public override BuffBucketBase GenNewBucket()
    {
        return new BuffBucketUInt64
        {            
            instanceTagPre = instanceTagPre,
            targetTag = targetTag
        };
    }
}
public class BuffUInt32 : BuffVal<UInt32>
{
     public BuffUInt32():base()
     {
     }
    public override BuffBucketBase GenNewBucket()
    {
        return new BuffBucketUInt32
        {            
            instanceTagPre = instanceTagPre,
            targetTag = targetTag
        };
    }
}

public class BuffInt32 : BuffVal<int>
{
     public BuffInt32():base()
     {
     }
    
    public override BuffBucketBase GenNewBucket()
    {
        return new BuffBucketInt32
        {            
            instanceTagPre = instanceTagPre,
            targetTag = targetTag
        };
    }
}

public class BuffFloat : BuffVal<float>
{
     public BuffFloat():base()
     {
     }
    
    public override BuffBucketBase GenNewBucket()
    {
        return new BuffBucketFloat
        {            
            instanceTagPre = instanceTagPre,
            targetTag = targetTag
        };
    }
}

public class BuffDouble : BuffVal<double>
{
     public BuffDouble():base()
     {
     }
    
    public override BuffBucketBase GenNewBucket()
    {
        return new BuffBucketDouble
        {            
            instanceTagPre = instanceTagPre,
            targetTag = targetTag
        };
    }
}


/**
 * 存储一个Buff集合的基本类，提供了对Buff数据的一些基本操作方法
 **/
public abstract class BuffBucketBase
{
    // 标记，所服务的对象：放在这里是为了工厂.Gen的时候结构清晰，而且还能通过BuffBase来控制生成何种Bucket
    public string targetTag;
    
    // 实例标识
    public string instanceTagPre;

    // 构造函数
    protected BuffBucketBase()
    {
    }

    // 当前保存的Buff标志（实例化id + 属性id）
    public string tag
    {
        get
        {
            return instanceTagPre + targetTag;
        }
    }
    
    // 添加新实例，主要是根据由基础类决定
    public virtual bool AddEntity(BuffBase newEntity)
    {
        // The base bucket rejects every buff and logs the attempt.
        ZDebug.Log("caossinima!!");
        return false;
    }
    
    // 删除实例，要求传入ID 
    public virtual void DelEntity(long id)
    {
           
    }
}

/**
 * 条件类型为T的所有Buff集合
 **/
public abstract class BuffBucketVal<T> : BuffBucketBase
{
    /// <summary>
    /// Buffs are kept in insertion order, which decides what FirstValid returns.
    /// </summary>
    public List<BuffVal<T>> bufList = new List<BuffVal<T>>();
	
    protected BuffBucketVal() : base()
    {
    }


    
    /// <summary>
    /// Returns the first valid buff in insertion order; if none is valid, valid is false and the
    /// result is default(T).
    /// </summary>
    public  T GetValidValFirstVal(ref  bool valid)
    {
        valid = false;

        foreach (var buf in bufList)
        {
            if (buf.isValid())
            {
                valid = true;
                return buf.val;
            }
        }

        return default(T);
    }
    
    /// <summary>
    /// An empty list returns default with valid false. Otherwise valid is set true before
    /// GetValFromList; the numeric overrides leave it true, so a bucket whose buffs have all
    /// expired returns 0 with valid true.
    /// </summary>
    public virtual T GetValidValBySum(ref bool valid)
    {
        valid = false;

        List<BuffVal<T>> validList = new List<BuffVal<T>>();

        if (bufList.Count <= 0)
            return default(T);

        foreach (var buf in bufList)
        {
            if (buf.isValid())
            {
                validList.Add(buf);
            }
        }

        valid = true;

        return GetValFromList(validList, ref valid);
    }
    
    
    public virtual T GetValFromList(List<BuffVal<T>> validList, ref bool valid)
    {
        // The base reports invalid; only the numeric buckets compute a sum.
        valid = false;
        
        return default(T);
    }
    
    /// <summary>
    /// Any policy other than FirstValid or Sum yields default(T) with valid false.
    /// </summary>
    public T GetValidVal(ref bool valid, GetValEnum policy)
    {
        if (policy == GetValEnum.FirstValid)
        {
            return GetValidValFirstVal(ref valid);
        }
        else if (policy == GetValEnum.Sum)
        {
            return GetValidValBySum(ref valid);
        }

        valid = false;
        
        return default(T);
    }



    // 插入实例
    public override bool AddEntity(BuffBase newEntity)
    {
        // A buff of a different value type casts to null and is rejected with a log; for example,
        // a BuffFloat offered to a BuffBucketInt32.
        BuffVal<T> real_entity = newEntity as BuffVal<T>;

        if (real_entity == null)
        {            
            ZDebug.Log("tag insert err: type wrong " + this.tag);
            return false;
        }

        // A tag mismatch is rejected without a log, and nothing checks for duplicates, so the same
        // buff can be added twice.
        if (newEntity.tag == this.tag)
        {
            bufList.Add(real_entity);
            return true;
        }

        return false;
    }

    // 删除实例，要求传入ID 
    public override void DelEntity(long id)
    {
        // Only the first buff with a matching index is removed; an unknown id leaves the list
        // unchanged.
        int? removeIndex = null;

        int cur_index = -1;
        foreach (var e in bufList)
        {
            cur_index++;
            if (e.index == id)
            {                
                removeIndex = cur_index;
                break;
            }
        }

        if (removeIndex.HasValue)
        {
            bufList.RemoveAt(removeIndex.Value);
        }
    }
}

/*
 *  为了对条件类型为T的BufManager实现Seri协议，必须让所有T的BufManager具有统一的父类（非模板）
 */

public class BuffBucketGeneral<T> : BuffBucketVal<T>
{
    public BuffBucketGeneral() : base()
    {
    }

}

public class BuffBucketInt64 : BuffBucketVal<long>
{
    public BuffBucketInt64()
        : base()
    {
    }

    /// <summary>
    /// The sum has no checked block here, so what happens on overflow depends on the project's
    /// overflow-checking setting.
    /// </summary>
    public override long GetValFromList(List<BuffVal<long>> validList, ref bool valid)
    {
        long total = 0;

        foreach (var i in validList)
        {
            total += i.val;
        }

        return total;
    }
}
public class BuffBucketUInt64 : BuffBucketVal<UInt64>
{
    public BuffBucketUInt64()
        : base()
    {
    }

    public override UInt64 GetValFromList(List<BuffVal<UInt64>> validList, ref bool valid)
    {
        UInt64 total = 0;

        foreach (var i in validList)
        {
            total += i.val;
        }

        return total;
    }
}
public class BuffBucketUInt32 : BuffBucketVal<UInt32>
{
    public BuffBucketUInt32()
        : base()
    {
    }

    public override UInt32 GetValFromList(List<BuffVal<UInt32>> validList, ref bool valid)
    {
        UInt32 total = 0;

        foreach (var i in validList)
        {
            total += i.val;
        }

        return total;
    }
}
public class BuffBucketInt32 : BuffBucketVal<int>
{
    public BuffBucketInt32()
        : base()
    {
    }

    public override int GetValFromList(List<BuffVal<int>> validList, ref bool valid)
    {
        int total = 0;

        foreach (var i in validList)
        {
            total += i.val;
        }

        return total;
    }
}

public class BuffBucketFloat : BuffBucketVal<float>
{
    public BuffBucketFloat():base()
    {
    }

    public override float GetValFromList(List<BuffVal<float>> validList, ref bool valid)
    {
        // For example, valid buffs of 0.5 and 1.25 sum to 1.75; an empty valid list gives 0.
        float total = 0;

        foreach (var i in validList)
        {
            total += i.val;
        }

        return total;
    }
}

public class BuffBucketDouble : BuffBucketVal<double>
{
    public BuffBucketDouble()
        : base()
    {
    }

    public override double GetValFromList(List<BuffVal<double>> validList, ref bool valid)
    {
        double total = 0;

        foreach (var i in validList)
        {
            total += i.val;
        }

        return total;
    }
}
