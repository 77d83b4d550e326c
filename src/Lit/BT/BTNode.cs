/*
 * Base class of every behaviour-tree node: subclasses implement Tick to return a BTResult,
 * composites hold the children added through AddChild, and the logging helpers print only while
 * BTConfiguration enables them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lit.BT
{
    /// <summary>
    /// 节点基类
    /// </summary>
    public abstract class BTNode
    {
        /// <summary>
        /// 节点名称，调试学习用。不必要请不要填写
        /// </summary>
        public string name;

        /// <summary>
        /// This field is static, so one value is shared by every node of every tree.
        /// </summary>
        public static GameObject self; 

        /// <summary>
        /// 子节点
        /// </summary>
        protected List<BTNode> _children;
        public List<BTNode> children
        {
            get 
            { 
                return _children; 
            }
        }

        /// <summary>
        /// 刷新节点
        /// </summary>
        public abstract BTResult Tick();

        /// <summary>
        /// 提供激活函数，用于实现节点的初始化。您可以不使用
        /// </summary>
        public virtual void Activate() { }


        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="aNode">A node.</param>
        public virtual void AddChild(BTNode aNode)
        {
            // The list is created lazily, so children stays null for a node that never got a
            // child; the composites test for that before ticking.
            if (_children == null)
            {
                _children = new List<BTNode>();
            }

            // Null nodes are dropped without notice.
            if (aNode != null)
            {
                _children.Add(aNode);
            }
        }

        #region 以下三个函数用于debug打印日志
        /// <summary>
        /// info is a format string filled from ps, as with string.Format.
        /// </summary>
        public void Log(string info, params object[] ps)
        {
            if (BTConfiguration.ENABLE_BTACTION_LOG)
            {
                Debug.LogFormat(info, ps);
            }
        }

        public void Error(string info, params object[] ps)
        {
            if (BTConfiguration.ENABLE_BTACTION_LOG)
            {
                Debug.LogErrorFormat(info, ps);
            }
        }

        public void Warring(string info, params object[] ps)
        {
            if (BTConfiguration.ENABLE_BTACTION_LOG)
            {
                Debug.LogWarningFormat(info, ps);
            }
        }
        #endregion
    }

}
