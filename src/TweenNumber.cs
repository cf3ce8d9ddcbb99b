/*
 * Drives an untyped value animation. The tweener supplies only the progress factor, and a delegate
 * set by the caller turns factor, from and to into whatever is displayed. Begin stops any
 * unfinished earlier run on the same object before restarting it.
 */
using UnityEngine;

public class TweenNumber : UITweener
{
    public delegate void OnUpdateNumber(float factor,object from,object to);

    public object from;
    public object to;

    public OnUpdateNumber onUpdateNumber;

    public bool isFinished = false;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (onUpdateNumber != null)
        {
            onUpdateNumber(factor, from, to);
        }

        // Records completion so Begin can tell whether an earlier run is still in progress.
        this.isFinished = isFinished;
    }

    /// <summary>
    /// Raises the finish callback and message even for an interrupted run, but samples the final
    /// value only when the run had already finished.
    /// </summary>
    public void Stop()
    {
        if (isFinished)
            Sample(1f, true);
        if (onFinished != null)
            onFinished(this);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }


    static public TweenNumber Begin(GameObject go, float duration, object from, object to)
    {
        TweenNumber comp = go.GetComponent<TweenNumber>();

        if (null != comp && !comp.isFinished)
        {
            comp.Stop();
        }

        comp = UITweener.Begin<TweenNumber>(go, duration);
        comp.from = from;
        comp.to = to;
        comp.isFinished = false;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }

        return comp;
    }
}
