/*
 * Release hook the cache calls on an entry that is being replaced.
 */
namespace U2D.LoadRes
{
	/// <summary>
	/// 缓存资源的释放策略：资源被同名新资源替换时调用。
	/// </summary>
	public interface ILoadResCacheStrategy
	{
		void OnRelease(LoadedResContext ctx);
	}
}
