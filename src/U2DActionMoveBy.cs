/*
 * Moves GetFunction().position by a fixed offset, starting wherever the position is when the
 * action initializes.
 */
using UnityEngine;
using Ease = U2D.Extension.Tween.Ease;

public class U2DActionMoveBy : U2DActionTween
{
    private Vector2 byValue;
    //构造
    public U2DActionMoveBy(Vector2 byValue, float duration, Ease.U2DEase easing)
        : base("position", Vector2.zero, duration, easing)
    {
        this.byValue = byValue;
        this.valueType = TYPE_VECTOR2;
    }

    protected override void Initialize()
    {
        base.Initialize();
        // base.Initialize has already set fromValue from the current position; e.g. position (2,3)
        // with byValue (1,-1) gives toValue (3,2).
        this.toValue = (Vector2)this.fromValue + this.byValue;
    }

    protected override void InitValue()
    {
        this.value = this.GetFunction().position;
    }

    protected override void ApplyValue()
    {
        this.GetFunction().position = (Vector2)(this.value);
    }
}
