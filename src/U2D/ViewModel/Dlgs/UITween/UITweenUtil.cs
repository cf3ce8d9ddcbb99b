/*
 * Builds NGUI tweens on a CmdTarget's game object from parameter objects and chains them into
 * multi-leg and repeating animations. The TweenParam classes carry the duration, the delay, an
 * optional finish callback and the endpoint values. Each single-tween helper sets the start value,
 * starts the tween, applies the delay and hands the callback to RegisterCallback. The combination
 * helpers start each next leg inside the previous leg's finish delegate, so the order of legs
 * depends on onFinished firing. A repeat count is passed down and decremented on each recursive
 * call, and where a chain ends with no tween left to run, FinishTween invokes the callback
 * directly.
 */
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using UnityEngine;

namespace U2D.ViewModel.Dlgs.UITween
{

    /// <summary>
    /// Holds the timing settings shared by all parameter types. Duration and Delay go straight to
    /// the tweener, and OnFinish may be null.
    /// </summary>
    public class TweenParam
    {
        public TweenParam(float duration)
            : this(duration, 0)
        { }

        public TweenParam(float duration, float delay)
            : this(duration, delay, null)
        { }

        public TweenParam(float duration, float delay, UITweenUtil.OnFinish onFinish)
        {
            Duration = duration;
            Delay = delay;
            OnFinish = onFinish;
        }

        public float Duration { get; set; }
        public float Delay { get; set; }
        public UITweenUtil.OnFinish OnFinish { get; set; }
        /// <summary>
        /// Replaces the tweener's onFinished with a delegate that calls OnFinish with the given
        /// target. When OnFinish is null, the tweener's existing onFinished is left untouched.
        /// </summary>
        public void RegisterCallback(CmdTarget cmdTarget, UITweener tweener)
        {
            if (OnFinish != null)
            {
                tweener.onFinished = delegate
                {
                    OnFinish(cmdTarget);
                };
            }
        }

        /// <summary>
        /// Runs the callback at once without any tween. The repeating helpers use it when the count
        /// reaches zero or the target is null.
        /// </summary>
        public void FinishTween(CmdTarget cmdTarget)
        {
            if (OnFinish != null)
            {
                OnFinish(cmdTarget);
            }
        }
    }

    /// <summary>
    /// Adds a start value and an end value of the animated type.
    /// </summary>
    public class TweenParam<T> : TweenParam
    {

        public TweenParam(T from, T to, float duration, float delay, UITweenUtil.OnFinish onFinish)
            : base(duration, delay, onFinish)
        {
            From = from;
            To = to;
        }

        public TweenParam(T from, T to, float duration)
            : this(from, to, duration, 0, null)
        { }

        public TweenParam(T from, T to, float duration, UITweenUtil.OnFinish onFinish)
            : this(from, to, duration, 0, onFinish)
        { }

        public TweenParam(T from, T to, float duration, float delay)
            : this(from, to, duration, delay, null)
        { }

        public T From { get; set; }
        public T To { get; set; }
    }

    /// <summary>
    /// Carries only the end value; the caller takes the start from the object's current state, as
    /// TweenUIBreath does with the current scale.
    /// </summary>
    public class TweenParam1<T> : TweenParam
    {

        public TweenParam1(T to, float duration, float delay, UITweenUtil.OnFinish onFinish)
            : base(duration, delay, onFinish)
        {
            To = to;
        }

        public TweenParam1(T to, float duration)
            : this(to, duration, 0, null)
        { }

        public TweenParam1(T to, float duration, UITweenUtil.OnFinish onFinish)
            : this(to, duration, 0, onFinish)
        { }

        public T To { get; set; }
    }

    /// <summary>
    /// Describes two consecutive legs: From to To over Duration, then To to FinalTo over
    /// FinalDuration. Some repeating overloads instead go From to FinalTo first and then oscillate
    /// between FinalTo and To.
    /// </summary>
    public class TweenParam3<T> : TweenParam<T>
    {
        public TweenParam3(T from, T to, T finalTo, float duration, float finalDuration, float delay, UITweenUtil.OnFinish onFinish)
            : base(from, to, duration, delay, onFinish)
        {
            FinalTo = finalTo;
            FinalDuration = finalDuration;
        }

