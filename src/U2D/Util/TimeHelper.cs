/*
 * Converts the engine's real time since startup from float seconds to whole milliseconds by
 * truncating: 1.2345 s gives 1234.
 */
using UnityEngine;

namespace U2D.Util
{
    public static class TimeHelper
    {
        /// <summary>
        /// 程序启动以来的毫秒数（引擎时钟，逐帧推进）。
        /// </summary>
        public static long GetTimeInMillis()
        {
            return (long)((double)Time.realtimeSinceStartup * 1000);
        }
    }
}
