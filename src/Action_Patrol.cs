/*
 * A leaf action that logs its name and reports Success on every tick.
 */
using UnityEngine;
using Lit.BT;

/// <summary>
/// 漫游
/// </summary>
public class Action_Patrol : BTAction
{
    public Action_Patrol(GameObject self) : base(self)
    {
    }

    public override BTResult Tick()
    {
        Log("Action_Patrol");
        return BTResult.Success;
    }
}
