// Stand-in for UnityEngine.Security (the web player's socket policy). The stand-in engine runs no
// web sandbox, so every socket policy is granted.
namespace UnityEngine
{
	public static class Security
	{
		public static bool PrefetchSocketPolicy(string ip, int atPort)
		{
			return true;
		}
	}
}
