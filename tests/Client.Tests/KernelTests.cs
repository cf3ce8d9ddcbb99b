/*
 * Checks the order in which the kernel runs manager and schedule hooks. The host builds the
 * listener from its assembly-qualified name, and the listener's `Main` hooks the schedule events.
 * Its pre-init hook adds the probe manager. Every hook and manager call appends to one static
 * list, so that list records the order they ran in. The schedule and the list are static, so tests
 * in this assembly run one at a time.
 */
using System.Collections.Generic;
using System.IO;
using Player;
using U2D.Kernel;
using U2D.Mgrs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
	public class KernelTests
	{
		/// <summary>
		/// Static because the host creates the listener and the manager itself, so the test holds
		/// no instance; the test clears it before starting.
		/// </summary>
		public static readonly List<string> Events = new List<string>();

		public class ProbeMgr : BaseMgrSingleton<ProbeMgr>
		{
			public override void Init() { Events.Add("init"); }
			public override void Start() { Events.Add("start"); }
			public void Update() { Events.Add("update"); }
			public override void Dispose() { Events.Add("dispose"); }
		}

		public class ProbeListener : AppListener
		{
			public override void Main()
			{
				// Adding the manager inside pre-init is what puts "init" between "pre-init" and
				// "post-init" in the expected order.
				MgrSchedule.mgrPreInit += () => { Events.Add("pre-init"); MgrSchedule.AddMgr(ProbeMgr.Instance); };
				MgrSchedule.mgrPostInit += () => Events.Add("post-init");
				MgrSchedule.mgrPostStart += () => Events.Add("post-start");
				MgrSchedule.mgrPostDispose += () => Events.Add("post-dispose");
			}
		}

		[Fact]
		public void ManagerAddedInPreInitIsInitialisedThenUpdatedEachFrame()
		{
			Events.Clear();
			MgrSchedule.Reset();
			EngineLoop.Reset();
			Host host = new Host(new PlayerOptions { Listener = typeof(ProbeListener).AssemblyQualifiedName, DataDir = ".", PersistentDir = Path.GetTempPath() }) { Out = TextWriter.Null };
			host.Start();
			host.RunFor(3f / 30);
			host.Execute("quit");

			// "dispose" and "post-dispose" come only from the "quit" command; the three "update"
			// entries are the frames run in that span.
			Assert.Equal(new[] { "pre-init", "init", "post-init", "start", "post-start", "update", "update", "update", "dispose", "post-dispose" }, Events);
		}
	}
}
