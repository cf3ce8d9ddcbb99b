/*
 * Runs downloads as coroutines: a batch walks its children one at a time, recursing into nested
 * batches, while a single context gets one WWW request whose outcome goes back through its Notify
 * methods and Resource.
 */
using System.Collections;
using U2D.DesignPattern;
using U2D.LoadRes.Context;
using U2D.Mgrs.Log;
using UnityEngine;

namespace U2D.LoadRes
{
	/// <summary>
	/// 资源下载：用 WWW 依次下载 LoadContext 或 BatchLoadContext，把结果交给它们并触发其事件。
	/// </summary>
	public class LoadResMgr : Singleton<LoadResMgr>
	{
		/// <summary>为 true 时每次下载后多等一会儿，模拟慢速设备</summary>
		public static bool SimuLowerPerformance { get; set; }

		private const float SIMU_DELAY = 0.5f;

		public IEnumerator CoroutineRequestDownload(ILoadContext ctx)
		{
			BatchLoadContext batch = ctx as BatchLoadContext;
			if (null != batch)
			{
				yield return CoroutineDownloadBatch(batch);
			}
			else
			{
				yield return CoroutineDownload(ctx as LoadContext);
			}
		}

		private IEnumerator CoroutineDownloadBatch(BatchLoadContext batch)
		{
			object firstError = null;
			// Snapshot of the children, so changes to batch.Contexts during the downloads do not
			// alter this loop.
			ILoadContext[] contexts = new ILoadContext[batch.Contexts.Count];
			batch.Contexts.CopyTo(contexts, 0);
			for (int i = 0; i < contexts.Length; i++)
			{
				yield return CoroutineRequestDownload(contexts[i]);
				if (null == firstError && null != contexts[i].ErrorCode)
				{
					firstError = contexts[i].ErrorCode;
				}
				// A failed child does not stop the batch. Progress is the count of finished
				// children, e.g. 2 after the second one, and only the first error is reported,
				// once all children are done.
				batch.NotifyCommitProgress(i + 1);
			}
			if (null != firstError)
			{
				batch.NotifyLoadFailed(firstError);
			}
			else
			{
				batch.NotifyLoadComplete();
			}
		}

		private IEnumerator CoroutineDownload(LoadContext ctx)
		{
			// Also reached with a context that is neither a batch nor a LoadContext; no events
			// fire then.
			if (null == ctx)
			{
				yield break;
			}
			WWW www = new WWW(ctx.Url);
			ctx.NotifyCommitProgress(0f);
			yield return www;
			if (SimuLowerPerformance)
			{
				yield return new WaitForSeconds(SIMU_DELAY);
			}
			if (!string.IsNullOrEmpty(www.error))
			{
				Singleton<LogManager>.Instance.LogWarning(string.Format("下载失败:{0} {1}", ctx.Url, www.error));
				ctx.NotifyLoadFailed(www.error);
				yield break;
			}
			ctx.NotifyCommitProgress(1f);
			// Asset-bundle contexts get the bundle; others get the WWW itself and may convert it
			// in their setter, as TextureLoadContext does.
			ctx.Resource = ctx.IsAssetBundle ? (object)www.assetBundle : www;
			ctx.NotifyLoadComplete();
		}

		/// <summary>释放不再使用的资源</summary>
		public void UnloadUnusedAssets()
		{
			Resources.UnloadUnusedAssets();
		}
	}
}
