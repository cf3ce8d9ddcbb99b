// Stand-in for the Unity engine's keyboard input: the Player has no keyboard, so no key is ever down.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		F3 = 284
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}
	}
}
