/*
 * Forwards Unity lifecycle callbacks to MgrSchedule. Awake runs the listener's Main before
 * MgrSchedule.Init, so managers added in Main are initialized. The type name is looked up in this
 * assembly first, then through Type.GetType.
 */
using System;
using U2D.Mgrs.Log;
using U2D.DesignPattern;
using UnityEngine;

namespace U2D.Kernel
{
	/// <summary>
	/// 第一个场景上的启动组件：创建 listener 指定的 AppListener，调用其 Main，然后驱动 MgrSchedule。
	/// </summary>
	public class U2dStartup : MonoBehaviour
	{
		/// <summary>AppListener 子类的类名（本程序集中的类名，或带程序集的完整类名）。</summary>
		public string listener = "Entry";

		private bool disposed;

		private void Awake()
		{
			// Kept across scene loads, so OnLevelWasLoaded keeps reaching MgrSchedule.SwitchScene.
			DontDestroyOnLoad(gameObject);
			Type type = GetType().Assembly.GetType(listener) ?? Type.GetType(listener);
			AppListener app = (AppListener)Activator.CreateInstance(type);
			app.Main();
			MgrSchedule.Init();
		}

		private void Start()
		{
			MgrSchedule.Start();
		}

		private void Update()
		{
			MgrSchedule.Update();
		}

		private void OnLevelWasLoaded(int level)
		{
			MgrSchedule.SwitchScene(level);
		}

		private void OnApplicationPause(bool pause)
		{
			MgrSchedule.Pause(pause);
		}

		private void OnApplicationQuit()
		{
			// The flag makes the dispose sequence run at most once.
			if (disposed)
			{
				return;
			}
			disposed = true;
			MgrSchedule.Dispose();
			Singleton<LogManager>.Instance.Dispose();
		}
	}
}
