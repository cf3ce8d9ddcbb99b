/*
 * Keeps one multicast delegate per key. Registerobserve appends, so all observers of a key run in
 * registration order with the same args. Notify on a key with no observers does nothing.
 */
using System.Collections.Generic;

namespace U2D.DesignPattern
{
    /// <summary>
    /// 被观察者：按key登记观察者的回调，Notify时回调该key下的所有观察者。
    /// </summary>
    public class BasicBeobserve
    {
        public delegate void ObserveCallback(BasicBeobserve beObserve, string key, params object[] args);

        private readonly Dictionary<string, ObserveCallback> observers = new Dictionary<string, ObserveCallback>();

        public void Registerobserve(string key, ObserveCallback callback)
        {
            ObserveCallback old;
            observers.TryGetValue(key, out old);
            observers[key] = old + callback;
        }

        public void Notify(string key, params object[] args)
        {
            ObserveCallback callback;
            if (observers.TryGetValue(key, out callback) && callback != null)
            {
                callback(this, key, args);
            }
        }
    }
}
