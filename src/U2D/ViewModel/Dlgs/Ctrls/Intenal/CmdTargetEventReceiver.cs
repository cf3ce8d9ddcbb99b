using UnityEngine;

namespace U2D.ViewModel.Dlgs.Ctrls.Intenal
{
	/// <summary>
	/// 挂在控件的 GameObject 上，把 NGUI 发来的输入消息交给控件。
	/// </summary>
	public class CmdTargetEventReceiver : MonoBehaviour
	{
		internal CmdTarget target;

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
