using U2D.ViewModel.Dlgs.Ctrls.Intenal;

namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// CmdTarget 的全局配置，由 CmdTarget.Initialize 设置。
	/// </summary>
	public class CmdTargetContext
	{
		/// <summary>为 true 时，没有处理函数的控件事件不记日志</summary>
		public bool DisableCtrlEvent { get; set; }

		/// <summary>新建对话框使用的创建策略</summary>
		public InternalDefaultCreateStrategy InitCreateStrategy { get; set; }
	}
}
