/*
 * A sequence composite: ticks children in order while they succeed, stops at the first Running or
 * Failure, and resumes from a running child on the next tick.
 */
namespace Lit.BT
{
    /// <summary>
    /// 顺序挑选器
    /// 一旦Running则进入下个Tick
    /// 一旦Success则，重置成员变量并进入下个Node
    /// </summary>
    public class BTSequence : BTNode
    {
        private int runingNodeIndex;

        public override BTResult Tick()
        {
            //防止逻辑出错
            if (children == null || children.Count == 0)
            {
                return BTResult.Failure;
            }

            // res starts as Success, so a pass in which every child succeeds returns Success.
            BTResult res = BTResult.Success;
            int startIndex = runingNodeIndex;
            // The index is cleared up front and only Running sets it again, so after a success or
            // a failure the next tick restarts at child 0.
            runingNodeIndex = 0;
            for (int i = startIndex; i < children.Count; ++i)
            {
                BTResult nodeResult = children[i].Tick();

                //而且记录这个节点的位置，以便下次开始即在该处开始
                if (nodeResult == BTResult.Running)
                {
                    runingNodeIndex = i;
                    res = nodeResult;
                    break;
                }
                //只要有一个子节点失败就认为sequence都失败
                else if (nodeResult == BTResult.Failure)
                {
                    runingNodeIndex = 0;
                    res = nodeResult;
                    break;
                }
            }
            return res;
        }
    }
}
