/*
 * Release strategy that does nothing, so replaced resources are left as they are.
 */
namespace U2D.LoadRes
{
	/// <summary>
	/// 不做任何释放的策略：资源一直留在缓存里。
	/// </summary>
	public class NullLoadResCacheStrategy : ILoadResCacheStrategy
	{
		public void OnRelease(LoadedResContext ctx)
		{
		}
	}
}
