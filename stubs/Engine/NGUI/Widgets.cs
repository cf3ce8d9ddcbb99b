// Stand-in for NGUI's widgets: labels, sprites, atlases and panels with the state the UI code sets
// and reads. Nothing is drawn; a placeholder atlas knows every sprite name.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	private Color mColor = Color.white;

	public Pivot pivot { get; set; } = Pivot.Center;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}

	/// <summary>The widget's size before its transform's scale.</summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}
}

public class UILabel : UIWidget
{
	public delegate void OnLabelTextChange(UILabel label);

	private string mText = string.Empty;

	/// <summary>Called whenever the text changes.</summary>
	public event OnLabelTextChange onLabelTextChangeInvoke;

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? string.Empty;
			if (v == mText)
			{
				return;
			}
			mText = v;
			onLabelTextChangeInvoke?.Invoke(this);
		}
	}

	/// <summary>One unit per character on one line for each line of text.</summary>
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int width = 1;
			foreach (string line in lines)
			{
				width = Mathf.Max(width, line.Length);
			}
			return new Vector2(width, lines.Length);
		}
	}
}

/// <summary>An atlas as the UI code sees it: sprites looked up by name.</summary>
public interface IAtlas
{
	IAtlas.Sprite GetSprite(string name);

	public class Sprite
	{
		public string name = string.Empty;
		public Rect outer = new Rect(0, 0, 64, 64);
		public float paddingLeft;
		public float paddingRight;
		public float paddingTop;
		public float paddingBottom;
		public bool rotated;
		/// <summary>The atlas texture the sprite is on.</summary>
		public int index;
	}
}

/// <summary>A placeholder atlas: every sprite name is there, with a blank 64x64 picture.</summary>
public class UIAtlas : MonoBehaviour, IAtlas
{
	private readonly Dictionary<string, IAtlas.Sprite> sprites = new Dictionary<string, IAtlas.Sprite>();
	private Texture mTexture;

	/// <summary>The atlas's one texture: blank, large enough for the sprites.</summary>
	public Texture texture
	{
		get { return mTexture ?? (mTexture = new Texture2D(1024, 1024)); }
	}

	public Texture GetTexture(int index)
	{
		return texture;
	}

	public Texture GetTexture(IAtlas.Sprite sprite)
	{
		return GetTexture(sprite.index);
	}

	public List<IAtlas.Sprite> spriteList
	{
		get { return new List<IAtlas.Sprite>(sprites.Values); }
	}

	public IAtlas.Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		IAtlas.Sprite sprite;
		if (!sprites.TryGetValue(name, out sprite))
		{
			sprite = new IAtlas.Sprite { name = name };
			sprites[name] = sprite;
		}
		return sprite;
	}
}

public class UISprite : UIWidget
{
	public IAtlas atlas { get; set; }

	public string spriteName { get; set; } = string.Empty;

	public bool flipHorizontal { get; set; }

	public bool flipVertical { get; set; }

	public void MakePixelPerfect()
	{
		IAtlas.Sprite sprite = atlas == null ? null : atlas.GetSprite(spriteName);
		if (sprite != null)
		{
			transform.localScale = new Vector3(sprite.outer.width, sprite.outer.height, 1f);
		}
	}

	/// <summary>Shows the sprite greyed out.</summary>
	public void SetGray()
	{
		Tint(0.5f);
	}

	/// <summary>Shows the sprite in its own colours again.</summary>
	public void SetNormal()
	{
		Tint(1f);
	}

	/// <summary>Shows the sprite brightened.</summary>
	public void SetHighLight()
	{
		Tint(1f);
	}

	private void Tint(float v)
	{
		color = new Color(v, v, v, alpha);
	}
}

public class UISlicedSprite : UISprite
{
}

/// <summary>Plays the sprites whose names start with namePrefix, one after another.</summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = string.Empty;
	public bool loop = true;

	private UISprite mSprite;
	private float mDelta;
	private int mIndex;
	private bool mActive = true;

	public bool isPlaying
	{
		get { return enabled && mActive; }
	}

	/// <summary>The number of frames; a placeholder animation has eight.</summary>
	protected virtual int FrameCount
	{
		get { return 8; }
	}

	protected virtual void Update()
	{
		if (!mActive || framesPerSecond <= 0)
		{
			return;
		}
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			mIndex++;
			if (mIndex >= FrameCount)
			{
				mIndex = 0;
				if (!loop)
				{
					mActive = false;
				}
				OnCycleEnd();
			}
			ShowFrame();
		}
	}

	/// <summary>Called each time the last frame has been shown.</summary>
	protected virtual void OnCycleEnd()
	{
	}

	protected void Stop()
	{
		mActive = false;
	}

	private void ShowFrame()
	{
		if (mSprite == null)
		{
			mSprite = GetComponent<UISprite>();
		}
		if (mSprite != null)
		{
			mSprite.spriteName = namePrefix + (mIndex + 1);
		}
	}

	/// <summary>Starts again from the first frame.</summary>
	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		ShowFrame();
	}
}

/// <summary>A sprite animation that stops after playCount runs (0: never) and then calls onFinish.</summary>
public class UISpriteAnimationEx : UISpriteAnimation
{
	public delegate void OnFinish();

	public int playCount;
	public OnFinish onFinish;

	private int played;

	protected override void OnCycleEnd()
	{
		played++;
		if (!loop || (playCount > 0 && played >= playCount))
		{
			Stop();
			played = 0;
			onFinish?.Invoke();
		}
	}
}

public class UIPanel : MonoBehaviour
{
	/// <summary>The clipping area: centre x, centre y, width, height.</summary>
	public Vector4 clipRange = new Vector4(0, 0, 960, 640);

	/// <summary>Rebuilds the panel's geometry; nothing is drawn here.</summary>
	public void Refresh()
	{
	}
}

/// <summary>The root of a UI tree; every live root is in list.</summary>
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	/// <summary>The UI's height in virtual pixels: the screen height.</summary>
	public int activeHeight
	{
		get { return Screen.height; }
	}

	private void Awake()
	{
		list.Add(this);
	}

	private void OnDestroy()
	{
		list.Remove(this);
	}
}
