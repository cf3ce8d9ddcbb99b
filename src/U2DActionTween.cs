/*
 * Base for actions that ease a value over a duration, keeping start, end and current values boxed
 * as object and tagged by valueType. Initialize calls the subclass's InitValue, which seeds value,
 * and when no start was passed to the constructor it uses that value as fromValue. Each Execute
 * clamps the elapsed time to the duration and calls Sample, which eases the value by its type and
 * then calls ApplyValue so the subclass can write it to its target.
 */
using UnityEngine;
using U2D.DesignPattern;
using Ease = U2D.Extension.Tween.Ease;
using U2D.Mgrs.Log;

//-------------------------------------------------
//! @brief 可缓动行为，是生成某种缓动的基类
//-------------------------------------------------
public class U2DActionTween : U2DAction
{
    /// <summary>
    /// Sample switches on these tags; TYPE_INVALID has no case, so an unmatched tag leaves value
    /// unchanged but ApplyValue still runs.
    /// </summary>
    protected const int TYPE_SINGLE = 0;// float
    protected const int TYPE_DOUBLE = 1;// double
    protected const int TYPE_INT = 2;// int
    protected const int TYPE_VECTOR2 = 3;// vector2
    protected const int TYPE_VECTOR3 = 4;// vector3
    protected const int TYPE_COLOR = 5;// color
    protected const int TYPE_INVALID = 6;// 无效的类型

    /// <summary>
    /// Values are unboxed with exact casts in Sample, so the boxed type must match valueType or an
    /// InvalidCastException is thrown.
    /// </summary>
    protected object fromValue = null;// float, double, int, vector2, vector3, color
    protected object toValue = null;// float, double, int, vector2, vector3, color
    protected object value = null;
    protected int valueType = TYPE_SINGLE;
    protected Ease.U2DEase easing = null;
    /// <summary>
    /// Set by the constructor that takes no start value; Initialize then copies the value seeded by
    /// InitValue into fromValue.
    /// </summary>
    bool getFromValue = false;


    public U2DActionTween(string name, object fromValue, object toValue, float duration, Ease.U2DEase easing)
         : base(name)
    {
        this.fromValue = fromValue;
        this.toValue = toValue;
        this._duration = duration;
        this.easing = easing;
    }

    // 构造
    public U2DActionTween(string name, object toValue, float duration, Ease.U2DEase easing)
         : base(name)
    {
        this.getFromValue = true;
        this.toValue = toValue;
        this._duration = duration;
        this.easing = easing;
    }


    protected override void Initialize()
    {
        base.Initialize();
        if (owner == null)
        {
            Singleton<LogManager>.Instance.LogError("U2DAction 's owner can't be null.");
        }

        // InitValue must run before the copy below, since fromValue comes from the value it sets.
        this.InitValue();
        if (this.getFromValue)
        {
            fromValue = value;
        }

    }

    protected virtual void InitValue()
    {
    }

    protected virtual void Sample(float time)
    {
        switch (valueType)
        {
            case TYPE_SINGLE:
                value = easing.ease(time, (float)fromValue, (float)toValue - (float)fromValue, this._duration);
                break;
            case TYPE_DOUBLE:
                // The double case is eased in float precision and boxed back as double.
                value = (double)easing.ease(time, (float)(double)fromValue, (float)((double)toValue - (double)fromValue), this._duration);
                break;
            case TYPE_INT:
                value = easing.ease(time, (int)fromValue, (int)toValue - (int)fromValue, this._duration);
                break;
            case TYPE_VECTOR2:
            {
                Vector2 end = (Vector2)toValue;
                Vector2 start = (Vector2)fromValue;
                // The current value is unboxed as a vector, so InitValue must have set it to one
                // of the matching type.
                Vector2 vec = (Vector2)value;
                // An axis with no change keeps the start value without calling the easing; e.g.
                // start (0,5) and end (10,5) eases x and holds y at 5.
                if ((end - start).x != 0)
                {
                    vec.x = easing.ease(time, start.x, (end - start).x, this._duration);
                }
                else
                {
                    vec.x = start.x;
                }
                if ((end - start).y != 0)
                {
                    vec.y = easing.ease(time, start.y, (end - start).y, this._duration);
                }
                else
                {
                    vec.y = start.y;
                }

                value = vec;
            }
                break;
            case TYPE_VECTOR3:
            {
                Vector3 end = (Vector3)toValue;
                Vector3 start = (Vector3)fromValue;
                Vector3 vec = (Vector3)value;
                if ((end - start).x != 0)
                {
                    vec.x = easing.ease(time, start.x, (end - start).x, this._duration);
                }
                else
                {
                    vec.x = start.x;
                }
                if ((end - start).y != 0)
                {
                    vec.y = easing.ease(time, start.y, (end - start).y, this._duration);
                }
                else
                {
                    vec.y = start.y;
                }
                if ((end - start).z != 0)
                {
                    vec.z = easing.ease(time, start.z, (end - start).z, this._duration);
                }
                else
                {
                    vec.z = start.z;
                }

                value = vec;
            }
                break;
            case TYPE_COLOR:
            {
                Color end = (Color)toValue;
                Color start = (Color)(fromValue);
                // All four channels are eased, with no zero-change shortcut.
                var R = easing.ease(time, start.r, end.r - start.r, this._duration);
                var G = easing.ease(time, start.g, end.g - start.g, this._duration);
                var B = easing.ease(time, start.b, end.b - start.b, this._duration);
                var A = easing.ease(time, start.a, end.a - start.a, this._duration);
                value = new Color(R, G, B, A);
            }
                break;
        }
        ApplyValue();
    }

    protected virtual void ApplyValue()
    {
    }

    protected override bool Execute()
    {
        // With no seeded value the tween finishes at once without sampling, jumping time to the
        // duration.
        if (value == null)
        {
            time = this._duration;
            return true;
        }

        if (time > this._duration)
        {
            time = this._duration;
        }

        Sample(time);

        // Completion needs time to equal the duration exactly, which the clamp above ensures once
        // it is passed; e.g. duration 1 and time 1.2 samples at 1 and returns true, while time 0.5
        // returns false.
        if (time == this._duration)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
