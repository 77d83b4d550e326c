/*
 * Holds the string tags that name each buff kind, as shared read-only values for comparisons.
 */
using UnityEngine;

public class BuffTargetDesc
{
    public static readonly string speedShoe = "JiaSuXie";
    public static readonly string jingZhongZhao = "jingZhongZhao";
    public static readonly string attackBuf = "attackBuf";

    public static readonly string speedPassive = "speedPassive";//减速buff
    public static readonly string speedFrozen = "speedFrozen";//冰冻buff
    public static readonly string attackFrozen = "attackFrozen";//冰冻buff
}
