// Stand-in server: only what the card book needs to reach LotteryDlg (10251 → 10312 with seven slots of the
// player's first general's class). The lottery itself is another area's file; drop this one when it is there.
using System.Linq;

namespace Server
{
	public partial class GameServer
	{
		[Request(MessageCode.CMD_GET_LOTTERY_LIST_CODE)]
		private void OpenLotteryForCardBook(Session s, object[] args)
		{
			int classId = s.Account.Generals.Select(g => g.classId).FirstOrDefault();
			Send(s, MessageCode.MSG_GET_LOTTERY_LIST_CODE, 0, Enumerable.Range(0, 7).Select(i => (LotteryInfoInf)new LotteryInfoImpl { classId = classId, canSelect = true }).ToArray(), true);
		}
	}
}
