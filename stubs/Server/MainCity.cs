// Stand-in server: the main city's VIP charge (10239 order, 10241 the store's answer), stamina (10183)
// and provisions (10259) restored with an item or bought with gold coin (军令).
using System.Collections.Generic;
using System.Linq;

namespace Server
{
	public partial class Account
	{
		/// <summary>Charge orders not yet answered by the store: order id → gold coin.</summary>
		public Dictionary<string, int> ChargeOrders = new Dictionary<string, int>();
	}

	public partial class GameServer
	{
		/// <summary>10239: gold coin amount, platform. 10302 {order id, amount}: the client hands the order to the store SDK.</summary>
		[Request(MessageCode.CMD_APPLY_CHARGE_CODE)]
		private void ApplyCharge(Session s, object[] args)
		{
			string orderId = s.Account.Name + "-" + s.Account.NewId();
			s.Account.ChargeOrders[orderId] = (int)args[0];
			Send(s, MessageCode.MSG_CHARGE_INFO_CODE, orderId, (int)args[0]);
		}

		/// <summary>10241: the store's answer "status=N&amp;orderId=ID". Only a paid (status=1) open order grants its gold coin: 10166 and 10326 {order id}.</summary>
		[Request(MessageCode.CMD_CHARGE_RET_CODE)]
		private void ChargeResult(Session s, object[] args)
		{
			Dictionary<string, string> result = ((string)args[0]).Split('&').Select(f => f.Split('=')).ToDictionary(f => f[0], f => f.Length > 1 ? f[1] : string.Empty);
			string orderId;
			int amount;
			result.TryGetValue("orderId", out orderId);
			if (!s.Account.ChargeOrders.TryGetValue(orderId ?? string.Empty, out amount))
			{
				return;
			}
			s.Account.ChargeOrders.Remove(orderId);
			if (result.GetValueOrDefault("status") != "1")
			{
				return;
			}
			PlayerImpl p = s.Account.Player;
			p.goldCoin += amount;
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, goldCoin = p.goldCoin });
			Send(s, MessageCode.MSG_CHARGE_RET_CODE, orderId);
		}

		/// <summary>10183: level (1..4 uses the owned item, 5 buys it with gold coin), item class. Con rises by the item's value up to ExpAndCon's maxCon; 10166.</summary>
		[Request(MessageCode.CMD_ADD_CON_POINT_CODE)]
		private void AddConPoint(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			int maxCon = Tables.Int("ExpAndCon", p.level, "maxCon");
			if (p.con >= maxCon)
			{
				Send(s, MessageCode.MSG_DIALOG_OK_CODE, "体力已达到最大值，不需要补充。");
				return;
			}
			int classId = (int)args[1];
			if (PayForRestore(s, classId, (int)args[0] == 5))
			{
				p.con = System.Math.Min(maxCon, p.con + Tables.Int("ItemData", classId, "Value"));
				Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, con = p.con, goldCoin = p.goldCoin });
			}
		}

		/// <summary>10259: item class, buy with gold coin. Cash rises by the item's value; 10166.</summary>
		[Request(MessageCode.CMD_ADD_CASH_CODE)]
		private void AddCashByItem(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			int classId = (int)args[0];
			if (PayForRestore(s, classId, (bool)args[1]))
			{
				p.cash += Tables.Int("ItemData", classId, "Value");
				Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, cash = p.cash, goldCoin = p.goldCoin });
			}
		}

		/// <summary>Takes one of the item (10172, or 10208 for the last one) or its JunLing price in gold coin; false with a 14 prompt when neither is there.</summary>
		private bool PayForRestore(Session s, int classId, bool buy)
		{
			PlayerImpl p = s.Account.Player;
			if (buy)
			{
				int price = Tables.Int("ItemData", classId, "JunLing");
				if (p.goldCoin < price)
				{
					Send(s, MessageCode.MSG_DIALOG_OK_CODE, "军令不足。");
					return false;
				}
				p.goldCoin -= price;
				return true;
			}
			ItemImpl item = s.Account.Items.FirstOrDefault(i => i.classId == classId && i.amount > 0);
			if (item == null)
			{
				Send(s, MessageCode.MSG_DIALOG_OK_CODE, "你没有此道具。");
				return false;
			}
			item.amount--;
			if (item.amount > 0)
			{
				Send(s, MessageCode.MSG_UPDATE_ITEM_INFO_CODE, new ItemImpl { id = item.id, amount = item.amount });
			}
			else
			{
				s.Account.Items.Remove(item);
				Send(s, MessageCode.MSG_REMOVE_ITEM_LIST_CODE, 0, new[] { item.id });
			}
			return true;
		}
	}
}