        public TweenParam3(T from, T to, T finalTo, float duration, float finalDuration)
            : this(from, to, finalTo, duration, finalDuration, 0, null)
        { }

        public TweenParam3(T from, T to, T finalTo, float duration, float finalDuration, UITweenUtil.OnFinish onFinish)
            : this(from, to, finalTo, duration, finalDuration, 0, onFinish)
        { }

        public TweenParam3(T from, T to, T finalTo, float duration, float finalDuration, float delay)
            : this(from, to, finalTo, duration, finalDuration, delay, null)
        { }

        public T FinalTo { get; set; }
        public float FinalDuration { get; set; }
    }

    public static class UITweenUtil
    {
        /// <summary>
        /// Smallest scale value, used in place of zero; SCALE_ZERO applies it to all three axes.
        /// </summary>
        public static readonly float SCALE_MIN_VALUE = 0.00001f;
        public static readonly Vector3 SCALE_ZERO = new Vector3(SCALE_MIN_VALUE, SCALE_MIN_VALUE, SCALE_MIN_VALUE);
        /// <summary>
        /// Adds a ButtonTweener only when the target has none, so repeated calls do not stack
        /// components; a null target is ignored.
        /// </summary>
        public static void AddButtonTween(CmdTarget cmdTarget)
        {
            if (null == cmdTarget)
                return;

            if (null == cmdTarget.GetComponent<ButtonTweener>())
                cmdTarget.AddComponent<ButtonTweener>();
        }
        /// <summary>
        /// Turns off the first component of the given type if it exists and is a Behaviour. A
        /// missing component, a component that is not a Behaviour or a null target leaves
        /// everything unchanged.
        /// </summary>
        public static void DisabledUITween(this CmdTarget cmdTarget, System.Type tweenType)
        {
            if (null == cmdTarget)
                return;
            var behaviour = cmdTarget.GetComponent(tweenType) as Behaviour;
            if (null != behaviour)
            {
                behaviour.enabled = false;
            }
        }

        /// <summary>
        /// Returns null only for a null target; otherwise it returns the started tween, so callers
        /// can attach their own onFinished.
        /// </summary>
        public static Tween2DPosition TweenUIPosition(this CmdTarget cmdTarget, TweenParam<Vector2> param)
        {
            if (null == cmdTarget)
                return null;

            var go = cmdTarget.GetComponent<Transform>().gameObject;

            // Sets x and y to From and keeps z, because Tween2DPosition.Begin reads the current
            // position as its start value.
            go.transform.localPosition = new Vector3(param.From.x, param.From.y, go.transform.localPosition.z);

            var tween = Tween2DPosition.Begin(go, param.Duration, param.To);
            tween.delay = param.Delay;
            param.RegisterCallback(cmdTarget, tween);

            return tween;
        }

        public static TweenScale TweenUIScale(CmdTarget cmdTarget, TweenParam<Vector3> param)
        {
            if (null == cmdTarget)
                return null;

            var go = cmdTarget.GetComponent<Transform>().gameObject;

            // Sets the scale before Begin so the tween starts from From.
            go.transform.localScale = param.From;

            var tween = TweenScale.Begin(go, param.Duration, param.To);
            tween.delay = param.Delay;
            param.RegisterCallback(cmdTarget, tween);

            return tween;
        }

        public static TweenAlpha TweenUIAlpha(this CmdTarget cmdTarget, TweenParam<float> param)
        {
            if (null == cmdTarget)
                return null;

            var go = cmdTarget.GetComponent<Transform>().gameObject;

            var tween = TweenAlpha.Begin(go, param.Duration, param.To);
            // Replaces the start value chosen by Begin with param.From; the object's alpha is not
            // set beforehand.
            tween.from = param.From;
            tween.delay = param.Delay;
            param.RegisterCallback(cmdTarget, tween);

            return tween;
        }

