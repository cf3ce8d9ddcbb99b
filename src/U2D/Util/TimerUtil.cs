/*
 * Keeps a lock-guarded table of timers, keyed by increasing ids, that any thread may add to or
 * delete from, while Update on the main thread fires whatever is due. Each entry holds an absolute
 * due time in milliseconds. A positive period moves that time forward after each firing; otherwise
 * the entry is removed before its callback runs.
 */
using System.Collections.Generic;
using System.Threading;

namespace U2D.Util
{
    /// <summary>
    /// 定时器：在主线程上每帧检查，到期时回调。delayMs之后第一次回调，periodMs大于0时此后每隔
    /// periodMs回调一次，否则回调一次后自动删除。可以在其他线程（如网络回调）中设置和删除。
    /// </summary>
    public static class TimerUtil
    {
        private class Timer
        {
            public long due;
            public long period;
            public TimerCallback callback;
            public object state;
        }

        private static readonly Dictionary<long, Timer> timers = new Dictionary<long, Timer>();
        private static long lastId;

        public static long SetTimer(long delayMs, long periodMs, TimerCallback callback, object state)
        {
            // 由U2DHelper每帧驱动，先确保它存在。
            U2DHelper helper = U2DHelper.Instance;
            Timer timer = new Timer();
            timer.due = TimeHelper.GetTimeInMillis() + delayMs;
            timer.period = periodMs;
            timer.callback = callback;
            timer.state = state;
            lock (timers)
            {
                // Ids start at 1 and only increase, so a stale id matches nothing in DeleteTimer
                // or GetTimer.
                timers.Add(++lastId, timer);
                return lastId;
            }
        }

        public static void DeleteTimer(long id)
        {
            lock (timers)
            {
                timers.Remove(id);
            }
        }

        /// <summary>
        /// 定时器是否还在：没有被删除，一次性定时器也还没有回调。
        /// </summary>
        public static bool GetTimer(long id)
        {
            lock (timers)
            {
                return timers.ContainsKey(id);
            }
        }

        /// <summary>
        /// 回调所有到期的定时器，按登记的先后。
        /// </summary>
        public static void Update()
        {
            long now = TimeHelper.GetTimeInMillis();
            List<long> ids;
            lock (timers)
            {
                // The snapshot is taken under the lock so callbacks may add or delete timers;
                // timers added during this pass wait for a later Update.
                ids = new List<long>(timers.Keys);
            }
            foreach (long id in ids)
            {
                Timer timer;
                lock (timers)
                {
                    // Rechecked for each id because an earlier callback in this pass may have
                    // deleted this timer.
                    if (!timers.TryGetValue(id, out timer) || timer.due > now)
                    {
                        continue;
                    }
                    if (timer.period > 0)
                    {
                        // Adds one period per Update, so a timer several periods behind fires once
                        // per Update until due passes now.
                        timer.due += timer.period;
                    }
                    else
                    {
                        timers.Remove(id);
                    }
                }
                // Runs outside the lock so other threads are not held while the callback runs.
                timer.callback(timer.state);
            }
        }
    }
}
