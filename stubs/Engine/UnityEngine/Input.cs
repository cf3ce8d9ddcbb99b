// Stand-in for the Unity engine's keyboard input: the Player has no keyboard; its `key NAME` command
// holds a key down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		F3 = 284
	}

	public static class Input
	{
		/// <summary>The keys that went down this frame; the Player clears them after the frame.</summary>
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}
	}
}
