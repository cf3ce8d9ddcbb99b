// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, Event):
// the Player runs no OnGUI pass, so nothing is drawn and no control is ever pressed.
namespace UnityEngine
{
	public enum EventType
	{
		KeyDown = 4,
		KeyUp = 5,
		Used = 12
	}

	public class Event
	{
		/// <summary>The event being handled by OnGUI; none outside an OnGUI pass.</summary>
		public static Event current { get; }

		public EventType type { get; set; }

		public KeyCode keyCode { get; }

		public bool alt { get; }

		public bool control { get; }

		public bool shift { get; }

		public bool isKey
		{
			get { return type == EventType.KeyDown || type == EventType.KeyUp; }
		}

		public void Use()
		{
			type = EventType.Used;
		}
	}

	public class GUIStyle
	{
		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
		}
	}

	public class GUISkin
	{
		public GUIStyle button { get; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		public static GUISkin skin { get; } = new GUISkin();

		public static void Box(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text)
		{
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return value;
		}

		public static void Box(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}
	}
}