        public static TweenRotation TweenUIRotation(CmdTarget cmdTarget, TweenParam<Vector3> param)
        {
            if (null == cmdTarget)
                return null;

            var go = cmdTarget.GetComponent<Transform>().gameObject;

            // Writes from and to directly after the generic Begin, so the rotation starts at
            // param.From whatever the current rotation is.
            var tween = UITweener.Begin<TweenRotation>(go, param.Duration);
            tween.delay = param.Delay;
            tween.from = param.From;
            tween.to = param.To;
            param.RegisterCallback(cmdTarget, tween);

            return tween;
        }

        #region 一些组合动画
        /// <summary>
        /// Scales from the current local scale to param.To and back, for the given number of
        /// cycles, each cycle lasting param.Duration; the repeating TweenUIScale handles zero and
        /// negative counts.
        /// </summary>
        public static void TweenUIBreath(this CmdTarget cmdTarget, TweenParam1<Vector3> param, int times)
        {
            var _param = new TweenParam<Vector3>(cmdTarget.GetComponent<Transform>().localScale, param.To, param.Duration, param.Delay, param.OnFinish);
            TweenUIScale(cmdTarget, _param, times);
        }

        /// <summary>
        /// Runs the given number of cycles of From to To and back, each leg taking half of
        /// Duration, and then calls OnFinish. Example: Duration 1, Delay 0.2 and times 2 give 0.5 s
        /// legs: wait 0.2, From→To, To→From, then From→To, To→From with no wait, then OnFinish. A
        /// negative count runs a single PingPong tween that never calls OnFinish.
        /// </summary>
        public static void TweenUIAlpha(this CmdTarget cmdTarget, TweenParam<float> param, int times)
        {
            if (null == cmdTarget || times == 0)
            {
                param.FinishTween(cmdTarget);
                return;
            }

            // The half-duration leg gets a null callback, so RegisterCallback leaves onFinished
            // free for the assignment below.
            TweenParam<float> sparam = new TweenParam<float>(param.From, param.To, param.Duration / 2, param.Delay, null);
            var tween = TweenUIAlpha(cmdTarget, sparam);

            if (times > 0)
            {
                tween.onFinished = delegate
                {
                    sparam = new TweenParam<float>(param.To, param.From, param.Duration / 2);
                    var _tween = TweenUIAlpha(cmdTarget, sparam);
                    _tween.onFinished = delegate
                    {
                        // The delay applies only before the first cycle; this clears it on the
                        // caller's own param object, which is changed in place.
                        param.Delay = 0;
                        TweenUIAlpha(cmdTarget, param, --times);
                    };
                };
            }
            else if (times < 0)
            {
                // PingPong makes the single tween reverse over and over, so no chained legs or
                // finish callback are set up.
                tween.style = UITweener.Style.PingPong;
            }
        }

        /// <summary>
        /// Follows the same cycle scheme as the repeating TweenUIAlpha, on localScale, with each
        /// leg first set to its start value.
        /// </summary>
        public static void TweenUIScale(CmdTarget cmdTarget, TweenParam<Vector3> param, int times)
        {
            if (null == cmdTarget || times == 0)
            {
                param.FinishTween(cmdTarget);
                return;
            }

            TweenParam<Vector3> sparam = new TweenParam<Vector3>(param.From, param.To, param.Duration / 2, param.Delay, null);
            var tween = TweenUIScale(cmdTarget, sparam);

            if (times > 0)
            {
                tween.onFinished = delegate
                {
                    sparam = new TweenParam<Vector3>(param.To, param.From, param.Duration / 2);
                    var _tween = TweenUIScale(cmdTarget, sparam);
                    _tween.onFinished = delegate
                    {
                        param.Delay = 0;
                        TweenUIScale(cmdTarget, param, --times);
                    };
                };
            }
            else if (times < 0)
            {
                tween.style = UITweener.Style.PingPong;
            }
        }

        /// <summary>
        /// Runs two legs in a row: From to To over Duration after Delay, then To to FinalTo over
        /// FinalDuration with no delay, then the param's callback. Each leg starts where the
        /// previous one ended, so there is no jump.
        /// </summary>
        public static void TweenUIScale(CmdTarget cmdTarget, TweenParam3<Vector3> param)
        {
            TweenUIScale(cmdTarget, new TweenParam<Vector3>(param.From, param.To, param.Duration, param.Delay, delegate
            {
                TweenUIScale(cmdTarget, new TweenParam<Vector3>(param.To, param.FinalTo, param.FinalDuration, delegate
                {
                    param.FinishTween(cmdTarget);
                }));
            }));
        }

