// Stand-in server: the shadow arena. The opponents are up to four of the other players the server
// holds; a refresh draws them anew (free after the cooldown, else 1 gold coin), the challenge points
// (at most 4) are filled for 1 gold coin, the box opens after four wins, the revenge list holds the
// players who challenged this one, and the merit rank orders every player by zhanGong.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
	public partial class Account
	{
		/// <summary>The arena's opponents (account names), their beaten gids, the challenge points, the box.</summary>
		public List<string> ShadowEnemies = new List<string>();
		public List<string> ShadowWins = new List<string>();
		public int ChallengePoint = 4;
		public DateTime NextShadowRefresh = DateTime.MinValue;
		public bool ShadowBoxOpened;

		/// <summary>The players who challenged this one (account names), with whether this one has beaten them since.</summary>
		public Dictionary<string, bool> Revenges = new Dictionary<string, bool>();

		/// <summary>The shadow combat under way: the opponent (account name) and whether it is a revenge.</summary>
		public string ShadowFoe;
		public bool ShadowRevenge;
	}

	public partial class GameServer
	{
		private static readonly TimeSpan ShadowRefreshCooldown = TimeSpan.FromHours(1);

		/// <summary>What an opponent or a revenge row shows of another player.</summary>
		private ShadowInfoImpl ShadowInfo(string name, bool winFlag)
		{
			Account a = FindAccount(name);
			PlayerImpl p = a.Player;
			return new ShadowInfoImpl { gid = a.Gid, level = p.level, icon = p.icon, name = p.name, winFlag = winFlag, iid = p.id.ToString(), zhanGong = p.zhanGong };
		}

		/// <summary>10214 with the opponents, then 10222 with the points, the wins, the box flag and the refresh time left (none after the cooldown).</summary>
		private void SendShadowState(Session s)
		{
			Account a = s.Account;
			Send(s, MessageCode.MSG_SHADOW_ENEMY_CODE, 0, a.ShadowEnemies.Select(n => ShadowInfo(n, false)).ToArray());
			ShadowCombatInfoImpl info = new ShadowCombatInfoImpl { challengePoint = a.ChallengePoint, winList = a.ShadowWins.ToArray(), openBoxFlag = a.ShadowBoxOpened };
			if (DateTime.UtcNow < a.NextShadowRefresh)
			{
				info.leftRefreshEnemy = (int)(a.NextShadowRefresh - DateTime.UtcNow).TotalMilliseconds;
			}
			Send(s, MessageCode.MSG_SHADOW_COMBAT_INFO_CODE, info);
		}

		/// <summary>Draws up to four other players as the opponents and clears the wins and the box.</summary>
		private void DrawShadowEnemies(Account a)
		{
			a.ShadowEnemies = Accounts.Values.Where(o => o != a && o.Player != null).OrderBy(o => Random.Next()).Take(4).Select(o => o.Name).ToList();
			a.ShadowWins.Clear();
			a.ShadowBoxOpened = false;
		}

		/// <summary>10143: the opponents (drawn on the first open); none gives an empty 10214.</summary>
		[Request(MessageCode.CMD_GET_ENEMY_LIST_CODE)]
		private void GetShadowEnemies(Session s, object[] args)
		{
			if (s.Account.ShadowEnemies.Count == 0)
			{
				DrawShadowEnemies(s.Account);
			}
			SendShadowState(s);
		}

		/// <summary>10145 (use a gold coin): new opponents; free only after the cooldown. 10336 when refused.</summary>
		[Request(MessageCode.CMD_REFRESH_ENEMY_LIST_CODE)]
		private void RefreshShadowEnemies(Session s, object[] args)
		{
			Account a = s.Account;
			bool useJunLing = (bool)args[0];
			if (useJunLing ? a.Player.goldCoin < 1 : DateTime.UtcNow < a.NextShadowRefresh)
			{
				Send(s, MessageCode.MSG_SHADOWCOMBAT_FAIL_CODE);
				return;
			}
			if (useJunLing)
			{
				a.Player.goldCoin -= 1;
				Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = a.Player.id, goldCoin = a.Player.goldCoin });
			}
			DrawShadowEnemies(a);
			a.NextShadowRefresh = DateTime.UtcNow + ShadowRefreshCooldown;
			SendShadowState(s);
		}

		/// <summary>10147: fills the challenge points for 1 gold coin. 10222 with the points.</summary>
		[Request(MessageCode.CMD_ADD_CHALLENGE_POINT_CODE)]
		private void AddChallengePoint(Session s, object[] args)
		{
			Account a = s.Account;
			if (a.ChallengePoint < 4 && a.Player.goldCoin >= 1)
			{
				a.Player.goldCoin -= 1;
				a.ChallengePoint = 4;
				Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = a.Player.id, goldCoin = a.Player.goldCoin });
			}
			Send(s, MessageCode.MSG_SHADOW_COMBAT_INFO_CODE, new ShadowCombatInfoImpl { challengePoint = a.ChallengePoint });
		}

		/// <summary>10151: after four wins the box gives one evolution item (5009); 10222 with the flag and the item, then the bag.</summary>
		[Request(MessageCode.CMD_OPEN_TREASURE_BOX_CODE)]
		private void OpenShadowBox(Session s, object[] args)
		{
			Account a = s.Account;
			if (a.ShadowWins.Count < 4 || a.ShadowBoxOpened)
			{
				Send(s, MessageCode.MSG_SHADOWCOMBAT_FAIL_CODE);
				return;
			}
			a.ShadowBoxOpened = true;
			ItemImpl item = a.Items.FirstOrDefault(i => i.classId == 5009);
			if (item == null)
			{
				item = new ItemImpl { id = a.NewId(), classId = 5009, amount = 0 };
				a.Items.Add(item);
			}
			item.amount += 1;
			Send(s, MessageCode.MSG_SHADOW_COMBAT_INFO_CODE, new ShadowCombatInfoImpl
			{
				openBoxFlag = true, items = new ItemInf[] { new ItemImpl { id = item.id, classId = 5009, amount = 1 } }
			});
			Send(s, MessageCode.MSG_ITEM_LIST_CODE, 0, a.Items.ToArray());
		}

		/// <summary>10203: the revenge list, 10264 {open, rows}.</summary>
		[Request(MessageCode.CMD_GET_YZZ_REVENGE_LIST_CODE)]
		private void GetRevengeList(Session s, object[] args)
		{
			Send(s, MessageCode.MSG_YZZ_REVENGE_LIST_CODE, true, s.Account.Revenges.Select(r => ShadowInfo(r.Key, r.Value)).ToArray());
		}

		/// <summary>10235 (gid): deletes that revenge row; 10290 {gid}.</summary>
		[Request(MessageCode.CMD_REMOVE_REVENGE_CODE)]
		private void RemoveRevenge(Session s, object[] args)
		{
			string gid = (string)args[0];
			string name = s.Account.Revenges.Keys.FirstOrDefault(n => FindAccount(n).Gid == gid);
			if (name != null)
			{
				s.Account.Revenges.Remove(name);
				Send(s, MessageCode.MSG_REMOVE_REVENGE_CODE, gid);
			}
		}

		/// <summary>10233 (the client's rank time): the merit rank of every player by zhanGong, made each hour; 10288, unchanged when the client holds this hour's rank.</summary>
		[Request(MessageCode.CMD_GET_ZHANGONG_RANK_CODE)]
		private void GetZhanGongRank(Session s, object[] args)
		{
			DateTime now = DateTime.UtcNow;
			DateTime hour = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc);
			long updateTime = new DateTimeOffset(hour).ToUnixTimeMilliseconds();
			List<PlayerImpl> rank = Accounts.Values.Where(a => a.Player != null).Select(a => a.Player).OrderByDescending(p => p.zhanGong).Take(100).ToList();
			Send(s, MessageCode.MSG_ZHANGONG_RANK_CODE, rank.IndexOf(s.Account.Player) + 1, "更新时间：" + hour.ToString("HH:mm"), updateTime,
				"按战功排名，前100名上榜。", "每小时更新一次。", "第1名", "军令10个",
				string.Join("\n", rank.Select((p, i) => (i + 1).ToString())), string.Join("\n", rank.Select(p => p.name)), string.Join("\n", rank.Select(p => p.zhanGong.ToString())),
				(long)args[0] != updateTime);
		}

		/// <summary>
		/// 10025 of type 8 (the opponent's gid; sub type 1 a revenge, zhuiSha a pursuit for a gold coin): a challenge
		/// point, then 10178 against the opponent's combat generals; 10332 when refused.
		/// </summary>
		private void StartShadowCombat(Session s, CombatParaImpl para)
		{
			Account a = s.Account;
			Account foe = Accounts.Values.FirstOrDefault(o => o.Gid == para.gid && o.Player != null);
			if (foe == null || a.ChallengePoint < 1 || (para.zhuiSha && a.Player.goldCoin < 1))
			{
				Send(s, MessageCode.MSG_STARTCOMBAT_FAIL_CODE);
				return;
			}
			a.ChallengePoint--;
			a.Player.goldCoin -= para.zhuiSha ? 1 : 0;
			a.ShadowFoe = foe.Name;
			a.ShadowRevenge = para.subCombatType == 1;
			Send(s, MessageCode.MSG_SHADOW_COMBAT_INFO_CODE, new ShadowCombatInfoImpl { challengePoint = a.ChallengePoint });
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = a.Player.id, goldCoin = a.Player.goldCoin });
			CombatImpl c = NewCombat(a, GlobalConst.COMBAT_TYPE_YZZ, 1);
			c.monster = new CombatMonsterImpl
			{
				combatId = a.NewId(), classId = 1001, name = foe.Player.name, icon = foe.Player.icon, level = foe.Player.level,
				combatGeneralList = foe.Generals.Where(g => g.isCombat).Select(g => (CombatGeneralInf)new CombatGeneralImpl
				{
					id = a.NewId(), classId = g.classId, level = g.level, star = g.star, skillLevel = 1, combatPos = g.combatPos
				}).ToArray()
			};
			Send(s, MessageCode.MSG_START_COMBAT_CODE, c);
		}

		/// <summary>
		/// A shadow combat's merit: a win gives 10 zhanGong and 100 cash a level of the opponent and counts the win (a
		/// revenge marks the row beaten, 10292); a loss takes up to 5 zhanGong. The opponent gets a revenge row.
		/// </summary>
		private BonusImpl ShadowBonus(Session s, int result)
		{
			Account a = s.Account;
			Account foe = FindAccount(a.ShadowFoe);
			PlayerImpl p = a.Player;
			BonusImpl b = new BonusImpl { zhanGong = result == 1 ? 10 : -Math.Min(5, p.zhanGong), cash = result == 1 ? 100 * foe.Player.level : 0 };
			p.zhanGong += b.zhanGong;
			p.cash += b.cash;
			if (result == 1 && a.ShadowRevenge)
			{
				a.Revenges[foe.Name] = true;
				Send(s, MessageCode.MSG_UPDATE_REVENGE_CODE, foe.Gid, ShadowInfo(foe.Name, true));
			}
			else if (result == 1 && !a.ShadowWins.Contains(foe.Gid))
			{
				a.ShadowWins.Add(foe.Gid);
			}
			if (!foe.Revenges.ContainsKey(a.Name))
			{
				foe.Revenges[a.Name] = false;
			}
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, zhanGong = p.zhanGong, cash = p.cash });
			Send(s, MessageCode.MSG_SHADOW_COMBAT_INFO_CODE, new ShadowCombatInfoImpl { winList = a.ShadowWins.ToArray() });
			return b;
		}
	}
}
