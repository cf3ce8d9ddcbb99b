using System.Linq;
using Server;
using Xunit;

namespace Client.Tests
{
	public class ArenaTests
	{
		private const string Root = "\"Normal UI Root (2D)/";

		/// <summary>Alice (dungeon 11, so the arena button shows) on the main screen, with bob (孙权) held by the server as her opponent to be.</summary>
		private static Play Arena()
		{
			Play play = new Play();
			foreach (string[] a in new[] { new[] { "bob", "孙权" }, new[] { "alice", "刘备" } })
			{
				Account account = new Account { Name = a[0], Gid = a[0] + "-gid" };
				account.CreatePlayer(play.Server.Options.StateFile, play.Server.Tables, a[1], "SunQuan");
				play.Server.Accounts[a[0]] = account;
			}
			play.Account("alice").Player.dungeonId = 11;
			play.LogIn("alice", "刘备");
			return play;
		}

		/// <summary>Clicks a button and waits until the path shows (with that text).</summary>
		private static void Open(Play play, string button, string shown, string text = "")
		{
			play.Do("click " + Root + button + "\"");
			Assert.True(play.RunUntil(() => play.Shown(shown)?.Contains(text) == true, 10), shown + " " + text);
		}

		[Fact]
		public void OpponentsAreRefreshedFreeThenForAGoldCoinAndTheMeritRankOrdersThePlayers()
		{
			using (Play play = Arena())
			{
				Open(play, "MainDlg/Panel/Grid/LeiTaiBtn", "ShadowCombatDlg/Panel/0/Enemy1/Name1");
				Assert.Contains("text=孙权", play.Shown("Enemy1/Name1"));
				Assert.Contains("text=4/4", play.Shown("ShadowCombatDlg/ChanllengePoint"));

				Open(play, "ShadowCombatDlg/RefreshBtn", "ConfirmDlg/CfmBtn");
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ShadowCombatDlg/RefreshLeftTime") != null, 10));
				Assert.Equal(10, play.Account("alice").Player.goldCoin);
				Open(play, "ShadowCombatDlg/RefreshBtn", "ConfirmDlg/Content", "1军令");
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Account("alice").Player.goldCoin == 9, 10));

				Open(play, "ShadowCombatDlg/ZhanGongRankBtn", "ZhanGongRankDlg/MyRank", "text=2");
			}
		}

		[Fact]
		public void NoChallengeAgainstABeatenOpponentNorWithoutPoints()
		{
			using (Play play = Arena())
			{
				play.Account("alice").ShadowEnemies.Add("bob");
				play.Account("alice").ShadowWins.Add("bob-gid");
				play.Account("alice").ChallengePoint = 0;
				Open(play, "MainDlg/Panel/Grid/LeiTaiBtn", "ShadowCombatDlg/Panel/0/Enemy1/Name1");
				play.Do("click " + Root + "ShadowCombatDlg/Panel/0/Enemy1\"");
				Assert.True(play.Prompted("孙权是你的手下败将"));

				Open(play, "ShadowCombatDlg/RefreshBtn", "ConfirmDlg/CfmBtn");
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ShadowCombatDlg/Panel/1/Enemy1/Name1") != null, 10));
				play.Run(1);
				play.Do("click " + Root + "ShadowCombatDlg/Panel/1/Enemy1\"");
				Assert.True(play.Prompted("挑战点不足，无法挑战！"));

				Open(play, "ShadowCombatDlg/ChanllengePointBtn", "ConfirmDlg/CfmBtn");
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ShadowCombatDlg/ChanllengePoint").Contains("text=4/4"), 10));
				Assert.Equal(9, play.Account("alice").Player.goldCoin);
			}
		}

		[Fact]
		public void TheBoxOpensAfterFourWinsAndARevengeRowIsDeleted()
		{
			using (Play play = Arena())
			{
				play.Account("alice").ShadowEnemies.Add("bob");
				play.Account("alice").ShadowWins.AddRange(new[] { "bob-gid", "b", "c", "d" });
				play.Account("alice").Revenges["bob"] = false;
				Open(play, "MainDlg/Panel/Grid/LeiTaiBtn", "ShadowCombatDlg/FightNum", "text=4/4");
				play.Do("click " + Root + "ShadowCombatDlg/BoxBtn\"");
				Assert.True(play.RunUntil(() => play.Account("alice").ShadowBoxOpened, 10));
				Assert.Equal(4, play.Account("alice").Items.Single(i => i.classId == 5009).amount);
				play.Do("click " + Root + "ShadowCombatDlg/BoxBtn\"");
				Assert.True(play.Prompted("你已经开启过宝箱。"));

				Open(play, "ShadowCombatDlg/FuChouBtn", "FuChouDlg/Panel/0/bob-gid/Name", "text=孙权");
				Open(play, "FuChouDlg/Panel/0/bob-gid/ShanChuBtn", "ConfirmDlg/CfmBtn");
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Account("alice").Revenges.Count == 0, 10));
			}
		}
	}
}
