// Stand-in server: one account's state, kept in memory. A new account's player starts from the
// starting-state file (start.json); the records are the client's own message records.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
	public partial class Account
	{
		public string Name;

		/// <summary>The key the account server gave at login (message 9), which message 2 brings back.</summary>
		public string AuthKey;

		/// <summary>What message 17 gave: the gid and server token that a relogin (19) brings back.</summary>
		public string Gid;
		public string Token;

		/// <summary>Null until the player is created (message 16).</summary>
		public PlayerImpl Player;
		public List<GeneralImpl> Generals = new List<GeneralImpl>();
		public List<ItemImpl> Items = new List<ItemImpl>();
		public List<BookImpl> Books = new List<BookImpl>();

		/// <summary>Ids are unique on the server and above the client's own id pool (10000 to 310000).</summary>
		private static int lastId = 1000000;

		public int NewId()
		{
			return System.Threading.Interlocked.Increment(ref lastId);
		}

		private static readonly JsonSerializerOptions json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

		/// <summary>Makes the player from the starting-state file: its profile, generals (each with its table skill), items and books.</summary>
		public void CreatePlayer(string stateFile, Tables tables, string name, string icon)
		{
			JsonNode start = JsonNode.Parse(File.ReadAllText(stateFile));
			Player = start["player"].Deserialize<PlayerImpl>(json);
			Player.id = NewId();
			Player.gid = Gid;
			Player.name = name;
			Player.icon = icon;
			foreach (JsonNode g in start["generals"]?.AsArray() ?? new JsonArray())
			{
				AddGeneral(g.Deserialize<GeneralImpl>(json), tables);
			}
			foreach (JsonNode i in start["items"]?.AsArray() ?? new JsonArray())
			{
				ItemImpl item = i.Deserialize<ItemImpl>(json);
				item.id = NewId();
				Items.Add(item);
			}
			foreach (JsonNode b in start["books"]?.AsArray() ?? new JsonArray())
			{
				BookImpl book = b.Deserialize<BookImpl>(json);
				book.id = NewId();
				Books.Add(book);
			}
		}

		/// <summary>Gives a general an id, an index and the skill its class has in GeneralData.</summary>
		public GeneralImpl AddGeneral(GeneralImpl g, Tables tables)
		{
			g.id = NewId();
			g.index = Generals.Count;
			Rate(g, tables);
			int skill = tables.Int("GeneralData", g.classId, "Skill");
			g.skillList = skill == 0 ? new SkillInf[0] : new SkillInf[]
			{
				new SkillImpl { index = 0, classId = skill, level = tables.Int("SkillData", skill, "Level"), cd = tables.Int("SkillData", skill, "MaxCd"),
					isActive = true, needRuneNum = tables.Int("SkillData", skill, "NeedRuneNum") }
			};
			Generals.Add(g);
			return g;
		}

		/// <summary>A general's life and attack at its level, by the game's own rule (UtilFormula) from its class's GeneralData effects.</summary>
		public static void Rate(GeneralImpl g, Tables tables)
		{
			g.maxLife = UtilFormula.calcGeneralLife(g.level, g.star, tables.Int("GeneralData", g.classId, "BasicLifeEffect"));
			g.attack = UtilFormula.calcGeneralAttack(g.level, tables.Int("GeneralData", g.classId, "BasicAttackEffect"));
		}
	}
}
