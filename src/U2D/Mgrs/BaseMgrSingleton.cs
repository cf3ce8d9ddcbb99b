using U2D.DesignPattern;

namespace U2D.Mgrs
{
	/// <summary>
	/// 单例管理器：Instance 与 Singleton&lt;T&gt;.Instance 是同一个对象。
	/// </summary>
	public abstract class BaseMgrSingleton<T> : BaseMgr where T : BaseMgrSingleton<T>, new()
	{
		public static T Instance
		{
			get { return Singleton<T>.Instance; }
		}
	}
}
