/*
 * Each Notify method first updates state, then runs the matching virtual Default hook, then raises
 * the event. A subclass override therefore sees the new Progress or ErrorCode and runs before any
 * subscriber. The Default hooks are empty here.
 */
namespace U2D.LoadRes.Context
{
	/// <summary>
	/// 下载一个 url。LoadResMgr 下载完成后把 WWW（资源包则为 AssetBundle）交给 Resource，
	/// 再调用 Default* 处理和对应事件。
	/// </summary>
	public class LoadContext : ILoadContext
	{
		private object resource;

		public LoadContext(string url)
		{
			Url = url;
		}

		public event LoadContextDelegate.onCommitProgress OnCommitProgress;
		public event LoadContextDelegate.onLoadComplete OnLoadComplete;
		public event LoadContextDelegate.onLoadFailed OnLoadFailed;

		public string Url { get; private set; }

		/// <summary>资源版本，资源包按版本缓存</summary>
		public int Version { get; set; }

		/// <summary>为 true 时 Resource 得到 AssetBundle，否则得到 WWW</summary>
		public virtual bool IsAssetBundle
		{
			get { return true; }
		}

		public float Progress { get; set; }

		public object ErrorCode { get; set; }

		/// <summary>
		/// Virtual so subclasses can turn the WWW they are handed into a narrower result.
		/// </summary>
		public virtual object Resource
		{
			get { return resource; }
			set { resource = value; }
		}

		public virtual void DefaultOnCommitProgress()
		{
		}

		public virtual void DefaultOnLoadComplete()
		{
		}

		public virtual void DefaultOnLoadFailed()
		{
		}

		public void NotifyCommitProgress(float progress)
		{
			Progress = progress;
			DefaultOnCommitProgress();
			if (OnCommitProgress != null)
			{
				OnCommitProgress(this);
			}
		}

		public void NotifyLoadComplete()
		{
			// Completion always reports full progress, whatever value was last committed.
			Progress = 1f;
			DefaultOnLoadComplete();
			if (OnLoadComplete != null)
			{
				OnLoadComplete(this);
			}
		}

		public void NotifyLoadFailed(object errorCode)
		{
			// The error is stored before the hook and event run, so both can read it.
			ErrorCode = errorCode;
			DefaultOnLoadFailed();
			if (OnLoadFailed != null)
			{
				OnLoadFailed(this);
			}
		}
	}
}
