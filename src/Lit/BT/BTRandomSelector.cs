/*
 * A selector that tries its children in a random order and remembers a child that returned
 * Running, ticking only that child on later ticks until it finishes.
 */
namespace Lit.BT
{
    /// <summary>
    /// 打乱选择器
    /// 随机开始，Running,
    /// 一旦Success则，重置成员变量。进入下个Tick
    /// 一旦有Failure则进入下个Node
    /// </summary>
    public class BTRandomSelector : BTNode
    {
        //正在运作的节点
        private BTNode runingNode;

        /// <summary>
        /// Ticks the child nodes sequentially.
        /// </summary>
        public override BTResult Tick()
        {
            //防止逻辑错误
            if (children == null || children.Count == 0)
            {
                return BTResult.Failure;
            }

            //如果记忆中存在节点
            if (runingNode != null)
            {
                // If the remembered child fails, control falls through to a fresh shuffled pass,
                // where that same child may be ticked again in this tick.
                BTResult nodeResult = runingNode.Tick();
                //如果仍在运作
                if (nodeResult == BTResult.Running)
                {
                    return BTResult.Running;
                }
                else if (nodeResult == BTResult.Success)
                {
                    runingNode = null;
                    return BTResult.Success;

                }
                //一旦出现Failure，就继续
            }
            //如果记忆中不存在节点，或者上次失败了
            runingNode = null;
            //随机排
            children.Shuffle();
            // The Shuffle above reorders the children list itself. res stays Failure only when
            // every child fails.
            BTResult res = BTResult.Failure ;
            for (int i = 0; i < children.Count; ++i)
            {
                //使用Tick顺序获取孩子节点的res值
                BTResult nodeResult = children[i].Tick();

                //如果节点返回Running
                if (nodeResult == BTResult.Running)
                {
                    //设置正在运作的节点为该节点
                    runingNode = children[i];
                    // Remembered so that the next tick resumes this child directly and skips the
                    // shuffle.
                    res = nodeResult;
                    break;
                }
                //如果返回Success
                else if (nodeResult == BTResult.Success)
                {

                    res = nodeResult;
                    // Success leaves runingNode null, so the next tick shuffles again.
                    break;
                }
                
            }
            return res;
        }

    }

}
