/*
 * Holds the child contexts and a finished count that drives Progress. The batch does no loading
 * itself; it only records what the caller reports through the Notify methods. 2 of 5 finished
 * gives Progress 0.4, and an empty batch reports 1.
 */
using System.Collections.Generic;

namespace U2D.LoadRes.Context
{
	/// <summary>
	/// 一组下载：LoadResMgr 依次下载其中每一个，全部结束后，有失败则触发失败事件，否则触发完成事件。
	/// </summary>
	public class BatchLoadContext : ILoadContext
	{
		private readonly List<ILoadContext> contexts = new List<ILoadContext>();
		private int finished;

		public event LoadContextDelegate.onCommitProgress OnCommitProgress;
		public event LoadContextDelegate.onLoadComplete OnLoadComplete;
		public event LoadContextDelegate.onLoadFailed OnLoadFailed;

		public int Count
		{
			get { return contexts.Count; }
		}

		/// <summary>已结束的个数占总数的比例</summary>
		public float Progress
		{
			get { return contexts.Count == 0 ? 1f : (float)finished / contexts.Count; }
		}

		public object ErrorCode { get; set; }

		/// <summary>组内各下载的结果</summary>
		public object Resource { get; set; }

		internal IList<ILoadContext> Contexts
		{
			get { return contexts; }
		}

		public virtual void Add(ILoadContext ctx)
		{
			contexts.Add(ctx);
		}

		public void Clear()
		{
			contexts.Clear();
			// Resetting the count too keeps Progress from passing 1 when a shorter batch is built
			// next.
			finished = 0;
		}

		public void NotifyCommitProgress(int finishedCount)
		{
			finished = finishedCount;
			if (OnCommitProgress != null)
			{
				OnCommitProgress(this);
			}
		}

		public void NotifyLoadComplete()
		{
			// Forcing the count to the total makes Progress read 1.
			finished = contexts.Count;
			if (OnLoadComplete != null)
			{
				OnLoadComplete(this);
			}
		}

		public void NotifyLoadFailed(object errorCode)
		{
			// ErrorCode is set before the event so handlers can read it; finished keeps the last
			// reported value.
			ErrorCode = errorCode;
			if (OnLoadFailed != null)
			{
				OnLoadFailed(this);
			}
		}
	}
}
