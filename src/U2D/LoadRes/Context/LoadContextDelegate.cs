/*
 * Callback signatures for load progress, completion and failure; each receives the load context
 * that raised it.
 */
namespace U2D.LoadRes.Context
{
	/// <summary>
	/// 下载事件的委托类型
	/// </summary>
	public class LoadContextDelegate
	{
		public delegate void onCommitProgress(ILoadContext ctx);

		public delegate void onLoadComplete(ILoadContext ctx);

		public delegate void onLoadFailed(ILoadContext ctx);
	}
}
