/*
 * Moves a value from a start value to an end value over a fixed duration and reports each step
 * through callbacks. The constructors store the owner, the two values, the duration, the easing
 * and the update callback, and leave the tween idle. Play resets the elapsed time and enables the
 * tween. Each Update advances the time, clamps it to the duration and passes Sample's result to
 * onUpdate. When the end is reached and onFinish is set, the tween is disabled and onFinish is
 * called; subclasses supply the value through Sample.
 */
using System;
using U2D.Extension.Tween.Ease;
using U2D.DesignPattern;

namespace U2D.Extension.Tween
{
    public class U2DTween<T>
    {
        public delegate void OnUpdateDelegate(T owner, Object value);
        public OnUpdateDelegate onUpdate;

        public delegate void OnFinishDelegate(T owner);
        /// <summary>
        /// No constructor sets onFinish, so it has to be assigned as a field.
        /// </summary>
        public OnFinishDelegate onFinish;

        /*
         *------------ 成员变量 --------------
         */

        /// <summary>
        /// 拥有者，当onUpdate方法被调用时，该对象会被函数的第一个参数传入
        /// </summary>
        protected T owner;
        /// <summary>
        /// 开始值
        /// </summary>
        protected Object fromValue;
        /// <summary>
        /// 结束值
        /// </summary>
        protected Object toValue;
        /// <summary>
        /// 从开始值到结束值经过的时间
        /// </summary>
        protected float duration;
        /// <summary>
        /// 缓动函数已经执行了多长时间
        /// </summary>
        protected float time;
        /// <summary>
        /// 缓动函数
        /// </summary>
        protected U2DEase ease;
        /// <summary>
        /// 缓动函数是否开始
        /// </summary>
        protected bool enabled;

        /*--------------------------
         * 构造函数
         *--------------------------*/

        public U2DTween(T owner, Object fromValue, Object toValue, float duration)
            : this(owner, fromValue, toValue, duration, U2DEasing.Linear)
        {
        }

        public U2DTween(T owner, Object fromValue, Object toValue, float duration, U2DEase ease)
            : this(owner, fromValue, toValue, duration, ease, null)
        {
        }

        public U2DTween(T owner, Object fromValue, Object toValue, float duration, U2DEase ease, OnUpdateDelegate onUpdate)
        {
            this.owner = owner;
            this.fromValue = fromValue;
            this.toValue = toValue;
            this.duration = duration;
            this.ease = ease;
            this.onUpdate = onUpdate;

            // A new tween does nothing in Update until Play is called.
            this.enabled = false;
            this.time = 0;
        }

        /*-------------------------
         * 成员方法
         *-------------------------*/

        /**
         * 开始执行缓动函数
         */
        public void Play()
        {
            time = 0;
            enabled = true;
        }

        /*
         * 计算经过时间为time的时候，应该返回的值
         */
        protected virtual Object Sample(float time)
        {
            return default(T);
        }

        public virtual void Update(float deltaTime)
        {
            if (!enabled)
            {
                return;
            }
            // Without onUpdate, a warning is logged on every call and the time does not advance.
            if (onUpdate == null)
            {
                Singleton<Mgrs.Log.LogManager>.Instance.LogWarning("U2DTween缺少必要的回调，该Tween将直接忽略");
                return;
            }
            time += deltaTime;
            // Example: with duration 1 and time 0.9, a deltaTime of 0.3 gives 1.2, which is
            // clamped to 1, so the last sample is taken exactly at the duration.
            if (time > duration)
            {
                time = duration;
            }
            onUpdate(owner, Sample(time));
            // With no onFinish the tween stays enabled and reports the end value again on every
            // later Update.
            if (time >= duration && onFinish != null)
            {
                enabled = false;
                onFinish(owner);
            }
        }
    }
}
