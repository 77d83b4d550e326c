using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root of a pooled mine: its MineBullet children, one per weapon level, named "level1".."levelN".
/// </summary>
public class MineBase : MonoBehaviour
{
    [HideInInspector]
    public List<MineBullet> mines = new List<MineBullet>();

    void Awake()
    {
        // Children are read directly so inactive levels are listed too.
        mines.Clear();
        foreach (Transform child in transform)
        {
            MineBullet mine = child.GetComponent<MineBullet>();
            if (mine)
                mines.Add(mine);
        }
    }
}
