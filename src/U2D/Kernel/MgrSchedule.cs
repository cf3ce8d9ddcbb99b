/*
 * Drives every added manager through lifecycle phases in list order, with pre and post events
 * around each phase. Update first drains the network message queue. It then calls only the
 * managers that have a public parameterless void Update, found by reflection in AddMgr. Each loop
 * runs over a copy of the list, so a manager added during a phase is not visited in that pass.
 * Dispose and ReInitialized tear down in reverse order of adding.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using U2D.Communication;
using U2D.Mgrs;

namespace U2D.Kernel
{
	public delegate void MgrScheduleHandler();

	/// <summary>
	/// 管理器调度：按加入的顺序调用各管理器的阶段，并在每个阶段前后发出事件。
	/// </summary>
	public static class MgrSchedule
	{
		public static event MgrScheduleHandler mgrPreInit;
		public static event MgrScheduleHandler mgrPostInit;
		public static event MgrScheduleHandler mgrPreStart;
		public static event MgrScheduleHandler mgrPostStart;
		public static event MgrScheduleHandler mgrPreUpdate;
		public static event MgrScheduleHandler mgrPostUpdate;
		public static event MgrScheduleHandler mgrPreSwitchScene;
		public static event MgrScheduleHandler mgrPostSwitchScene;
		public static event MgrScheduleHandler mgrPreDispose;
		public static event MgrScheduleHandler mgrPostDispose;

		/// <summary>
		/// This order is the order of Init, Start, Update, Pause and SwitchScene.
		/// </summary>
		private static readonly List<BaseMgr> mgrs = new List<BaseMgr>();
		private static readonly Dictionary<BaseMgr, Action> updates = new Dictionary<BaseMgr, Action>();

		/// <summary>加入管理器；在预初始化阶段调用，之后按加入的顺序初始化。</summary>
		public static void AddMgr(BaseMgr mgr)
		{
			if (mgrs.Contains(mgr))
			{
				return;
			}
			mgrs.Add(mgr);
			// Type.EmptyTypes limits the lookup to the overload with no parameters; an Update that
			// takes parameters or returns a value is never called.
			MethodInfo update = mgr.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
			if (update != null && update.ReturnType == typeof(void))
			{
				// Bound once here, so each frame calls the delegate directly.
				updates[mgr] = (Action)Delegate.CreateDelegate(typeof(Action), mgr, update);
			}
		}

		public static void Init()
		{
			mgrPreInit?.Invoke();
			foreach (BaseMgr mgr in mgrs.ToArray())
			{
				mgr.Init();
			}
			mgrPostInit?.Invoke();
		}

		public static void Start()
		{
			mgrPreStart?.Invoke();
			foreach (BaseMgr mgr in mgrs.ToArray())
			{
				mgr.Start();
			}
			mgrPostStart?.Invoke();
		}

		/// <summary>每帧：先分发网络线程收到的消息（MessageDispatcher），再调用各管理器的 Update。</summary>
		public static void Update()
		{
			// Runs first, so messages received since the last frame are handled before any manager
			// updates.
			MessageDispatcher.Update();
			mgrPreUpdate?.Invoke();
			foreach (BaseMgr mgr in mgrs.ToArray())
			{
				Action update;
				if (updates.TryGetValue(mgr, out update))
				{
					update();
				}
			}
			mgrPostUpdate?.Invoke();
		}

		public static void Pause(bool pause)
		{
			foreach (BaseMgr mgr in mgrs.ToArray())
			{
				mgr.Pause(pause);
			}
		}

		public static void SwitchScene(int level)
		{
			mgrPreSwitchScene?.Invoke();
			foreach (BaseMgr mgr in mgrs.ToArray())
			{
				mgr.SwitchScene(level);
			}
			mgrPostSwitchScene?.Invoke();
		}

		/// <summary>析构所有管理器（与加入的顺序相反），然后清空列表。</summary>
		public static void Dispose()
		{
			mgrPreDispose?.Invoke();
			// Managers added as A, B, C are disposed as C, B, A.
			for (int i = mgrs.Count - 1; i >= 0; i--)
			{
				mgrs[i].Dispose();
			}
			mgrs.Clear();
			updates.Clear();
			mgrPostDispose?.Invoke();
		}

		/// <summary>重新析构并初始化 CanReInitialized 为真的管理器，初始化前后发出初始化事件。</summary>
		public static void ReInitialized()
		{
			// These managers stay in the list. They are disposed in reverse order and initialized
			// in forward order, and Start is not called again.
			List<BaseMgr> again = mgrs.FindAll(m => m.CanReInitialized);
			for (int i = again.Count - 1; i >= 0; i--)
			{
				again[i].Dispose();
			}
			mgrPreInit?.Invoke();
			foreach (BaseMgr mgr in again)
			{
				mgr.Init();
			}
			mgrPostInit?.Invoke();
		}

		/// <summary>清除所有事件处理和管理器，供重新启动使用。</summary>
		public static void Reset()
		{
			mgrs.Clear();
			updates.Clear();
			// Assigning null from inside the class drops every subscriber of these events at once.
			mgrPreInit = mgrPostInit = mgrPreStart = mgrPostStart = null;
			mgrPreUpdate = mgrPostUpdate = mgrPreSwitchScene = mgrPostSwitchScene = null;
			mgrPreDispose = mgrPostDispose = null;
		}
	}
}
