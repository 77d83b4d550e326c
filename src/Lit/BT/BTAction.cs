using UnityEngine;

namespace Lit.BT
{
    public abstract class BTAction : BTNode
    {
        /// <summary>
        /// The action's own GameObject; it hides the static BTNode.self.
        /// </summary>
        protected GameObject self; 

        public BTAction(GameObject self)
        {
            this.self = self;
        }

        /// <summary>
        /// An Action can't have any children
        /// </summary>
        public override void AddChild(BTNode aNode)
        {
            // Actions are leaves. The child is dropped and an error logged.
            Debug.LogError("BTAction: Cannot add a node into BTAction.");
        }

       
    }
}
