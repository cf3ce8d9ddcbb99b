// Stand-in for the tk2d toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite): a sprite
// shows one definition of a sprite collection at a scale, colour and flip. Nothing is drawn; the
// values are kept so the code that reads them back (bounds, size, colour) sees what it set.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	protected tk2dSpriteCollectionData collection;
	protected Color _color = Color.white;
	protected Vector3 _scale = Vector3.one;
	protected int _spriteId;

	/// <summary>The collider sized to the sprite's bounds, when one is linked.</summary>
	public BoxCollider boxCollider;

	public int renderLayer;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
		set
		{
			collection = value;
			Build();
		}
	}

	public tk2dSpriteCollectionData collectionInst
	{
		get { return collection == null ? null : collection.inst; }
	}

	public int spriteId
	{
		get { return _spriteId; }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			tk2dSpriteCollectionData inst = collectionInst;
			if (inst == null || _spriteId < 0 || _spriteId >= inst.spriteDefinitions.Length)
			{
				return null;
			}
			return inst.spriteDefinitions[_spriteId];
		}
	}

	public Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			UpdateColors();
		}
	}

	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			_scale = value;
			UpdateGeometry();
		}
	}

	public bool FlipX
	{
		get { return _scale.x < 0; }
		set
		{
			if (value != FlipX)
			{
				scale = new Vector3(-_scale.x, _scale.y, _scale.z);
			}
		}
	}

	public bool FlipY
	{
		get { return _scale.y < 0; }
		set
		{
			if (value != FlipY)
			{
				scale = new Vector3(_scale.x, -_scale.y, _scale.z);
			}
		}
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		SetSprite(newCollection, newCollection.GetSpriteIdByName(spriteName));
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
		Build();
	}

	/// <summary>The current definition's bounds at the sprite's scale.</summary>
	public Bounds GetBounds()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		return def == null ? new Bounds(Vector3.zero, Vector3.zero) : Scaled(def.GetBounds());
	}

	public Bounds GetUntrimmedBounds()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		return def == null ? new Bounds(Vector3.zero, Vector3.zero) : Scaled(def.GetUntrimmedBounds());
	}

	private Bounds Scaled(Bounds b)
	{
		Vector3 size = Vector3.Scale(b.size, _scale);
		return new Bounds(Vector3.Scale(b.center, _scale), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
	}

	/// <summary>One texel to one pixel: the collections map pixels to units, so the scale is one, keeping the flips.</summary>
	public void MakePixelPerfect()
	{
		scale = new Vector3(_scale.x < 0 ? -1 : 1, _scale.y < 0 ? -1 : 1, 1);
	}

	public void ForceBuild()
	{
		Build();
	}

	public virtual void Build()
	{
		UpdateMaterial();
		UpdateCollider();
	}

	protected virtual void UpdateMaterial()
	{
		tk2dSpriteDefinition def = CurrentSprite;
		Renderer r = renderer;
		if (def != null && r != null)
		{
			r.sharedMaterial = def.materialInst;
		}
	}

	protected virtual void UpdateColors()
	{
	}

	protected virtual void UpdateVertices()
	{
		UpdateCollider();
	}

	protected virtual void UpdateGeometry()
	{
		UpdateCollider();
	}

	protected virtual int GetCurrentVertexCount()
	{
		return CurrentSprite == null ? 0 : 4;
	}

	protected Bounds AdjustedMeshBounds(Bounds bounds, int layer)
	{
		return bounds;
	}

	protected void UpdateCollider()
	{
		if (boxCollider != null && CurrentSprite != null)
		{
			Bounds b = GetBounds();
			boxCollider.center = b.center;
			boxCollider.size = b.size;
		}
	}

	internal override void CopiedFrom(Component original)
	{
		// The collider of the copy is its own, linked again by whoever links it.
		boxCollider = null;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}
