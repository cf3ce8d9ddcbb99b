/*
 * Wraps a tk2dSpriteAnimation on the same object, getting or adding it in Awake. Renaming
 * unregisters the wrapper from tk2dx and registers it again under the new name. Clip queries pass
 * through to the wrapped animation.
 */
using UnityEngine;

public class U2DSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimation spriteAnimation;

	private void Awake()
	{
		Initialize();
	}

	private void OnDestroy()
	{
	}

	public string name
	{
		get
		{
			return base.name;
		}

		set
		{
			tk2dxNS.tk2dx.UnRegisterSpriteAnimation(this);
			base.name = value;
			tk2dxNS.tk2dx.RegisterSpriteAnimation(this);
		}
	}

	public void Initialize()
	{
		spriteAnimation = GetComponent<tk2dSpriteAnimation>();

	    if (spriteAnimation == null)
	        spriteAnimation = gameObject.AddComponent<tk2dSpriteAnimation>();
	}

	public bool HasClip(string clipName)
	{
		return !(null == spriteAnimation.GetClipByName(clipName));
	}

	public tk2dSpriteAnimationClip GetClipByName(string clipName)
	{
		return spriteAnimation.GetClipByName(clipName);
	}

	public tk2dSpriteAnimationClip defaultClip
	{
		get
		{
			// The first valid clip, which is not necessarily one named "default".
			return spriteAnimation.FirstValidClip;
		}
	}
}
