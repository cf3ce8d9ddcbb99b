using System.IO;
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
	}
}
