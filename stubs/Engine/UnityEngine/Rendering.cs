// Stand-in for the Unity engine's mesh rendering: Renderer, MeshRenderer, MeshFilter, Mesh and
// Bounds. Nothing is drawn; the values are kept so code that reads them back sees what it set.
using System;

namespace UnityEngine
{
	public partial class Component
	{
		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get; set; }

		public Material material
		{
			// Returns the shared material itself, where Unity gives this renderer its own copy on
			// first read.
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
	}

	public class MeshFilter : Component
	{
		/// <summary>
		/// A plain property here, while Unity's mesh getter copies a shared mesh for this filter.
		/// </summary>
		public Mesh mesh { get; set; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];

		public Vector2[] uv { get; set; } = new Vector2[0];

		public int[] triangles { get; set; } = new int[0];

		public Color32[] colors32 { get; set; } = new Color32[0];

		public Color[] colors
		{
			get { return Array.ConvertAll(colors32, c => (Color)c); }
			set { colors32 = Array.ConvertAll(value, c => (Color32)c); }
		}

		public int vertexCount
		{
			get { return vertices.Length; }
		}

		public Bounds bounds { get; set; }

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
			colors32 = new Color32[0];
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = vertices[0];
			Vector3 max = vertices[0];
			foreach (Vector3 v in vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents
		{
			get { return size * 0.5f; }
		}

		public Vector3 min
		{
			get { return center - extents; }
		}

		public Vector3 max
		{
			get { return center + extents; }
		}
	}
}
