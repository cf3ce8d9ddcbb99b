// Stand-in server: the prize wheel (10251 list, 10247 spin, 10245 refresh, 10249 shield). Seven slots of
// GeneralData classes; a spin gives the general of a slot that can be won; costs are the client's own
// (6 gold coin a paid spin, 3000 cash a refresh, 1 gold coin a shield).
using System.Collections.Generic;
using System.Linq;

namespace Server
{
	public partial class Account
	{
		/// <summary>The wheel's seven slots; empty until the player first opens it.</summary>
		public List<LotteryInfoImpl> Lottery = new List<LotteryInfoImpl>();
	}

	public partial class GameServer
	{
		/// <summary>Seven GeneralData classes at random (the GM general left out), each one that can be won.</summary>
		private List<LotteryInfoImpl> NewLottery()
		{
			List<int> classes = Tables["GeneralData"].Keys.Cast<string>().Select(int.Parse).Where(c => c != 4500).ToList();
			return Enumerable.Range(0, 7).Select(i => new LotteryInfoImpl { classId = classes[Random.Next(classes.Count)], canSelect = true }).ToList();
		}

		/// <summary>10251: the slots, made on first opening. 10312 {0, slots, open}.</summary>
		[Request(MessageCode.CMD_GET_LOTTERY_LIST_CODE)]
		private void GetLottery(Session s, object[] args)
		{
			if (s.Account.Lottery.Count == 0)
			{
				s.Account.Lottery = NewLottery();
			}
			Send(s, MessageCode.MSG_GET_LOTTERY_LIST_CODE, 0, s.Account.Lottery.ToArray(), true);
		}

		/// <summary>10247 {paid}: a free spin spends a free time, a paid one 6 gold coin; the won slot's general is
		/// added (10168), the player updated (10166), then 10308 {slot, general id}; a spin counts for daily tasks. Without the means: 10338.</summary>
		[Request(MessageCode.CMD_DO_LOTTERY_CODE)]
		private void DoLottery(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			bool paid = (bool)args[0];
			List<int> slots = Enumerable.Range(0, s.Account.Lottery.Count).Where(i => s.Account.Lottery[i].canSelect).ToList();
			if (slots.Count == 0 || (paid ? p.goldCoin < GlobalConst.LOTTERY_DO_GOLDCOIN : p.LotteryFreeTimes < 1))
			{
				Send(s, MessageCode.MSG_LOTTERY_FAIL_CODE);
				return;
			}
			PlayerImpl update = new PlayerImpl { id = p.id };
			if (paid)
			{
				update.goldCoin = p.goldCoin -= GlobalConst.LOTTERY_DO_GOLDCOIN;
			}
			else
			{
				update.LotteryFreeTimes = --p.LotteryFreeTimes;
			}
			int slot = slots[Random.Next(slots.Count)];
			GeneralImpl g = s.Account.AddGeneral(new GeneralImpl { classId = s.Account.Lottery[slot].classId, level = 1, star = Tables.Int("GeneralData", s.Account.Lottery[slot].classId, "Star") }, Tables);
			Send(s, MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, g);
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, update);
			Send(s, MessageCode.MSG_DO_LOTTERY_CODE, slot, g.id);
			TaskProgress(s, "lottery");
		}

		/// <summary>10245: new slots for 3000 cash. 10166 and 10306 {0, slots}; too little cash: 10338.</summary>
		[Request(MessageCode.CMD_REFRESH_LOTTERY_CODE)]
		private void RefreshLottery(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			if (p.cash < 3000)
			{
				Send(s, MessageCode.MSG_LOTTERY_FAIL_CODE);
				return;
			}
			p.cash -= 3000;
			s.Account.Lottery = NewLottery();
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, cash = p.cash });
			Send(s, MessageCode.MSG_REFRESH_LOTTERY_CODE, 0, s.Account.Lottery.ToArray());
		}

		/// <summary>10249 {slot}: that slot can no longer be won, for 1 gold coin; one a wheel. 10166 and 10310 {slot}; else 10338.</summary>
		[Request(MessageCode.CMD_SHIELD_LOTTERY_CODE)]
		private void ShieldLottery(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			int slot = (int)args[0];
			if (p.goldCoin < 1 || slot < 0 || slot >= s.Account.Lottery.Count || s.Account.Lottery.Any(l => !l.canSelect))
			{
				Send(s, MessageCode.MSG_LOTTERY_FAIL_CODE);
				return;
			}
			p.goldCoin -= 1;
			s.Account.Lottery[slot].canSelect = false;
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, goldCoin = p.goldCoin });
			Send(s, MessageCode.MSG_SHIELD_LOTTERY_CODE, slot);
		}
	}
}
