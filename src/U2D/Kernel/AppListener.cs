namespace U2D.Kernel
{
	/// <summary>
	/// 程序入口：U2dStartup 创建它并调用 Main，由它订阅 MgrSchedule 的各阶段。
	/// </summary>
	public abstract class AppListener
	{
		public abstract void Main();
	}
}
