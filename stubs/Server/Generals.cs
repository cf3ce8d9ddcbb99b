// Stand-in server: the camp (generals, books, items): sell (10113, 10253, 10185), expand the book bag
// (10189), into battle or rest (10115), strengthen (10109), evolve (10111) and buy items (10223). Each
// reply is computed from the request and the account's state by the client's own rules (UtilFormula,
// GeneralStrengthMgr, GeneralEvolutionMgr), read from the shipped tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
	public partial class GameServer
	{
		/// <summary>Removes generals and tells the client (10180).</summary>
		private void RemoveGenerals(Session s, List<GeneralImpl> gone)
		{
			if (gone.Count == 0)
			{
				return;
			}
			s.Account.Generals.RemoveAll(gone.Contains);
			Send(s, MessageCode.MSG_REMOVE_GENERAL_CODE, gone.Select(g => g.id).ToArray());
		}

		private void RemoveBooks(Session s, List<BookImpl> gone)
		{
			if (gone.Count == 0)
			{
				return;
			}
			s.Account.Books.RemoveAll(gone.Contains);
			Send(s, MessageCode.MSG_REMVOE_BOOK_CODE, gone.Select(b => b.id).ToArray());
		}

		/// <summary>Takes count of an item: what is left is updated (10172), an emptied item removed (10208).</summary>
		private void TakeItem(Session s, ItemImpl item, int count)
		{
			item.amount -= Math.Min(count, item.amount);
			if (item.amount > 0)
			{
				Send(s, MessageCode.MSG_UPDATE_ITEM_INFO_CODE, new ItemImpl { id = item.id, classId = item.classId, amount = item.amount });
				return;
			}
			s.Account.Items.Remove(item);
			Send(s, MessageCode.MSG_REMOVE_ITEM_LIST_CODE, 0, new[] { item.id });
		}

		/// <summary>Adds count of an item class to the bag (10172).</summary>
		private void GiveItem(Session s, int classId, int count)
		{
			ItemImpl item = s.Account.Items.FirstOrDefault(i => i.classId == classId);
			if (item == null)
			{
				item = new ItemImpl { id = s.Account.NewId(), classId = classId, amount = 0 };
				s.Account.Items.Add(item);
			}
			item.amount += count;
			Send(s, MessageCode.MSG_UPDATE_ITEM_INFO_CODE, new ItemImpl { id = item.id, classId = item.classId, amount = item.amount });
		}

		private void SendCash(Session s)
		{
			PlayerImpl p = s.Account.Player;
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, cash = p.cash, goldCoin = p.goldCoin, materialCapacity = p.materialCapacity });
		}

		private int Quality(GeneralImpl g)
		{
			return Tables.Int("GeneralData", g.classId, "Quality");
		}

		/// <summary>UtilFormula.GetGeneralSellCash: by quality and star (a star outside 1..3 sells as star 1).</summary>
		public static int GeneralSellCash(int quality, int star)
		{
			int[][] prices = { new[] { 100, 200, 400 }, new[] { 1000, 2000, 4000 }, new[] { 8000, 10000, 12000 }, new[] { 24000, 28000, 30000 }, new[] { 50000, 50000, 50000 } };
			if (quality < 1 || quality > 5)
			{
				return 0;
			}
			return prices[quality - 1][star >= 1 && star <= 3 ? star - 1 : 0];
		}

		/// <summary>10113: general ids (trailing 0s). Combat and locked generals stay; the others go for their price.</summary>
		[Request(MessageCode.CMD_SELL_GENERALS_CODE)]
		private void SellGenerals(Session s, object[] args)
		{
			int[] ids = (int[])args[0] ?? new int[0];
			List<GeneralImpl> sold = s.Account.Generals.Where(g => ids.Contains(g.id) && !g.isCombat && !g.isLock).ToList();
			s.Account.Player.cash += sold.Sum(g => GeneralSellCash(Quality(g), g.star));
			Send(s, MessageCode.MSG_SELL_GENERALS_CODE, sold.Count > 0);
			RemoveGenerals(s, sold);
			SendCash(s);
		}

		/// <summary>10253: book ids (trailing 0s); a book sells for 50 a level.</summary>
		[Request(MessageCode.CMD_SELL_BOOK_CODE)]
		private void SellBooks(Session s, object[] args)
		{
			int[] ids = (int[])args[0] ?? new int[0];
			List<BookImpl> sold = s.Account.Books.Where(b => ids.Contains(b.id)).ToList();
			s.Account.Player.cash += sold.Sum(b => 50 * b.level);
			Send(s, MessageCode.MSG_SELL_GENERALS_CODE, sold.Count > 0);
			RemoveBooks(s, sold);
			SendCash(s);
		}

		/// <summary>10185: a source type and items {id, amount}; each sells for ItemData.Value a piece.</summary>
		[Request(MessageCode.CMD_SELL_ITEM_CODE)]
		private void SellItems(Session s, object[] args)
		{
			ItemImpl[] wanted = (ItemImpl[])args[1] ?? new ItemImpl[0];
			bool sold = false;
			foreach (ItemImpl w in wanted.Where(w => w != null))
			{
				ItemImpl item = s.Account.Items.FirstOrDefault(i => i.id == w.id);
				if (item == null || w.amount <= 0)
				{
					continue;
				}
				int count = Math.Min(w.amount, item.amount);
				s.Account.Player.cash += Tables.Int("ItemData", item.classId, "Value") * count;
				TakeItem(s, item, count);
				sold = true;
			}
			Send(s, MessageCode.MSG_SELL_GENERALS_CODE, sold);
			SendCash(s);
		}

		/// <summary>10189: one gold coin for 5 more book places.</summary>
		[Request(MessageCode.CMD_ADD_MATERIAL_CAPACITY_CODE)]
		private void AddMaterialCapacity(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			if (p.goldCoin < 1)
			{
				return;
			}
			p.goldCoin -= 1;
			p.materialCapacity += 5;
			SendCash(s);
		}

		/// <summary>10115: general id, status (1 into battle at pos, 2 rest). The general that held the place rests.</summary>
		[Request(MessageCode.CMD_SET_GENERAL_FLAG_CODE)]
		private void SetGeneralFlag(Session s, object[] args)
		{
			GeneralImpl g = s.Account.Generals.FirstOrDefault(x => x.id == (int)args[0]);
			int status = (int)args[1];
			int pos = (int)args[2];
			if (g == null || (status != 1 && status != 2))
			{
				return;
			}
			if (status == 1)
			{
				foreach (GeneralImpl other in s.Account.Generals.Where(x => x != g && x.isCombat && x.combatPos == pos).ToList())
				{
					other.isCombat = false;
					other.combatPos = 0;
					Send(s, MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, other);
				}
			}
			g.isCombat = status == 1;
			g.combatPos = status == 1 ? pos : 0;
			Send(s, MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, g);
		}

		/// <summary>GeneralExp_csv exp to the next level (GeneralStrengthMgr.getNeedExpByLevel).</summary>
		private int NeedExp(int level)
		{
			return level <= 0 || level > 200 ? 0 : Tables.Int("GeneralExp", level, "exp");
		}

		/// <summary>GeneralEvolutionMgr.GetMaxLevelByStarAndQuality: the GeneralEvolution row for that star and quality (quality 5: 150).</summary>
		private int MaxLevel(int star, int quality)
		{
			if (quality == 5)
			{
				return 150;
			}
			int best = 0;
			foreach (System.Collections.DictionaryEntry row in Tables["GeneralEvolution"])
			{
				System.Collections.Hashtable r = (System.Collections.Hashtable)row.Value;
				if (int.Parse((string)r["star"]) == (star >= 1 && star <= 3 ? star : 3) && int.Parse((string)r["quality"]) <= quality)
				{
					best = Math.Max(best, int.Parse((string)row.Key));
				}
			}
			return best;
		}

		/// <summary>GeneralStrengthMgr.CalcViceGeneralExp: a material general gives materialExp, another the exp of its levels by quality.</summary>
		private int ViceExp(GeneralImpl vice)
		{
			if (Tables.Int("GeneralData", vice.classId, "SubType") == 2)
			{
				return Tables.Int("GeneralExp", vice.level, "materialExp");
			}
			int total = Enumerable.Range(1, vice.level).Sum(NeedExp);
			double[] factor = { 0.95, 0.95, 1, 1.05, 1.1, 1.3 };
			int q = Quality(vice);
			return (int)((q >= 2 && q <= 5 ? factor[q] : 0.95) * total);
		}

		/// <summary>
		/// 10109: main id, vice general ids, items {id, amount}, book ids. Adds the exp the materials give (books
		/// (level+1)·100, items 5026/5027/5028 6000/12000/24000), levels up to the cap, spends level·80 cash a
		/// vice general or book (less the VIP cashReduce %) and removes the materials. 10258 {0}, the removes,
		/// 10168 and 10166; too little cash: 10330.
		/// </summary>
		[Request(MessageCode.CMD_STRENGTH_GENERAL_CODE)]
		private void StrengthGeneral(Session s, object[] args)
		{
			Account a = s.Account;
			GeneralImpl main = a.Generals.FirstOrDefault(g => g.id == (int)args[0]);
			int[] viceIds = (int[])args[1] ?? new int[0];
			ItemImpl[] items = ((ItemImpl[])args[2] ?? new ItemImpl[0]).Where(i => i != null).ToArray();
			int[] bookIds = (int[])args[3] ?? new int[0];
			if (main == null)
			{
				Send(s, MessageCode.MSG_GENERALSTRENGTH_FAIL_CODE);
				return;
			}
			List<GeneralImpl> vices = a.Generals.Where(g => g != main && viceIds.Contains(g.id) && !g.isCombat && !g.isLock).ToList();
			List<BookImpl> books = a.Books.Where(b => bookIds.Contains(b.id)).ToList();
			int reduce = a.Player.vipLevel > 0 ? Tables.Int("VipInfo", a.Player.vipLevel, "cashReduce") : 0;
			int cash = vices.Select(g => g.level).Concat(books.Select(b => b.level)).Sum(l => l * 80 - l * 80 * reduce / 100);
			if (cash > a.Player.cash)
			{
				Send(s, MessageCode.MSG_GENERALSTRENGTH_FAIL_CODE);
				return;
			}
			int[] itemExp = { 6000, 12000, 24000 };
			int exp = vices.Sum(ViceExp) + books.Sum(b => (b.level + 1) * 100);
			foreach (ItemImpl want in items)
			{
				ItemImpl item = a.Items.FirstOrDefault(i => i.id == want.id);
				if (item != null && item.classId >= 5026 && item.classId <= 5028)
				{
					int count = Math.Min(want.amount, item.amount);
					exp += itemExp[item.classId - 5026] * count;
					TakeItem(s, item, count);
				}
			}
			int max = MaxLevel(main.star, Quality(main));
			main.exp += exp;
			while (main.level < max && main.exp >= NeedExp(main.level))
			{
				main.exp -= NeedExp(main.level);
				main.level++;
			}
			if (main.level >= max)
			{
				main.exp = Math.Min(main.exp, NeedExp(max));
			}
			Account.Rate(main, Tables);
			a.Player.cash -= cash;
			Send(s, MessageCode.MSG_STRENGTH_GENERAL_CODE, 0);
			RemoveGenerals(s, vices);
			RemoveBooks(s, books);
			Send(s, MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, main);
			SendCash(s);
		}

		/// <summary>
		/// 10111: main id, vice general ids. The GeneralEvolution row of the general's cap says what it costs
		/// (needCash, material "Name*n+...") and gives: "star" one star more, else the next quality at star 1
		/// (the class of that quality). Level +1 (at most 150); the vice generals and materials go. 10168.
		/// </summary>
		[Request(MessageCode.CMD_EVOLUTION_GENERAL_CODE)]
		private void EvolutionGeneral(Session s, object[] args)
		{
			Account a = s.Account;
			GeneralImpl main = a.Generals.FirstOrDefault(g => g.id == (int)args[0]);
			if (main == null)
			{
				return;
			}
			int quality = Quality(main);
			int cap = MaxLevel(main.star, quality);
			string type = Tables.Cell("GeneralEvolution", cap, "type");
			int needCash = Tables.Int("GeneralEvolution", cap, "needCash");
			if (type == null || quality == 5 || main.level < cap || needCash > a.Player.cash)
			{
				return;
			}
			List<KeyValuePair<ItemImpl, int>> materials = new List<KeyValuePair<ItemImpl, int>>();
			foreach (string part in (Tables.Cell("GeneralEvolution", cap, "material") ?? string.Empty).Split('+', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] nameNum = part.Split('*');
				ItemImpl item = a.Items.FirstOrDefault(i => Tables.Cell("ItemData", i.classId, "Name") == nameNum[0]);
				int need = int.Parse(nameNum[1]);
				if (item == null || item.amount < need)
				{
					return;
				}
				materials.Add(new KeyValuePair<ItemImpl, int>(item, need));
			}
			int[] viceIds = (int[])args[1] ?? new int[0];
			RemoveGenerals(s, a.Generals.Where(g => g != main && viceIds.Contains(g.id)).ToList());
			materials.ForEach(m => TakeItem(s, m.Key, m.Value));
			if (type == "star")
			{
				main.star++;
			}
			else
			{
				string generalType = Tables.Cell("GeneralData", main.classId, "GeneralType");
				foreach (System.Collections.DictionaryEntry row in Tables["GeneralData"])
				{
					System.Collections.Hashtable r = (System.Collections.Hashtable)row.Value;
					if ((string)r["GeneralType"] == generalType && (string)r["Quality"] == (quality + 1).ToString())
					{
						main.classId = int.Parse((string)row.Key);
					}
				}
				main.star = 1;
			}
			main.level = Math.Min(main.level + 1, 150);
			main.exp = 0;
			Account.Rate(main, Tables);
			a.Player.cash -= needCash;
			Send(s, MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, main);
			SendCash(s);
		}

		/// <summary>10223: item class, count, source (2: evolution materials). ItemData.JunLing gold coin a pack of BuyNum: 10294, 10172, 10166.</summary>
		[Request(MessageCode.CMD_BUY_ITEM_CODE)]
		private void BuyItem(Session s, object[] args)
		{
			int classId = (int)args[0];
			int num = (int)args[1];
			int pack = Math.Max(1, Tables.Int("ItemData", classId, "BuyNum"));
			int cost = Tables.Int("ItemData", classId, "JunLing") * ((num + pack - 1) / pack);
			if (num <= 0 || Tables.Cell("ItemData", classId, "Name") == null || cost > s.Account.Player.goldCoin)
			{
				return;
			}
			s.Account.Player.goldCoin -= cost;
			Send(s, MessageCode.MSG_BUY_ITEM_CODE, classId, num);
			GiveItem(s, classId, num);
			SendCash(s);
		}
	}
}
