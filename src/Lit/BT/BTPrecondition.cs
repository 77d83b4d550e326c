/*
 * Base for condition leaves: Tick maps Check's true to Success and false to Failure, never
 * Running.
 */
namespace Lit.BT
{
    /// <summary>
    /// 前提条件->检测一种条件是否满足
    /// </summary>
    public abstract class BTPrecondition : BTNode
    {
        /// <summary>
        /// 检测是否满足条件
        /// </summary>
        public abstract bool Check();

        public override BTResult Tick()
        {
            return Check() ? BTResult.Success : BTResult.Failure;
        }
    }
}
