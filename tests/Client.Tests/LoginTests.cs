/*
 * Play's login flow, run as a user would: typed clicks and keys go to the host, and frames run in
 * real time against the in-process server. Results are read from two places: the screen's text
 * lines and the server's own account records. Each test makes a new Play, so the server starts
 * with no accounts and the client starts with its static state reset.
 */
using U2D.DesignPattern;
using Xunit;

namespace Client.Tests
{
	public class LoginTests
	{
		/// <summary>
		/// Ends with a space so that `"type " + SetName + name` puts the typed text after the
		/// quoted path.
		/// </summary>
		private const string SetName = "\"Normal UI Root (2D)/SetNameDlg/Name\" ";
		private const string EnterGame = "click \"Normal UI Root (2D)/SetNameDlg/EnterGame\"";

		[Fact]
		public void NewPlayerNamesThemselvesAndSeesTheMainScreen()
		{
			using (Play play = new Play())
			{
				// These are the starting values the server gives a newly named account; Con and
				// Exp show current/max.
				play.LogIn("alice", "刘备");
				Assert.Equal("刘备", play.Account("alice").Player.name);
				Assert.Contains("text=刘备", play.Shown("MainLoginDlg/Name"));
				Assert.Contains("text=1", play.Shown("MainLoginDlg/Level"));
				Assert.Contains("text=5000", play.Shown("MainLoginDlg/Cash"));
				Assert.Contains("text=10", play.Shown("MainLoginDlg/Goldcoin"));
				Assert.Contains("text=51/51", play.Shown("MainLoginDlg/Con"));
				Assert.Contains("text=0/110", play.Shown("MainLoginDlg/Exp"));
			}
		}

		[Fact]
		public void AnEmptyNameIsRefusedOnTheSetNameDialog()
		{
			using (Play play = new Play())
			{
				// StartPlayer stops at the login dialog without naming anyone, so EnterGame is
				// clicked with the name field still empty.
				play.StartPlayer("alice");
				play.Do("click \"Normal UI Root (2D)/LoginDlg/ShowEnter/EnterBtn\"");
				play.RunUntil(() => play.Shown("SetNameDlg/EnterGame") != null, 10);
				play.Do(EnterGame);
				Assert.True(play.Prompted("名字不能为空"));
				// A null Player shows the server made no player record for the refused name.
				Assert.Null(play.Account("alice").Player);
			}
		}

