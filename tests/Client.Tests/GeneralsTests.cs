using System.Linq;
using Server;
using Xunit;

namespace Client.Tests
{
	/// <summary>The camp (GeneralListDlg and the dialogs it opens) against the server stand-in.</summary>
	public class GeneralsTests
	{
		private const string List = "Normal UI Root (2D)/GeneralListDlg/";

		private static Play Camp()
		{
			Play play = new Play();
			play.LogIn("alice", "刘备");
			play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/JunYingBtn\"");
			Assert.True(play.RunUntil(() => play.Shown("GeneralListDlg/Num") != null, 10));
			return play;
		}

		[Fact]
		public void ListPagesThroughGeneralsBooksAndItemsInBothModes()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				Account a = play.Account("alice");
				for (int i = 0; i < 9; i++)
				{
					a.AddGeneral(new GeneralImpl { classId = 4006, level = 1, star = 1 }, play.Server.Tables);
				}
				play.Host.Execute("quit");
				play.LogIn("alice", "刘备");
				play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/JunYingBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("GeneralListDlg/Num") != null, 10));
				Assert.Contains("text=12", play.Shown("GeneralListDlg/Num"));
				Assert.Equal(10, play.Screen.Split('\n').Count(l => l.Contains("GeneralListDlg/Panel/0/") && l.Contains("/Level  text=")));
				play.Do("drag \"" + List + "Panel/0/" + a.Generals[0].id + "\" 0 300");
				Assert.True(play.RunUntil(() => play.Screen.Split('\n').Count(l => l.Contains("GeneralListDlg/Panel/1/") && l.Contains("/Level  text=")) == 2, 3));
				play.Do("click \"" + List + "DetialBtn\"");
				play.Run(1);
				Assert.Contains("text=等级：1", play.Shown("/Level"));
				play.Do("click \"" + List + "MaterialBtn\"");
				play.Run(1);
				Assert.Contains("text=1/20", play.Shown("GeneralListDlg/Num"));
				play.Do("click \"" + List + "SimpleBtn\"");
				play.Do("click \"" + List + "ItemBtn\"");
				play.Run(1);
				Assert.Contains("text=3", play.Shown("/ItemNum"));
			}
		}

		[Fact]
		public void SellTwoGeneralsForTheirPrice()
		{
			using (Play play = Camp())
			{
				Account a = play.Account("alice");
				int[] ids = a.Generals.Where(g => !g.isCombat).Select(g => g.id).ToArray();
				play.Do("click \"" + List + "SellBtn\"");
				play.Do("click \"" + List + "Panel/0/" + ids[0] + "\"");
				play.Do("click \"" + List + "Panel/0/" + ids[1] + "\"");
				Assert.Contains("text=9000", play.Shown("GeneralListDlg/Num"));
				play.Do("click \"" + List + "DoSellBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 3));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => a.Player.cash == 14000, 5));
				play.Run(1);
				Assert.Single(a.Generals);
				Assert.Null(play.Shown("GeneralListDlg/Panel/0/" + ids[0]));
			}
		}
	}
}
