// Stand-in server: benefits (one-time and daily rewards, Benefit_csv's types). The list goes to a player
// entering (10322); 10255 claims a finished one: its reward, then the next step (10320, 10166).
// Progress is the player's state as BenefitMgr reckons it: dungeon_goldcoin the dungeon reached,
// score_cash the stars of the dungeon scores; daily_cash travels as what is left (0: ready to claim).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
	public partial class Account
	{
		public List<BenefitImpl> Benefits = new List<BenefitImpl>
		{
			new BenefitImpl { name = "daily_cash", type = "daily_cash", num = 0, maxNum = 1 },
			new BenefitImpl { name = "dungeon_goldcoin", type = "dungeon_goldcoin", num = 0, maxNum = 5 },
			new BenefitImpl { name = "score_cash", type = "score_cash", num = 0, maxNum = 5 },
		};
	}

	public partial class GameServer
	{
		/// <summary>A benefit as the client gets it: num from the player's state (daily ones: what is left).</summary>
		private static BenefitImpl BenefitNow(PlayerImpl p, BenefitImpl b)
		{
			int num = b.num;
			if (b.type == "dungeon_goldcoin")
			{
				num = Math.Min(p.dungeonId, b.maxNum);
			}
			else if (b.type == "score_cash")
			{
				ScoreMgr stars = new ScoreMgr();
				num = Math.Min((p.djwsScores ?? new DjwsScoreInfoInf[0]).Sum(d => stars.GetStarNum(((DjwsScoreInfoImpl)d).score)), b.maxNum);
			}
			return new BenefitImpl { name = b.name, type = b.type, num = num, maxNum = b.maxNum };
		}

		[Enter]
		private void SendBenefits(Session s)
		{
			Send(s, MessageCode.MSG_BENEFIT_LIST_CODE, 0, s.Account.Benefits.Select(b => BenefitNow(s.Account.Player, b)).ToArray());
		}

		/// <summary>10255 {name}: a finished benefit's reward (daily_cash 1000 cash; dungeon_goldcoin one gold coin a chapter;
		/// score_cash 1000 + 200 a further 5 stars, as its description says), then its next step: 10320 and 10166.</summary>
		[Request(MessageCode.CMD_DO_BENEFIT_TASK_CODE)]
		private void ClaimBenefit(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			BenefitImpl b = s.Account.Benefits.FirstOrDefault(x => x.name == (string)args[0]);
			if (b == null || (b.type == "daily_cash" ? b.num != 0 : BenefitNow(p, b).num < b.maxNum))
			{
				return;
			}
			PlayerImpl update = new PlayerImpl { id = p.id };
			switch (b.type)
			{
				case "daily_cash":
					update.cash = p.cash += 1000;
					b.num = 1;
					break;
				case "dungeon_goldcoin":
					update.goldCoin = p.goldCoin += b.maxNum / 5;
					b.maxNum += 5;
					break;
				case "score_cash":
					update.cash = p.cash += 1000 + (b.maxNum / 5 - 1) * 200;
					b.maxNum += 5;
					break;
			}
			Send(s, MessageCode.MSG_BENEFIF_CODE, BenefitNow(p, b));
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, update);
		}
	}
}
