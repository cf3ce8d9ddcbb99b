/*
 * Drives dialogs the way the Player host does. StartPlayer resets the scheduler and engine loop,
 * initializes CmdTarget and starts a Host whose AppListener, named by type, opens a dialog in
 * mgrPostInit. Run feeds the Host text commands and runs 1/30 s frames while a wait is pending.
 * ConfirmListener configures ConfirmDlg entirely through DlgMgr messages, and FormDlg wires a
 * text-change handler and a nested click handler. Results land in static fields, so each test
 * clears them first. The last test loads a file batch through LoadResMgr and checks the order of
 * its events.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Player;
using U2D.DesignPattern;
using U2D.Kernel;
using U2D.LoadRes;
using U2D.LoadRes.Context;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class DialogTests
	{
		/// <summary>
		/// Set by the confirm callback to the id from its cfmPara table; it is static because the
		/// callback runs inside the host's coroutine, where the test has no local to write to.
		/// </summary>
		public static object Confirmed;

		/// <summary>Opens ConfirmDlg after the managers' init, as the game's code does before asking a question.</summary>
		public class ConfirmListener : AppListener
		{
			public override void Main()
			{
				MgrSchedule.mgrPostInit += () =>
				{
					// Registers the dialog type under its name, then opens it from a coroutine so
					// the Open steps can wait for the bundle to load.
					DlgMgr.Instance.NewDlgInstance("ConfirmDlg", typeof(ConfirmDlg));
					U2DHelper.Instance.StartCoroutine(Open());
				};
			}

			private static IEnumerator Open()
			{
				// Messages are sent only after OpenDlg has finished; the modal flag, text and
				// callback table all reach the dialog through DlgMgr.SendMsg by dialog name.
				yield return U2DHelper.Instance.StartCoroutine(DlgMgr.OpenDlg("ConfirmDlg", Application.streamingAssetsPath + "/Dlgs/ConfirmDlg.unity3d"));
				DlgMgr.SendMsg("ConfirmDlg", null, UICtlMsg.CM_DO_MODAL, true);
				DlgMgr.SendMsg("ConfirmDlg", null, UICtlMsg.CM_CALL_METHOD, "SetText", "确定要出售吗？");
				Hashtable table = new Hashtable();
				// The callback receives the cfmPara table and stores its id, so the test sees 7
				// once the click is handled.
				table["cfmCallBack"] = new ConfirmDlg.CfmDlgCallback(t => Confirmed = t["id"]);
				table["cfmPara"] = new Hashtable { { "id", 7 } };
				DlgMgr.SendMsg("ConfirmDlg", null, UICtlMsg.CM_CALL_METHOD, "SetCallback", table);
			}
		}

		/// <summary>A form: a name input and an OK button in a "Form" group that registers the button once shown.</summary>
		public class FormDlg : Dialog
		{
			public static string Typed;
			public static string Clicked;

			public FormDlg(string name, CmdTarget parent) : base(name, parent)
			{
				// Registered on the dialog itself with a path to the nested input; the handler
				// reads the current text back with CM_GET_TEXT instead of taking it from its
				// arguments.
				AddMsg(UICtlMsg.EN_TEXT_CHANGE, "Form/Name", (p, e) =>
				{
					Typed = SendMsg("Form/Name", UICtlMsg.CM_GET_TEXT).GetValue<string>();
					return null;
				});
			}

			public override bool Create()
			{
				if (!base.Create())
				{
					return false;
				}
				// The Form group is only available after base.Create succeeds, so its click
				// handler is added here; p carries the clicked control's name, which the test
				// expects to be OkBtn.
				GetCmdTarget("Form").AddMsg(UICtlMsg.BN_CLICKED, "OkBtn", (p, e) =>
				{
					Clicked = (string)p;
					return null;
				});
				return true;
			}
		}

		public class FormListener : AppListener
		{
			public override void Main()
			{
				MgrSchedule.mgrPostInit += () =>
				{
					DlgMgr.Instance.NewDlgInstance("FormDlg", typeof(FormDlg));
					U2DHelper.Instance.StartCoroutine(DlgMgr.OpenDlg("FormDlg", "Dlgs/FormDlg.unity3d"));
				};
			}
		}

		private static Host StartPlayer(string listener, StringWriter output)
		{
			MgrSchedule.Reset();
			EngineLoop.Reset();
			CmdTarget.Initialize(new CmdTargetContext());
			// Output goes to the given writer so the tests can search the screen command's dump;
			// persistent data goes to the temp directory.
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
				// Waiting stays true while a wait command has time left, so "wait 0.5" runs about
				// 15 frames of 1/30 s.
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

			// The click comes before a 0.1 s wait, after which the callback has not run yet and
			// the dialog is still shown.
			Run(host, "wait 0.5", "screen", "click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"", "wait 0.1");
			Assert.Contains("Normal UI Root (2D)/ConfirmDlg/Content  text=确定要出售吗？", output.ToString());
			Assert.Null(Confirmed);
			Assert.NotNull(Host.FindShown("Normal UI Root (2D)/ConfirmDlg"));

			// Another 0.4 s later the same single click has run the callback and closed the
			// dialog.
			Run(host, "wait 0.4");
			Assert.Equal(7, Confirmed);
			Assert.Null(Host.FindShown("Normal UI Root (2D)/ConfirmDlg"));
			Assert.False(DlgMgr.SendMsg("ConfirmDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>());
		}

		[Fact]
		public void TypedTextAndAClickOnANestedButtonReachTheHandlersOfThePlaceholderForm()
		{
			FormDlg.Typed = FormDlg.Clicked = null;
			StringWriter output = new StringWriter();
			Host host = StartPlayer(typeof(FormListener).AssemblyQualifiedName, output);

			// The screen dump comes last so it shows the input's text after typing.
			Run(host, "wait 0.2", "type \"Normal UI Root (2D)/FormDlg/Form/Name\" 张飞", "click \"Normal UI Root (2D)/FormDlg/Form/OkBtn\"", "screen");

			Assert.Equal("张飞", FormDlg.Typed);
			Assert.Equal("OkBtn", FormDlg.Clicked);
			Assert.Contains("Normal UI Root (2D)/FormDlg/Form/Name  text=张飞", output.ToString());
		}

		[Fact]
		public void AGreyedButtonTakesNoClick()
		{
			FormDlg.Clicked = null;
			Host host = StartPlayer(typeof(FormListener).AssemblyQualifiedName, new StringWriter());
			Run(host, "wait 0.2");

			// Greying reaches the nested button through the dialog's message path; while grey, a
			// click reaches no handler, and ungreying restores it.
			DlgMgr.SendMsg("FormDlg", "Form/OkBtn", UICtlMsg.BM_SET_GRAY, true);
			Run(host, "click \"Normal UI Root (2D)/FormDlg/Form/OkBtn\"");
			Assert.Null(FormDlg.Clicked);

			DlgMgr.SendMsg("FormDlg", "Form/OkBtn", UICtlMsg.BM_SET_GRAY, false);
			Run(host, "click \"Normal UI Root (2D)/FormDlg/Form/OkBtn\"");
			Assert.Equal("OkBtn", FormDlg.Clicked);
		}

		[Fact]
		public void ABatchLoadsEachFileAndFailsWhenADataFileIsMissing()
		{
			EngineLoop.Reset();
			string file = Path.Combine(Path.GetTempPath(), "loadres_test.txt");
			File.WriteAllText(file, "basePath");
			// The present file is written just before so its load can succeed, while the missing
			// path is never created.
			BinaryFileLoadContext present = new BinaryFileLoadContext("present", file);
			TextLoadContext missing = new TextLoadContext("missing", Path.Combine(Path.GetTempPath(), "no_such_table.xml"));
			BatchLoadContext batch = new BatchLoadContext();
			batch.Add(present);
			batch.Add(missing);
			List<string> events = new List<string>();
			present.OnLoadComplete += ctx => events.Add("present loaded");
			missing.OnLoadFailed += ctx => events.Add("missing failed");
			batch.OnLoadComplete += ctx => events.Add("batch loaded");
			batch.OnLoadFailed += ctx => events.Add("batch failed");

			U2DHelper.Instance.StartCoroutine(Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(batch));
			// Ten frames of 1/30 s give the load coroutine time to finish both files.
			for (int i = 0; i < 10; i++)
			{
				EngineLoop.Frame(1f / 30);
			}

			// The expected order has each file report before the batch, and the batch report
			// failure instead of completion when one of its members fails.
			Assert.Equal(new[] { "present loaded", "missing failed", "batch failed" }, events);
			Assert.Equal("basePath", System.Text.Encoding.UTF8.GetString((byte[])present.Resource));
			Assert.NotNull(batch.ErrorCode);
		}
	}
}
