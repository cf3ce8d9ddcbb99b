/*
 * Extends TweenParam<T> with two further targets, next and FinalTo, each with its own duration,
 * giving four values in all. The base receives only from, to, duration, delay and onFinish; the
 * extra stages are held in this class's own properties.
 */
using System.Linq;

namespace U2D.ViewModel.Dlgs.UITween
{
    public class TweenParam4<T>: TweenParam<T>
    {
        /// <summary>
        /// Full constructor; the other two chain to it and set delay to 0.
        /// </summary>
        public TweenParam4(T from, T to, T next, T finalTo,
                float duration, float nextDuration, float finalDuration,
                float delay, UITweenUtil.OnFinish onFinish)
            : base(from, to, duration, delay, onFinish)
        {
            FinalTo = finalTo;
            FinalDuration = finalDuration;
            this.next = next;
            this.nextDuration = nextDuration;
        }

        /// <summary>
        /// Passes a null onFinish, so no finish callback is stored.
        /// </summary>
        public TweenParam4(T from, T to, T next, T finalTo, float duration, float nextDuration, float finalDuration)
            : this(from, to, next, finalTo, duration, nextDuration, finalDuration, 0, null)
        {
        }

        /// <summary>
        /// Keeps the given onFinish while fixing delay at 0.
        /// </summary>
        public TweenParam4(T from, T to, T next, T finalTo, float duration, float nextDuration, float finalDuration,
            UITweenUtil.OnFinish onFinish)
            : this(from, to, next, finalTo, duration, nextDuration, finalDuration, 0, onFinish)
        {
        }

        public T FinalTo { get; set; }
        public float FinalDuration { get; set; }
        public T next { get; set; }
        public float nextDuration { get; set; }
    }
}
