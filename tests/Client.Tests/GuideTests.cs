/*
 * Runs the newbie guides through a Play session. Tests log in with newbie.json, or with a copy
 * made by Ahead that leaves only chosen guides unfinished. They follow each guide pointer by
 * waiting for the control's copy in GuideClickDlg and then clicking the real control.
 * PlayTutorialCombat loops over screen dumps until the win dialog shows: it closes tips, makes
 * guided rune swaps and skill casts, and otherwise plays a move through CombatTests.PlayOneMove.
 * Each test then checks the guide flag saved on the server account and, for combats, the commands
 * recorded in the session log.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class GuideTests
	{
		/// <summary>The starting state of a new player who has every newbie guide ahead.</summary>
		public static string Newbie
		{
			// Built from the shipped data folder two levels up into stubs/Server, so the path does
			// not depend on the working directory.
			get { return Path.Combine(Player.PlayerOptions.FindData(), "..", "..", "stubs", "Server", "newbie.json"); }
		}

		/// <summary>
		/// Logs in a new player who has done the guides given, starts tutorial combat n from the tutorial
		/// button and follows its guide: closes each tip, makes each guided swap, clicks the guided skill
		/// slot and Cast button; while input is free, makes a plain move on the player's turn.
		/// </summary>
		private static void PlayTutorialCombat(Play play, int n, params string[] done)
		{
			// The account must exist before its guide flags can be set, so the player logs in
			// once, the flags are set on the server, and a quit and second login let the client
			// see them.
			play.Server.Options.StateFile = Newbie;
			play.LogIn("alice", "刘备");
			foreach (string guide in done)
			{
				play.Account("alice").Guides[guide] = 1;
			}
			play.Do("quit");
			play.LogIn("alice", "刘备");
			play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/JiaoChengBtn\"");
			Assert.True(play.RunUntil(() => play.Shown("GuideCheckpointDlg/GCBtn" + n) != null, 10));
			play.Do("click \"Normal UI Root (2D)/GuideCheckpointDlg/GCBtn" + n + "\"");
			// Each step reads one screen dump, takes at most one guided action and then runs a
			// second of frames; 100 steps bound a combat that never ends.
			for (int step = 0; step < 100 && play.Shown("CombatBonusDlg/Win") == null; step++)
			{
				string[] lines = play.Screen.Split('\n');
				// Runes the guide copies into GuideClickDlg with a sprite; each name is the last
				// path segment up to its first space.
				string[] runes = lines.Where(l => l.Contains("GuideClickDlg/Rune-") && l.Contains("sprite=")).Select(l => l.Split("/").Last().Split(' ')[0]).ToArray();
				// Controls directly under GuideClickDlg: the path before the double space, kept
				// only when it has exactly three segments.
				string[] guided = lines.Select(l => l.Split("  ")[0].Split("/")).Where(p => p.Length == 3 && p[1] == "GuideClickDlg").Select(p => p[2]).ToArray();
				// An open tip takes priority and is closed before any other action.
				if (play.Shown("SystemMessageDlg/Content")?.Contains("text=") == true)
				{
					play.Do("click \"Fight UI Root (2D)/SystemMessageDlg/CoverImg/CoverPrefab\"");
				}
				else if (runes.Length == 2)
				{
					// Two guided runes form the swap, so both are clicked in order under -Runes.
					play.Do("click \"-Runes/" + runes[0] + "\"");
					play.Do("click \"-Runes/" + runes[1] + "\"");
				}
				else if (guided.Contains("heroSkill1"))
				{
					play.Do("click \"Fight UI Root (2D)/FightDlg/heroSkill1/0/heroSkill1\"");
				}
				else if (guided.Contains("Cast"))
				{
					play.Do("click \"Fight UI Root (2D)/CombatGeneralInfoDlg/Cast\"");
				}
				else if (UICamera.acceptInputs == null || UICamera.acceptInputs.Count == 0)
				{
					// With an empty or missing accepted-input list the guide does not restrict
					// input, so a plain move is made.
					CombatTests.PlayOneMove(play);
				}
				play.Run(1);
			}
			Assert.NotNull(play.Shown("CombatBonusDlg/Win"));
		}

		[Fact]
		public void WelcomeIsSavedAndALaterStartResumesAtTheTutorialButton()
		{
			using (Play play = new Play())
			{
				play.Server.Options.StateFile = Newbie;
				play.LogIn("alice", "刘备");
				// The welcome tip appears on the first login; closing it saves enterWorldTips and
				// moves the guide to the tutorial button.
				Assert.True(play.RunUntil(() => play.Shown("SystemMessageDlg/Content")?.Contains("欢迎") == true, 10));
				play.Do("click \"Normal UI Root (2D)/SystemMessageDlg/CoverImg/CoverPrefab\"");
				Assert.True(play.RunUntil(() => play.Shown("GuideClickDlg/JiaoChengBtn") != null, 10));
				Assert.Equal(1, play.Account("alice").Guides["enterWorldTips"]);

				// After a restart the saved flag keeps the tip from showing again, and the guide
				// resumes at the tutorial button.
				play.Do("quit");
				play.LogIn("alice", "刘备");
				Assert.True(play.RunUntil(() => play.Shown("GuideClickDlg/JiaoChengBtn") != null, 10));
				Assert.Null(play.Shown("SystemMessageDlg/Content"));
				play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/JiaoChengBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("GuideClickDlg/GCBtn1") != null, 10));
			}
		}

		[Fact]
		public void TheFirstTutorialCombatIsPlayedToItsEndByFollowingItsGuide()
		{
			using (Play play = new Play())
			{
				PlayTutorialCombat(play, 1, "enterWorldTips", "guideEnterCombat1");
				Assert.Equal(1, play.Account("alice").Guides["guideCombat1"]);
				// The log must contain the guided swap of runes 52 and 53.
				Assert.Contains("switchRune:,52,53", play.Log.ToString());
			}
		}

		[Fact]
		public void TheSecondTutorialCombatIsPlayedToItsEndByFollowingItsGuide()
		{
			using (Play play = new Play())
			{
				// Its guide: collect polar (16,17), a line of four (44,52), then the general's skill cast twice.
				PlayTutorialCombat(play, 2, "enterWorldTips", "guideEnterCombat1", "guideCombat1", "setGeneralCombat1", "setGeneralCombat2", "setGeneralCombat3", "guideEnterCombat2");
				Assert.Equal(1, play.Account("alice").Guides["guideCombat2"]);
				Assert.Contains("switchRune:,16,17,switchRune:,44,52,useSkill:", play.Log.ToString());
			}
		}

		[Fact]
		public void TheThirdTutorialCombatIsPlayedToItsEndByFollowingItsGuide()
		{
			using (Play play = new Play())
			{
				// Its guide: the general's skill, once ready, kills the enemy at one cast.
				PlayTutorialCombat(play, 3, "enterWorldTips", "guideEnterCombat1", "guideCombat1", "setGeneralCombat1", "setGeneralCombat2", "setGeneralCombat3", "guideEnterCombat2", "guideCombat2", "guideEnterCombat3");
				Assert.Equal(1, play.Account("alice").Guides["guideComabt3"]);
				// The escaped bracket requires the useSkill entry with three zero arguments to
				// close its list.
				Assert.Matches("useSkill:,0,0,0\\]", play.Log.ToString());
				// Back on the tutorial map, the button-unlock dialog flies the campaign button to MainDlg and closes.
				play.Do("click \"Fight UI Root (2D)/CombatBonusDlg/CloseBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("MDShowBtnDlg/BtnMagic/BtnSprite") != null, 15));
				Assert.True(play.RunUntil(() => play.Shown("MDShowBtnDlg") == null, 10));
				Assert.NotNull(play.Shown("MainDlg/Panel/Grid/ZhanYiBtn"));
			}
		}

		/// <summary>A new player's starting state with only these guides ahead (the others finished), changed as given.</summary>
		private static string Ahead(Action<JsonNode> change, params string[] guides)
		{
			JsonNode state = JsonNode.Parse(File.ReadAllText(Newbie));
			// The guides array holds only the names given; change may then edit any other member
			// of the state.
			state["guides"] = new JsonArray(guides.Select(g => (JsonNode)g).ToArray());
			change?.Invoke(state);
			// The file name includes the process id and the first guide, so concurrent processes
			// and different guide sets do not share a file; guides must not be empty because
			// guides[0] is read.
			string file = Path.Combine(Path.GetTempPath(), "guides-" + Environment.ProcessId + "-" + guides[0] + ".json");
			File.WriteAllText(file, state.ToJsonString());
			return file;
		}

		/// <summary>Waits for the guide's pointer on the control (its copy in GuideClickDlg) and clicks the control.</summary>
		private static void Follow(Play play, string pointed, string path)
		{
			// The pointed name is passed as the assert message, so a timeout names the step that
			// failed.
			Assert.True(play.RunUntil(() => play.Shown("GuideClickDlg/" + pointed) != null, 10), pointed);
			play.Do("click \"Normal UI Root (2D)/" + path + "\"");
		}

		/// <summary>Waits for the guide's tip text and closes the tip.</summary>
		private static void CloseTip(Play play)
		{
			Assert.True(play.RunUntil(() => play.Shown("SystemMessageDlg/Content")?.Contains("text=") == true, 10));
			play.Do("click \"Normal UI Root (2D)/SystemMessageDlg/CoverImg/CoverPrefab\"");
		}

		/// <summary>The name of the control GuideClickDlg points at (a list cell is named by its game id).</summary>
		private static string Pointed(Play play)
		{
			string name = null;
			// Takes the first control directly under GuideClickDlg that is neither a sprite nor
			// eventReceiver, retrying for up to 10 s; the assignment inside the lambda keeps the
			// name that was found.
			Assert.True(play.RunUntil(() => (name = play.Screen.Split('\n').Select(l => l.Split("  ")[0].Trim()).Where(l => l.StartsWith("Normal UI Root (2D)/GuideClickDlg/"))
				.Select(l => l.Split('/')[2]).FirstOrDefault(n => !n.EndsWith("Sprite") && n != "eventReceiver")) != null, 10));
			return name;
		}

		[Fact]
		public void AGeneralIsPutIntoBattleAndStrengthenedByFollowingTheGuides()
		{
			using (Play play = new Play())
			{
				// Three level-1 books of class 6001 give the strengthening guide books to point
				// at; two are picked below.
				play.Server.Options.StateFile = Ahead(s => s["books"] = JsonNode.Parse("[{\"classId\": 6001, \"level\": 1}, {\"classId\": 6001, \"level\": 1}, {\"classId\": 6001, \"level\": 1}]"),
					"setGeneralCombat2", "strengthGeneral", "guideEnterCombat3");
				play.LogIn("alice", "刘备");
				Follow(play, "JunYingBtn", "MainDlg/Panel/Grid/JunYingBtn");
				// A general's list cell is named by its id, which is also compared with the
				// server's generals below.
				string general = Pointed(play);
				Follow(play, general, "GeneralListDlg/Panel/0/" + general);
				Follow(play, "CombatBtn", "GeneralInfoDlg/CombatBtn");
				Follow(play, "General1Btn", "CombatGeneralSettingDlg/General1Btn");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 10));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				CloseTip(play);
				Follow(play, "CloseBtn", "CombatGeneralSettingDlg/CloseBtn");
				Assert.True(play.RunUntil(() => play.Account("alice").Guides["setGeneralCombat2"] == 1, 10));
				Assert.True(play.Account("alice").Generals.Single(g => g.id.ToString() == general).isCombat);

				// Going back to the main screen lets the strengthGeneral guide start again from
				// the barracks button.
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/ReturnBtn\"");
				play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/ShouYeBtn\"");
				Follow(play, "JunYingBtn", "MainDlg/Panel/Grid/JunYingBtn");
				general = Pointed(play);
				Follow(play, general, "GeneralListDlg/Panel/0/" + general);
				Follow(play, "StrengthBtn", "GeneralInfoDlg/StrengthBtn");
				CloseTip(play);
				// The guide points at two books in turn, and each cell's button is a child with
				// the same name as the cell.
				for (int i = 0; i < 2; i++)
				{
					string book = Pointed(play);
					Follow(play, book, "GeneralStrengthDlg/Panel/0/" + book + "/" + book);
				}
				CloseTip(play);
				Follow(play, "SelectBtn", "GeneralStrengthDlg/SelectBtn");
				Follow(play, "PlayerInfo", "GeneralStrengthDlg/PlayerInfo/TuJianInfo");
				CloseTip(play);
				Assert.True(play.RunUntil(() => play.Account("alice").Guides["strengthGeneral"] == 1, 10));
				Assert.True(play.Account("alice").Generals.Single(g => g.id.ToString() == general).level > 1);
				Assert.True(play.RunUntil(() => play.Shown("GuideClickDlg/JiaoChengBtn") != null, 10));
			}
		}

		[Fact]
		public void TheFreeSpinIsMadeByFollowingTheLotteryGuide()
		{
			using (Play play = new Play())
			{
				// dungeonId 7 is the value OpenLottery in EconomyTests also sets before opening
				// the lottery.
				play.Server.Options.StateFile = Ahead(s => s["player"]["dungeonId"] = 7, "dolottery");
				play.LogIn("alice", "刘备");
				Follow(play, "ChouJiangBtn", "MainDlg/Panel/Grid/ChouJiangBtn");
				CloseTip(play);
				Follow(play, "YaoJiangBtn", "LotteryDlg/YaoJiangBtn");
				Assert.True(play.RunUntil(() => play.Account("alice").Guides["dolottery"] == 1, 10));
				Assert.True(play.RunUntil(() => play.Shown("LotteryDlg/FreeTime")?.Contains("text=0") == true, 10));
			}
		}

		[Fact]
		public void AfterTheTrainingTheCampaignGuideLeadsIntoTheFirstLevel()
		{
			using (Play play = new Play())
			{
				play.Server.Options.StateFile = Ahead(null, "enterCombat");
				play.LogIn("alice", "刘备");
				Follow(play, "ZhanYiBtn", "MainDlg/Panel/Grid/ZhanYiBtn");
				CloseTip(play);
				Follow(play, "Btn0_00", "CheckpointDlg/0/00/Btn0_00");
				Follow(play, "FightBtn", "EnterCombatDlg/FightBtn");
				Assert.True(play.RunUntil(() => play.Account("alice").Guides["enterCombat"] == 1, 10));
				Assert.True(play.RunUntil(() => play.Shown("FightDlg") != null, 10));
			}
		}

		[Fact]
		public void ShortOfProvisionsTheGuideLeadsToTheActivityLevels()
		{
			using (Play play = new Play())
			{
				// With only 1000 cash the refresh fails with the shortage tip, and the guide then
				// leads through the activity screens.
				play.Server.Options.StateFile = Ahead(s => { s["player"]["dungeonId"] = 7; s["player"]["cash"] = 1000; }, "guideLHLS");
				play.LogIn("alice", "刘备");
				play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/ChouJiangBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("LotteryDlg/RefreshBtn") != null, 10));
				play.Do("click \"Normal UI Root (2D)/LotteryDlg/RefreshBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 10));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("SystemMessageDlg/Content")?.Contains("粮草不足") == true, 10));
				CloseTip(play);
				Follow(play, "ShouYeBtn", "MainDlg/Panel/Grid/ShouYeBtn");
				Follow(play, "HuoDongBtn", "MainLoginDlg/HuoDongBtn");
				Follow(play, "LhlsBtn", "ActivityTipsDlg/LhlsBtn");
				Follow(play, "CombatBtn1", "ActivityDlg/Panel/0/0/CombatBtn1");
				Assert.True(play.RunUntil(() => play.Account("alice").Guides["guideLHLS"] == 1, 10));
			}
		}
	}
}
