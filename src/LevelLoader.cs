/*
 * Base MonoBehaviour for scene loaders. It builds a batch download context, lets a subclass queue
 * files into it, shows a loading dialog fed with per-file and whole-batch progress, and then runs
 * the subclass completion step before tearing everything down. GameMgr.IsLevelLoaded stays false
 * from Start until that teardown finishes.
 */
using UnityEngine;
using System.Collections;
using U2D.LoadRes.Context;
using U2D.LoadRes;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D;
using U2D.Mgrs.Log;

public class LevelLoader : MonoBehaviour
{
	#region 受保护成员
	protected ProgressDialog dlg = null;
	protected XmlBatchLoadContext batchContext = null;
	protected bool dontDestroyDlg;
	#endregion
	#region 重载的方法
	public virtual void Start()
	{
		Singleton<GameMgr>.Instance.IsLevelLoaded = false;
		dontDestroyDlg = false;
		// CreateBatchLoader must run before OnStart, because AddLoader silently drops contexts
		// while batchContext is null.
		CreateBatchLoader();
		OnStart();

		dlg = LoadUtil.ShowPreLoadingDlg();
		// When nothing is queued, no download is requested and the completion coroutine is started
		// directly.
		if (batchContext.Count > 0)
		{
			this.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(batchContext));
		}
		else
		{
			this.StartCoroutine(this.CoroutineHandleBatchContextLoadComplete(batchContext));
		}
	}
	#endregion
	#region 创建批量下载器
	/// <summary>
	/// 创建BatchLoadContext并注册事件
	/// </summary>
	protected void CreateBatchLoader()
	{
		// Relies on the version and basePath entries that PreLoader registers from the application
		// context; int.Parse throws if version is not an integer string.
		int version = int.Parse(U2dLoadResCache.Instance.GetResource<string>("version"));
		batchContext = new XmlBatchLoadContext(U2dLoadResCache.Instance.GetResource<string>("basePath"), version);
		batchContext.OnCommitProgress += this.HandleBatchContextOnCommitProgress;
		batchContext.OnLoadComplete += this.HandleBatchContextOnLoadComplete;
		batchContext.OnLoadFailed += this.HandleBatchContextOnLoadFailed;

		batchContext.OnSubCommitProgress += this.HandleBatchContextOnSubCommitProgress;
		batchContext.OnSubLoadFailed += this.HandleBatchContextOnSubLoadFailed;
		batchContext.OnSubLoadComplte += this.HandleBatchContextOnSubLoadComplte;
	}
	#endregion
	#region 受保护方法
	protected virtual void OnStart()
	{
	}

	protected virtual void OnFileLoaded(ILoadContext ctx)
	{
	}

	protected virtual IEnumerator OnLoadComplete(ILoadContext ctx)
	{
		yield break;
	}

	protected void AddLoader(ILoadContext ctx)
	{
		// Calls made before CreateBatchLoader, or after the completion coroutine has nulled
		// batchContext, are ignored.
		if (null == batchContext)
		{
			return;
		}

		batchContext.Add(ctx);
	}
	#endregion
	#region 处理loadcontext事件
	/// <summary>
	/// 处理子文件下载失败
	/// </summary>
	private void HandleBatchContextOnSubLoadFailed(ILoadContext ctx)
	{
		Singleton<LogManager>.Instance.LogError(ctx.ErrorCode);
		Application.Quit();
	}

	/// <summary>
	/// 处理子文件的提交进度，根据子文件的下载进度和整个xml的下载进度
	/// </summary>
	private void HandleBatchContextOnSubCommitProgress(ILoadContext ctx)
	{
		if (null != dlg)
		{
			// The first value is the current file's progress and the second is the whole batch's
			// progress.
			dlg.NotifyProgress(ctx.Progress, batchContext.Progress);
		}
	}

	/// <summary>
	/// 子文件下载成功
	/// </summary>
	private void HandleBatchContextOnSubLoadComplte(ILoadContext ctx)
	{
		OnFileLoaded(ctx);
	}

	/// <summary>
	/// 处理整个下载失败
	/// </summary>
	private void HandleBatchContextOnLoadFailed(ILoadContext ctx)
	{
		Singleton<LogManager>.Instance.LogError(ctx.ErrorCode);
		// A failed batch ends the application, because the level cannot be built without it.
		Application.Quit();
	}
	/// <summary>
	/// 处理整个下载成功
	/// </summary>
	private void HandleBatchContextOnLoadComplete(ILoadContext ctx)
	{
		this.StartCoroutine(this.CoroutineHandleBatchContextLoadComplete(ctx));
	}

	/// <summary>
	/// 处理整个下载完成的事件
	/// </summary>
	private IEnumerator CoroutineHandleBatchContextLoadComplete(ILoadContext ctx)
	{
		yield return this.StartCoroutine(OnLoadComplete(ctx));
		// The subclass step finishes before the batch is cleared and FiniLoadLevel is called.
		batchContext.Clear();
		batchContext = null;

		Singleton<LoadLevelMgr>.Instance.FiniLoadLevel();

		// Waits for the end of the frame before hiding the dialog. A subclass can set
		// dontDestroyDlg to keep the dialog, but the reference to it is dropped either way.
		yield return new WaitForEndOfFrame();
		if (null != dlg && !dontDestroyDlg)
		{
			NGUITools.SetActive(dlg.gameObject, false);
			Destroy(dlg.gameObject);
		}

		dlg = null;

		Singleton<GameMgr>.Instance.IsLevelLoaded = true;

		// Runs last, after the dialog is destroyed and the batch is released, so those objects can
		// be reclaimed.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// 处理整个下载的提交事件
	/// </summary>
	private void HandleBatchContextOnCommitProgress(ILoadContext ctx)
	{
		if (null != dlg)
		{
			// Batch-level progress pins the per-file bar at full.
			dlg.NotifyProgress(1.0f, batchContext.Progress);
		}
	}
	#endregion
}
