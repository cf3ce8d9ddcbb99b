// Stand-in for the Unity engine's Camera: an orthographic view whose viewport (pixelRect) maps
// world units to screen pixels; the `camera` shortcut of components and game objects.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>Half the view height in world units (the 640-unit design height).</summary>
		public float orthographicSize = 320f;

		private Rect? rect;

		public Rect pixelRect
		{
			get { return rect ?? new Rect(0, 0, Screen.width, Screen.height); }
			set { rect = value; }
		}

		private float PixelsPerUnit
		{
			get { return pixelRect.height / (2f * orthographicSize); }
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			Rect r = pixelRect;
			return new Vector3(r.x + r.width / 2f + (p.x - c.x) * PixelsPerUnit, r.y + r.height / 2f + (p.y - c.y) * PixelsPerUnit, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			Rect r = pixelRect;
			return new Vector3(c.x + (p.x - r.x - r.width / 2f) / PixelsPerUnit, c.y + (p.y - r.y - r.height / 2f) / PixelsPerUnit, c.z + p.z);
		}
	}

	public partial class Component
	{
		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}
	}

	public sealed partial class GameObject
	{
		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}
	}
}
