using System;
using System.Linq;
using Server;
using Xunit;

namespace Client.Tests
{
	/// <summary>The camp (GeneralListDlg and the dialogs it opens) against the server stand-in.</summary>
	public class GeneralsTests
	{
		/// <summary>
		/// Prefix for GeneralListDlg controls; click paths wrap it in quotes because the names
		/// contain spaces.
		/// </summary>
		private const string List = "Normal UI Root (2D)/GeneralListDlg/";

		/// <summary>Logs alice in; with a setup, changes her state on the server and logs in again.</summary>
		private static Play LogIn(Action<Account, GameServer> setup = null)
		{
			Play play = new Play();
			play.LogIn("alice", "刘备");
			// The setup runs only after the first login, because play.Account("alice") reads the
			// account the server already holds.
			if (setup != null)
			{
				setup(play.Account("alice"), play.Server);
				// Ending the session and logging in again is what carries the setup's changes to
				// the client; tests that change state later push it with
				// MSG_UPDATE_PLAYER_INFO_CODE instead.
				play.Host.Execute("quit");
				play.LogIn("alice", "刘备");
			}
			return play;
		}

		/// <summary>Logs in and opens the camp (GeneralListDlg).</summary>
		private static Play Camp(Action<Account, GameServer> setup = null)
		{
			Play play = LogIn(setup);
			play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/JunYingBtn\"");
			// The Num label exists only once the list dialog is built, so its presence marks the
			// camp as ready.
			Assert.True(play.RunUntil(() => play.Shown("GeneralListDlg/Num") != null, 10));
			return play;
		}

