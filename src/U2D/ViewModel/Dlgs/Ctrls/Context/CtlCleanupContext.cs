namespace U2D.ViewModel.Dlgs.Ctrls.Context
{
	/// <summary>
	/// 清理方式：CleanupImmediately 表示立即清理（如切换场景、退回主城），不播放关闭动画；
	/// CleanupByUnity 表示对话框的 GameObject 已被 Unity 销毁。
	/// </summary>
	public class CtlCleanupContext
	{
		public bool CleanupImmediately { get; set; }

		public bool CleanupByUnity { get; set; }
	}
}
