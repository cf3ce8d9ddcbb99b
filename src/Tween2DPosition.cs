/*
 * Animates a transform's local x and y between two points and leaves z untouched; Begin starts
 * from the current position.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/(2D)Position")]
public class Tween2DPosition : UITweener
{
	public Vector2 from;
	public Vector2 to;

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public Vector3 position { get { return cachedTransform.localPosition; } set { cachedTransform.localPosition = value; } }


	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) {
		// Linear blend: factor 0.25 from (0,0) to (100,40) gives (25,10).
		Vector2 v = from * (1f - factor) + to * factor;
		cachedTransform.localPosition = new Vector3(v.x, v.y, cachedTransform.localPosition.z);
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public Tween2DPosition Begin (GameObject go, float duration, Vector3 pos) {
		Tween2DPosition comp = UITweener.Begin<Tween2DPosition>(go, duration);
		// The implicit Vector3 to Vector2 conversion drops z, here and for pos on the next line.
		comp.from = comp.position;
		comp.to = pos;

		// A non-positive duration jumps straight to the end value and disables the tween.
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
