using UnityEngine;

namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// 对话框资源上的属性：ParentName 为对话框放到其下的 UI 根节点名。
	/// </summary>
	public class UIDlgProperty : MonoBehaviour
	{
		public string ParentName;
	}
}
