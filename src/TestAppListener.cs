/*
 * Subscribes a handler to each of the ten manager schedule events listed in Main. Each handler
 * only writes a fixed message through the log manager, so the log traces the manager stages as
 * they fire.
 */
using U2D.Kernel;
using U2D.Mgrs.Log;
using U2D.DesignPattern;

public class TestAppListener : AppListener
{
	/// <summary>
	/// Each call adds the handlers again, so calling Main twice logs every event twice; nothing
	/// here unsubscribes them.
	/// </summary>
	public override void Main()
	{
		Singleton<LogManager>.Instance.Log("程序准备启动！");
		MgrSchedule.mgrPreInit += OnMgrPreInit;
		MgrSchedule.mgrPostInit += OnMgrPostInit;
		MgrSchedule.mgrPreStart += OnMgrPreStart;
		MgrSchedule.mgrPostStart += OnMgrPostStart;
		MgrSchedule.mgrPreUpdate += OnMgrPreUpdate;
		MgrSchedule.mgrPostUpdate += OnMgrPostUpdate;
		MgrSchedule.mgrPreSwitchScene += OnMgrPreSwitchScene;
		MgrSchedule.mgrPostSwitchScene += OnMgrPostSwitchScene;
		MgrSchedule.mgrPreDispose += OnMgrPreDispose;
		MgrSchedule.mgrPostDispose += OnMgrPostDispose;
	}

	public void OnMgrPreInit()
	{
		Singleton<LogManager>.Instance.Log("管理器即将初始化");
	}

	public void OnMgrPostInit()
	{
		Singleton<LogManager>.Instance.Log("管理器已经初始化");
	}

	public void OnMgrPreStart()
	{
		Singleton<LogManager>.Instance.Log("管理器即将开始");
	}

	public void OnMgrPostStart()
	{
		Singleton<LogManager>.Instance.Log("管理器已经开始");
	}

	public void OnMgrPreUpdate()
	{
		Singleton<LogManager>.Instance.Log("管理器即将更新");
	}

	public void OnMgrPostUpdate()
	{
		Singleton<LogManager>.Instance.Log("管理器已经更新");
	}

	public void OnMgrPreSwitchScene()
	{
		Singleton<LogManager>.Instance.Log("管理器即将切换场景");
	}

	public void OnMgrPostSwitchScene()
	{
		Singleton<LogManager>.Instance.Log("管理器已经切换场景");
	}

	public void OnMgrPreDispose()
	{
		Singleton<LogManager>.Instance.Log("管理器即将析构");
	}

	public void OnMgrPostDispose()
	{
		Singleton<LogManager>.Instance.Log("管理器已经析构");
	}
}
