/*
 * Asks the engine to unload unreferenced assets, then forces a managed garbage collection.
 */
using System;
using UnityEngine;

namespace U2D.Util
{
    public static class CommonUtil
    {
        /// <summary>
        /// 卸载不再使用的资源并回收内存。
        /// </summary>
        public static void TryFreeMemory()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
