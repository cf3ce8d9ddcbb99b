/*
 * Wraps a tk2dSpriteAnimator so an animated sprite can be scripted like the other sprite wrappers.
 * Awake runs the base setup, then finds the animator on the same object or adds one, and hooks its
 * completion event. That event is forwarded to AnimationCompleted with this wrapper as the
 * argument, and OnDestroy unhooks it. Playback, pause and library calls pass straight through to
 * the animator.
 */
using UnityEngine;

/// <summary>
/// Base class that defines functionality for animated sprite actors. Allows for easy definition of new scriptable animated sprites.
/// </summary>
public class U2DAnimatedSprite : U2DSprite, IU2DAnimatedSprite
{
	public OnAnimationCompletedDelegate AnimationCompleted;

	private tk2dSpriteAnimator animator;

#region Monobehaviour functions
	protected void Awake()
	{
		base.Awake();
		animator = GetComponent<tk2dSpriteAnimator>();
		if (animator == null)
			animator = gameObject.AddComponent<tk2dSpriteAnimator>();

		// The matching removal in OnDestroy keeps the animator from calling back into a destroyed
		// wrapper.
		animator.AnimationCompleted += FireAnimationCompleted;
	}

	/// <summary>
	/// unity monobehaviour callback
	/// </summary>
	protected void OnDestroy()
	{
		animator.AnimationCompleted -= FireAnimationCompleted;
		base.OnDestroy();
	}
#endregion

	/// <summary>
	/// Allocate parameters from prototype to new instance
	/// </summary>
	/// <param name="protoType"></param>
	public override void Assign(U2DBaseSprite protoType)
	{
		base.Assign(protoType);

		// The prototype must be a U2DAnimatedSprite, or the cast yields null. Reset stops and
		// rewinds the prototype's animator before its library, autoplay flag and paused state are
		// copied.
		U2DAnimatedSprite newInst = protoType as U2DAnimatedSprite;;
		newInst.Reset();
		Library = newInst.Library;
		playAutomatically = newInst.playAutomatically; 
		Paused = newInst.Paused;
	}

	public override void Cleanup()
	{
		// Shows the "default" clip of the default animation, then stops it at its first frame. The
		// sprite is then deactivated and unregistered, without calling the base Cleanup.
		U2DSpriteAnimation anim = tk2dxNS.tk2dx.DefaultSpriteAnimation;
		if( anim != null )
		{
			animator.Library = anim.spriteAnimation;
			animator.Play( anim.GetClipByName("default") );
			animator.StopAndResetFrame();
		}
		
		gameObject.SetActive(false);
		tk2dxNS.tk2dx.UnRegister(this);
	}

	protected void FireAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		if(AnimationCompleted != null)
			AnimationCompleted( this );
	}
#region Functionality
	public void Play()
	{
		animator.Play();
	}

	public void Play( string name )
	{
		animator.Play( name );
	}

	public void Play( tk2dSpriteAnimationClip clip )
	{
		animator.Play( clip );
	}

	public void PlayFromFrame( int frame )
	{
		animator.PlayFromFrame( frame );
	}

	public void PlayFromFrame( string name, int frame )
	{
		animator.PlayFromFrame( name, frame );
	}

	public void PlayFromFrame( tk2dSpriteAnimationClip clip, int frame )
	{
		animator.PlayFromFrame( clip, frame );
	}
#endregion

	public bool Paused
	{
		get { return animator.Paused; }
		set { animator.Paused = value; }
	}

	public U2DSpriteAnimation Library
	{
		get
		{
			// Returns the wrapper component on the library's object. If none is there, one is made
			// through CreateSpriteAnimation, so a raw library still yields a wrapper.
			if( null == animator.Library )
				return null;

			U2DSpriteAnimation u2DSpriteAnimation = animator.Library.GetComponent<U2DSpriteAnimation>();
			if( null == u2DSpriteAnimation )
				u2DSpriteAnimation = tk2dxNS.tk2dx.CreateSpriteAnimation( animator.Library );			
			return u2DSpriteAnimation;
		}

		set
		{
			if( value == null )
				animator.Library = null;
			else
				animator.Library = value.spriteAnimation;
		}
	}

	public void Pause()
	{
		animator.Pause();
	}

	public bool playAutomatically
	{
		get { return animator.playAutomatically; }
		set { animator.playAutomatically = value; }
	}

	public void Resume()
	{
		animator.Resume();
	}

	public void Reset()
	{
		animator.StopAndResetFrame();
	}

	public delegate void OnAnimationCompletedDelegate( U2DAnimatedSprite sprite );
}
