// Stand-in server: the GM console's commands (22 {command, JSON parameters} → 23 {text}) for a player
// whose gmLevel is 1..4: player counters, clone a general or an item, a system broadcast or tip.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	public partial class GameServer
	{
		/// <summary>22: command name, parameters such as {"num":100}. Applies it, then 23 with what was done.</summary>
		[Request(MessageCode.CMD_GM_CMD_CODE)]
		private void GmCommand(Session s, object[] args)
		{
			PlayerImpl p = s.Account.Player;
			string cmd = (string)args[0];
			JsonNode para = string.IsNullOrEmpty((string)args[1]) ? new JsonObject() : JsonNode.Parse((string)args[1]);
			if (p.gmLevel < 1 || p.gmLevel > 4)
			{
				Send(s, MessageCode.MSG_GM_REPLY_CODE, "没有GM权限。");
				return;
			}
			int num = (int?)para["num"] ?? 0;
			PlayerImpl changed = new PlayerImpl { id = p.id };
			switch (cmd)
			{
				case "junling": p.goldCoin = changed.goldCoin = num; break;
				case "cash": p.cash = changed.cash = num; break;
				case "spLevel":
					p.level = changed.level = num;
					p.expToNextLevel = changed.expToNextLevel = Tables.Int("ExpAndCon", num, "needExpToNextLevel");
					break;
				case "spExp": p.exp = changed.exp = num; break;
				case "dungeon": p.dungeonId = changed.dungeonId = num; break;
				case "spCombatNum": p.combatGeneralNum = changed.combatGeneralNum = num; break;
				case "spVip": p.vipLevel = changed.vipLevel = num; break;
				case "cg": GmCloneGeneral(s, (int)para["classId"], (int?)para["level"] ?? 1, (int?)para["star"] ?? 1); break;
				case "ci": GiveItem(s, (int)para["classId"], num); break;
				case "sysBroadcast":
					if ((int?)para["type"] != 2)
					{
						Send(s, MessageCode.MSG_GM_REPLY_CODE, cmd + ": 只支持发布公告。");
						return;
					}
					foreach (Session o in Players())
					{
						Send(o, MessageCode.MSG_BROADCAST_CODE, 0, (string)para["content"]);
					}
					break;
				case "sysTips":
					foreach (Session o in Players().Where(o => o.Account.Player != null && o.Account.Player.name == (string)para["recieveName"]))
					{
						Send(o, MessageCode.MSG_SEND_PROMT_CODE, (string)para["content"], 0);
					}
					break;
				default:
					Send(s, MessageCode.MSG_GM_REPLY_CODE, cmd + ": 未知命令。");
					return;
			}
			Send(s, MessageCode.MSG_GM_REPLY_CODE, cmd + " " + (string)args[1] + " 成功。");
			if (new[] { "junling", "cash", "spLevel", "spExp", "dungeon", "spCombatNum", "spVip" }.Contains(cmd))
			{
				Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, changed);
			}
		}

		/// <summary>cg: one general of that class (32767: every class in GeneralData) at that level and star; 10168 each.</summary>
		private void GmCloneGeneral(Session s, int classId, int level, int star)
		{
			foreach (object key in classId == 32767 ? Tables["GeneralData"].Keys.Cast<object>().ToList() : new List<object> { classId })
			{
				if (Tables.Cell("GeneralData", key, "ClassId") != null)
				{
					GeneralImpl g = s.Account.AddGeneral(new GeneralImpl { classId = int.Parse(key.ToString()), level = level, star = star }, Tables);
					Send(s, MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, g);
				}
			}
		}
	}
}
