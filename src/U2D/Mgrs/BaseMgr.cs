namespace U2D.Mgrs
{
	/// <summary>
	/// 管理器基类：由 MgrSchedule 按阶段调用。
	/// 每帧调用的 Update 不在基类中，MgrSchedule 按名字找到各管理器自己的 public void Update()。
	/// </summary>
	public abstract class BaseMgr : UnityEngine.Object
	{
		/// <summary>为真时 MgrSchedule.ReInitialized 会重新析构和初始化它。</summary>
		public virtual bool CanReInitialized
		{
			get { return false; }
		}

		public virtual void Init()
		{
		}

		public virtual void Start()
		{
		}

		public virtual void Pause(bool pause)
		{
		}

		public virtual void SwitchScene(int level)
		{
		}

		public virtual void Dispose()
		{
		}
	}
}
