using UnityEngine;

public enum WayPointMode
{
    /// <summary>
    /// 路点是绝对世界坐标
    /// </summary>
    ABS,

    /// <summary>
    /// 第一个点直接指定, 与ENTITY的当前相对坐标差值, 接下来的点都是每一个点与上一个点的相对坐标差值
    /// </summary>
    FIRST_DELTA,

    /// <summary>
    /// 所有点都是每一个点与上一个点的相对坐标差值
    /// </summary>
    DELTA,
}

public enum AnimStage
{
    start = 0,
    apply = 1,
    end = 2,
}

public enum EAxis
{
    X_AND_Y = 0,
    X_AND_Z = 1,
}

/// <summary>
/// Assigning this struct copies every field, but target remains a shared Transform reference.
/// </summary>
public struct JumpInfo
{
    public float time;
    public Vector3 speed;
    public Transform target;
    public Vector3 vSpeed;
    public float gravity;
}
