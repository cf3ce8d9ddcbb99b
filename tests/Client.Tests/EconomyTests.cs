/*
 * Plays the lottery, daily task and benefit screens through a Play session. Each test checks both
 * what the client shows and the server-side Account it changes. LogInWith copies the server's
 * state file, overlays the given player members and points the server at the copy before logging
 * in, so each test starts from chosen values. OpenLottery and Confirm build on it to reach the
 * lottery wheel and answer confirm dialogs. Most assertions poll with RunUntil because replies and
 * UI updates arrive over several frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Server;
using U2D.Communication;
using Xunit;

namespace Client.Tests
{
	/// <summary>Lottery, daily tasks and benefits from the main screen, through the Player against the server stand-in.</summary>
	public class EconomyTests
	{
		/// <summary>
		/// A click command prefix for the normal UI root; callers append the control path and the
		/// closing quote.
		/// </summary>
		private const string Root = "click \"Normal UI Root (2D)/";

		/// <summary>Logs in a new player whose starting values (JSON members, e.g. "\"dungeonId\": 7") replace start.json's.</summary>
		internal static void LogInWith(Play play, string player)
		{
			JsonNode state = JsonNode.Parse(File.ReadAllText(play.Server.Options.StateFile));
			// The members are wrapped in braces so they parse as one object; DeepClone is needed
			// because a JsonNode that already has a parent cannot be attached to another.
			foreach (KeyValuePair<string, JsonNode> kv in JsonNode.Parse("{" + player + "}").AsObject().ToList())
			{
				state["player"][kv.Key] = kv.Value.DeepClone();
			}
			// The copy's name includes the process id so concurrent test processes do not
			// overwrite each other's file; from here on the server reads the copy.
			play.Server.Options.StateFile = Path.Combine(Path.GetTempPath(), "client-start-" + Environment.ProcessId + ".json");
			File.WriteAllText(play.Server.Options.StateFile, state.ToJsonString());
			play.LogIn("alice", "刘备");
		}

		/// <summary>A player who has reached the dungeon that opens the lottery opens it.</summary>
		private static void OpenLottery(Play play, string player = "")
		{
			// player is appended after the dungeonId member, so a non-empty value must start with
			// a comma.
			LogInWith(play, "\"dungeonId\": 7" + player);
			play.Do(Root + "MainDlg/Panel/Grid/ChouJiangBtn\"");
			// The wheel turns once the dialog has opened and its portraits have loaded.
			Assert.True(play.RunUntil(() => play.Shown("LotteryDlg/Panel/GeneralImg0 ( Sprite )")?.Contains("sprite=") == true, 10));
		}

		private static void Confirm(Play play)
		{
			Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 5));
			play.Do(Root + "ConfirmDlg/CfmBtn\"");
		}

		[Fact]
		public void FreeSpinStopsOnTheWonSlotAndGivesItsGeneral()
		{
			using (Play play = new Play())
			{
				OpenLottery(play);
				play.Do(Root + "LotteryDlg/YaoJiangBtn\"");
				Account a = play.Account("alice");
				// The account starts with three generals, so a fourth shows the spin's reward has
				// arrived; the free spin count should then be 0.
				Assert.True(play.RunUntil(() => a.Generals.Count == 4, 5));
				Assert.Equal(0, a.Player.LotteryFreeTimes);
				// The won general's name is looked up in the server's GeneralData table by class
				// id and is expected in the Name label once the wheel stops, with a longer 20 s
				// limit for the spin.
				string name = play.Server.Tables.Cell("GeneralData", a.Generals[3].classId, "Name");
				Assert.True(play.RunUntil(() => play.Shown("LotteryDlg/Name")?.Contains(name + "[-]") == true, 20));
				Assert.Contains("text=0", play.Shown("LotteryDlg/FreeTime"));
			}
		}

		[Fact]
		public void PaidSpinWithTooFewGoldCoinAsksForRecharge()
		{
			using (Play play = new Play())
			{
				// With no free spins and only 5 gold coin, confirming the paid spin leads to the
				// recharge prompt, and no general is added.
				OpenLottery(play, ", \"lotteryFreeTimes\": 0, \"goldCoin\": 5");
				play.Do(Root + "LotteryDlg/JunLingBtn\"");
				Confirm(play);
				Assert.True(play.RunUntil(() => play.Screen.Contains("主公，您目前的军令不足"), 5));
				Assert.Equal(3, play.Account("alice").Generals.Count);
			}
		}

		[Fact]
		public void RefreshDealsNewSlotsAndOneSlotIsShielded()
		{
			using (Play play = new Play())
			{
				OpenLottery(play);
				Account a = play.Account("alice");
				// Keeps the first slot's object so that a refresh can be detected by the slot
				// object changing.
				LotteryInfoImpl first = a.Lottery[0];
				play.Do(Root + "LotteryDlg/RefreshBtn\"");
				Confirm(play);
				Assert.True(play.RunUntil(() => a.Lottery[0] != first, 5));
				Assert.Equal(2000, a.Player.cash);
				string name = play.Server.Tables.Cell("GeneralData", a.Lottery[1].classId, "Name");
				Assert.True(play.RunUntil(() => play.Shown("LotteryDlg/Lottery2/Name")?.Contains("text=" + name) == true, 5));

				// Clicking a slot opens CombatGeneralInfoDlg. Shielding the second slot leaves 9
				// gold coin, marks the slot unselectable and switches its sprite.
				play.Do(Root + "LotteryDlg/Lottery2/2\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatGeneralInfoDlg/ShieldBtn") != null, 5));
				play.Do(Root + "CombatGeneralInfoDlg/ShieldBtn\"");
				Confirm(play);
				Assert.True(play.RunUntil(() => play.Shown("LotteryDlg/Lottery2/Img ( Sprite )").Contains("Lottery2_slc_Img"), 5));
				Assert.False(a.Lottery[1].canSelect);
				Assert.Equal(9, a.Player.goldCoin);

				// A second shield is refused with a message, and the third slot stays selectable.
				play.Do(Root + "LotteryDlg/Lottery3/3\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatGeneralInfoDlg/ShieldBtn") != null, 5));
				play.Do(Root + "CombatGeneralInfoDlg/ShieldBtn\"");
				Assert.True(play.RunUntil(() => play.Screen.Contains("你已经屏蔽过一个武将，无法再屏蔽了"), 5));
				Assert.True(a.Lottery[2].canSelect);
			}
		}

		[Fact]
		public void DailyTaskIsFinishedForGoldCoinOrByPlay()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				play.Do(Root + "MainLoginDlg/RenWuBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("DailyTaskDlg/FinishNum") != null, 5));
				Account a = play.Account("alice");
				// The first task's name and description are checked against the dialog, with %d
				// replaced by 0 progress.
				FullDailyTaskImpl t = a.Tasks[0];
				Assert.Contains("text=" + t.taskName, play.Shown("DailyTaskDlg/TaskName0"));
				Assert.Contains("text=" + t.taskDesc.Replace("%d", "0"), play.Shown("DailyTaskDlg/Desc"));
				Assert.Contains("text=0/15", play.Shown("DailyTaskDlg/FinishNum"));

				play.Do(Root + "DailyTaskDlg/FinishBtn\"");
				Confirm(play);
				Assert.True(play.RunUntil(() => play.Shown("DailyTaskDlg/wanc ( Sprite )") != null, 5));
				// Finishing the task with gold coin deducts its junLing from a starting 10 and
				// raises the finish count from 0/15 to 1/15.
				Assert.Equal(10 - t.junLing, a.Player.goldCoin);
				Assert.Contains("text=1/15", play.Shown("DailyTaskDlg/FinishNum"));

				// A battle won (the combat result calls TaskProgress) counts for the "win" tasks.
				FullDailyTaskImpl win = a.Tasks.First(x => a.TaskKinds[x.taskIndex] == "win" && x.isEnd == 0);
				// TaskProgress is called once for each missing completion, from curTimes up to
				// maxTimes, so the chosen "win" task reaches its end.
				for (int i = win.curTimes; i < win.maxTimes; i++)
				{
					play.Server.TaskProgress(play.Server.Online(a), "win");
				}
				Assert.True(play.RunUntil(() => play.Shown(string.Format("DailyTaskDlg/Flag{0} ( Sprite )", win.taskIndex)) != null, 5));
				Assert.Contains("text=" + a.TaskFinishTimes + "/15", play.Shown("DailyTaskDlg/FinishNum"));
			}
		}

		[Fact]
		public void DailyTaskRefreshCostsOneGoldCoinInTheCooldownAndAsksWithUnfinishedTasks()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				play.Do(Root + "MainLoginDlg/RenWuBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("DailyTaskDlg/RefreshTime") != null, 5));
				Account a = play.Account("alice");
				play.Do(Root + "DailyTaskDlg/RefreshBtn\"");
				Assert.True(play.RunUntil(() => play.Screen.Contains("刷新功能还在冷却中，是否花费1军令强制刷新？"), 5));
				Confirm(play);
				Assert.True(play.RunUntil(() => a.Player.goldCoin == 9, 5));

				// Moving TaskRefreshAt to now and sending the refresh message puts the client out
				// of cooldown, so the next refresh asks the other question and leaves gold coin at
				// 9.
				a.TaskRefreshAt = System.DateTime.Now;
				play.Server.Send(play.Server.Online(a), MessageCode.MSG_DAILY_TASK_REFRESH_OTHER_CODE, a.TaskFinishTimes, 0);
				play.Run(0.5f);
				play.Do(Root + "DailyTaskDlg/RefreshBtn\"");
				Assert.True(play.RunUntil(() => play.Screen.Contains("刷新后，任务将会重置，确定要操作吗？"), 5));
				FullDailyTaskImpl first = a.Tasks[0];
				Confirm(play);
				Assert.True(play.RunUntil(() => a.Tasks[0] != first, 5));
				Assert.Equal(9, a.Player.goldCoin);
				play.Run(0.5f);
				Assert.Contains("text=" + a.Tasks[0].taskName, play.Shown("DailyTaskDlg/TaskName0"));
			}
		}

		[Fact]
		public void FinishedBenefitIsClaimedAndAnUnfinishedOneRefused()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				// MainLoginDlg hides its benefit button (MainLoginDlg.cs:60); the dialog opens as its handler opens it.
				LoadUtil.TryOpenDlg("BenefitDlg", string.Empty);
				// Waits for the third item's rate label to appear, then checks that the first item
				// is complete and the second is not.
				Assert.True(play.RunUntil(() => play.Shown("BenefitDlg/Panel/0/BonusItem_2/FinishRate") != null, 5));
				Assert.Contains("完成度：[a7ff99]1/1[-]", play.Shown("BenefitDlg/Panel/0/BonusItem_0/FinishRate"));
				Assert.Contains("text=每日领取粮草", play.Shown("BenefitDlg/Panel/0/BonusItem_0/Desc"));
				Assert.Contains("完成度：[a7ff99]0/5[-]", play.Shown("BenefitDlg/Panel/0/BonusItem_1/FinishRate"));

				play.Do(Root + "BenefitDlg/Panel/0/BonusItem_1/ItemBtn\"");
				Assert.True(play.RunUntil(() => play.Screen.Contains("任务尚未完成，无法领取"), 5));
				Assert.Equal(5000, play.Account("alice").Player.cash);

				play.Do(Root + "BenefitDlg/Panel/0/BonusItem_0/ItemBtn\"");
				// Claiming the finished benefit raises cash from 5000 to 6000, shown in
				// MainLoginDlg's Cash label and stored on the server account.
				Assert.True(play.RunUntil(() => play.Shown("MainLoginDlg/Cash")?.Contains("text=6000") == true, 5));
				Assert.Equal(6000, play.Account("alice").Player.cash);
			}
		}
	}
}
