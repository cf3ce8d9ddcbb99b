// Stand-in server: the activity dungeon (LinHuaiLuSu, combat type 12). A win gives the level's cash
// (Activity_LinHuaiLuSu, level = dungeon id / 10) and spends its con; a loss gives nothing.
using System;

namespace Server
{
	public partial class GameServer
	{
		private BonusImpl ActivityBonus(Session s, int dungeonId, int result)
		{
			BonusImpl b = new BonusImpl();
			if (result != 1)
			{
				return b;
			}
			PlayerImpl p = s.Account.Player;
			b.cash = Tables.Int("Activity_LinHuaiLuSu", dungeonId / 10, "cash");
			p.cash += b.cash;
			p.con = Math.Max(0, p.con - Tables.Int("Activity_LinHuaiLuSu", dungeonId / 10, "con"));
			Send(s, MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, new PlayerImpl { id = p.id, cash = p.cash, con = p.con });
			return b;
		}
	}
}
