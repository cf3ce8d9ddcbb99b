/*
 * Keeps every dialog as a child of one static root control, so dialogs are found by path and
 * messages are routed through that root. It also holds the hidden templates that dialogs clone,
 * keyed by asset name. Templates come from an AssetBundle, either downloaded by a dialog's
 * strategy during OpenDlg or built from raw bytes registered in advance. OpenDlg prepares the
 * template, gives up if the scene changed meanwhile, then creates or re-shows the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using U2D.ViewModel.Dlgs.Ctrls;

namespace U2D.ViewModel.ViewMgrs
{
	/// <summary>
	/// 对话框管理：按名称登记对话框实例，保存已加载的对话框资源，按名称转发消息。
	/// </summary>
	public class DlgMgr : Singleton<DlgMgr>
	{
		/// <summary>所有对话框的上层</summary>
		private static readonly CmdTarget root = new CmdTarget("DlgMgr", null);
		private static InternalComponentSet components;

		/// <summary>对话框资源（作为复制的模板，不显示），按资源名称</summary>
		private readonly Dictionary<string, GameObject> dlgGameObjects = new Dictionary<string, GameObject>();
		/// <summary>尚未创建资源的对话框资源包数据，按资源名称</summary>
		private readonly Dictionary<string, byte[]> dlgRawData = new Dictionary<string, byte[]>();

		/// <summary>设置控件类型表</summary>
		public static void InitComponents(InternalComponentSet componentSet)
		{
			components = componentSet;
		}

		internal static InternalComponentSet Components
		{
			get
			{
				if (null == components)
				{
					// When no set has been given through InitComponents, a ComponentSet is made on
					// first use.
					components = new ComponentSet();
				}
				return components;
			}
		}

		/// <summary>新建一个名为 name 的 type 类型对话框并登记</summary>
		public CmdTarget NewDlgInstance(string name, Type type)
		{
			// The type needs a public constructor taking (string, CmdTarget), as Dialog has;
			// Activator throws otherwise.
			CmdTarget dlg = (CmdTarget)Activator.CreateInstance(type, name, root);
			root.AddCmdTarget(dlg);
			return dlg;
		}

		/// <summary>按路径查找："对话框名[/控件路径]"</summary>
		public static CmdTarget GetCmdTarget(string path)
		{
			return root.GetCmdTarget(path);
		}

		public static T GetCmdTarget<T>(string path) where T : CmdTarget
		{
			return root.GetCmdTarget<T>(path);
		}

		public static CmdTarget GetCmdTarget(string dlgName, string ctlPath)
		{
			CmdTarget dlg = GetCmdTarget(dlgName);
			return null == dlg ? null : dlg.GetCmdTarget(ctlPath);
		}

		public static CtlMsgObject SendMsg(string dlgName, string ctlPath, int id)
		{
			return SendMsg(dlgName, ctlPath, id, 0, 0);
		}

		public static CtlMsgObject SendMsg(string dlgName, string ctlPath, int id, object param)
		{
			return SendMsg(dlgName, ctlPath, id, param, 0);
		}

		/// <summary>给对话框 dlgName 中 ctlPath 处的控件（为空时给对话框）发消息；没有该对话框时返回 CtlMsgObject.Null</summary>
		public static CtlMsgObject SendMsg(string dlgName, string ctlPath, int id, object param, object paramEx)
		{
			// A null or empty dlgName yields CtlMsgObject.Null without any lookup.
			CmdTarget dlg = string.IsNullOrEmpty(dlgName) ? null : GetCmdTarget(dlgName);
			if (null == dlg)
			{
				return CtlMsgObject.Null;
			}
			return dlg.SendMsg(ctlPath, id, param, paramEx);
		}

		/// <summary>打开对话框：由其创建策略准备资源（url 为资源包地址），再创建；已创建的对话框只显示</summary>
		public static IEnumerator OpenDlg(string name, string url)
		{
			CmdTarget dlg = GetCmdTarget(name);
			if (null == dlg)
			{
				Singleton<LogManager>.Instance.LogError("没有登记对话框 " + name);
				yield break;
			}
			// The loaded level is recorded so that a download finishing after a scene change drops
			// its template instead of creating the dialog in the new scene.
			int startLevel = Application.loadedLevel;
			yield return U2DHelper.Instance.StartCoroutine(dlg.Stratege.PrepareDlg(dlg.gameObjectName, url));
			if (startLevel != Application.loadedLevel)
			{
				ReleaseGameObject(dlg.gameObjectName);
				yield break;
			}
			// A dialog that is already created is only shown again; Create runs only on the first
			// open.
			if (dlg.IsInit)
			{
				dlg.Visibled = true;
			}
			else
			{
				dlg.Create();
			}
		}

		/// <summary>释放对话框资源</summary>
		public static void ReleaseGameObject(string name)
		{
			GameObject go;
			if (Instance.dlgGameObjects.TryGetValue(name, out go))
			{
				Instance.dlgGameObjects.Remove(name);
				UnityEngine.Object.Destroy(go);
			}
		}

		/// <summary>对话框资源；没有或已被销毁时为 null</summary>
		public GameObject GetDlgGameObject(string name)
		{
			GameObject go;
			// Unity's overloaded null check treats a destroyed template as missing, so a stale
			// entry counts as absent.
			if (dlgGameObjects.TryGetValue(name, out go) && null != go)
			{
				return go;
			}
			return null;
		}

		/// <summary>从资源包取出名为 name 的对话框资源保存，unload 为 true 时随后卸载资源包</summary>
		public GameObject CreateDlgGameObject(string name, AssetBundle assetBundle, bool unload)
		{
			GameObject go = assetBundle.Load(name, typeof(GameObject)) as GameObject;
			if (null == go)
			{
				Singleton<LogManager>.Instance.LogWarning(string.Format("资源包中没有对话框 {0}", name));
				return null;
			}
			// The template is stored hidden, and Dialog activates each clone after placing it.
			go.SetActive(false);
			dlgGameObjects[name] = go;
			if (unload)
			{
				// Unload(false) frees the bundle but keeps the loaded template alive.
				assetBundle.Unload(false);
			}
			return go;
		}

		/// <summary>用登记的资源包数据创建对话框资源</summary>
		public IEnumerator CreateDlgGameObject(string name, bool unload)
		{
			byte[] data;
			if (!dlgRawData.TryGetValue(name, out data))
			{
				yield break;
			}
			// The bytes stay registered afterwards, so IsRegisterDlgRawData still returns true
			// once the template exists.
			AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(data);
			yield return request;
			if (null != request.assetBundle)
			{
				CreateDlgGameObject(name, request.assetBundle, unload);
			}
		}

		public bool IsRegisterDlgRawData(string name)
		{
			return dlgRawData.ContainsKey(name);
		}

		public void RegisterDlgRawData(string name, byte[] data)
		{
			dlgRawData[name] = data;
		}

		public void UnRegisterDlgRawData(string name)
		{
			dlgRawData.Remove(name);
		}
	}
}
