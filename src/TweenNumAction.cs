/*
 * Starts a TweenNumber on a game object, from one value to another over a given duration, and ends
 * its ExecuteNode step at once without waiting for the tween. The optional callback is attached to
 * the tween's finish, so it runs later, after the step is already over.
 */
using UnityEngine;

public class TweenNumAction<T> : ExecuteNode
{
    public delegate void VoidDelegate();

    GameObject gameObject;
    T fromValue;
    T toValue;
    float duration;
    VoidDelegate onFinish;

    public TweenNumAction(GameObject gameObject, T fromValue, T toValue, float duration, VoidDelegate onFinish)
    {
        this.gameObject = gameObject;
        this.fromValue = fromValue;
        this.toValue = toValue;
        this.duration = duration;
        this.onFinish = onFinish;
    }

    public TweenNumAction(GameObject gameObject,T fromValue,T toValue,float duration) : this(gameObject,fromValue,toValue,duration,null)
    {
    }

    #region derived from ExecuteNode

    public override void Running()
    {
        TweenNumber tween = TweenNumber.Begin(gameObject, duration, fromValue, toValue);
        if (null != onFinish)
        {
            tween.onFinished = (UITweener)=>
            {
                onFinish();
            };
        }

        _start = true;
        _isEnd = true;
    }
    #endregion
}