		[Fact]
		public void ListPagesThroughGeneralsBooksAndItemsInBothModes()
		{
			using (Play play = Camp((x, server) =>
			{
				for (int i = 0; i < 9; i++)
				{
					x.AddGeneral(new GeneralImpl { classId = 4006, level = 1, star = 1 }, server.Tables);
				}
			}))
			{
				Account a = play.Account("alice");
				// 12 is the three starting generals plus the nine added by the setup.
				Assert.Contains("text=12", play.Shown("GeneralListDlg/Num"));
				// A page shows ten entries, so 12 generals leave two for page 1 after the upward
				// drag.
				Assert.Equal(10, play.Screen.Split('\n').Count(l => l.Contains("GeneralListDlg/Panel/0/") && l.Contains("/Level  text=")));
				play.Do("drag \"" + List + "Panel/0/" + a.Generals[0].id + "\" 0 300");
				Assert.True(play.RunUntil(() => play.Screen.Split('\n').Count(l => l.Contains("GeneralListDlg/Panel/1/") && l.Contains("/Level  text=")) == 2, 3));
				// Detail mode shows each entry's level as 等级 text instead of the simple view's
				// label.
				play.Do("click \"" + List + "DetialBtn\"");
				play.Run(1);
				Assert.Contains("text=等级：1", play.Shown("/Level"));
				play.Do("click \"" + List + "MaterialBtn\"");
				play.Run(1);
				// The materials tab shows books held over the bag's capacity: one book of 20.
				Assert.Contains("text=1/20", play.Shown("GeneralListDlg/Num"));
				// Back to simple mode before the items tab, so the item count is read in the other
				// mode.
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
				// Generals in combat cannot be sold, so the two chosen come from the others.
				int[] ids = a.Generals.Where(g => !g.isCombat).Select(g => g.id).ToArray();
				play.Do("click \"" + List + "SellBtn\"");
				play.Do("click \"" + List + "Panel/0/" + ids[0] + "\"");
				play.Do("click \"" + List + "Panel/0/" + ids[1] + "\"");
				// While selling, Num shows the total price of the chosen generals; 5000 cash plus
				// this 9000 gives the 14000 checked below.
				Assert.Contains("text=9000", play.Shown("GeneralListDlg/Num"));
				play.Do("click \"" + List + "DoSellBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 3));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => a.Player.cash == 14000, 5));
				play.Run(1);
				// Three generals less the two sold leaves one.
				Assert.Single(a.Generals);
				Assert.Null(play.Shown("GeneralListDlg/Panel/0/" + ids[0]));
			}
		}

		[Fact]
		public void ExpandTheBookBagForOneGoldCoin()
		{
			using (Play play = Camp())
			{
				play.Do("click \"" + List + "MaterialBtn\"");
				play.Run(1);
				play.Do("click \"" + List + "Panel/0/KuoBao\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 3));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				// Expanding raises capacity from 20 to 25 and costs one gold coin, 10 to 9.
				Assert.True(play.RunUntil(() => play.Shown("GeneralListDlg/Num")?.Contains("text=1/25") == true, 5));
				Assert.Equal(9, play.Account("alice").Player.goldCoin);
			}
		}

		[Fact]
		public void ViewAGeneralAndPutItIntoBattle()
		{
			using (Play play = Camp())
			{
				Account a = play.Account("alice");
				GeneralImpl g = a.Generals[1];
				play.Run(1);
				play.Do("click \"" + List + "Panel/0/" + g.id + "\"");
				Assert.True(play.RunUntil(() => play.Shown("GeneralInfoDlg/Level") != null, 10));
				Assert.Contains("关羽·士", play.Shown("GeneralInfoDlg/Name"));
				Assert.Contains("text=1/40", play.Shown("GeneralInfoDlg/Level"));
				Assert.Contains("text=0/44", play.Shown("GeneralInfoDlg/Exp"));
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/CombatBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("CombatGeneralSettingDlg/General1Btn") != null, 5));
				// A tap on the darkened cover around the positions puts the general nowhere.
				play.Do("click \"Normal UI Root (2D)/CombatGeneralSettingDlg/CoverImg/CoverPrefab\"");
				play.Run(1);
				Assert.False(g.isCombat);
				// Position 1 is already taken, so the dialog asks to replace; afterwards g holds
				// combatPos 1 and the general it replaced is out of combat.
				play.Do("click \"Normal UI Root (2D)/CombatGeneralSettingDlg/General1Btn\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/Content")?.Contains("你确定要替换此出战武将吗？") == true && play.Shown("ConfirmDlg/CfmBtn") != null, 3));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => g.isCombat, 5));
				Assert.Equal(1, g.combatPos);
				Assert.False(a.Generals[0].isCombat);
			}
		}

		/// <summary>Opens GeneralStrengthDlg for the general at index in the server's list.</summary>
		private static GeneralImpl Strength(Play play, int index)
		{
			GeneralImpl g = play.Account("alice").Generals[index];
			play.Run(1);
			play.Do("click \"" + List + "Panel/0/" + g.id + "\"");
			Assert.True(play.RunUntil(() => play.Shown("GeneralInfoDlg/StrengthBtn") != null, 10));
			play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/StrengthBtn\"");
			Assert.True(play.RunUntil(() => play.Shown("GeneralStrengthDlg/TotalExp") != null, 10));
			return g;
		}

		[Fact]
		public void StrengthenWithABookThenAViceGeneral()
		{
			using (Play play = Camp())
			{
				Account a = play.Account("alice");
				GeneralImpl g = Strength(play, 1);
				BookImpl book = a.Books[0];
				play.Do("click \"Normal UI Root (2D)/GeneralStrengthDlg/Panel/0/" + book.id + "/" + book.id + "\"");
				// The book is worth 200 exp to this level-1 general.
				Assert.Contains("text=200", play.Shown("GeneralStrengthDlg/TotalExp"));
				play.Do("click \"Normal UI Root (2D)/GeneralStrengthDlg/PlayerInfo/TuJianInfo\"");
				// 200 exp covers level 1's 44 and level 2's 96, leaving 60 of level 3's 156: hence
				// level 3 and 60/156.
				Assert.True(play.RunUntil(() => play.Shown("GeneralStrengthDlg/Level")?.Contains("text=3/40") == true, 5));
				Assert.Contains("text=60/156", play.Shown("GeneralStrengthDlg/Exp"));
				// The expected life comes from the same formula the client uses, with the
				// general's BasicLifeEffect from the server's tables.
				string life = "text=" + UtilFormula.calcGeneralLife(3, g.star, play.Server.Tables.Int("GeneralData", g.classId, "BasicLifeEffect"));
				Assert.True(play.RunUntil(() => play.Shown("GeneralStrengthDlg/Life")?.EndsWith(life) == true, 3));
				Assert.Equal(3, g.level);
				// Strengthening with the book cost 80 cash, 5000 to 4920, and used the book up.
				Assert.Equal(4920, a.Player.cash);
				Assert.Empty(a.Books);
				GeneralImpl vice = a.Generals[2];
				play.Do("click \"Normal UI Root (2D)/GeneralStrengthDlg/GeneralBtn\"");
				play.Run(1);
				play.Do("click \"Normal UI Root (2D)/GeneralStrengthDlg/Panel/0/" + vice.id + "/" + vice.id + "\"");
				// The vice general is worth 46 exp, so g's exp becomes 60 + 46 = 106 and the vice
				// general is consumed.
				Assert.Contains("text=46", play.Shown("GeneralStrengthDlg/TotalExp"));
				play.Do("click \"Normal UI Root (2D)/GeneralStrengthDlg/PlayerInfo/TuJianInfo\"");
				Assert.True(play.RunUntil(() => g.exp == 106, 5));
				Assert.DoesNotContain(vice, a.Generals);
			}
		}

		[Fact]
		public void StrengthenWithTooLittleCashOffersProvisions()
		{
			using (Play play = Camp())
			{
				Account a = play.Account("alice");
				a.Player.cash = 10;
				// The server's cash is changed first, then the same value is sent so the client's
				// copy agrees and it refuses the strengthen itself.
				play.Server.Send(play.Server.Online(a), MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = a.Player.id, cash = 10 });
				Strength(play, 1);
				play.Do("click \"Normal UI Root (2D)/GeneralStrengthDlg/Panel/0/" + a.Books[0].id + "/" + a.Books[0].id + "\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/Content")?.Contains("粮草不足，是否补充粮草？") == true, 3));
				// The book stays unchosen, so the total exp shown stays 0.
				Assert.Contains("text=0", play.Shown("GeneralStrengthDlg/TotalExp"));
			}
		}

		[Fact]
		public void EvolveAfterBuyingTheMissingStone()
		{
			using (Play play = Camp((x, server) =>
			{
				// The setup gives the first general level 10, 800 exp and 20000 cash before the
				// second login.
				x.Generals[0].level = 10;
				x.Generals[0].exp = 800;
				x.Player.cash = 20000;
			}))
			{
				Account a = play.Account("alice");
				GeneralImpl g = a.Generals[0];
				play.Run(1);
				play.Do("click \"" + List + "Panel/0/" + g.id + "\"");
				Assert.True(play.RunUntil(() => play.Shown("GeneralInfoDlg/EvolutionBtn") != null, 10));
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/EvolutionBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("GeneralEvolutionDlg/materail1/1/BuyBtn") != null, 10));
				// Buying the missing stone costs two gold coins (10 to 8) and adds an item of
				// class 5101.
				play.Do("click \"Normal UI Root (2D)/GeneralEvolutionDlg/materail1/1/BuyBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 3));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => a.Items.Any(i => i.classId == 5101), 5));
				Assert.Equal(8, a.Player.goldCoin);
				play.Run(1);
				// Evolution raises star to 2 and level to 11 and takes 10000 of the 20000 cash.
				play.Do("click \"Normal UI Root (2D)/GeneralEvolutionDlg/PlayerInfo/TuJianInfo\"");
				Assert.True(play.RunUntil(() => g.star == 2, 5));
				Assert.True(play.RunUntil(() => play.Shown("SmallTipsDlg/Content")?.Contains("进化成功") == true, 5));
				Assert.Equal(11, g.level);
				Assert.Equal(10000, a.Player.cash);
			}
		}

		[Fact]
		public void CardBookLightsTheOwnedClasses()
		{
			using (Play play = LogIn((x, server) => x.Player.dungeonId = 7))
			{
				play.Do("click \"Normal UI Root (2D)/MainDlg/Panel/Grid/ChouJiangBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("LotteryDlg/TjBtn") != null, 10));
				play.Do("click \"Normal UI Root (2D)/LotteryDlg/TjBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("TuJianDlg/Panel/0/9/Name") != null, 10));
				// Entry 2 is owned, so it has no Gray sprite; entries 3 and 5 are not owned and
				// are greyed.
				Assert.Contains("text=关羽·将", play.Shown("TuJianDlg/Panel/0/2/Name"));
				Assert.Null(play.Shown("TuJianDlg/Panel/0/2/Gray ( Sprite )"));
				Assert.NotNull(play.Shown("TuJianDlg/Panel/0/3/Gray ( Sprite )"));
				Assert.NotNull(play.Shown("TuJianDlg/Panel/0/5/Gray ( Sprite )"));
				play.Do("click \"Normal UI Root (2D)/TuJianDlg/Panel/0/5\"");
				Assert.True(play.RunUntil(() => play.Shown("GeneralInfoDlg/Name")?.Contains("赵云") == true, 10));
				// For a class alice does not own, the combat button opens no position dialog.
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/CombatBtn\"");
				play.Run(1);
				Assert.Null(play.Shown("CombatGeneralSettingDlg"));
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/ReturnBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("TuJianDlg/ReturnBtn") != null, 10));
				play.Do("click \"Normal UI Root (2D)/TuJianDlg/ReturnBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("LotteryDlg/TjBtn") != null, 10));
			}
		}

		[Fact]
		public void SellABookAndTwoOfAnItem()
		{
			using (Play play = Camp())
			{
				Account a = play.Account("alice");
				ItemImpl item = a.Items[0];
				play.Do("click \"" + List + "SellBtn\"");
				play.Do("click \"" + List + "MaterialBtn\"");
				play.Run(1);
				play.Do("click \"" + List + "Panel/0/" + a.Books[0].id + "\"");
				// One book sells for 50.
				Assert.Contains("text=50", play.Shown("GeneralListDlg/Num"));
				play.Do("click \"" + List + "DoSellBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 3));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				Assert.True(play.RunUntil(() => a.Books.Count == 0, 5));
				play.Do("click \"" + List + "ItemBtn\"");
				play.Run(1);
				play.Do("click \"" + List + "Panel/0/" + item.id + "\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmWithInputDlg/ComfirmBtn") != null, 3));
				// Two of the three items are chosen through the number dialog; at 12 each the
				// total shows 24.
				play.Do("type \"Normal UI Root (2D)/ConfirmWithInputDlg/Input\" 2");
				play.Do("click \"Normal UI Root (2D)/ConfirmWithInputDlg/ComfirmBtn\"");
				Assert.Contains("text=24", play.Shown("GeneralListDlg/Num"));
				play.Do("click \"" + List + "DoSellBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/CfmBtn") != null, 3));
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CfmBtn\"");
				// The item's amount drops from 3 to 1 and cash is 5000 + 50 + 24 = 5074.
				Assert.True(play.RunUntil(() => item.amount == 1, 5));
				Assert.Equal(5074, a.Player.cash);
				play.Run(1);
				Assert.Contains("text=1", play.Shown("/ItemNum"));
			}
		}

		[Fact]
		public void MoveThroughTheListOnTheInfoDialogAndRestTheCombatGeneral()
		{
			using (Play play = Camp())
			{
				GeneralImpl g = play.Account("alice").Generals[0];
				play.Run(1);
				play.Do("click \"" + List + "Panel/0/" + g.id + "\"");
				Assert.True(play.RunUntil(() => play.Shown("GeneralInfoDlg/Name")?.Contains("关羽[-]") == true, 10));
				// Next, and a leftward drag on the background, both step forward through the list;
				// Last twice returns to the first general.
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/NextBtn\"");
				Assert.Contains("关羽·将", play.Shown("GeneralInfoDlg/Name"));
				play.Do("drag \"Normal UI Root (2D)/GeneralInfoDlg/BackImg ( Sprite )\" -150 0");
				Assert.Contains("关羽·士", play.Shown("GeneralInfoDlg/Name"));
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/LastBtn\"");
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/LastBtn\"");
				Assert.Contains("关羽[-]", play.Shown("GeneralInfoDlg/Name"));
				// The first general is the one in combat; XiuZhanBtn takes it out.
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/XiuZhanBtn\"");
				Assert.True(play.RunUntil(() => !g.isCombat, 5));
				play.Do("click \"Normal UI Root (2D)/GeneralInfoDlg/ReturnBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("GeneralListDlg/Num") != null, 10));
			}
		}

		[Fact]
		public void ACombatGeneralIsNotSoldAndNoGoldCoinNoBiggerBag()
		{
			using (Play play = Camp())
			{
				Account a = play.Account("alice");
				GeneralImpl g = a.Generals[0];
				// Gold coins are zeroed on the server and the client is told, then the test waits
				// until the client's economy shows 0 before trying to expand.
				a.Player.goldCoin = 0;
				play.Server.Send(play.Server.Online(a), MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = a.Player.id, goldCoin = 0 });
				Assert.True(play.RunUntil(() => MeMgr.Instance.GetMe().GetFEconomy().GoldCoin == 0, 3));
				U2D.DesignPattern.Singleton<VipMgr>.Instance.TryAddMaterialCapacity();
				Assert.True(play.RunUntil(() => play.Shown("ConfirmDlg/Content")?.Contains("主公，您目前的军令不足") == true, 8));
				// Without gold coins the bag stays at its starting capacity of 20.
				Assert.Equal(20, a.Player.materialCapacity);
				play.Do("click \"Normal UI Root (2D)/ConfirmDlg/CancelBtn\"");
				play.Do("click \"" + List + "SellBtn\"");
				// Calls the list dialog's choose handler directly with the combat general, which
				// answers with the cannot-sell tip.
				U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GeneralListDlg", null, UICtlMsg.CM_CALL_METHOD, "OnChooseSellGeneral", ShowGeneralMgr.Instance.GetShowGeneralById(g.id));
				Assert.True(play.RunUntil(() => play.Shown("SmallTipsDlg/Content")?.Contains("参战或被锁定的武将不能贩卖！") == true, 3));
				// A raw sell command goes past the client's check; the server keeps the combat
				// general.
				U2D.DesignPattern.Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_SELL_GENERALS_CODE, new[] { g.id });
				play.Run(1);
				Assert.Contains(g, a.Generals);
			}
		}

		/// <summary>Recruit, persuade and the shop are closed by the code itself; their managers' rules still hold.</summary>
		[Fact]
		public void RecruitPersuadeAndShopRulesThroughTheirManagers()
		{
			using (Play play = LogIn())
			{
				Account a = play.Account("alice");
				// These checks fix the recruit manager's answers for the starting account.
				Assert.False(RecruitMgr.Instance.CanRecruitByType(GlobalConst.GOLDCOIN_RECRUIT, 2));
				Assert.True(RecruitMgr.Instance.CanRecruitByType(GlobalConst.GOLDCOIN_RECRUIT, 1));
				Assert.False(RecruitMgr.Instance.CanRecruitByType(GlobalConst.FIGHTSCORE_RECRUIT, 98));
				RecruitMgr.Instance.tryToRecruit(GlobalConst.GOLDCOIN_RECRUIT, 2);
				System.Text.StringBuilder why = new System.Text.StringBuilder();
				// CanQuanGeneral writes its reason into why when it refuses.
				Assert.False(GeneralMgr.Instance.CanQuanGeneral(1, why));
				Assert.NotEqual(0, why.Length);
				GeneralMgr.Instance.DoQuanGeneral(4001, 1);
				// ShopDlg is opened directly, as nothing in the UI leads to it.
				U2D.ViewModel.Dlgs.Ctrls.CmdTarget.StartCoroutine(LoadUtil.OpenDlg("ShopDlg"));
				Assert.True(play.RunUntil(() => play.Shown("ShopDlg") != null, 5));
				ShopDlg shop = (ShopDlg)U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("ShopDlg");
				// Asking for 11 with 10 gold coins buys nothing; asking for 2 then costs 2, and
				// one more later costs 1.
				shop.SetBuyItemNum(new System.Collections.Hashtable { { "num", 11 } });
				play.Run(1);
				Assert.Equal(10, a.Player.goldCoin);
				shop.SetBuyItemNum(new System.Collections.Hashtable { { "num", 2 } });
				Assert.True(play.RunUntil(() => a.Player.goldCoin == 8, 5));
				// The first item is chosen when the list is built, so its buy button asks for the number.
				play.Do("click \"Normal UI Root (2D)/ShopDlg/BuyBtn\"");
				Assert.True(play.RunUntil(() => play.Shown("ConfirmWithInputDlg/ComfirmBtn") != null, 3));
				play.Do("type \"Normal UI Root (2D)/ConfirmWithInputDlg/Input\" 1");
				play.Do("click \"Normal UI Root (2D)/ConfirmWithInputDlg/ComfirmBtn\"");
				Assert.True(play.RunUntil(() => a.Player.goldCoin == 7, 5));
				// The recruit and persuade attempts above must not reach the server: the log holds
				// no entry marked <- for either command.
				Assert.DoesNotContain("<- " + MessageCode.CMD_RECRUIT_GENERAL_CODE, play.Log.ToString());
				Assert.DoesNotContain("<- " + MessageCode.CMD_QUAN_GENERAL_CODE, play.Log.ToString());
			}
		}
	}
}
