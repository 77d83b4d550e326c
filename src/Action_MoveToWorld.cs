using UnityEngine;
using Lit.BT;

/// <summary>
/// 移动到指定地点
/// </summary>
public class Action_MoveToWorld : BTAction
{
    private GameObject arrivePoint;
    public Action_MoveToWorld(GameObject self) : base(self)
    {
    }

    public override BTResult Tick()
    {
        Log("Action_MoveToWorld");

        if (arrivePoint == null)
        {
            // Looks up the nearest flee point once and keeps it for later ticks.
            arrivePoint = FleePointMgr.GetInst().GetNearestFleePoint(self);
            // Sends the character there once; its NavCtrl then steers it each frame, as the classic AI has it.
            if (arrivePoint != null)
            {
                self.GetComponent<NavCtrl>().canUpdateNav = true;
                self.GetComponent<NavCtrl>().BeginNav(arrivePoint.transform.position);
            }
        }

        // Always Running, so a selector parent stays on this child.
        return BTResult.Running;
    }
}
