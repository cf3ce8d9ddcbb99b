// Stand-in server: the newbie guides' progress. On entering the player gets the guide info (10296), one
// record a guide type with the times it was finished (0: the guide is still ahead); the client saves a
// guide started or finished with 10237 and the server confirms the saved state with 10298. A new
// player's guides ahead are the starting-state file's "guides" list (none when it has no such list).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	public partial class Account
	{
		/// <summary>Times each guide type was finished; null until the player first enters.</summary>
		public Dictionary<string, int> Guides;
	}

	public partial class GameServer
	{
		[Enter]
		private void SendGuideInfo(Session s)
		{
			Account a = s.Account;
			if (a.Guides == null)
			{
				JsonArray ahead = JsonNode.Parse(File.ReadAllText(Options.StateFile))["guides"]?.AsArray() ?? new JsonArray();
				a.Guides = ahead.ToDictionary(t => (string)t, t => 0);
			}
			Send(s, MessageCode.MSG_GUIDE_INFO_CODE, true, a.Guides.Select(g => new GuideInfoImpl { type = g.Key, count = g.Value }).ToArray<GuideInfoInf>());
		}

		/// <summary>10237: a guide type and whether it is finished. 10298 {type, -1 finished or 0 started}.</summary>
		[Request(MessageCode.CMD_UPDATE_GUIDE_INFO_CODE)]
		private void SaveGuide(Session s, object[] args)
		{
			string type = (string)args[0];
			bool finish = (bool)args[1];
			int count;
			s.Account.Guides.TryGetValue(type, out count);
			s.Account.Guides[type] = finish ? count + 1 : count;
			Send(s, MessageCode.MSG_SAVE_GUIDE_RESULT_CODE, type, finish ? -1 : 0);
		}
	}
}
