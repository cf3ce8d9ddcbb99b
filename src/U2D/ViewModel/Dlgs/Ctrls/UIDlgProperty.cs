using UnityEngine;

namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// 对话框资源上的属性：ParentName 为对话框放到其下的 UI 根节点名（默认为每个场景都有的 Normal UI Root (2D)）。
	/// </summary>
	public class UIDlgProperty : MonoBehaviour
	{
		public string ParentName = "Normal UI Root (2D)";
	}
}
