using System.Linq;
using Server;
using U2D.Communication;
using U2D.DesignPattern;
using Xunit;

namespace Client.Tests
{
	public class ArenaTests
	{
		/// <summary>
		/// The leading quote pairs with the closing quote appended after each button, so every path
		/// passed to Do is quoted.
		/// </summary>
		private const string Root = "\"Normal UI Root (2D)/";

		/// <summary>
		/// Alice (dungeon 11, so the arena button shows; level 20 with her three generals in battle, so her battles are
		/// won) on the main screen, with bob (孙权) held by the server as her opponent to be.
		/// </summary>
		private static Play Arena()
		{
			Play play = new Play();
			// Each account's Gid is its name plus "-gid"; the tests rely on that form, as in
			// "bob-gid" in ShadowWins and in FuChouDlg's row path.
			foreach (string[] a in new[] { new[] { "bob", "孙权" }, new[] { "alice", "刘备" } })
			{
				Account account = new Account { Name = a[0], Gid = a[0] + "-gid" };
				account.CreatePlayer(play.Server.Options.StateFile, play.Server.Tables, a[1], "SunQuan");
				play.Server.Accounts[a[0]] = account;
			}
			// These changes come before LogIn so that the player data sent at login already
			// carries them.
			play.Account("alice").Player.dungeonId = 11;
			play.Account("alice").Player.level = 20;
			// combatPos is one more than the index, so generals at indexes 0, 1 and 2 take
			// positions 1, 2 and 3.
			play.Account("alice").Generals.ForEach(g => { g.isCombat = true; g.combatPos = g.index + 1; });
			play.LogIn("alice", "刘备");
			return play;
		}

		/// <summary>Clicks a button and waits until the path shows (with that text).</summary>
		private static void Open(Play play, string button, string shown, string text = "")
		{
			play.Do("click " + Root + button + "\"");
			// A path that isn't shown yields null, and ?.Contains(...) == true treats that as not
			// yet; with the default empty text, any shown path passes. The 10 is the wait limit in
			// the same unit as PlayToTheBonus's 300, which that method's summary calls five
			// minutes.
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
				// The first refresh leaves goldCoin at 10, so it costs nothing; the second asks
				// for 1军令, and the balance drops to 9.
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
				// bob's gid in ShadowWins marks him as beaten, and zero points blocks any
				// challenge, so each of the two clicks meets a different refusal.
				play.Account("alice").ShadowEnemies.Add("bob");
				play.Account("alice").ShadowWins.Add("bob-gid");
				play.Account("alice").ChallengePoint = 0;
				Open(play, "MainDlg/Panel/Grid/LeiTaiBtn", "ShadowCombatDlg/Panel/0/Enemy1/Name1");
				play.Do("click " + Root + "ShadowCombatDlg/Panel/0/Enemy1\"");
				Assert.True(play.Prompted("孙权是你的手下败将"));

				Open(play, "ShadowCombatDlg/RefreshBtn", "ConfirmDlg/CfmBtn");
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ShadowCombatDlg/Panel/1/Enemy1/Name1") != null, 10));
				// One more step runs after panel 1 appears, before its enemy is clicked.
				play.Run(1);
				play.Do("click " + Root + "ShadowCombatDlg/Panel/1/Enemy1\"");
				Assert.True(play.Prompted("挑战点不足，无法挑战！"));

				Open(play, "ShadowCombatDlg/ChanllengePointBtn", "ConfirmDlg/CfmBtn");
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ShadowCombatDlg/ChanllengePoint").Contains("text=4/4"), 10));
				// The free refresh left 10 gold coin, so buying points back to 4/4 cost one,
				// giving 9.
				Assert.Equal(9, play.Account("alice").Player.goldCoin);
			}
		}

