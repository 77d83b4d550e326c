/*
 * A parallel composite that ticks all children each time and fails only when every child fails.
 */
namespace Lit.BT
{
    /// <summary>
    /// 并行选择器,所有节点都失败才是失败
    /// </summary>
    public class BTParallelFlexible : BTNode
    {
        public BTParallelFlexible()
        {
        }

        public override BTResult Tick()
        {
            // An empty node fails.
            if (children == null || children.Count == 0)
            {
                return BTResult.Failure;
            }

            int failedNodeAmount = 0;
            for (int i = 0; i < children.Count; ++i)
            {
                BTResult nodeResult = children[i].Tick();
                if (nodeResult == BTResult.Failure)
                {
                    failedNodeAmount++;
                }
            }
            //都失败，才是失败
            if (failedNodeAmount == children.Count)
            {
                return BTResult.Failure;
            }
            else
            {
                // Any child that did not fail gives Running; this node never returns Success, even
                // when all children succeed.
                return BTResult.Running;
            }
        }
    }

}
