/*
 * When DlgMgr has no template under the given name, downloads the bundle at url through
 * LoadResMgr, run on the U2DHelper coroutine host. DlgMgr then takes out the object of the same
 * name and unloads the bundle.
 */
using System.Collections;
using UnityEngine;
using U2D.DesignPattern;
using U2D.LoadRes;
using U2D.LoadRes.Context;
using U2D.ViewModel.ViewMgrs;

namespace U2D.ViewModel.Dlgs.Ctrls.Intenal
{
	/// <summary>
	/// 默认的对话框创建策略：从 url 下载对话框的资源包，取出对话框资源交给 DlgMgr。
	/// </summary>
	public class InternalDefaultCreateStrategy
	{
		/// <summary>准备好对话框资源；已有时直接返回</summary>
		public virtual IEnumerator PrepareDlg(string name, string url)
		{
			if (null != Singleton<DlgMgr>.Instance.GetDlgGameObject(name))
			{
				yield break;
			}
			LoadContext ctx = CreateDlgLoadContext(name, url);
			yield return U2DHelper.Instance.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(ctx));
			AssetBundle assetBundle = ctx.Resource as AssetBundle;
			if (null != assetBundle)
			{
				Singleton<DlgMgr>.Instance.CreateDlgGameObject(name, assetBundle, true);
			}
		}

		/// <summary>
		/// Subclasses can return another load context. The download result must still be an
		/// AssetBundle, or no template is stored.
		/// </summary>
		protected virtual LoadContext CreateDlgLoadContext(string dlgName, string url)
		{
			return new AssetBundleLoadContext(url);
		}
	}
}