		[Fact]
		public void TheBoxOpensAfterFourWinsAndARevengeRowIsDeleted()
		{
			using (Play play = Arena())
			{
				play.Account("alice").ShadowEnemies.Add("bob");
				// bob-gid plus three placeholder gids make four wins, which FightNum shows as 4/4;
				// the Revenges entry gives FuChouDlg a row to delete.
				play.Account("alice").ShadowWins.AddRange(new[] { "bob-gid", "b", "c", "d" });
				play.Account("alice").Revenges["bob"] = false;
				Open(play, "MainDlg/Panel/Grid/LeiTaiBtn", "ShadowCombatDlg/FightNum", "text=4/4");
				play.Do("click " + Root + "ShadowCombatDlg/BoxBtn\"");
				Assert.True(play.RunUntil(() => play.Account("alice").ShadowBoxOpened, 10));
				// Opening the box adds 4 of item class 5009; a second click only prompts, because
				// ShadowBoxOpened is now set.
				Assert.Equal(4, play.Account("alice").Items.Single(i => i.classId == 5009).amount);
				play.Do("click " + Root + "ShadowCombatDlg/BoxBtn\"");
				Assert.True(play.Prompted("你已经开启过宝箱。"));

				Open(play, "ShadowCombatDlg/FuChouBtn", "FuChouDlg/Panel/0/bob-gid/Name", "text=孙权");
				Open(play, "FuChouDlg/Panel/0/bob-gid/ShanChuBtn", "ConfirmDlg/CfmBtn");
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Account("alice").Revenges.Count == 0, 10));
			}
		}

		[Fact]
		public void AWonChallengeGivesMeritAndCountsTheWinAndTheLoserCanTakeRevenge()
		{
			using (Play play = Arena())
			{
				Open(play, "MainDlg/Panel/Grid/LeiTaiBtn", "ShadowCombatDlg/Panel/0/Enemy1/Name1");
				Open(play, "ShadowCombatDlg/Panel/0/Enemy1", "ConfirmDlg/CfmBtn");
				Assert.Contains("你确定要挑战该玩家?", play.Shown("ConfirmDlg/Content"));
				play.Do("click " + Root + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("FightDlg/monsterLifePro/monsterLife") != null, 15));
				// Starting the challenge spends one point, so 4 becomes 3.
				Assert.Equal(3, play.Account("alice").ChallengePoint);
				Assert.IsType<YzzDungeon>(Singleton<CombatRoomMgr>.Instance.GetRoom());
				Assert.True(CombatTests.PlayToTheBonus(play));
				Assert.True(play.RunUntil(() => play.Shown("CombatBonusDlg/TextPanel/GetZhanGong/GetZhanGongLabel")?.Contains("text=10") == true, 15));
				Assert.Equal(new[] { "bob-gid" }, play.Account("alice").ShadowWins);
				Assert.Equal(10, play.Account("alice").Player.zhanGong);
				// The won fight gives alice 10 merit and bob-gid in ShadowWins, and it puts a
				// revenge entry for alice, with the value false, in bob's Revenges.
				Assert.False(play.Account("bob").Revenges["alice"]);
			}
		}

		/// <summary>The activity dungeon's battle (combat type 12) as ActivityDlg's confirm starts it: a won level 10 gives its cash.</summary>
		[Fact]
		public void AWonActivityBattleGivesTheLevelsCash()
		{
			using (Play play = Arena())
			{
				Open(play, "MainLoginDlg/HuoDongBtn", "ActivityTipsDlg/InfoBtn");
				Open(play, "ActivityTipsDlg/InfoBtn", "ActivityInfoDlg/CoverImg/CoverPrefab");
				play.Do("click " + Root + "ActivityInfoDlg/CloseBtn\"");
				play.Do("click " + Root + "ActivityTipsDlg/CloseBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ActivityTipsDlg") == null, 10));
				Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat("ActivityDlg");
				// After the activity dialogs are closed, the battle is started through
				// CombatRoomMgr with the return dialog set to ActivityDlg, as that dialog's
				// confirm does.
				Singleton<CombatRoomMgr>.Instance.TryToStartCombat(new CombatParaImpl { combatType = GlobalConst.COMBAT_TYPE_LHLS, dungeonId = 10 });
				Assert.True(play.RunUntil(() => Singleton<CombatRoomMgr>.Instance.GetRoom() is LinHuaiLuSu, 15));
				// The board counts as drawn once at least 64 rune lines carry a sprite.
				Assert.True(play.RunUntil(() => play.Screen.Split('\n').Count(l => l.StartsWith("-Runes/Rune-") && l.Contains("sprite=")) >= 64, 15));
				Assert.True(CombatTests.PlayToTheBonus(play));
				Assert.True(play.RunUntil(() => play.Shown("CombatBonusDlg/TextPanel/Cash/CashLabel")?.Contains("text=2000") == true, 15));
				Assert.Equal(7000, play.Account("alice").Player.cash);
				Assert.Equal(46, play.Account("alice").Player.con);
				// Exactly one log line carries "<- 10181" for the whole battle.
				Assert.Single(play.Log.ToString().Split('\n'), l => l.Contains("<- 10181"));
			}
		}

		/// <summary>Friend spar is reached only from the closed FriendDlg: its manager's rules, with the server's pushes.</summary>
		[Fact]
		public void SparRefreshNeedsDungeon12AndAChallengeNeeds200CashAndAnUnbeatenOpponent()
		{
			using (Play play = Arena())
			{
				// Online returns alice's server session, which the pushes below are sent on.
				Session alice = play.Server.Online(play.Account("alice"));
				int refreshes = 0;
				MessageDispatcher.MessageExecutor counter = (c, n, a) => refreshes++;
				MessageDispatcher.RegisterCallback(MessageCode.CMD_REFRESH_FIGHTSCORE_ENEMY_CODE, counter);
				FightScoreCombatMgr spar = Singleton<FightScoreCombatMgr>.Instance;
				spar.RefreshEnemy();
				play.Server.Send(alice, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = play.Account("alice").Player.id, dungeonId = 12 });
				play.Run(1);
				spar.RefreshEnemy();
				play.Run(1);
				MessageDispatcher.UnregisterCallback(MessageCode.CMD_REFRESH_FIGHTSCORE_ENEMY_CODE, counter);
				// The first RefreshEnemy, with dungeon 11, sends nothing; after dungeonId 12 is
				// pushed, the second sends one request, so the count is 1.
				Assert.Equal(1, refreshes);

				// g1's winFlag marks a beaten opponent, so it is refused with the prompt. g2
				// passes until cash is pushed as 199, one below the 200 a challenge needs.
				play.Server.Send(alice, MessageCode.MSG_SEND_FIGHTSCORE_ENEMY_INFO_CODE, 0, new[]
				{
					new FightScoreEnemyInfoImpl { gid = "g1", name = "孙权", winFlag = true }, new FightScoreEnemyInfoImpl { gid = "g2", name = "曹操", winFlag = false }
				});
				play.Run(1);
				Assert.False(spar.CanEnterFightScoreCombat("g1"));
				Assert.True(play.Prompted("孙权是你的手下败将"));
				Assert.True(spar.CanEnterFightScoreCombat("g2"));
				play.Server.Send(alice, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = play.Account("alice").Player.id, cash = 199 });
				play.Run(1);
				Assert.False(spar.CanEnterFightScoreCombat("g2"));
				Assert.True(play.Prompted("你的粮草不足"));
			}
		}
	}
}
