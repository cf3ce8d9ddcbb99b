/*
 * Forwards the NGUI input messages its GameObject receives to the bound control's Raise methods,
 * and tells the control when the object is destroyed. Each frame it also calls the control's
 * public parameterless Update, if its type declares one, found by reflection and cached per type.
 * Until target is set, every message and frame is ignored.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace U2D.ViewModel.Dlgs.Ctrls.Intenal
{
	/// <summary>
	/// 挂在控件的 GameObject 上，把 NGUI 发来的输入消息交给控件。
	/// </summary>
	public class CmdTargetEventReceiver : MonoBehaviour
	{
		internal CmdTarget target;

		/// <summary>各控件类型声明的 public void Update()（没有为 null）</summary>
		private static readonly Dictionary<Type, MethodInfo> updates = new Dictionary<Type, MethodInfo>();

		/// <summary>每帧把 Unity 的 Update 交给声明了 public void Update() 的控件（如 SmallTipsDlg 的显示计时）</summary>
		private void Update()
		{
			if (null == target)
			{
				return;
			}
			MethodInfo update;
			// The reflection lookup runs once per control type. A type without such a method
			// caches null, so later frames skip both the search and the call.
			if (!updates.TryGetValue(target.GetType(), out update))
			{
				update = target.GetType().GetMethod("Update", Type.EmptyTypes);
				updates[target.GetType()] = update;
			}
			if (null != update)
			{
				update.Invoke(target, null);
			}
		}

		private void OnClick()
		{
			if (null != target) target.RaiseClick();
		}

		private void OnDoubleClick()
		{
			if (null != target) target.RaiseDoubleClick();
		}

		private void OnHover(bool isOver)
		{
			if (null != target) target.RaiseHover(isOver);
		}

		private void OnPress(bool isPressed)
		{
			if (null != target) target.RaisePress(isPressed);
		}

		private void OnSelect(bool isSelected)
		{
			if (null != target) target.RaiseSelect(isSelected);
		}

		private void OnSubmit()
		{
			if (null != target) target.RaiseSubmit();
		}

		private void OnDrag(Vector2 delta)
		{
			if (null != target) target.RaiseDrag(delta);
		}

		private void OnDrop(GameObject go)
		{
			if (null != target) target.RaiseDrop(go);
		}

		private void OnDestroy()
		{
			if (null != target) target.OnGameObjectDestroyed();
		}
	}
}
