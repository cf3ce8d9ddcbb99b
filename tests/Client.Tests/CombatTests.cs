using System.Linq;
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
