// Stand-in server: combat. The client plays the whole battle itself from the seed; this stand-in
// starts a combat (10025 -> 10178: a seed, the player's combat generals, the monster from the
// dungeon's table), takes the client's result (10181 -> 10118 with the bonus, dispatched on the
// combat type), auto-fights (10191 -> 10256, 10193) and ranks a dungeon's scores (10243 -> 10304).
// It checks nothing it can't: the result is the client's.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
	public partial class Account
	{
		/// <summary>The combat started and not yet ended, or null.</summary>
		public CombatImpl Combat;

		/// <summary>The best score of each campaign dungeon won.</summary>
		public Dictionary<int, int> DjwsScores = new Dictionary<int, int>();

		/// <summary>Auto-fights used today (daily info type 4).</summary>
		public int AutoFightsUsed;
	}

	public partial class GameServer
	{
		private const int DAILY_AUTO_FIGHT = 4;

		/// <summary>10025: CombatParaImpl. 10178 with the combat: mode = the combat type; the monster from the dungeon's table.</summary>
		[Request(MessageCode.CMD_START_COMBAT_CODE)]
		private void StartCombat(Session s, object[] args)
		{
			CombatParaImpl para = (CombatParaImpl)args[0];
			if (para.combatType == GlobalConst.COMBAT_TYPE_YZZ)
			{
				StartShadowCombat(s, para);
				return;
			}
			Send(s, MessageCode.MSG_START_COMBAT_CODE, NewCombat(s.Account, para.combatType, para.dungeonId));
		}

		/// <summary>A combat of that type on that dungeon: the player's combat generals against the table's monster general.</summary>
		public CombatImpl NewCombat(Account a, int combatType, int dungeonId)
		{
			string table = TableOf(combatType);
			int monsterClass = table == null ? 0 : Tables.Int(table, dungeonId, "monster");
			int monsterLevel = table == null ? 1 : Tables.Int(table, dungeonId, "monsterLevel");
			CombatImpl c = new CombatImpl
			{
				combatId = a.NewId(), seed = Random.Next(), dungeonId = dungeonId, combatMode = combatType,
				player = new CombatPlayerImpl
				{
					combatId = a.NewId(),
					combatGeneralList = a.Generals.Where(g => g.isCombat).Select(g => (CombatGeneralInf)new CombatGeneralImpl
					{
						id = g.id, classId = g.classId, level = g.level, star = g.star, skillLevel = 1, combatPos = g.combatPos
					}).ToArray()
				},
				monster = new CombatMonsterImpl
				{
					combatId = a.NewId(), classId = monsterClass, level = monsterLevel,
					name = Tables.Cell("GeneralData", monsterClass, "Name") ?? string.Empty,
					icon = Tables.Cell("GeneralData", monsterClass, "Icon") ?? string.Empty,
					combatGeneralList = monsterClass == 0 ? new CombatGeneralInf[0] : new CombatGeneralInf[]
					{
						new CombatGeneralImpl { id = a.NewId(), classId = monsterClass, level = monsterLevel, star = 1, skillLevel = 1, combatPos = 1 }
					}
				}
			};
			a.Combat = c;
			return c;
		}

		/// <summary>The dungeon table of a combat mode, as CombatConfig names it (without its "_csv").</summary>
		private string TableOf(int combatMode)
		{
			return Tables.Cell("CombatConfig", combatMode, "TableName")?.Replace("_csv", string.Empty);
		}

		/// <summary>10181: the client's CombatVerifyParaImpl and log. 10118 with the client's result and the bonus of its combat type.</summary>
		[Request(MessageCode.CMD_CHECK_COMBAT_RESULT_CODE)]
		private void CheckCombatResult(Session s, object[] args)
		{
			CombatVerifyParaInf para = (CombatVerifyParaInf)args[0];
			CombatImpl c = s.Account.Combat;
			if (c == null || c.combatId != para.combatId)
			{
				return;
			}
			s.Account.Combat = null;
			int result = para.result == 1 ? 1 : -1;
			Send(s, MessageCode.MSG_END_GAME_CODE, result, Bonus(s, c, result, (string[])args[1]), string.Empty);
			if (result == 1)
			{
				TaskProgress(s, "win");
			}
		}

		/// <summary>The bonus of a combat's result (1 win, -1 loss) by its combat type; a type without one gives an empty bonus.</summary>
		private BonusImpl Bonus(Session s, CombatImpl c, int result, string[] log)
		{
			switch (c.combatMode)
			{
				case GlobalConst.COMBAT_TYPE_DJWS:
					return DjwsBonus(s, c.dungeonId, result, log);
				case GlobalConst.COMBAT_TYPE_YZZ:
					return ShadowBonus(s, result);
				case GlobalConst.COMBAT_TYPE_LHLS:
					return ActivityBonus(s, c.dungeonId, result);
				default:
					return new BonusImpl();
			}
		}

		/// <summary>
		/// A campaign dungeon's bonus on a win: exp (ExpAndCon dungeonExp), the table's cash, evolution
		/// item and book, the boss general on every 5th dungeon; the con spent, the next dungeon open and
		/// the score of a played win's log kept. A loss gives nothing. The changes reach the client before
		/// the bonus.
		/// </summary>
		private BonusImpl DjwsBonus(Session s, int dungeonId, int result, string[] log)
		{
			BonusImpl b = new BonusImpl();
			if (result != 1)
			{
				return b;
			}
			Account a = s.Account;
			PlayerImpl p = a.Player;
			string table = TableOf(GlobalConst.COMBAT_TYPE_DJWS);
			b.exp = Tables.Int("ExpAndCon", p.level, "dungeonExp");
			b.cash = Tables.Int(table, dungeonId, "bonusCash");
			int item = Tables.Int(table, dungeonId, "bonusEvolutionItem");
			if (item != 0)
			{
				ItemImpl have = a.Items.FirstOrDefault(i => i.classId == item);
				if (have == null)
				{
					have = new ItemImpl { id = a.NewId(), classId = item, amount = 0 };
					a.Items.Add(have);
				}
				have.amount += 1;
				b.items = new ItemInf[] { new ItemImpl { id = have.id, classId = item, amount = 1 } };
				Send(s, MessageCode.MSG_ITEM_LIST_CODE, 0, a.Items.ToArray());
			}
			int bookLevel = Tables.Int(table, dungeonId, "bonusBookLevel");
			if (bookLevel != 0)
			{
				string bookClass = Tables["BookData"].Keys.Cast<string>().First(k => Tables.Int("BookData", k, "Value") == bookLevel);
				BookImpl book = new BookImpl { id = a.NewId(), classId = int.Parse(bookClass), level = bookLevel };
				a.Books.Add(book);
				b.bookIds = new[] { book.id };
				Send(s, MessageCode.MSG_ADD_BOOK_CODE, book);
			}
			if (dungeonId % 5 == 0)
			{
				GeneralImpl g = a.AddGeneral(new GeneralImpl { classId = Tables.Int(table, dungeonId, "monster"), level = 1, star = 1 }, Tables);
				b.generalIds = new[] { g.id };
				Send(s, MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, g);
			}
			if (log != null)
			{
				int best;
				a.DjwsScores.TryGetValue(dungeonId, out best);
				a.DjwsScores[dungeonId] = Math.Max(best, DjwsScore(log));
			}
			p.con = Math.Max(0, p.con - Tables.Int(table, dungeonId, "needCon"));
			p.dungeonId = Math.Max(p.dungeonId, dungeonId);
			p.cash += b.cash;
			p.exp += b.exp;
			while (p.exp >= p.expToNextLevel && Tables.Cell("ExpAndCon", p.level + 1, "level") != null)
			{
				p.exp -= p.expToNextLevel;
				p.level++;
				p.expToNextLevel = Tables.Int("ExpAndCon", p.level, "needExpToNextLevel");
			}
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl
			{
				id = p.id, level = p.level, exp = p.exp, expToNextLevel = p.expToNextLevel, cash = p.cash, con = p.con, dungeonId = p.dungeonId,
				djwsScores = a.DjwsScores.Select(kv => (DjwsScoreInfoInf)new DjwsScoreInfoImpl { level = kv.Key, score = kv.Value }).ToArray()
			});
			return b;
		}

		/// <summary>
		/// The score the log lets the server check, by ShowScoreDlg's parts: the rounds part (50 less a
		/// point for each of the player's moves past 4) and the skill part (10, less the moves per skill
		/// above 1); the life left, four-rune lines and bombs it can't see count in full.
		/// </summary>
		private static int DjwsScore(string[] log)
		{
			int moves = log == null ? 0 : log.Length;
			int skills = log == null ? 0 : log.Count(l => l.StartsWith("useSkill:"));
			int perSkill = skills == 0 ? 7 : (int)Math.Ceiling(moves / (double)skills);
			return 50 + (50 - Math.Min(Math.Max(0, moves - 4), 30)) + (10 - (Math.Min(perSkill, 7) - 1)) + 5 + 5;
		}

		/// <summary>10191: the dungeon. A cleared non-boss dungeon, one of the day's auto-fights left: 10216, then 10256 with the win's bonus; else 10334.</summary>
		[Request(MessageCode.CMD_AUTO_FIGHT_CODE)]
		private void AutoFight(Session s, object[] args)
		{
			int dungeonId = (int)args[0];
			Account a = s.Account;
			if (dungeonId > a.Player.dungeonId || dungeonId % 5 == 0 || a.AutoFightsUsed >= 10)
			{
				Send(s, MessageCode.MSG_AUTOFIGHT_FAIL_CODE);
				return;
			}
			a.AutoFightsUsed++;
			SendAutoFights(s);
			Send(s, MessageCode.MSG_AUTO_FIGHT_BONUS_CODE, dungeonId, DjwsBonus(s, dungeonId, 1, null));
		}

		/// <summary>10193: one gold coin for five more auto-fights today.</summary>
		[Request(MessageCode.CMD_ADD_AUTO_FIGHT_COUNT_CODE)]
		private void AddAutoFightCount(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			if (p.goldCoin < 1)
			{
				return;
			}
			p.goldCoin--;
			s.Account.AutoFightsUsed = Math.Max(0, s.Account.AutoFightsUsed - 5);
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, goldCoin = p.goldCoin });
			SendAutoFights(s);
		}

		[Enter]
		private void SendAutoFights(Session s)
		{
			Send(s, MessageCode.MSG_UPDATE_DAILY_INFO_CODE, 0, new DailyInfoInf[] { new DailyInfoImpl { type = DAILY_AUTO_FIGHT, amount = s.Account.AutoFightsUsed } });
		}

		/// <summary>10243: the dungeon. 10304 with the player's own rank (0 without a score) and every player's score on it, best first.</summary>
		[Request(MessageCode.CMD_GET_DJWS_RANK_CODE)]
		private void DjwsRank(Session s, object[] args)
		{
			int dungeonId = (int)args[0];
			List<Account> ranked = Accounts.Values.Where(a => a.Player != null && a.DjwsScores.ContainsKey(dungeonId))
				.OrderByDescending(a => a.DjwsScores[dungeonId]).ToList();
			RankInfoInf[] rows = ranked.Select((a, i) => (RankInfoInf)new RankInfoImpl { rank = i + 1, name = a.Player.name, para = a.DjwsScores[dungeonId] }).ToArray();
			Send(s, MessageCode.MSG_DJWS_RANK_CODE, ranked.IndexOf(s.Account) + 1, rows);
		}
	}
}
