// Stand-in for the engine's Profiler: nothing is measured, so every object reports 0 bytes.
namespace UnityEngine
{
	public static class Profiler
	{
		public static int GetRuntimeMemorySize(Object o)
		{
			return 0;
		}
	}
}
