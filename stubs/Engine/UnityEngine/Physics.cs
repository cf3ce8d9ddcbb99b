// Stand-in for the Unity engine's colliders and layers. There is no physics: a collider only keeps
// its shape, and the layer table holds the engine's built-in layers and the project's own.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct LayerMask
	{
		// 0-7 are the engine's built-in layers; the project's own layers follow from 8.
		private static readonly string[] names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
			"UI", "World",
		};

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < names.Length ? names[layer] : string.Empty;
		}
	}
}
