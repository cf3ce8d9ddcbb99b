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

		/// <summary>On the player's turn, swaps the first valid pair by dragging the first rune onto the second.</summary>
		internal static void PlayOneMove(Play play)
		{
			BaseCombatRoom room = Singleton<CombatRoomMgr>.Instance.GetRoom();
			if (room == null || !Singleton<CombatRoomMgr>.Instance.IsMyAttack || !room.IsInState(CombatStateType.WaitOperate) || !Singleton<SeqMgr>.Instance.IsEmpty())
			{
				return;
			}
			// A swap that clears a skeleton line (damage) when there is one.
			string move = room.AllCollisionInfo.Where(kv => kv.Value.Any(c => c.polar == "attack")).Select(kv => kv.Key).FirstOrDefault()
				?? Singleton<RuneMgr>.Instance.GetCanMoveResult(room);
			int[] cells = move.Split(',').Select(int.Parse).OrderBy(c => c).ToArray();
			ShowRune rune = Object.FindObjectsOfType(typeof(ShowRune)).Cast<ShowRune>().First(r => r.logicalPos == cells[0] && r.transform.parent != null && r.transform.parent.name == "-Runes");
			play.Do("drag \"-Runes/" + rune.name + "\" " + (cells[1] == cells[0] + 1 ? "76 0" : "0 -76"));
		}

		/// <summary>Plays the battle by drag until CombatBonusDlg shows (at most five minutes).</summary>
		internal static bool PlayToTheBonus(Play play)
		{
			return play.RunUntil(() => { PlayOneMove(play); return play.Shown("CombatBonusDlg/CloseBtn") != null; }, 300);
		}

		[Fact]
		public void ABattlePlayedToAWinGivesTheBonusAndOpensTheNextLevel()
		{
			using (Play play = new Play())
			{
				EnterLevelOne(play, "alice");
				play.Do("click " + Dlg + "EnterCombatDlg/FightBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatPlayerInfoDlg/HeroShow ( Sprite )") != null, 15));
				// The first line that hurts the monster lowers its life on screen too.
				BaseCombatRoom room = Singleton<CombatRoomMgr>.Instance.GetRoom();
				int life = room.GetCombatMonster().Life;
				Assert.True(play.RunUntil(() => { PlayOneMove(play); return room.GetCombatMonster().Life < life; }, 60));
				int hit = room.GetCombatMonster().Life;
				Assert.True(play.RunUntil(() => play.Shown("monsterLifePro/monsterLife")?.Contains("text=" + hit + "/" + life) == true, 10));
				// The whole battle, skeleton lines first; the win's exp (25) takes the player past level 1 (110).
				play.Account("alice").Player.exp = 100;
				Assert.True(PlayToTheBonus(play));
				Assert.True(play.RunUntil(() => play.Shown("CombatBonusDlg/Win") != null, 10));
				Assert.True(play.RunUntil(() => play.Shown("CombatBonusDlg/TextPanel/Cash/CashLabel")?.Contains("text=1200") == true, 10));
				Assert.Equal(1, play.Account("alice").Player.dungeonId);
				Assert.Equal(46, play.Account("alice").Player.con);
				play.Do("click \"Fight UI Root (2D)/CombatBonusDlg/CloseBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("PlayerlevelUpDlg") != null, 10));
				Assert.Equal(2, play.Account("alice").Player.level);
				Assert.True(play.RunUntil(() => play.Shown("ShowScoreDlg/CloseBtn") != null, 10));
				play.Do("click \"Fight UI Root (2D)/ShowScoreDlg/CloseBtn\"");
				// The map again: level 1 with the stars of its stored score.
				Assert.True(play.RunUntil(() => play.Shown("CheckpointDlg/0/00/Star3 ( Sprite )") != null, 20));
			}
		}

		/// <summary>
		/// The board without a line: class 1 + (x + 2y) % 5 at (x, y), then the given cells changed; the
		/// display gets it and the room lists its swaps, as on a new board; the refills come from seed 1 with
		/// the five base runes at equal odds (a battle's own odds follow the server's seed).
		/// </summary>
		private static Rune[] SetBoard(BaseCombatRoom room, params int[] cellClass)
		{
			Rune[] board = room.GetRuneList();
			for (int i = 0; i < 64; i++)
			{
				int changed = Enumerable.Range(0, cellClass.Length / 2).FirstOrDefault(k => cellClass[2 * k] == i, -1);
				Rune r = U2D.Mgrs.LoadObjectMgr.Instance.CloneObject<Rune>(changed >= 0 ? cellClass[2 * changed + 1] : 1 + (i % 8 + 2 * (i / 8)) % 5);
				r.id = room.GetFRuneIdGenMgr().allocateId(r);
				r.pos = i;
				board[i] = r;
			}
			Singleton<RuneMgr>.Instance.SendRuneList(room);
			Singleton<RuneMgr>.Instance.IsHasCollisionWhenSwitch(false, room);
			room.GetFRandom().Seed = 1;
			room.SetRuneWeights(new[] { 1, 2, 3, 4, 5 }, new[] { 1, 1, 1, 1, 1 });
			return board;
		}

		/// <summary>Logs in, starts level 1's battle and waits for the hero's first turn.</summary>
		private static BaseCombatRoom StartFight(Play play)
		{
			EnterLevelOne(play, "alice");
			play.Do("click " + Dlg + "EnterCombatDlg/FightBtn\"");
			return MyTurn(play);
		}

		/// <summary>Runs frames until it is the hero's turn, waiting for input, with nothing left to show.</summary>
		private static BaseCombatRoom MyTurn(Play play)
		{
			Assert.True(play.RunUntil(() => Singleton<CombatRoomMgr>.Instance.IsMyAttack && Singleton<CombatRoomMgr>.Instance.GetRoom().IsInState(CombatStateType.WaitOperate) && Singleton<SeqMgr>.Instance.IsEmpty(), 30));
			return Singleton<CombatRoomMgr>.Instance.GetRoom();
		}

		[Fact]
		public void TheBoardClearsLinesRefillsAndGivesTurns()
		{
			using (Play play = new Play())
			{
				BaseCombatRoom room = StartFight(play);
				int hero = room.GetCurId();

				// An invalid swap (neighbours that make no line) bounces and gives the turn back.
				SetBoard(room);
				int cell = Enumerable.Range(0, 63).First(i => i % 8 != 7 && !room.AllCollisionInfo.ContainsKey(i + "," + (i + 1)));
				room.SwitchRune(hero, cell, cell + 1);
				Assert.Equal(hero, room.GetCurId());

				// A line of 4 (row 0, cells 0-3, by swapping 2 and 10) gives another move.
				room = MyTurn(play);
				Rune[] board = SetBoard(room, 0, 1, 1, 1, 3, 1, 10, 1);
				int[] line = { board[0].id, board[1].id, board[10].id, board[3].id };
				room.SwitchRune(hero, 2, 10);
				Assert.Equal(hero, room.GetCurId());
				Assert.DoesNotContain(room.GetRuneList(), r => line.Contains(r.id));
				Assert.Equal(64, room.GetRuneList().Count(r => r != null));

				// A line of 5 (row 7, cells 56-60, by swapping 58 and 50) makes a universal rune in its middle.
				room = MyTurn(play);
				SetBoard(room, 56, 1, 57, 1, 59, 1, 60, 1, 50, 1);
				room.SwitchRune(hero, 58, 50);
				Assert.Equal(8, room.GetRuneList()[58].classId);

				// A cascade: clearing row 2 (cells 16-18) lets 8 fall onto 24 and 32, a line that clears too.
				room = MyTurn(play);
				board = SetBoard(room, 8, 4, 9, 4, 24, 4, 17, 5, 26, 5);
				int fallen = board[24].id;
				room.SwitchRune(hero, 18, 26);
				Assert.DoesNotContain(room.GetRuneList(), r => r.id == fallen);

				// A universal rune swapped to the left edge (8 to 0) makes a line with the two runes on its right.
				room = MyTurn(play);
				board = SetBoard(room, 8, 8, 1, 5, 2, 5);
				int universal = board[8].id;
				room.SwitchRune(hero, 0, 8);
				Assert.DoesNotContain(room.GetRuneList(), r => r.id == universal);

				// A line of 3 clears, the board refills, and the turn passes.
				room = MyTurn(play);
				board = SetBoard(room, 0, 1, 1, 1, 10, 1);
				line = new[] { board[0].id, board[1].id, board[10].id };
				room.SwitchRune(hero, 2, 10);
				Assert.DoesNotContain(room.GetRuneList(), r => line.Contains(r.id));
				Assert.Equal(64, room.GetRuneList().Count(r => r != null));
				Assert.NotEqual(hero, room.GetCurId());
			}
		}

		[Fact]
		public void ARuneSlidesDiagonallyUnderAChainedRune()
		{
			using (Play play = new Play())
			{
				BaseCombatRoom room = StartFight(play);
				int hero = room.GetCurId();

				// Row 3 cells 24-26 clear; 24 lies under the chained rune at 16, so 17 slides down-left into it.
				Rune[] board = SetBoard(room, 25, 2, 34, 2);
				board[16].SetStatus(64);
				room.SwitchRune(hero, 26, 34);
				Assert.Equal(64, room.GetRuneList().Count(r => r != null));
				Assert.Equal(16, board[16].pos);

				// Row 3 cells 29-31 clear; 31 lies under the chained rune at 23, so 22 slides down-right into it.
				room = MyTurn(play);
				board = SetBoard(room, 29, 3, 39, 3);
				board[23].SetStatus(64);
				room.SwitchRune(room.GetCurId(), 31, 39);
				Assert.Equal(64, room.GetRuneList().Count(r => r != null));
				Assert.Equal(23, board[23].pos);
			}
		}

		[Fact]
		public void AGeneralsSkillIsCastWhenItsElementsAreCollected()
		{
			using (Play play = new Play())
			{
				BaseCombatRoom room = StartFight(play);
				play.Do("click \"Fight UI Root (2D)/FightDlg/heroSkill1/0/heroSkill1\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatGeneralInfoDlg/Cast") != null, 5));
				play.Do("click \"Fight UI Root (2D)/CombatGeneralInfoDlg/Cast\"");
				Assert.True(play.RunUntil(() => play.Shown("SmallTipsDlg/Content")?.Contains("该武将还差") == true, 5));

				// Guan Yu's 武圣 needs 4 metal and 2 fire; with them it deals its damage.
				room.AddPlayerPolar(new System.Collections.Generic.Dictionary<string, int> { { "Metal", 4 }, { "Fire", 2 } }, room.GetCurId());
				MyTurn(play);
				int life = room.GetCombatMonster().Life;
				play.Do("click \"Fight UI Root (2D)/CombatGeneralInfoDlg/Cast\"");
				Assert.True(play.RunUntil(() => room.GetCombatMonster().Life < life, 5));
				Assert.Equal(0, room.GetCombatPlayer().GetFPolar().GetPolar("Metal"));
			}
		}

		[Fact]
		public void ARuneTargetSkillRefusesTheUniversalRuneAndClearsTheChosenColumn()
		{
			using (Play play = new Play())
			{
				EnterLevelOne(play, "alice");
				play.Account("alice").Generals.First(g => g.isCombat).classId = 4046;
				play.Do("click " + Dlg + "EnterCombatDlg/FightBtn\"");
				BaseCombatRoom room = MyTurn(play);
				// 过河拆桥 needs 4 wood and 2 water, then one rune: a universal one (cell 0) is refused.
				Rune[] board = SetBoard(room, 0, 8);
				int universal = board[0].id, bottom = board[60].id, besideBomb = board[29].id;
				board[28].SetStatus(1);
				board[27].SetStatus(8);
				room.AddPlayerPolar(new System.Collections.Generic.Dictionary<string, int> { { "Wood", 4 }, { "Water", 2 } }, room.GetCurId());
				MyTurn(play);
				play.Do("click \"Fight UI Root (2D)/FightDlg/heroSkill1/0/heroSkill1\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatGeneralInfoDlg/Cast") != null, 5));
				play.Do("click \"Fight UI Root (2D)/CombatGeneralInfoDlg/Cast\"");
				Assert.True(play.RunUntil(() => play.Shown("CastSkillTipDlg") != null, 5));
				foreach (int cell in new[] { 0, 20 })
				{
					ShowRune rune = Object.FindObjectsOfType(typeof(ShowRune)).Cast<ShowRune>().First(r => r.logicalPos == cell && r.transform.parent != null && r.transform.parent.name == "-Runes");
					play.Do("click \"-Runes/" + rune.name + "\"");
					Assert.True(cell != 0 || play.RunUntil(() => play.Shown("SmallTipsDlg/Content")?.Contains("不能选择万能棋子。") == true, 5));
				}
				// Column 4 (cells 4, 12, ..., 60) and the bomb at 28 clears its neighbours after 27's ice breaks; column 0 with the universal rune stays.
				Assert.True(play.RunUntil(() => !room.GetRuneList().Any(r => r != null && r.id == bottom), 5));
				Assert.DoesNotContain(room.GetRuneList(), r => r != null && r.id == besideBomb);
				Assert.Contains(room.GetRuneList(), r => r != null && r.id == universal);
			}
		}

		[Fact]
		public void AMonsterWithARuneTargetSkillReadyCastsItOnItsTurn()
		{
			using (Play play = new Play())
			{
				// Level 1's monster fields 谋士 (4046): 过河拆桥 needs 4 wood, 2 water and one rune.
				((System.Collections.Hashtable)play.Server.Tables["DungeonDjws"]["1"])["monster"] = "4046";
				BaseCombatRoom room = StartFight(play);
				SgmrzCombatCharacter monster = room.GetCombatMonster();
				room.AddPlayerPolar(new System.Collections.Generic.Dictionary<string, int> { { "Wood", 4 }, { "Water", 2 } }, monster.Id);
				// The hero's life is within the skill's reach, so the AI casts it first; a line of 3 passes the turn.
				room.GetCombatPlayer().Life = 1;
				SetBoard(room, 0, 1, 1, 1, 10, 1);
				room.SwitchRune(room.GetCurId(), 2, 10);
				Assert.True(play.RunUntil(() => monster.GetFPolar().GetPolar("Wood") == 0, 15));
			}
		}

		[Fact]
		public void FleeingOnTheOwnTurnIsALoss()
		{
			using (Play play = new Play())
			{
				StartFight(play);
				play.Do("click \"Fight UI Root (2D)/CombatPlayerInfoDlg/HeroShow ( Sprite )\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatPlayerInfoDlg/MoveGroup/Flee") != null, 5));
				play.Do("click \"Fight UI Root (2D)/CombatPlayerInfoDlg/MoveGroup/Flee\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 5));
				play.Do("click \"Fight UI Root (2D)/ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatBonusDlg/Fail") != null, 15));
				Assert.Contains("-> 10118 -1 BonusImpl", play.Log.ToString());
				Assert.Equal(0, play.Account("alice").Player.dungeonId);
				play.Do("click \"Fight UI Root (2D)/CombatBonusDlg/CloseBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("CheckpointDlg/0/00/Btn0_00") != null, 15));
			}
		}

		[Fact]
		public void AutoFightSpendsOneOfTheDaysFightsOrOffersMore()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "alice");
				play.Account("alice").Player.dungeonId = 1;
				play.Account("alice").AutoFightsUsed = 9;
				play.Do("quit");
				EnterLevelOne(play, "alice");
				play.Do("click " + Dlg + "EnterCombatDlg/AutoFightBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatBonusDlg/TextPanel/Cash/CashLabel")?.Contains("text=1200") == true, 15));
				Assert.Equal(10, play.Account("alice").AutoFightsUsed);
				play.Do("click \"Normal UI Root (2D)/CombatBonusDlg/CloseBtn\"");
				play.RunUntil(() => play.Shown("CombatBonusDlg/CloseBtn") == null, 10);
				play.Do("click " + Dlg + "EnterCombatDlg/AutoFightBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 5));
				play.Do("click " + Dlg + "ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Account("alice").AutoFightsUsed == 5, 5));
				Assert.Equal(9, play.Account("alice").Player.goldCoin);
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