        /// <summary>
        /// Goes from From to FinalTo over Duration, then oscillates between FinalTo and To for the
        /// given number of cycles, each lasting FinalDuration, and passes OnFinish on to the end.
        /// Example with uniform scales From 0, To 1, FinalTo 1.2 and times 2: 0→1.2, then 1.2→1→1.2
        /// twice.
        /// </summary>
        public static void TweenUIScale(CmdTarget cmdTarget, TweenParam3<Vector3> param, int times)
        {
            var _param = new TweenParam<Vector3>(param.From, param.FinalTo, param.Duration, param.Delay, delegate(CmdTarget sender)
            {
                // This four-argument constructor sets no delay, so the oscillation starts at once.
                TweenUIScale(cmdTarget, new TweenParam<Vector3>(param.FinalTo, param.To, param.FinalDuration, param.OnFinish), times);
            });
            TweenUIScale(cmdTarget, _param);
        }

        /// <summary>
        /// Moves From to To, then To to FinalTo with no delay, and attaches OnFinish only to the
        /// second leg.
        /// </summary>
        public static void TweenUIPosition(CmdTarget cmdTarget, TweenParam3<Vector2> param)
        {
            if (null == cmdTarget)
                return;
            var p1 = new TweenParam<Vector2>(param.From, param.To, param.Duration, param.Delay, null);
            var tween = TweenUIPosition(cmdTarget, p1);

            // The first leg's params carry no callback, so onFinished is assigned directly on the
            // returned tween.
            tween.onFinished = delegate
            {
                var p2 = new TweenParam<Vector2>(param.To, param.FinalTo, param.FinalDuration, 0, param.OnFinish);
                TweenUIPosition(cmdTarget, p2);
            };
        }

        /// <summary>
        /// Moves From to To and back for the given number of cycles, each leg taking half of
        /// Duration, and then calls OnFinish. There is no PingPong branch here: a negative count
        /// moves further from zero with each decrement, so the chain of cycles repeats without end.
        /// </summary>
        public static void TweenUIPosition(CmdTarget cmdTarget, TweenParam<Vector2> param, int times)
        {
            if (null == cmdTarget || times == 0)
            {
                param.FinishTween(cmdTarget);
                return;
            }

            var p1 = new TweenParam<Vector2>(param.From, param.To, param.Duration / 2, param.Delay, null);
            var tween = TweenUIPosition(cmdTarget, p1);
            tween.onFinished = delegate
            {
                var p2 = new TweenParam<Vector2>(param.To, param.From, param.Duration / 2);
                var _tween = TweenUIPosition(cmdTarget, p2);
                _tween.onFinished = delegate
                {
                    param.Delay = 0;
                    TweenUIPosition(cmdTarget, param, --times);
                };
            };
        }

        /// <summary>
        /// Moves From to FinalTo over Duration, then oscillates FinalTo to To and back for the
        /// given number of cycles, each lasting FinalDuration, and finally calls the param's
        /// callback.
        /// </summary>
        public static void TweenUIPosition(CmdTarget cmdTarget, TweenParam3<Vector2> param, int times)
        {
            if (null == cmdTarget)
                return;

            TweenParam<Vector2> p1 = new TweenParam<Vector2>(param.From, param.FinalTo, param.Duration, param.Delay, delegate
            {
                var p2 = new TweenParam<Vector2>(param.FinalTo, param.To, param.FinalDuration, 0, delegate
                {
                    param.FinishTween(cmdTarget);
                });
                TweenUIPosition(cmdTarget, p2, times);
            });

            TweenUIPosition(cmdTarget, p1);
        }

