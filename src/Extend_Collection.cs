/*
 * In-place list helpers: an element swap, and a Fisher–Yates shuffle built on it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extend_Collection
{
    public static void swap<T>(this List<T> list, int i, int j)
    {
        T tmp = list[i];
        list[i] = list[j];
        list[j] = tmp;
    }

    /// <summary>
    /// 打乱列表
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        int len = list.Count;
        for (int i = 0; i < len; ++i)
        {
            // The int overload excludes len, so target lies in i..len-1.
            int target = Random.Range(i, len);
            swap<T>(list, i, target);
        }
    }
}
