using System.Collections;
using System.IO;
using Player;
using U2D.Kernel;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class DialogTests
	{
		public static object Confirmed;

		/// <summary>Opens ConfirmDlg after the managers' init, as the game's code does before asking a question.</summary>
		public class ConfirmListener : AppListener
		{
			public override void Main()
			{
				MgrSchedule.mgrPostInit += () =>
				{
					DlgMgr.Instance.NewDlgInstance("ConfirmDlg", typeof(ConfirmDlg));
					U2DHelper.Instance.StartCoroutine(Open());
				};
			}

			private static IEnumerator Open()
			{
				yield return U2DHelper.Instance.StartCoroutine(DlgMgr.OpenDlg("ConfirmDlg", Application.streamingAssetsPath + "/Dlgs/ConfirmDlg.unity3d"));
				DlgMgr.SendMsg("ConfirmDlg", null, UICtlMsg.CM_DO_MODAL, true);
				DlgMgr.SendMsg("ConfirmDlg", null, UICtlMsg.CM_CALL_METHOD, "SetText", "确定要出售吗？");
				Hashtable table = new Hashtable();
				table["cfmCallBack"] = new ConfirmDlg.CfmDlgCallback(t => Confirmed = t["id"]);
				table["cfmPara"] = new Hashtable { { "id", 7 } };
				DlgMgr.SendMsg("ConfirmDlg", null, UICtlMsg.CM_CALL_METHOD, "SetCallback", table);
			}
		}

		private static Host StartPlayer(string listener, StringWriter output)
		{
			MgrSchedule.Reset();
			EngineLoop.Reset();
			Host host = new Host(new PlayerOptions { Listener = listener, DataDir = ".", PersistentDir = Path.GetTempPath() }) { Out = output };
			host.Start();
			return host;
		}

		/// <summary>Runs typed commands as the Player does: each "wait" runs frames before the next line.</summary>
		private static void Run(Host host, params string[] script)
		{
			foreach (string line in script)
			{
				host.Execute(line);
				while (host.Waiting)
				{
					host.Frame(1f / 30);
				}
			}
		}

		[Fact]
		public void ConfirmDlgRunsItsCallbackAndClosesWhenCfmBtnIsClicked()
		{
			Confirmed = null;
			StringWriter output = new StringWriter();
			Host host = StartPlayer(typeof(ConfirmListener).AssemblyQualifiedName, output);

			Run(host, "wait 0.5", "screen", "click ConfirmDlg/CfmBtn", "wait 0.1");
			Assert.Contains("ConfirmDlg/Content  text=确定要出售吗？", output.ToString());
			Assert.Null(Confirmed);
			Assert.NotNull(Host.FindShown("ConfirmDlg"));

			Run(host, "wait 0.4");
			Assert.Equal(7, Confirmed);
			Assert.Null(Host.FindShown("ConfirmDlg"));
			Assert.False(DlgMgr.SendMsg("ConfirmDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>());
		}
	}
}
