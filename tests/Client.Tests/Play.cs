using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Player;
using Server;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Kernel;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	/// <summary>
	/// The server stand-in and the Player, in this process, on free ports of 127.0.0.1: a user's run
	/// from the README's start, with typed commands and frames in real time.
	/// </summary>
	public class Play : IDisposable
	{
		public readonly GameServer Server;
		public readonly StringWriter Log = new StringWriter();
		public Host Host;
		private readonly string persistent = Path.Combine(Path.GetTempPath(), "client-play-test-" + Environment.ProcessId);

		/// <summary>Starts the server; a new server forgets every account.</summary>
		public Play(string gmAccount = null)
		{
			Server = new GameServer(new ServerOptions
			{
				AaaPort = 0, GamePort = 0, GmAccount = gmAccount,
				StateFile = Path.Combine(AppContext.BaseDirectory, "start.json"), DataDir = PlayerOptions.FindData()
			});
			Server.Log = line => Log.WriteLine("[server] " + line);
			// Fixed draws: a played battle's seed, and so its end, are the same each run.
			Server.Random = new Random(1);
			Server.Start();
			if (Directory.Exists(persistent))
			{
				Directory.Delete(persistent, true);
			}
		}

		/// <summary>Starts the Player as the store's account, up to the login dialog.</summary>
		public void StartPlayer(string account)
		{
			MgrSchedule.Reset();
			EngineLoop.Reset();
			Forget();
			Host = new Host(new PlayerOptions
			{
				DataDir = PlayerOptions.FindData(), PersistentDir = persistent, Account = account, Nickname = account,
				AaaPort = Server.Options.AaaPort.ToString()
			}) { Out = Log };
			Host.Start();
			Run(3);
		}

		/// <summary>Starts the Player and enters the game; a new account is named and takes the Wei portrait.</summary>
		public void LogIn(string account, string name)
		{
			StartPlayer(account);
			Do("click \"Normal UI Root (2D)/LoginDlg/ShowEnter/EnterBtn\"");
			Run(2);
			if (Host.Screen().Contains("SetNameDlg/Name"))
			{
				Do("type \"Normal UI Root (2D)/SetNameDlg/Name\" " + name);
				Do("click \"Normal UI Root (2D)/SetNameDlg/WeiBtn\"");
				Do("click \"Normal UI Root (2D)/SetNameDlg/EnterGame\"");
			}
			RunUntil(() => Shown("MainDlg") != null && Shown("MainLoginDlg/Name") != null, 20);
		}

		/// <summary>Runs frames until the condition holds or the time is up; true when it holds.</summary>
		public bool RunUntil(Func<bool> done, float seconds)
		{
			for (float t = 0; t < seconds && !done(); t += 0.25f)
			{
				Run(0.25f);
			}
			return done();
		}

		/// <summary>Runs frames in real time (the replies come over real sockets).</summary>
		public void Run(float seconds)
		{
			float dt = 1f / Host.FrameRate;
			for (float t = 0; t < seconds && !Host.Quit; t += dt)
			{
				Host.Frame(dt);
				Thread.Sleep((int)(dt * 1000));
			}
		}

		/// <summary>One typed command, then a frame.</summary>
		public void Do(string command)
		{
			Host.Execute(command);
			Run(0.1f);
		}

		public string Screen
		{
			get { return Host.Screen(); }
		}

		/// <summary>The shown line for a path ending, with what it shows, or null.</summary>
		public string Shown(string pathEnd)
		{
			return Screen.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.Split("  ")[0].EndsWith(pathEnd));
		}

		/// <summary>Runs frames until the small tip shows the text, for at most 5 s.</summary>
		public bool Prompted(string text)
		{
			return RunUntil(() => Shown("SmallTipsDlg/Content")?.Contains(text) == true, 5);
		}

		public Account Account(string name)
		{
			return Server.FindAccount(name);
		}

		/// <summary>Quits the Player as the engine does, stops the server and forgets the managers, so the next test starts anew.</summary>
		public void Dispose()
		{
			if (Host != null && !Host.Quit)
			{
				Host.Execute("quit");
				Host.Frame(0.1f);
			}
			Server.Stop();
			Thread.Sleep(200);
			MessageDispatcher.Update();
			EngineLoop.Reset();
			MgrSchedule.Reset();
			Forget();
		}

		/// <summary>The game code's static fields as they were when this assembly loaded (the message tables aside).</summary>
		private static readonly List<(FieldInfo Field, object Value, bool Empty)> statics = new List<(FieldInfo, object, bool)>();

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void SaveStatics()
		{
			foreach (Type t in typeof(U2dStartup).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && !(t.Namespace ?? string.Empty).StartsWith("U2D.Communication")))
			{
				try
				{
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				}
				catch (Exception)
				{
					continue;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral))
				{
					object v = f.GetValue(null);
					bool empty = v is System.Collections.IEnumerable && !(v is string) && !((System.Collections.IEnumerable)v).GetEnumerator().MoveNext() && v.GetType().GetMethod("Clear", Type.EmptyTypes) != null;
					if (!f.IsInitOnly || empty)
					{
						statics.Add((f, v, empty));
					}
				}
			}
		}

		/// <summary>Forgets every manager, singleton and static state of the game code, as a new process would.</summary>
		public static void Forget()
		{
			foreach ((FieldInfo f, object v, bool empty) in statics)
			{
				if (!f.IsInitOnly)
				{
					f.SetValue(null, v);
				}
				if (empty)
				{
					v.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(v, null);
				}
			}
			typeof(U2DHelper).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			((System.Collections.IDictionary)typeof(U2D.Util.TimerUtil).GetField("timers", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
			foreach (Type t in typeof(U2dStartup).Assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition && t.GetConstructor(Type.EmptyTypes) != null))
			{
				FieldInfo f = typeof(Singleton<>).MakeGenericType(t).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
				f.SetValue(null, null);
			}
		}
	}
}
