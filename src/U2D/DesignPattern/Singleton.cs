/*
 * Holds one T per closed type argument. It is created on the first Instance read, and the check
 * takes no lock.
 */
namespace U2D.DesignPattern
{
	/// <summary>
	/// 单例：第一次访问 Instance 时创建。
	/// </summary>
	public class Singleton<T> where T : new()
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new T();
				}
				return instance;
			}
		}
	}
}
