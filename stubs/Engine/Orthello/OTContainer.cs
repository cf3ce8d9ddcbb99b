// Stand-in for the Orthello 2D toolkit's sprite containers: OTContainer (frames cut from its
// textures, rebuilt from GetFrames when marked dirty), OTSpriteAtlas and OTAtlasData.
using UnityEngine;

public class OTContainer : MonoBehaviour
{
	public struct Frame
	{
		public string name;
		public Vector2 size;
		public Vector2 imageSize;
		public Vector2 offset;
		public float rotation;
		public Vector2[] uv;
		public int index;
	}

	public Texture[] texture;

	protected bool dirtyContainer = true;

	protected virtual Frame[] GetFrames()
	{
		return new Frame[0];
	}

	protected void Start()
	{
		Update();
	}

	protected void Update()
	{
		if (dirtyContainer)
		{
			dirtyContainer = false;
			GetFrames();
		}
	}

	public virtual void Reset()
	{
		dirtyContainer = true;
	}
}

public class OTAtlasData
{
	public string name;
	public Vector2 position;
	public Vector2 size;
	public Vector2 frameSize;
	public Vector2 offset;
	public bool rotated;
	public int textureIndex;
}

public class OTSpriteAtlas : OTContainer
{
	/// <summary>False while atlasData is being replaced.</summary>
	protected bool atlasReady;

	public OTAtlasData[] atlasData = new OTAtlasData[0];
}
