/*
 * Makes a dialog's on-screen object by cloning the hidden template that DlgMgr holds under
 * gameObjectName and placing the clone under a UI root. When the control is unbound, the clone is
 * destroyed here unless Unity is already tearing it down. One static slot records the modal
 * dialog: DoModal sets or clears it, and unbinding clears it when it points at this dialog.
 */
using UnityEngine;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.ViewMgrs;

namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// 对话框：创建时复制 DlgMgr 中名为 gameObjectName 的对话框资源，放到 UI 根节点下；清理时销毁复制品。
	/// </summary>
	public class Dialog : CmdTarget
	{
		/// <summary>当前的模态对话框</summary>
		public static CmdTarget modalDlg;

		public Dialog(string name, CmdTarget parent)
			: base(name, parent)
		{
		}

		protected override GameObject BindGameObject()
		{
			GameObject template = Singleton<DlgMgr>.Instance.GetDlgGameObject(gameObjectName);
			if (null == template)
			{
				Singleton<LogManager>.Instance.LogWarning(string.Format("对话框 {0} 的资源 {1} 尚未加载", name, gameObjectName));
				return null;
			}
			// DlgMgr stores templates hidden, so the clone also starts hidden and is shown only
			// after it has been placed.
			GameObject go = (GameObject)Object.Instantiate(template);
			go.name = name;
			// 放到资源上 UIDlgProperty 指定的 UI 根节点下；该节点不在或不显示时，放到第一个显示中的根节点下
			UIDlgProperty property = template.GetComponent<UIDlgProperty>();
			GameObject parent = null == property ? null : GameObject.Find(property.ParentName);
			// The fallback is the first UIRoot active in the hierarchy, else the first listed root
			// even if hidden. With no parent object and no roots, the clone stays at the scene's
			// top level.
			UIRoot root = UIRoot.list.Find(r => r.gameObject.activeInHierarchy) ?? (UIRoot.list.Count > 0 ? UIRoot.list[0] : null);
			if (null != parent || null != root)
			{
				go.transform.parent = null != parent ? parent.transform : root.transform;
			}
			go.SetActive(true);
			return go;
		}

		protected override void UnbindGameObject(GameObject go, CtlContext ctx)
		{
			if (modalDlg == this)
			{
				modalDlg = null;
			}
			// With no context, or a cleanup context saying Unity is not destroying the objects,
			// the clone must be destroyed here; otherwise Unity destroys it and it is left alone.
			if (CtlContext.NULL == ctx || !ctx.GetValue<CtlCleanupContext>().CleanupByUnity)
			{
				Object.Destroy(go);
			}
		}

		/// <summary>设为（或取消）模态对话框</summary>
		public void DoModal(bool modal)
		{
			if (modal)
			{
				modalDlg = this;
			}
			else if (modalDlg == this)
			{
				modalDlg = null;
			}
		}

		/// <summary>显示状态改变时的回调，子类按需覆盖</summary>
		protected virtual void OnChangeShowState(BasicBeobserve beObserve, string key, params object[] args)
		{
		}

		public Transform FindChild(string path)
		{
			return null == transform ? null : transform.Find(path);
		}
	}
}
