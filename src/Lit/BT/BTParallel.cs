/*
 * A parallel composite that ticks every child on each tick, with no early exit, then folds their
 * results into one.
 */
namespace Lit.BT
{
    /// <summary>
    /// 并行选择器
    /// 当所有节点都成功，则返回成功，
    /// 当有节点失败，则返回失败
    /// </summary>
    public class BTParallel : BTNode
    {

        public override BTResult Tick()
        {
            // A node with no children counts as Failure.
            if (children == null || children.Count == 0)
            {
                return BTResult.Failure;
            }

            // Running children fall into neither count. With three children returning Success,
            // Running, Success there are 0 failures and 2 of 3 successes, so the result is
            // Running.
            int failedNodeAmount = 0;
            int successNodeAmount = 0;
            for (int i = 0; i < children.Count; ++i)
            {

                BTResult nodeResult = children[i].Tick();

                if (nodeResult == BTResult.Failure)
                {
                    failedNodeAmount++;
                }
                else if (nodeResult == BTResult.Success)
                {
                    successNodeAmount++;
                }
            }
            //一旦发现有节点失败，就直接返回失败
            if (failedNodeAmount > 0)
            {
                return BTResult.Failure;
            }
            //都成功，才是成功
            else if (successNodeAmount == children.Count)
            {
                return BTResult.Success;
            }
            else
            {
                return BTResult.Running;
            }
        }
    }

}
