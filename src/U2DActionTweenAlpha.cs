/*
 * Eases GetFunction().alpha from its value at start to toValue as a single float.
 */
using UnityEngine;
using Ease = U2D.Extension.Tween.Ease;

public class U2DActionTweenAlpha : U2DActionTween
{
    // 构造
    public U2DActionTweenAlpha(object toValue, float duration, Ease.U2DEase easing)
         : base("U2DActionTweenAlpha", toValue, duration, easing)
    {
        // toValue must be a boxed float, since Sample unboxes it with an exact float cast.
        this.valueType = TYPE_SINGLE;
    }

    protected override void InitValue()
    {
        base.InitValue();
        this.value = (GetFunction().alpha);
    }

    protected override void ApplyValue()
    {
        GetFunction().alpha = (float)value;
    }
}
