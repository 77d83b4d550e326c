using UnityEngine;

namespace Lit.BT
{
    /// <summary>
    /// 行为树
    /// </summary>
    public abstract class BTTree : MonoBehaviour
    {
        //行为树的根节点
        protected BTNode _root;

        //行为树是否运作
        public bool isRunning = true;


        //刷新间隔
        public float tickInterval = 0.2f;

        //下次刷新时间
        private float lastTickTime = 0f;

        public virtual void Init()
        {
        }

        void Awake()
        {
            Init();
            // Init must have assigned _root before this call.
            _root.Activate();
        }

        // Update is called once per frame
        void Update()
        {
            if (isRunning == false)
            {
                return;
            }

            //we only tick at our interval.
            if (lastTickTime < Time.time)
            {
                _root.Tick();
                lastTickTime = Time.time + tickInterval;
            }
        }
    }
}
