/*
 * Maps names to shared BasicBeobserve instances created on first registration, so observers
 * registered under a name are reached when Trap is later called with that same string.
 */
using System.Collections.Generic;
using U2D.DesignPattern;

namespace U2D.Util
{
    /// <summary>
    /// 埋点：RegisterBeobserve登记一个被观察者，Registerobserve在其上观察某个key，
    /// Trap(key)通知名为key的被观察者。没有登记的key被忽略。
    /// </summary>
    public static class TrapUtil
    {
        private static readonly Dictionary<string, BasicBeobserve> beobserves = new Dictionary<string, BasicBeobserve>();

        public static BasicBeobserve RegisterBeobserve(string name)
        {
            BasicBeobserve beobserve;
            // Returns the existing instance for a name, so repeated registrations share one.
            if (!beobserves.TryGetValue(name, out beobserve))
            {
                beobserve = new BasicBeobserve();
                beobserves.Add(name, beobserve);
            }
            return beobserve;
        }

        public static void Registerobserve(string name, string key, BasicBeobserve.ObserveCallback callback)
        {
            RegisterBeobserve(name).Registerobserve(key, callback);
        }

        public static void Trap(string key, params object[] args)
        {
            BasicBeobserve beobserve;
            // The key serves both as the observable's name and as the key passed to Notify; an
            // unknown key does nothing.
            if (beobserves.TryGetValue(key, out beobserve))
            {
                beobserve.Notify(key, args);
            }
        }
    }
}