        /// <summary>
        /// Runs three legs: From to To, To to next, then next to FinalTo. The second leg reuses
        /// param.Delay, so with a nonzero delay the object pauses at To; only the third leg starts
        /// at once.
        /// </summary>
        public static void TweenUIPosition(CmdTarget cmdTarget, TweenParam4<Vector2> param)
        {
            if (null == cmdTarget)
                return;

            TweenParam<Vector2> p1 = new TweenParam<Vector2>(param.From, param.To, param.Duration, param.Delay, delegate
            {

                var p2 = new TweenParam<Vector2>(param.To, param.next, param.nextDuration, param.Delay, delegate
                {
                    var p3 = new TweenParam<Vector2>(param.next, param.FinalTo, param.FinalDuration, 0, delegate
                    {
                        param.FinishTween(cmdTarget);
                    });

                    TweenUIPosition(cmdTarget, p3);
                });

                TweenUIPosition(cmdTarget, p2);
            });

            TweenUIPosition(cmdTarget, p1);
        }

        /// <summary>
        /// Alternates From to To and To to FinalTo, with each pair counting as one cycle; a
        /// negative count is passed on unchanged, so the pairs repeat indefinitely. A zero count or
        /// a null target returns without calling the param's callback.
        /// </summary>
        public static void TweenUIRotation(CmdTarget cmdTarget, TweenParam3<Vector3> param, int times)
        {
            if (null == cmdTarget || times == 0)
                return;
            var p1 = new TweenParam<Vector3>(param.From, param.To, param.Duration, param.Delay, delegate
            {
                var p2 = new TweenParam<Vector3>(param.To, param.FinalTo, param.FinalDuration, 0, delegate
                {
                    // With times 2: a pair of legs, recurse with 1, a pair of legs, recurse with
                    // 0, which stops.
                    TweenUIRotation(cmdTarget, param, times < 0 ? times : --times);
                });
                TweenUIRotation(cmdTarget, p2);
            });
            TweenUIRotation(cmdTarget, p1);
        }

        /// <summary>
        /// Rotates From to To, then oscillates To to next and back for the given number of cycles
        /// at nextDuration per cycle, then rotates To to FinalTo and calls the callback.
        /// </summary>
        public static void TweenUIRotation(CmdTarget cmdTarget, TweenParam4<Vector3> param, int times)
        {
            if (null == cmdTarget)
                return;

            TweenParam<Vector3> p1 = new TweenParam<Vector3>(param.From, param.To, param.Duration, param.Delay, delegate
            {

                var p2 = new TweenParam<Vector3>(param.To, param.next, param.nextDuration, 0, delegate
                {
                    // The oscillation ends back at To, so the last leg starts from To.
                    var p3 = new TweenParam<Vector3>(param.To, param.FinalTo, param.FinalDuration, 0, delegate
                    {
                        param.FinishTween(cmdTarget);
                    });

                    TweenUIRotation(cmdTarget, p3);
                });
                TweenUIRotation(cmdTarget, p2, times);
            });

            TweenUIRotation(cmdTarget, p1);
        }

        /// <summary>
        /// Follows the same cycle scheme as the repeating TweenUIAlpha, applied to rotation.
        /// </summary>
        public static void TweenUIRotation(CmdTarget cmdTarget, TweenParam<Vector3> param, int times)
        {
            if (null == cmdTarget || times == 0)
            {
                param.FinishTween(cmdTarget);
                return;
            }
            var p1 = new TweenParam<Vector3>(param.From, param.To, param.Duration / 2, param.Delay, null);
            var tween = TweenUIRotation(cmdTarget, p1);

            if (times > 0)
            {
                tween.onFinished = delegate
                {
                    var p2 = new TweenParam<Vector3>(param.To, param.From, param.Duration / 2);
                    var _tween = TweenUIRotation(cmdTarget, p2);
                    _tween.onFinished = delegate
                    {
                        param.Delay = 0;
                        TweenUIRotation(cmdTarget, param, --times);
                    };
                };
            }
            else if (times < 0)
            {
                tween.style = UITweener.Style.PingPong;
            }
        }
        #endregion

        /// <summary>
        /// Callback signature; it receives the target that the tween was started on.
        /// </summary>
        public delegate void OnFinish(CmdTarget cmdTarget);
    }
}
