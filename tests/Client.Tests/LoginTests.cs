using Xunit;

namespace Client.Tests
{
	public class LoginTests
	{
		[Fact]
		public void NewPlayerNamesThemselvesAndSeesTheMainScreen()
		{
			using (Play play = new Play())
			{
				play.LogIn("alice", "刘备");
				Assert.Equal("刘备", play.Account("alice").Player.name);
				Assert.Contains("text=刘备", play.Shown("MainLoginDlg/Name"));
				Assert.Contains("text=5000", play.Shown("MainLoginDlg/Cash"));
				Assert.Contains("text=10", play.Shown("MainLoginDlg/Goldcoin"));
			}
		}
	}
}
