// Stand-in for the tk2d toolkit's sprite animation: tk2dSpriteAnimation (a library of clips),
// tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame and tk2dSpriteAnimator, which advances the
// playing clip over frames at the clip's fps, shows each frame on the object's sprite and calls
// AnimationCompleted when a clip that plays once reaches its end.
// A library on a placeholder object answers a clip name it lacks with a new blank clip (ten frames
// at 30 fps, played once) whose frames show blank sprites, so placeholder animations still run
// and finish.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once,
		PingPong,
		Single,
	}

	public string name;
	public float fps = 30;
	public WrapMode wrapMode = WrapMode.Loop;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];

	public tk2dSpriteAnimationFrame GetFrame(int frame)
	{
		return frames[frame];
	}

	public bool Empty
	{
		get { return string.IsNullOrEmpty(name) || frames == null || frames.Length == 0; }
	}
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	private tk2dSpriteCollectionData blankCollection;

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (tk2dSpriteAnimationClip clip in clips)
		{
			if (clip != null && clip.name == name)
			{
				return clip;
			}
		}
		return Placeholder.IsPlaceholder(gameObject) && !string.IsNullOrEmpty(name) ? AddBlank(name) : null;
	}

	public tk2dSpriteAnimationClip FirstValidClip
	{
		get
		{
			foreach (tk2dSpriteAnimationClip clip in clips)
			{
				if (clip != null && !clip.Empty)
				{
					return clip;
				}
			}
			return Placeholder.IsPlaceholder(gameObject) ? AddBlank("default") : null;
		}
	}

	private tk2dSpriteAnimationClip AddBlank(string name)
	{
		if (blankCollection == null)
		{
			// The frames' collection is blank art too, named as the library.
			blankCollection = Placeholder.Create(gameObject.name).AddComponent<tk2dSpriteCollectionData>();
		}
		tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[10];
		for (int i = 0; i < frames.Length; ++i)
		{
			frames[i] = new tk2dSpriteAnimationFrame
			{
				spriteCollection = blankCollection,
				spriteId = blankCollection.GetSpriteIdByName(string.Format("{0}/{1}", name, i)),
			};
		}
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip { name = name, fps = 30, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once, frames = frames };
		List<tk2dSpriteAnimationClip> list = new List<tk2dSpriteAnimationClip>(clips);
		list.Add(clip);
		clips = list.ToArray();
		return clip;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;

	public int DefaultClipId;

	public bool playAutomatically;

	/// <summary>Called when a clip that plays once (Once, Single) has shown its last frame.</summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip currentClip;
	private float clipTime;
	private bool playing;
	private bool paused;

	public tk2dSpriteAnimationClip DefaultClip
	{
		get
		{
			if (Library == null)
			{
				return null;
			}
			return DefaultClipId >= 0 && DefaultClipId < Library.clips.Length ? Library.clips[DefaultClipId] : Library.FirstValidClip;
		}
	}

	public bool Paused
	{
		get { return paused; }
		set { paused = value; }
	}

	public void Play()
	{
		Play(currentClip ?? DefaultClip);
	}

	public void Play(string name)
	{
		Play(Library == null ? null : Library.GetClipByName(name));
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		PlayFromFrame(clip, 0);
	}

	public void PlayFromFrame(int frame)
	{
		PlayFromFrame(currentClip ?? DefaultClip, frame);
	}

	public void PlayFromFrame(string name, int frame)
	{
		PlayFromFrame(Library == null ? null : Library.GetClipByName(name), frame);
	}

	public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
	{
		if (clip == null || clip.Empty)
		{
			return;
		}
		currentClip = clip;
		clipTime = Mathf.Clamp(frame, 0, clip.frames.Length - 1);
		playing = true;
		paused = false;
		ShowFrame((int)clipTime);
	}

	public void StopAndResetFrame()
	{
		playing = false;
		clipTime = 0;
		if (currentClip != null && !currentClip.Empty)
		{
			ShowFrame(0);
		}
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	private void Start()
	{
		if (playAutomatically && currentClip == null)
		{
			Play(DefaultClip);
		}
	}

	private void Update()
	{
		if (!playing || paused || currentClip == null)
		{
			return;
		}
		tk2dSpriteAnimationClip clip = currentClip;
		int count = clip.frames.Length;
		clipTime += Time.deltaTime * clip.fps;
		switch (clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.Once:
			case tk2dSpriteAnimationClip.WrapMode.Single:
				if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single || clipTime >= count)
				{
					clipTime = count - 1;
					playing = false;
					ShowFrame(count - 1);
					if (AnimationCompleted != null)
					{
						AnimationCompleted(this, clip);
					}
					return;
				}
				ShowFrame((int)clipTime);
				break;
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
			{
				int period = Math.Max(1, 2 * count - 2);
				int f = (int)clipTime % period;
				ShowFrame(f < count ? f : period - f);
				break;
			}
			default:
				ShowFrame((int)clipTime % count);
				break;
		}
	}

	private void ShowFrame(int frame)
	{
		tk2dSpriteAnimationFrame f = currentClip.frames[frame];
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && f != null && f.spriteCollection != null)
		{
			sprite.SetSprite(f.spriteCollection, f.spriteId);
		}
	}

	internal override void CopiedFrom(Component original)
	{
		// A copy starts stopped, with no listeners: only the library and settings are copied.
		AnimationCompleted = null;
		currentClip = null;
		playing = false;
		paused = false;
		clipTime = 0;
	}
}
