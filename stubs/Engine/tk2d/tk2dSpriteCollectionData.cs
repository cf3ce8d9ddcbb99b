// Stand-in for the tk2d toolkit's sprite collections: tk2dSpriteCollectionData (named sprite
// definitions with their bounds, UVs and material), tk2dSpriteDefinition, tk2dSpriteCollectionSize
// and tk2dRuntime.SpriteCollectionGenerator (builds a collection from regions of a texture).
// All art is placeholder art: a collection on a placeholder object, or one built from a texture,
// answers a sprite name it lacks with a new blank 1x1 definition, so every sprite the code names
// exists.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] positions;
	public Vector2[] uvs;
	public int[] indices = { 0, 3, 1, 2, 3, 0 };
	public Material materialInst;

	internal Bounds bounds;
	internal Bounds untrimmedBounds;

	public bool Valid
	{
		get { return !string.IsNullOrEmpty(name); }
	}

	public Bounds GetBounds()
	{
		return bounds;
	}

	public Bounds GetUntrimmedBounds()
	{
		return untrimmedBounds;
	}

	internal static tk2dSpriteDefinition Make(string name, Vector2 size, Vector2 untrimmedSize, Vector2 center, Rect uv, Material material)
	{
		Vector2 h = size * 0.5f;
		return new tk2dSpriteDefinition
		{
			name = name,
			positions = new Vector3[]
			{
				new Vector3(center.x - h.x, center.y - h.y), new Vector3(center.x + h.x, center.y - h.y),
				new Vector3(center.x - h.x, center.y + h.y), new Vector3(center.x + h.x, center.y + h.y),
			},
			uvs = new Vector2[]
			{
				new Vector2(uv.xMin, uv.yMin), new Vector2(uv.xMax, uv.yMin),
				new Vector2(uv.xMin, uv.yMax), new Vector2(uv.xMax, uv.yMax),
			},
			materialInst = material,
			bounds = new Bounds(center, size),
			untrimmedBounds = new Bounds(center, untrimmedSize),
		};
	}
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public Material[] materials = new Material[0];

	/// <summary>Set on collections built from (placeholder) textures.</summary>
	internal bool blankArt;

	public tk2dSpriteCollectionData inst
	{
		get { return this; }
	}

	private bool AnswersAnyName
	{
		get { return blankArt || Placeholder.IsPlaceholder(gameObject); }
	}

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; ++i)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		if (AnswersAnyName && !string.IsNullOrEmpty(name))
		{
			return AddBlank(name);
		}
		return 0;
	}

	public tk2dSpriteDefinition GetSpriteDefinition(string name)
	{
		int id = GetSpriteIdByName(name);
		if (id < spriteDefinitions.Length && spriteDefinitions[id].name == name)
		{
			return spriteDefinitions[id];
		}
		return null;
	}

	public tk2dSpriteDefinition FirstValidDefinition
	{
		get
		{
			foreach (tk2dSpriteDefinition def in spriteDefinitions)
			{
				if (def != null && def.Valid)
				{
					return def;
				}
			}
			// AddBlank grows the array, so the index is taken before the array is read.
			int blank = AnswersAnyName ? AddBlank("default") : -1;
			return blank < 0 ? null : spriteDefinitions[blank];
		}
	}

	private int AddBlank(string name)
	{
		if (materials.Length == 0)
		{
			materials = new Material[] { new Material(Shader.Find("tk2d/BlendVertexColor")) };
		}
		List<tk2dSpriteDefinition> defs = new List<tk2dSpriteDefinition>(spriteDefinitions);
		defs.Add(tk2dSpriteDefinition.Make(name, Vector2.one, Vector2.one, Vector2.zero, new Rect(0, 0, 1, 1), materials[0]));
		spriteDefinitions = defs.ToArray();
		return spriteDefinitions.Length - 1;
	}
}

/// <summary>How texture pixels map to world units.</summary>
public class tk2dSpriteCollectionSize
{
	public float orthoSize = 1;
	public float targetHeight = 2;

	/// <summary>A camera of this ortho size shows targetHeight pixels from bottom to top.</summary>
	public static tk2dSpriteCollectionSize Explicit(float orthoSize, float targetHeight)
	{
		return new tk2dSpriteCollectionSize { orthoSize = orthoSize, targetHeight = targetHeight };
	}

	internal float UnitsPerPixel
	{
		get { return orthoSize * 2 / targetHeight; }
	}
}

namespace tk2dRuntime
{
	public static class SpriteCollectionGenerator
	{
		/// <summary>One sprite covering region of the texture; anchor is the pixel (from the region's top-left) placed at the origin.</summary>
		public static tk2dSpriteCollectionData CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
		{
			return CreateFromTexture(texture, size, new Vector2(texture.width, texture.height), new string[] { "Unnamed" },
				new Rect[] { region }, null, new Vector2[] { anchor }, new bool[] { false });
		}

		/// <summary>
		/// One sprite per name: regions are the pixel rects on the texture, trimRects (optional) the
		/// untrimmed sizes, anchors the pixel placed at the origin, measured from the top-left.
		/// </summary>
		public static tk2dSpriteCollectionData CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Vector2 textureDimensions,
			string[] names, Rect[] regions, Rect[] trimRects, Vector2[] anchors, bool[] rotated)
		{
			GameObject go = new GameObject("SpriteCollection");
			tk2dSpriteCollectionData data = go.AddComponent<tk2dSpriteCollectionData>();
			data.blankArt = true;
			Material material = new Material(Shader.Find("tk2d/BlendVertexColor"));
			material.mainTexture = texture;
			data.materials = new Material[] { material };

			float unit = size.UnitsPerPixel;
			float texW = Mathf.Max(1, textureDimensions.x);
			float texH = Mathf.Max(1, textureDimensions.y);
			data.spriteDefinitions = new tk2dSpriteDefinition[names.Length];
			for (int i = 0; i < names.Length; ++i)
			{
				Rect r = regions[i];
				Vector2 w = new Vector2(r.width, r.height) * unit;
				Vector2 full = trimRects != null ? new Vector2(trimRects[i].width, trimRects[i].height) * unit : w;
				Vector2 a = anchors != null ? anchors[i] * unit : Vector2.zero;
				Vector2 center = new Vector2(w.x / 2 - a.x, a.y - w.y / 2);
				Rect uv = new Rect(r.x / texW, 1 - (r.y + r.height) / texH, r.width / texW, r.height / texH);
				data.spriteDefinitions[i] = tk2dSpriteDefinition.Make(names[i], w, full, center, uv, material);
			}
			return data;
		}
	}
}
