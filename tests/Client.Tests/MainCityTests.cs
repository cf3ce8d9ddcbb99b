/*
 * Drives main-city features through typed UI commands: stamina items, buying provisions, the VIP
 * view, charging, settings and the GM console. Each result is checked on the client's screen lines
 * and, where it matters, on the server's account record. The server changes some state directly
 * and pushes an update message so the client sees it.
 */
using Xunit;

namespace Client.Tests
{
	/// <summary>The main city's VIP view, charge, stamina and provisions, settings and GM console, from the start against the server stand-in.</summary>
	public class MainCityTests
	{
		/// <summary>
		/// Opens the quoted path. Each use appends the rest of the path plus `\"`, giving commands
		/// such as `click "Normal UI Root (2D)/MainLoginDlg/ConBtn"`.
		/// </summary>
		private const string Root = "\"Normal UI Root (2D)/";

		[Fact]
		public void StaminaItemRaisesConAndFullConIsRefused()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				Assert.Null(play.Shown("MainLoginDlg/GmBtn"));
				Server.Account a = play.Account("alice");
				// Con is lowered on the server record and pushed to the client, so the client
				// shows 40 before the item is used.
				a.Player.con = 40;
				play.Server.Send(play.Server.Online(a), MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = a.Player.id, con = 40 });
				play.Do("click " + Root + "MainLoginDlg/ConBtn\"");
				play.RunUntil(() => play.Shown("AddConDlg/UseBtn") != null, 5);
				play.Do("click " + Root + "AddConDlg/UseBtn\"");
				// One use brings Con back to the 51/51 maximum and leaves two of item 5009.
				Assert.True(play.RunUntil(() => play.Shown("MainLoginDlg/Con").Contains("text=51/51"), 5));
				Assert.Equal(2, a.Items.Find(i => i.classId == 5009).amount);

