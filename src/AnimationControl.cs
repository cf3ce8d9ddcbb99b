/*
 * Poses an Animation at a chosen clip and time instead of playing it: whenever time or aniName
 * changes, LateUpdate enables that clip's state, samples it once at that time, then disables it
 * again.
 */
using UnityEngine;

public class AnimationControl : MonoBehaviour
{
	public float time;
	private float lastTime;
	private Animation actionAnimation;
	public string aniName = string.Empty;
	private string lastAniName = string.Empty;

	void Start()
	{
		actionAnimation = GetComponent<Animation>();
		if (string.IsNullOrEmpty(aniName))
			aniName = actionAnimation.clip.name;
		// Play then Stop leaves the clip stopped, so the object only moves when LateUpdate samples
		// it.
		actionAnimation.Play(aniName);
		actionAnimation.Stop();
		lastTime = 0;

	}

	void LateUpdate()
	{
		if (time != lastTime || lastAniName != aniName)
		{
			actionAnimation[aniName].time = time;
			actionAnimation[aniName].enabled = true;
			actionAnimation.Sample();
			actionAnimation[aniName].enabled = false;

			lastTime = time;
			lastAniName = aniName;
		}
	}
}
