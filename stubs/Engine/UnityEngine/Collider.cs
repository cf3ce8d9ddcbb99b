// Stand-in for the Unity engine's colliders: the hit areas that UI input looks for.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		public Vector3 center { get; set; }
	}
}
