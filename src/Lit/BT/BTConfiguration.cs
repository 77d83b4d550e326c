/*
 * A global switch read by BTNode's Log, Error and Warring helpers.
 */
using UnityEngine;

namespace Lit.BT
{
    public static class BTConfiguration
    {

        /// <summary>
        /// 是否打开日志（日志输出较多，非开发期请关闭）
        /// </summary>
        public static bool ENABLE_BTACTION_LOG = true;

    }
}
