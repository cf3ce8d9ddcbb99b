/*
 * Tweens a scale factor from fromValue to toValue and sets GetFunction().size to the size captured
 * at start times that factor.
 */
using UnityEngine;
using Ease = U2D.Extension.Tween.Ease;

public class U2DActionSizeScale : U2DActionTween
{
    // 构造函数
    public U2DActionSizeScale(Vector2 fromValue, Vector2 toValue, float duration, Ease.U2DEase easing)
      : base("position", fromValue, toValue, duration, easing)
    {
        this.valueType = TYPE_VECTOR2;
    }

    private Vector2 oriSize;

    protected override void InitValue()
    {
        this.value = fromValue;
        this.oriSize = this.GetFunction().size;
    }

    protected override void ApplyValue()
    {
        var scale = (Vector2)(this.value);
        // Scaling is per axis: an original size of (100,50) at scale (0.5,2) gives (50,100).
        this.GetFunction().size = new Vector2(oriSize.x * scale.x, oriSize.y * scale.y);
    }

}
