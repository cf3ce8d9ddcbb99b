/*
 * Handlers live in two dictionaries of multicast delegates keyed by message number. Register
 * combines and Unregister removes, so several handlers can share one number and run in
 * registration order. Network threads only put closures into the locked queue. Dispatch reads the
 * dictionaries on the main thread during Update. Register and Unregister take no lock.
 */
using System;
using System.Collections.Generic;
using U2D.Mgrs.Log;

namespace U2D.Communication
{
	/// <summary>
	/// 按消息号分发消息：先调用登记的回调（带通道和解出的字段），再调用钩子（只带消息号）。
	/// 网络线程上的 ProcessCommand 和连接结果只排队，由主线程每帧调用的 Update（MgrSchedule 的更新阶段）依次执行，
	/// 所以回调和钩子都在主线程上运行。
	/// </summary>
	public static class MessageDispatcher
	{
		public delegate void MessageExecutor(Channel channel, int msgNo, params object[] args);

		public delegate void MessageHook(int msgNo);

		private static readonly Dictionary<int, MessageExecutor> callbacks = new Dictionary<int, MessageExecutor>();
		private static readonly Dictionary<int, MessageHook> hooks = new Dictionary<int, MessageHook>();
		private static readonly Queue<Action> queue = new Queue<Action>();

		public static void RegisterCallback(int msgNo, MessageExecutor executor)
		{
			MessageExecutor old;
			callbacks.TryGetValue(msgNo, out old);
			// old is null for a new number, and null + executor is just executor.
			callbacks[msgNo] = old + executor;
		}

		/// <summary>同一对象的同一方法即可注销（可以是新建的委托）。</summary>
		public static void UnregisterCallback(int msgNo, MessageExecutor executor)
		{
			MessageExecutor old;
			if (callbacks.TryGetValue(msgNo, out old))
			{
				// Removing the last handler leaves a null entry, which Dispatch skips.
				callbacks[msgNo] = old - executor;
			}
		}

		public static void RegisterHook(int msgNo, MessageHook hook)
		{
			MessageHook old;
			hooks.TryGetValue(msgNo, out old);
			hooks[msgNo] = old + hook;
		}

		public static void UnregisterHook(int msgNo, MessageHook hook)
		{
			MessageHook old;
			if (hooks.TryGetValue(msgNo, out old))
			{
				hooks[msgNo] = old - hook;
			}
		}

		/// <summary>排队，在下一次 Update 时分发（可在任何线程调用）。</summary>
		public static void ProcessCommand(Channel channel, int msgNo, params object[] args)
		{
			Post(() => Dispatch(channel, msgNo, args));
		}

		/// <summary>立即分发一个不带字段的消息（在主线程调用）。</summary>
		public static void ProcessCommandAtOnce(Channel channel, int msgNo)
		{
			// Bypasses the queue, so it runs ahead of anything already queued.
			Dispatch(channel, msgNo, new object[0]);
		}

		/// <summary>把一件事交给主线程，在下一次 Update 时执行。</summary>
		internal static void Post(Action action)
		{
			lock (queue)
			{
				queue.Enqueue(action);
			}
		}

		/// <summary>
		/// 每帧在主线程调用：执行此前排队的消息和连接结果。执行中新排的留到下一帧。
		/// 一件出错只记录异常，不影响其余的。
		/// </summary>
		public static void Update()
		{
			int count;
			lock (queue)
			{
				// Counting first fixes this frame's work. If 3 actions are queued and the first
				// handler posts a 4th, exactly 3 run now.
				count = queue.Count;
			}
			for (int i = 0; i < count; i++)
			{
				Action action;
				lock (queue)
				{
					// The lock is held per item and released before running it, so network threads
					// can keep enqueuing during handlers.
					action = queue.Dequeue();
				}
				try
				{
					action();
				}
				catch (Exception e)
				{
					LogManager.Instance.LogException(e);
				}
			}
		}

		private static void Dispatch(Channel channel, int msgNo, object[] args)
		{
			MessageExecutor executor;
			if (callbacks.TryGetValue(msgNo, out executor) && executor != null)
			{
				executor(channel, msgNo, args);
			}
			MessageHook hook;
			if (hooks.TryGetValue(msgNo, out hook) && hook != null)
			{
				hook(msgNo);
			}
		}
	}
}
