/*
 * Tweens GetFunction().position between two fixed Vector2 points.
 */
using UnityEngine;
using Ease = U2D.Extension.Tween.Ease;

public class U2DActionMove : U2DActionTween
{
    // 构造
    public U2DActionMove(Vector2 fromValue, Vector2 toValue, float duration, Ease.U2DEase easing)
         : base("position", fromValue, toValue, duration, easing)
    {
        this.valueType = TYPE_VECTOR2;
    }

    protected override void InitValue()
    {
        // Execute finishes at once while value is null, and Sample unboxes it as a Vector2, so it
        // must be set here.
        this.value = fromValue;
    }

    protected override void ApplyValue()
    {
        this.GetFunction().position = (Vector2)value;
    }
}
