// Stand-in for NGUI's tweens: a tween is a component that moves a value from "from" to "to" over
// its duration, frame by frame, and calls back when it ends.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	private float mRealTime;

	protected virtual void OnEnable()
	{
		mRealTime = Time.realtimeSinceStartup;
	}

	/// <summary>The real time that passed since the last call, whatever Time.timeScale is.</summary>
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		float delta = Mathf.Max(0f, now - mRealTime);
		mRealTime = now;
		return delta;
	}
}

public abstract class UITweener : IgnoreTimeScale
{
	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public delegate void OnFinished(UITweener tween);

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public OnFinished onFinished;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private bool mStarted;
	private float mStartTime;
	private float mFactor;
	private float mDirection = 1f;
	private int mRun;

	protected override void OnEnable()
	{
		base.OnEnable();
		UpdateRealTimeDelta();
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
			return;
		}
		if (time < mStartTime)
		{
			return;
		}
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		if (style == Style.Loop && mFactor > 1f)
		{
			mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		if (style == Style.Once && (mFactor >= 1f || mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			int run = mRun;
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			// A callback that started this tween again keeps it running.
			if (run == mRun)
			{
				enabled = false;
			}
			return;
		}
		Sample(mFactor, false);
	}

	/// <summary>Applies the value at the given point of the tween (0 is from, 1 is to).</summary>
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	/// <summary>Runs the tween toward "to" (forward) or back toward "from".</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mRun++;
		enabled = true;
	}

	/// <summary>Goes back to the start of the current direction and waits for the delay again.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		mRun++;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Starts a fresh forward tween of type T on the object, reusing its T if it has one.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.mRun++;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.onFinished = null;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		position = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		scale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localEulerAngles = from * (1f - factor) + to * factor;
	}
}

/// <summary>Fades the widget on the object, or every widget under it.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get
		{
			UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>(true);
			return widgets.Length > 0 ? widgets[0].alpha : 1f;
		}
		set
		{
			foreach (UIWidget widget in gameObject.GetComponentsInChildren<UIWidget>(true))
			{
				widget.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
	}
}
