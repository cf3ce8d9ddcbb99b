using System.IO;
using System.Linq;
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
				play.Server.Options.StateFile = Newbie;
				play.LogIn("alice", "刘备");
				play.Account("alice").Guides["enterWorldTips"] = 1;
				play.Account("alice").Guides["guideEnterCombat1"] = 1;
				play.Do("quit");
				play.LogIn("alice", "刘备");
				play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/JiaoChengBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("GuideCheckpointDlg/GCBtn1") != null, 10));
				play.Do("click \"Normal UI Root (2D)/GuideCheckpointDlg/GCBtn1\"");
				for (int step = 0; step < 40 && play.Shown("CombatBonusDlg/Win") == null; step++)
				{
					string[] runes = play.Screen.Split('\n').Where(l => l.Contains("GuideClickDlg/Rune-") && l.Contains("sprite=")).Select(l => l.Split("/").Last().Split(' ')[0]).ToArray();
					if (play.Shown("SystemMessageDlg/Content") != null)
					{
						play.Do("click \"Fight UI Root (2D)/SystemMessageDlg/CoverImg/CoverPrefab\"");
					}
					else if (runes.Length == 2)
					{
						play.Do("click \"-Runes/" + runes[0] + "\"");
						play.Do("click \"-Runes/" + runes[1] + "\"");
					}
					play.Run(1);
				}
				Assert.NotNull(play.Shown("CombatBonusDlg/Win"));
				Assert.Equal(1, play.Account("alice").Guides["guideCombat1"]);
				Assert.Contains("switchRune:,52,53", play.Log.ToString());
			}
		}
	}
}
