/*
 * Boots the client host on the shipped data, runs it for three seconds, checks that the screen
 * dump lists the login dialog's enter and exit buttons, then clicks exit and expects the host to
 * quit.
 */
using System.IO;
using Player;
using U2D.Kernel;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class StartTests
	{
		[Fact]
		public void EntryStartsToTheLoginDialogAndExitQuits()
		{
			MgrSchedule.Reset();
			EngineLoop.Reset();
			StringWriter log = new StringWriter();
			string persistent = Path.Combine(Path.GetTempPath(), "client-start-test");
			// The fixed temp folder is wiped so nothing saved by an earlier run reaches this one.
			if (Directory.Exists(persistent))
			{
				Directory.Delete(persistent, true);
			}
			Host host = new Host(new PlayerOptions { DataDir = PlayerOptions.FindData(), PersistentDir = persistent }) { Out = log };
			host.Start();
			host.RunFor(3f);

			string screen = host.Screen();
			Assert.Contains("LoginDlg/ShowEnter/EnterBtn", screen);
			Assert.Contains("LoginDlg/ShowEnter/ExitBtn", screen);
			host.Execute("click \"Normal UI Root (2D)/LoginDlg/ShowEnter/ExitBtn\"");
			host.RunFor(0.1f);
			Assert.True(host.Quit, log.ToString());
		}
	}
}
