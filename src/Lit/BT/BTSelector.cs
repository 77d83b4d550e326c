/*
 * A priority selector: ticks children in order until one succeeds or runs, and on the next tick
 * resumes from the child that was running.
 */
namespace Lit.BT
{
    /// <summary>
    /// 选择器
    /// 一旦Success则，重置成员变量。
    /// 一旦Running则进入下个Tick
    /// 一旦Failure则进入下个Node
    /// </summary>
    public class BTSelector : BTNode
    {
        private int runingNodeIndex;

        /// <summary>
        /// Ticks the child nodes sequentially.
        /// </summary>
        public override BTResult Tick()
        {
            //防止逻辑出错
            if (children == null || children.Count == 0)
            {
                return BTResult.Failure;
            }

            BTResult res = BTResult.Failure;

            // The saved index is read and then cleared, so any outcome other than Running makes
            // the next tick start at child 0.
            int startIndex = runingNodeIndex;
            runingNodeIndex = 0;
            // Children before startIndex are skipped while resuming; if child 1 was running, child
            // 0 is not ticked.
            for (int i = startIndex; i < children.Count; ++i)
            {
                BTResult nodeResult = children[i].Tick();

                //使用Tick顺序获取孩子节点的res值
                if (nodeResult == BTResult.Running)
                {
                    runingNodeIndex = i;
                    res = nodeResult;
                    break;
                }
                //如果成功
                if (nodeResult == BTResult.Success)
                {
                    runingNodeIndex = 0;
                    res = nodeResult;
                    break;
                }
                //如果失败继续进入下一个节点
            }
            return res;
        }
    }
}