		[Fact]
		public void NamesThatBreakTheGmRuleHoldABanWordOrAreTakenAreRefused()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				// Alice's session is ended first; her account stays on the server, so her name
				// counts as taken when bob tries it.
				play.Host.Execute("quit");
				play.StartPlayer("bob");
				play.Do("click \"Normal UI Root (2D)/LoginDlg/ShowEnter/EnterBtn\"");
				play.RunUntil(() => play.Shown("SetNameDlg/EnterGame") != null, 10);
				play.Do("type " + SetName + "gm张飞");
				play.Do(EnterGame);
				// A lowercase "gm" prefix is enough to be refused.
				Assert.True(play.Prompted("名字不能包含GM字段"));
				play.Run(2);
				play.Do("type " + SetName + "管理员");
				play.Do(EnterGame);
				Assert.True(play.Prompted("主公，这名字会被河蟹的，请换个名字"));
				play.Run(3);
				play.Do("type " + SetName + "刘备");
				play.Do(EnterGame);
				Assert.True(play.Prompted("该名字已被使用"));
				// After all three refusals bob still has no player on the server.
				Assert.Null(play.Account("bob").Player);
			}
		}

		[Fact]
		public void AnExistingPlayerGoesStraightInAndSeesWhatItLeft()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				// Cash is changed on the server's record between sessions. StartPlayer resets the
				// client's static state, so the 4321 shown must come from the server.
				play.Account("alice").Player.cash = 4321;
				play.Host.Execute("quit");
				play.StartPlayer("alice");
				play.Do("click \"Normal UI Root (2D)/LoginDlg/ShowEnter/EnterBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("MainLoginDlg/Cash") != null, 20));
				Assert.Contains("text=4321", play.Shown("MainLoginDlg/Cash"));
				// Looks only at the log after the last "<- 2 " entry, and checks that no "-> 15 "
				// entry follows it.
				Assert.DoesNotContain("-> 15 ", play.Log.ToString().Substring(play.Log.ToString().LastIndexOf("<- 2 ")));
			}
		}

		[Fact]
		public void AStoreLoginWithoutAnAccountFailsBackToTheLoginDialog()
		{
			using (Play play = new Play())
			{
				// An empty account string: the login fails with a tip, and the server creates no
				// account.
				play.StartPlayer(string.Empty);
				play.Do("click \"Normal UI Root (2D)/LoginDlg/ShowEnter/EnterBtn\"");
				play.Run(2);
				Assert.True(play.Prompted("信息有误，登录失败。"));
				Assert.NotNull(play.Shown("LoginDlg/ShowEnter/EnterBtn"));
				Assert.Empty(play.Server.Accounts);
			}
		}

		[Fact]
		public void ALostConnectionReconnectsOrGoesBackToLogin()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				string token = play.Account("alice").Token;
				// "drop" cuts the connection from the server side. The reconnect dialog's button 0
				// logs in again: there is one online player again, with a new token.
				play.Server.Execute("drop");
				Assert.True(play.RunUntil(() => play.Shown("ReConnectDlg/0") != null, 20));
				play.Do("click \"Normal UI Root (2D)/ReConnectDlg/0\"");
				Assert.True(play.RunUntil(() => play.Server.Players().Count == 1, 10));
				Assert.NotEqual(token, play.Account("alice").Token);
				Assert.Null(play.Shown("ReConnectDlg"));
				Assert.NotNull(play.Shown("MainLoginDlg/Name"));

				// After a second drop, button 1 returns to the login dialog with the network-lost
				// tip.
				play.Server.Execute("drop");
				Assert.True(play.RunUntil(() => play.Shown("ReConnectDlg/1") != null, 20));
				play.Do("click \"Normal UI Root (2D)/ReConnectDlg/1\"");
				Assert.True(play.RunUntil(() => play.Shown("LoginDlg/ShowEnter/EnterBtn") != null, 10));
				Assert.True(play.Prompted("网络断开"));
			}
		}

		[Fact]
		public void AKickGoesBackToTheLoginDialogWithTheCauseAndTheGameCanBeEnteredAgain()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				// The kick carries its cause, and the client shows that cause as the tip.
				play.Server.Execute("kick 账号在别处登录");
				Assert.True(play.RunUntil(() => play.Shown("LoginDlg/ShowEnter/EnterBtn") != null, 10));
				Assert.True(play.Prompted("账号在别处登录"));

				play.Do("click \"Normal UI Root (2D)/LoginDlg/ShowEnter/EnterBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("MainLoginDlg/Name")?.Contains("text=刘备") == true, 20));
				Assert.Contains("text=5000", play.Shown("MainLoginDlg/Cash"));
				play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/ZhanYiBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("CheckpointDlg/0/00/Btn0_00") != null, 10));
				play.Do("click \"Normal UI Root (2D)/CheckpointDlg/0/00/Btn0_00\"");
				Assert.True(play.RunUntil(() => play.Shown("EnterCombatDlg/FightBtn") != null, 10));
				play.Do("click \"Normal UI Root (2D)/EnterCombatDlg/FightBtn\"");
				// Entering a battle after the kick shows the session was rebuilt; the wait ends
				// when a screen line starts with the rune path.
				Assert.True(play.RunUntil(() => play.Screen.Contains("\n-Runes/Rune-"), 15));
			}
		}

		[Fact]
		public void ABannedStoredNameMustBeReplaced()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				play.Host.Execute("quit");
				// The stored name is changed on the server while the client is gone. Alice already
				// has a player, so LogIn skips the set-name step; its own wait is not checked,
				// because an input dialog asking for a new name shows instead of the main screen.
				play.Server.Execute("name alice 管理员");
				play.LogIn("alice", null);
				Assert.True(play.RunUntil(() => play.Shown("ConfirmWithInputDlg/ComfirmBtn") != null, 10));
				play.Do("type \"Normal UI Root (2D)/ConfirmWithInputDlg/Input\" 客服");
				play.Do("click \"Normal UI Root (2D)/ConfirmWithInputDlg/ComfirmBtn\"");
				// A second banned name is refused inside the same dialog's content, not as a small
				// tip.
				Assert.True(play.RunUntil(() => play.Shown("ConfirmWithInputDlg/Content")?.Contains("主公，这名字会被河蟹的，请换个名字") == true, 5));
				play.Do("type \"Normal UI Root (2D)/ConfirmWithInputDlg/Input\" 关羽");
				play.Do("click \"Normal UI Root (2D)/ConfirmWithInputDlg/ComfirmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("MainLoginDlg/Name")?.Contains("text=关羽") == true, 10));
				Assert.Equal("关羽", play.Account("alice").Player.name);
			}
		}

		[Fact]
		public void TheMainScreenShowsBroadcastsNoticesAndOnePromptAndNoGmButtonForAPlayer()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				Assert.NotNull(play.Shown("MainDlg/NotifyPanel/Notify"));
				// There is no GM button, because this Play named no GM account.
				Assert.Null(play.Shown("MainLoginDlg/GmBtn"));
				play.Server.Execute("broadcast 全服公告");
				Assert.True(play.RunUntil(() => play.Shown("NotifyPanel/Notify")?.Contains("全服公告") == true, 15));
				play.Server.Execute("dialog 活动开始");
				Assert.True(play.Prompted("活动开始"));
				// After 3.5 s the dialog's tip has closed. `?? string.Empty` covers the case where
				// no tip line is shown at all.
				play.Run(3.5f);
				Assert.DoesNotContain("活动开始", play.Shown("SmallTipsDlg/Content") ?? string.Empty);
				play.Server.Execute("notice 维护公告");
				Assert.True(play.Prompted("维护公告"));
			}
		}

		[Fact]
		public void TheBackKeyExitsThroughTheStoreSdk()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				play.Do("key Escape");
				play.Run(0.5f);
				// The host reports Quit within half a second of Escape.
				Assert.True(play.Host.Quit);
			}
		}

		[Fact]
		public void LogoutSendsItAndLoadsTheLoginLevel()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				// Logout is called on the manager directly. The client sends "<- 18", and the
				// server then lists no online players.
				Singleton<LoginMgr>.Instance.Logout();
				Assert.True(play.RunUntil(() => play.Shown("LoginDlg/ShowEnter/EnterBtn") != null, 10));
				Assert.Contains("<- 18", play.Log.ToString());
				Assert.Empty(play.Server.Players());
			}
		}
	}
}
