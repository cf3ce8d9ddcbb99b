using System.Linq;
using U2D.DesignPattern;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class CombatTests
	{
		private const string Dlg = "\"Normal UI Root (2D)/";

		/// <summary>Logs in and opens the first level's EnterCombatDlg from the checkpoint map.</summary>
		private static void EnterLevelOne(Play play, string account)
		{
			play.LogIn(account, account);
			play.Do("click " + Dlg + "MainDlg/Panel/Grid/ZhanYiBtn\"");
			Assert.True(play.RunUntil(() => play.Shown("CheckpointDlg/0/00/Btn0_00") != null, 10));
			Assert.Contains("text=1", play.Shown("CheckpointDlg/0/00/Index"));
			play.Do("click " + Dlg + "CheckpointDlg/0/00/Btn0_00\"");
			Assert.True(play.RunUntil(() => play.Shown("EnterCombatDlg/FightBtn") != null, 10));
		}

		[Fact]
		public void ALevelShowsTheConItNeedsAndFightStartsTheBoard()
		{
			using (Play play = new Play())
			{
				EnterLevelOne(play, "alice");
				Assert.Contains("text=此战役所需体力：5", play.Shown("EnterCombatDlg/Group1/NeedCon"));
				Assert.Contains("text=51/51", play.Shown("EnterCombatDlg/Group1/Con"));
				play.Do("click " + Dlg + "EnterCombatDlg/FightBtn\"");
				Assert.True(play.RunUntil(() => play.Screen.Split('\n').Count(l => l.StartsWith("-Runes/Rune-") && l.Contains("sprite=") && !l.Contains("/BombMagic")) == 64, 15));
				Assert.Contains("-> 10178 CombatImpl", play.Log.ToString());
				Assert.NotNull(play.Account("alice").Combat);
			}
		}

		/// <summary>On the player's turn, swaps the first valid pair by two clicks on the runes' objects.</summary>
		private static void PlayOneMove(Play play)
		{
			BaseCombatRoom room = Singleton<CombatRoomMgr>.Instance.GetRoom();
			if (room == null || !Singleton<CombatRoomMgr>.Instance.IsMyAttack || !room.IsInState(CombatStateType.WaitOperate) || !Singleton<SeqMgr>.Instance.IsEmpty())
			{
				return;
			}
			// A swap that clears a skeleton line (damage) when there is one.
			string move = room.AllCollisionInfo.Where(kv => kv.Value.Any(c => c.polar == "attack")).Select(kv => kv.Key).FirstOrDefault()
				?? Singleton<RuneMgr>.Instance.GetCanMoveResult(room);
			foreach (string cell in move.Split(','))
			{
				ShowRune rune = Object.FindObjectsOfType(typeof(ShowRune)).Cast<ShowRune>().First(r => r.logicalPos == int.Parse(cell) && r.transform.parent != null && r.transform.parent.name == "-Runes");
				play.Do("click \"-Runes/" + rune.name + "\"");
			}
		}

		[Fact]
		public void ABattlePlayedToAWinGivesTheBonusAndOpensTheNextLevel()
		{
			using (Play play = new Play())
			{
				EnterLevelOne(play, "alice");
				play.Do("click " + Dlg + "EnterCombatDlg/FightBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatPlayerInfoDlg/HeroShow ( Sprite )") != null, 15));
				// A short battle: the monster is left one life point, so the first skeleton line wins.
				Singleton<CombatRoomMgr>.Instance.GetRoom().GetCombatMonster().Life = 1;
				Assert.True(play.RunUntil(() => { PlayOneMove(play); return play.Shown("CombatBonusDlg/CloseBtn") != null; }, 60));
				Assert.True(play.RunUntil(() => play.Shown("CombatBonusDlg/Win") != null, 10));
				Assert.True(play.RunUntil(() => play.Shown("CombatBonusDlg/TextPanel/Cash/CashLabel")?.Contains("text=1200") == true, 10));
				Assert.Equal(1, play.Account("alice").Player.dungeonId);
				Assert.Equal(46, play.Account("alice").Player.con);
				play.Do("click \"Fight UI Root (2D)/CombatBonusDlg/CloseBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ShowScoreDlg/CloseBtn") != null, 10));
				play.Do("click \"Fight UI Root (2D)/ShowScoreDlg/CloseBtn\"");
				// The map again: level 1 with the stars of its stored score.
				Assert.True(play.RunUntil(() => play.Shown("CheckpointDlg/0/00/Star3 ( Sprite )") != null, 20));
			}
		}

		[Fact]
		public void RankShowsTheScoresOrSaysThereAreNone()
		{
			using (Play play = new Play())
			{
				EnterLevelOne(play, "alice");
				play.Do("click " + Dlg + "EnterCombatDlg/RankBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("SmallTipsDlg/Content")?.Contains("当前没有排名信息。") == true, 5));
				play.Account("alice").DjwsScores[1] = 95;
				play.Do("click " + Dlg + "EnterCombatDlg/RankBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("EnterCombatDlg/Group2") != null && play.Shown("EnterCombatDlg/Group1") == null, 5));
				Assert.Contains("-> 10304 1 [RankInfoImpl]", play.Log.ToString());
			}
		}
	}
}
