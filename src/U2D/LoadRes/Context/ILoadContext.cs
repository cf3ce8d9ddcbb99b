/*
 * Common shape for single and batch downloads, implemented by LoadContext and BatchLoadContext. A
 * caller can subscribe to the events without knowing which kind it holds.
 */
namespace U2D.LoadRes.Context
{
	/// <summary>
	/// 一次下载：进度、结果资源、错误码，以及进度、完成、失败三个事件。
	/// </summary>
	public interface ILoadContext
	{
		event LoadContextDelegate.onCommitProgress OnCommitProgress;
		event LoadContextDelegate.onLoadComplete OnLoadComplete;
		event LoadContextDelegate.onLoadFailed OnLoadFailed;

		/// <summary>0 到 1 的下载进度</summary>
		float Progress { get; }

		/// <summary>失败原因，成功时为 null</summary>
		object ErrorCode { get; }

		/// <summary>下载得到的资源</summary>
		object Resource { get; set; }
	}
}
