/*
 * Pairs a cached object with the strategy that releases it when it is replaced; neither can change
 * afterwards.
 */
namespace U2D.LoadRes
{
	/// <summary>
	/// 缓存中的一项资源及其释放策略。
	/// </summary>
	public class LoadedResContext
	{
		public LoadedResContext(object resource, ILoadResCacheStrategy strategy)
		{
			Resource = resource;
			Strategy = strategy;
		}

		public object Resource { get; private set; }

		public ILoadResCacheStrategy Strategy { get; private set; }
	}
}
