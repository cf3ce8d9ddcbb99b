/*
 * An NGUI tween that fades a UIWidget's alpha by interpolating linearly from from to to with the
 * tween factor.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/AlphaEx")]
public class TweenAlphaEx : UITweener
{
    private Transform mTrans;
    private UIWidget mWidget;

    public float from = 1f;
    public float to = 1f;

    public float alpha { get { return mWidget.alpha; } set { mWidget.alpha = value; } }
    void Awake()
    {
        mWidget = GetComponent<UIWidget>();
    }


    protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }


    static public TweenAlphaEx Begin(GameObject go, float duration, float alpha)
    {
        TweenAlphaEx comp = UITweener.Begin<TweenAlphaEx>(go, duration);
        // Begin fades from the widget's current alpha; a zero or negative duration applies the end
        // value at once and disables the tween.
        comp.from = comp.alpha;
        comp.to = alpha;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