				play.Do("click " + Root + "AddConDlg/UseBtn\"");
				// At full Con the client refuses with the maximum-reached text, and the item count
				// stays at 2.
				Assert.True(play.RunUntil(() => play.Screen.Contains("体力已达到最大值"), 3));
				Assert.Equal(2, a.Items.Find(i => i.classId == 5009).amount);
			}
		}

		[Fact]
		public void ProvisionsBoughtUntilGoldCoinRunsShortThenVipViewAndUnpaidCharge()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				Server.Account a = play.Account("alice");
				play.Do("click " + Root + "MainLoginDlg/CashBtn\"");
				play.RunUntil(() => play.Shown("AddConDlg/UseBtn") != null, 5);
				play.Do("click " + Root + "AddConDlg/UseBtn\"");
				play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 5);
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				// The first buy takes cash from 5000 to 10000 and gold coin from 10 to 9, so it
				// cost one gold coin.
				Assert.True(play.RunUntil(() => play.Shown("MainLoginDlg/Cash").Contains("text=10000"), 5));
				Assert.Equal(9, a.Player.goldCoin);

				// 粮仓 costs 10 gold coin: too little, so the charge confirm leads to the VIP view.
				play.Do("click " + Root + "AddConDlg/4/ShowInfo/ItemBtn\"");
				play.Do("click " + Root + "AddConDlg/UseBtn\"");
				play.Run(2);
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				play.Run(2);
				// The charge prompt shows because 9 gold coins are fewer than the 10 needed.
				Assert.Contains("军令不足，是否前往充值", play.Screen);
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("VipMainDlg/VipExp") != null, 5));
				Assert.Contains("text=0/2", play.Shown("VipMainDlg/VipExp"));
				Assert.Contains("sprite=link_0", play.Shown("VipMainDlg/Level ( Sprite )"));
				// Cash is unchanged at 10000, so nothing was bought before the VIP view opened.
				Assert.Equal(10000, a.Player.cash);

				play.Do("click " + Root + "VipMainDlg/InfoBtn\"");
				play.RunUntil(() => play.Shown("VipDescDlg/CurLevel") != null, 5);
				play.Do("click " + Root + "VipDescDlg/NextBtn\"");
				play.Run(1);
				// The next button and a 150-unit leftward drag both turn the VIP page; afterwards
				// the view shows level 3.
				play.Do("drag " + Root + "VipDescDlg/BackImg ( Sprite )\" -150 0");
				play.Run(1);
				Assert.Contains("text=3", play.Shown("VipDescDlg/CurLevel"));
				Assert.Contains("VIP3特权", play.Screen);
				play.Do("click " + Root + "VipDescDlg/CloseBtn\"");

				play.Do("click " + Root + "VipMainDlg/ChargeBtn\"");
				play.RunUntil(() => play.Shown("ChargeDlg/Type1Btn") != null, 5);
				play.Do("click " + Root + "ChargeDlg/Type1Btn\"");
				play.Run(2);
				// With the store unpaid, the charge is logged with status=0 and gold coin stays at
				// 9.
				Assert.Contains("<- 10241 status=0", play.Log.ToString());
				Assert.Equal(9, a.Player.goldCoin);
				Assert.Contains("text=9", play.Shown("ChargeDlg/MyJunLing"));

				// The store setting is static and shared by all tests, so `finally` puts it back
				// to unpaid even if the assert fails.
				Store91.Settings.Paid = true;
				try
				{
					play.Do("click " + Root + "ChargeDlg/Type1Btn\"");
					// Once paid, the same charge takes the displayed count from 9 to 29.
					Assert.True(play.RunUntil(() => play.Shown("ChargeDlg/MyJunLing").Contains("text=29"), 5));
				}
				finally
				{
					Store91.Settings.Paid = false;
				}
			}
		}

		[Fact]
		public void SettingsStoreSoundAndPageTheUpdateNotes()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				play.Do("click " + Root + "MainDlg/Panel/Grid/QiTaBtn\"");
				play.RunUntil(() => play.Shown("SettingDlg/SoundOffBtn") != null, 5);
				// Sound is switched off before the notes are opened; the change is checked in the
				// next session.
				play.Do("click " + Root + "SettingDlg/SoundOffBtn\"");
				play.Do("click " + Root + "SettingDlg/InstructionBtn\"");
				Assert.Contains("版本1", play.Screen);
				play.Do("click " + Root + "SettingDlg/NextBtn\"");
				// The next page replaces the first page's notes, and a back button appears.
				Assert.Contains("版本5", play.Screen);
				Assert.DoesNotContain("版本1", play.Screen);
				Assert.NotNull(play.Shown("SettingDlg/LastBtn"));

				// The new login starts a new host with reset statics. Only Play's persistent
				// directory carries over, and the sound setting must come from it: sound is now
				// off, music is still on.
				play.Do("quit");
				play.LogIn("alice", "刘备");
				play.Do("click " + Root + "MainDlg/Panel/Grid/QiTaBtn\"");
				play.RunUntil(() => play.Shown("SettingDlg/ReturnBtn") != null, 5);
				Assert.NotNull(play.Shown("SettingDlg/SoundOnBtn"));
				Assert.Null(play.Shown("SettingDlg/SoundOffBtn"));
				Assert.NotNull(play.Shown("SettingDlg/MusicOffBtn"));
			}
		}

		[Fact]
		public void GmCommandsChangeCountersCloneAndBroadcast()
		{
			// Naming "gmx" as the server's GM account makes the GM button appear, and the "GM"
			// name is accepted for this account.
			using (Play play = new Play(gmAccount: "gmx"))
			{
				play.LogIn("gmx", "GM刘备");
				Server.Account a = play.Account("gmx");
				play.Do("click " + Root + "MainLoginDlg/GmBtn\"");
				play.RunUntil(() => play.Shown("GmCmdDlg/Panel1/Grid/Player") != null, 5);
				Assert.NotNull(play.Shown("GmCmdDlg/Panel1/Grid/blockUser"));

				GmNumber(play, "Player", "junling", "100");
				Assert.Contains("text=100", play.Shown("MainLoginDlg/Goldcoin"));
				// VIP runs 0..9: the dialog turns 15 into 9 before it is sent.
				GmNumber(play, "Player", "spVip", "15");
				// The server stores the clamped level 9.
				Assert.Equal(9, a.Player.vipLevel);
				GmNumber(play, "ci", "5010", "2");
				// The item amount is read from the client's item manager, so it shows the server's
				// reply reached the client.
				Assert.Equal(2, ItemMgr.Instance.GetItemAmount(5010));

				play.Do("click " + Root + "GmCmdDlg/Panel1/Grid/cg\"");
				play.Do("click " + Root + "GmCmdDlg/Panel2/Grid/4006\"");
				play.Do("click " + Root + "GmCmdDlg/CloneGeneral/confirmBtn\"");
				// Cloning general 4006 is confirmed by the account's general count on the server.
				Assert.True(play.RunUntil(() => a.Generals.Count == 4, 5));

				play.Do("click " + Root + "GmCmdDlg/Panel1/Grid/broadcast\"");
				play.Do("click " + Root + "GmCmdDlg/Panel2/Grid/sysBroadcast\"");
				play.Do("type " + Root + "GmCmdDlg/Broadcast/StartTimeInput\" 2026-01-01-00-00-00");
				play.Do("type " + Root + "GmCmdDlg/Broadcast/EndTimeInput\" 2026-12-31-00-00-00");
				play.Do("type " + Root + "GmCmdDlg/Broadcast/IntervalInput\" 1分");
				play.Do("type " + Root + "GmCmdDlg/Broadcast/CaptionInput\" 公告");
				play.Do("type " + Root + "GmCmdDlg/Broadcast/TimesInput\" 1");
				play.Do("type " + Root + "GmCmdDlg/Broadcast/ContentInput\" 今晚维护");
				play.Do("click " + Root + "GmCmdDlg/Broadcast/CfmBtn\"");
				// The broadcast's content reaches the main screen's notify panel.
				Assert.True(play.RunUntil(() => play.Shown("MainDlg/NotifyPanel/Notify").Contains("今晚维护"), 10));
			}
		}

		/// <summary>A GM command that takes a number: its two panel buttons, the number typed and confirmed.</summary>
		private static void GmNumber(Play play, string panel, string button, string number)
		{
			// Opens the command's panel and then its button; the waits give the input dialog time
			// to open, the typed number time to settle, and the server's reply time to arrive.
			play.Do("click " + Root + "GmCmdDlg/Panel1/Grid/" + panel + "\"");
			play.Do("click " + Root + "GmCmdDlg/Panel2/Grid/" + button + "\"");
			play.Run(2);
			play.Do("type " + Root + "ConfirmWithInputDlg/Input\" " + number);
			play.Run(1);
			play.Do("click " + Root + "ConfirmWithInputDlg/ComfirmBtn\"");
			play.Run(2);
		}
	}
}
