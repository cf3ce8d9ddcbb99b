using System.IO;
using System.Linq;
using U2D.DesignPattern;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class GuideTests
	{
		/// <summary>The starting state of a new player who has every newbie guide ahead.</summary>
		public static string Newbie
		{
			get { return Path.Combine(Player.PlayerOptions.FindData(), "..", "..", "stubs", "Server", "newbie.json"); }
		}

		/// <summary>
		/// Logs in a new player who has done the guides given, starts tutorial combat n from the tutorial
		/// button and follows its guide: closes each tip, makes each guided swap, clicks the guided skill
		/// slot and Cast button; while input is free, makes a plain move on the player's turn.
		/// </summary>
		private static void PlayTutorialCombat(Play play, int n, params string[] done)
		{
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
			for (int step = 0; step < 100 && play.Shown("CombatBonusDlg/Win") == null; step++)
			{
				string[] lines = play.Screen.Split('\n');
				string[] runes = lines.Where(l => l.Contains("GuideClickDlg/Rune-") && l.Contains("sprite=")).Select(l => l.Split("/").Last().Split(' ')[0]).ToArray();
				string[] guided = lines.Select(l => l.Split("  ")[0].Split("/")).Where(p => p.Length == 3 && p[1] == "GuideClickDlg").Select(p => p[2]).ToArray();
				if (play.Shown("SystemMessageDlg/Content")?.Contains("text=") == true)
				{
					play.Do("click \"Fight UI Root (2D)/SystemMessageDlg/CoverImg/CoverPrefab\"");
				}
				else if (runes.Length == 2)
				{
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
				Assert.True(play.RunUntil(() => play.Shown("SystemMessageDlg/Content")?.Contains("欢迎") == true, 10));
				play.Do("click \"Normal UI Root (2D)/SystemMessageDlg/CoverImg/CoverPrefab\"");
				Assert.True(play.RunUntil(() => play.Shown("GuideClickDlg/JiaoChengBtn") != null, 10));
				Assert.Equal(1, play.Account("alice").Guides["enterWorldTips"]);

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
				Assert.Matches("useSkill:,0,0,0\\]", play.Log.ToString());
			}
		}
	}
}
