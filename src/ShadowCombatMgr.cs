/*
 * Keeps the client-side state for the ShadowCombat feature: the opponent list, the refresh and
 * challenge-point deadlines, the challenge points, the won opponents, the treasure-box flag, the
 * revenge list and the ZhanGong rank data. Server replies arrive through the callbacks registered
 * in Init, and they fill this state. Public methods either read the state or send requests whose
 * replies come back through those same callbacks. Opening the ShadowCombat dialog, for example,
 * requests opponents when none are cached, and OnMsgShadowEnemy then opens it. Dispose unregisters
 * the same handlers and clears the state so that Init can run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Util;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

public class ShadowCombatMgr : BaseMgrSingleton<ShadowCombatMgr>
{
	/// <summary>
	/// Opponents built by OnMsgShadowEnemy; entries are disposed before the list is replaced or
	/// cleared.
	/// </summary>
	private List<ShadowInfo> enemyList;

	/// <summary>
	/// Absolute deadline on the GlobalFunction.GetTime scale; RefreshEnemy offers a free refresh
	/// only once the current time is past it.
	/// </summary>
	private long nextCanRefreshTime = 0L;

	private long nextRefreshChallengePointTime = 0L;

	/// <summary>
	/// Each challenge needs at least 1 point, and AddChallengePoint treats 4 or more as full.
	/// </summary>
	private int challengePoint = 0;

	private bool openBoxFlag;

	/// <summary>
	/// Set by ChallengeEnemy and read after combat by AddFriendWhenCombatFinish to find the
	/// opponent.
	/// </summary>
	private string challengeGid = string.Empty;

	/// <summary>
	/// Gids of beaten opponents with duplicates removed; OpenTreasureBox needs at least 4 of them.
	/// </summary>
	private List<string> winGidList;

	private List<ShadowInfo> revengeList;

	/// <summary>
	/// Sent with the rank request and replaced from the server reply.
	/// </summary>
	private long updateTime = -1L;

	private string updateTimeDesc = string.Empty;

	private int myRank = 0;

	/// <summary>
	/// Holds the string fields of the last successful rank reply under fixed keys such as "desc",
	/// "rankName" and "bonusDesc".
	/// </summary>
	private Dictionary<string, string> rankDesc = new Dictionary<string, string>();

	public override void Init()
	{
		base.Init();
		this.enemyList = new List<ShadowInfo>();
		this.nextCanRefreshTime = 0L;
		this.nextRefreshChallengePointTime = 0L;
		this.challengePoint = 0;
		this.winGidList = new List<string>();
		this.revengeList = new List<ShadowInfo>();
		// The seven handlers registered here must match the seven removed in Dispose, or replies
		// keep reaching a disposed instance.
		MessageDispatcher.RegisterCallback(10214, new MessageDispatcher.MessageExecutor(this.OnMsgShadowEnemy));
		MessageDispatcher.RegisterCallback(10222, new MessageDispatcher.MessageExecutor(this.OnMsgShadowCombatInfo));
		MessageDispatcher.RegisterCallback(10264, new MessageDispatcher.MessageExecutor(this.OnYzzRevengeList));
		MessageDispatcher.RegisterCallback(10288, new MessageDispatcher.MessageExecutor(this.OnMsgZhanGongInfo));
		MessageDispatcher.RegisterCallback(10290, new MessageDispatcher.MessageExecutor(this.OnMsgRemoveRevenge));
		MessageDispatcher.RegisterCallback(10292, new MessageDispatcher.MessageExecutor(this.OnMsgUpdateRevenge));
		MessageDispatcher.RegisterCallback(10336, new MessageDispatcher.MessageExecutor(this.OnMsgShadowCombatFail));
		TrapUtil.RegisterBeobserve("OnPurchase");
	}

	public override void Dispose()
	{
		MessageDispatcher.UnregisterCallback(10214, new MessageDispatcher.MessageExecutor(this.OnMsgShadowEnemy));
		MessageDispatcher.UnregisterCallback(10222, new MessageDispatcher.MessageExecutor(this.OnMsgShadowCombatInfo));
		MessageDispatcher.UnregisterCallback(10264, new MessageDispatcher.MessageExecutor(this.OnYzzRevengeList));
		MessageDispatcher.UnregisterCallback(10288, new MessageDispatcher.MessageExecutor(this.OnMsgZhanGongInfo));
		MessageDispatcher.UnregisterCallback(10290, new MessageDispatcher.MessageExecutor(this.OnMsgRemoveRevenge));
		MessageDispatcher.UnregisterCallback(10292, new MessageDispatcher.MessageExecutor(this.OnMsgUpdateRevenge));
		MessageDispatcher.UnregisterCallback(10336, new MessageDispatcher.MessageExecutor(this.OnMsgShadowCombatFail));
		this.challengeGid = string.Empty;
		this.openBoxFlag = false;
		this.nextCanRefreshTime = 0L;
		this.nextRefreshChallengePointTime = 0L;
		this.challengePoint = 0;
		this.winGidList.Clear();
		this.ClearEnemyList();
		this.updateTime = 0L;
		this.updateTimeDesc = string.Empty;
		this.rankDesc.Clear();
		this.revengeList.Clear();
		base.Dispose();
	}

	public override bool CanReInitialized
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Disposes each opponent before clearing the list, so no ShadowInfo is dropped without
	/// Dispose.
	/// </summary>
	private void ClearEnemyList()
	{
		if (this.enemyList.Count == 0)
		{
			return;
		}
		foreach (ShadowInfo current in this.enemyList)
		{
			current.Dispose();
		}
		this.enemyList.Clear();
	}

	/// <summary>
	/// With no cached opponents it shows a loading dialog and asks the server; the reply handler
	/// then opens the dialog, so the loading dialog is hidden there or in OnMsgShadowCombatFail.
	/// </summary>
	public void OpenShadowCombatDlg()
	{
		if (this.enemyList.Count <= 0)
		{
			GlobalFunction.ShowLoadingDlg("ShadowCombatDlg");
			Singleton<CommunicateMgr>.Instance.SendMessage(10143, new object[0]);
		}
		else
		{
			U2DHelper.Instance.StartCoroutine(this.CoroutineOpenShadowCombatDlg());
		}
	}

	public void OnMsgShadowEnemy(Channel channel, int msgNo, params object[] args)
	{
		this.ClearEnemyList();
		// A new set of opponents clears the box flag; the server can set it again through
		// OnMsgShadowCombatInfo.
		this.openBoxFlag = false;
		// Only args[1] is read, and it must be a ShadowInfoImpl array or the cast throws.
		ShadowInfoImpl[] array = (ShadowInfoImpl[])args[1];
		if (array == null || array.Length == 0)
		{
			// The loading dialog must be hidden on this path too, or it stays on screen after the
			// failure prompt.
			GlobalFunction.HideLoadingDlg("ShadowCombatDlg");
			GlobalFunction.Prompt("没有刷新到对手数据，打开擂台失败。", 3);
			return;
		}
		for (int i = 0; i < array.Length; i++)
		{
			ShadowInfo shadowInfo = new ShadowInfo();
			ShadowInfoImpl that = array[i];
			shadowInfo.InitFromServer(that);
			this.enemyList.Add(shadowInfo);
		}
		U2DHelper.Instance.StartCoroutine(this.CoroutineOpenShadowCombatDlg());
	}

	private IEnumerator CoroutineOpenShadowCombatDlg()
	{
		GlobalFunction.HideLoadingDlg("ShadowCombatDlg");
		// If the dialog manager returns true for message 4 to ShadowCombatDlg, the coroutine stops
		// without opening the dialog again.
		if (DlgMgr.SendMsg("ShadowCombatDlg", null, 4, 0, 0).GetValue<bool>())
		{
			yield break;
		}
		yield return U2DHelper.Instance.StartCoroutine(MainDlg.CoroutineOpenDlg("ShadowCombatDlg"));
		yield break;
	}

	public void OnMsgShadowCombatInfo(Channel channel, int msgNo, params object[] args)
	{
		long time = GlobalFunction.GetTime();
		ShadowCombatInfoImpl shadowCombatInfoImpl = (ShadowCombatInfoImpl)args[0];
		// Each field is applied only when the message carries it, so a partial update leaves the
		// other values unchanged.
		if (shadowCombatInfoImpl.hasLeftRefreshEnemy())
		{
			int leftRefreshEnemy = shadowCombatInfoImpl.leftRefreshEnemy;
			// The remaining value is integer-divided by 1000 and added to the current time, so
			// 90500 with time 1000 gives a deadline of 1090.
			this.nextCanRefreshTime = time + (long)(leftRefreshEnemy / 1000);
		}
		if (shadowCombatInfoImpl.hasLeftRefreshChallengePoint())
		{
			int leftRefreshChallengePoint = shadowCombatInfoImpl.leftRefreshChallengePoint;
			this.nextRefreshChallengePointTime = time + (long)(leftRefreshChallengePoint / 1000);
		}
		if (shadowCombatInfoImpl.hasChallengePoint())
		{
			this.challengePoint = shadowCombatInfoImpl.challengePoint;
		}
		if (shadowCombatInfoImpl.hasWinList())
		{
			// The list is replaced rather than merged, and repeated gids are kept once so that the
			// count equals the number of distinct opponents beaten.
			this.winGidList.Clear();
			string[] winList = shadowCombatInfoImpl.winList;
			if (winList != null && winList.Length != 0)
			{
				for (int i = 0; i < winList.Length; i++)
				{
					string item = winList[i];
					if (!this.winGidList.Contains(item))
					{
						this.winGidList.Add(item);
					}
				}
			}
		}
		if (shadowCombatInfoImpl.hasOpenBoxFlag())
		{
			this.openBoxFlag = shadowCombatInfoImpl.openBoxFlag;
		}
		// When both are present, items take priority over generalIds as the bonus passed to the
		// dialog.
		if (shadowCombatInfoImpl.hasItems() || shadowCombatInfoImpl.hasGeneralIds())
		{
			string dlgName = "ShadowCombatDlg";
			int msgNo2 = 26;
			string arg = "ShowBonus";
			object arg2;
			if (shadowCombatInfoImpl.hasItems())
			{
				arg2 = shadowCombatInfoImpl.items;
			}
			else
			{
				arg2 = shadowCombatInfoImpl.generalIds;
			}
			DlgMgr.SendMsg(dlgName, null, msgNo2, arg, arg2);
		}
	}

	public List<ShadowInfo> GetEnemyList()
	{
		return this.enemyList;
	}

	public void RefreshEnemy()
	{
		if (!this.CanRefresh())
		{
			return;
		}
		long time = GlobalFunction.GetTime();
		Hashtable hashtable = new Hashtable();
		// The confirm dialog hands this table to SendRefreshCmd, and useJunLing tells it whether
		// the refresh costs 1 GoldCoin.
		if (time > this.nextCanRefreshTime)
		{
			string msg = "你确定要刷新一次所有挑战的影子吗？(刷新后要重新击败4个对手才能开启宝箱)";
			hashtable["useJunLing"] = false;
			GlobalFunction.ShowCfmDlg(msg, new ConfirmDlg.CfmDlgCallback(this.SendRefreshCmd), hashtable);
		}
		else
		{
			string msg2 = "刷新还处于冷却时间中，是否消耗1军令强制刷新？(刷新后要重新击败4个对手才能开启宝箱)";
			hashtable["useJunLing"] = true;
			GlobalFunction.ShowCfmDlg(msg2, new ConfirmDlg.CfmDlgCallback(this.SendRefreshCmd), hashtable);
		}
	}

	private bool CanRefresh()
	{
		SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
		// Players with DungeonId below 11 cannot refresh, and RefreshEnemy returns without any
		// prompt.
		if (me.DungeonId < 11)
		{
			return false;
		}
		return true;
	}

	public void SendRefreshCmd(Hashtable table)
	{
		bool flag = (bool)table["useJunLing"];
		SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
		// A paid refresh with less than 1 GoldCoin opens the recharge dialog and sends nothing.
		if (flag && me.GetFEconomy().GoldCoin < 1)
		{
			GlobalFunction.ShowChongZhiCfmDlg(string.Empty);
			return;
		}
		if (flag)
		{
			// The purchase is recorded through the "OnPurchase" trap before the request is sent,
			// and only for paid refreshes.
			TrapUtil.Trap("OnPurchase", new object[]
			{
				"refreshShadow",
				1,
				1.0
			});
		}
		Singleton<CommunicateMgr>.Instance.SendMessage(10145, new object[]
		{
			flag
		});
	}

	public long GetNextCanRefreshTime()
	{
		return this.nextCanRefreshTime;
	}

	public long GetNextRefreshChallengeTime()
	{
		return this.nextRefreshChallengePointTime;
	}

	public int GetChallengePoint()
	{
		return this.challengePoint;
	}

	public void AddChallengePoint()
	{
		// A value of 4 counts as full, so at 3 points the player is still offered the 1-GoldCoin
		// top-up.
		if (this.challengePoint >= 4)
		{
			GlobalFunction.Prompt("挑战点已满，无需增加。", 1);
			return;
		}
		string msg = "消耗1军令可补满挑战点，是否补满？";
		GlobalFunction.ShowCfmDlg(msg, new ConfirmDlg.CfmDlgCallback(this.CfmAddChallengePoint), new Hashtable());
	}

	/// <summary>
	/// Runs from the confirm dialog, checks the balance again at that moment, then records the
	/// purchase and sends the request.
	/// </summary>
	public void CfmAddChallengePoint(Hashtable table)
	{
		if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin < 1)
		{
			GlobalFunction.ShowChongZhiCfmDlg(string.Empty);
			return;
		}
		TrapUtil.Trap("OnPurchase", new object[]
		{
			"addChallengePoint",
			1,
			1.0
		});
		Singleton<CommunicateMgr>.Instance.SendMessage(10147, new object[0]);
	}

	/// <summary>
	/// subType 2 without a zhuiSha entry; the overload below sends subType 1 together with zhuiSha.
	/// </summary>
	public void ChallengeEnemy(string gid)
	{
		this.challengeGid = gid;
		Hashtable hashtable = new Hashtable();
		hashtable["gid"] = gid;
		hashtable["subType"] = 2;
		this.CfmEnterCombat(hashtable);
	}

	public void ChallengeEnemy(string gid, bool zhuiSha)
	{
		this.challengeGid = gid;
		Hashtable hashtable = new Hashtable();
		hashtable["gid"] = gid;
		hashtable["zhuiSha"] = zhuiSha;
		hashtable["subType"] = 1;
		this.CfmEnterCombat(hashtable);
	}

	public void CfmEnterCombat(Hashtable table)
	{
		string gid = (string)table["gid"];
		CombatParaImpl combatParaImpl = new CombatParaImpl();
		combatParaImpl.combatType = 8;
		combatParaImpl.gid = gid;
		// Only the two-argument ChallengeEnemy stores zhuiSha, so the key is checked before it is
		// unboxed.
		if (table.ContainsKey("zhuiSha"))
		{
			combatParaImpl.zhuiSha = (bool)table["zhuiSha"];
		}
		// The cast to int needs a boxed int, and both ChallengeEnemy overloads store int literals.
		combatParaImpl.subCombatType = (int)table["subType"];
		Singleton<CombatRoomMgr>.Instance.TryToStartCombat(combatParaImpl);
	}

	public bool IsWin(string gid)
	{
		return this.winGidList != null && this.winGidList.Contains(gid);
	}

	/// <summary>
	/// Returns false without a prompt for an unknown gid; force skips only the already-beaten
	/// check, not the challenge-point check.
	/// </summary>
	public bool CanEnterShadowCombat(string gid, bool force)
	{
		ShadowInfo shadowInfo = null;
		shadowInfo = this.GetShadowInfoByGid(gid);
		if (shadowInfo == null)
		{
			return false;
		}
		if (!force && this.winGidList.Contains(gid))
		{
			GlobalFunction.Prompt(string.Format("{0}是你的手下败将，不需要再挑战。", shadowInfo.name), 1);
			return false;
		}
		if (this.challengePoint < 1)
		{
			GlobalFunction.Prompt("挑战点不足，无法挑战！", 1);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Searches enemyList only and returns the first matching gid, or null.
	/// </summary>
	public ShadowInfo GetShadowInfoByGid(string gid)
	{
		ShadowInfo result = null;
		foreach (ShadowInfo current in this.enemyList)
		{
			if (current.Gid.Equals(gid))
			{
				result = current;
				break;
			}
		}
		return result;
	}

	public void OpenTreasureBox()
	{
		// Checks run in order (wins, then the box flag, then the general count of 100 or more), so
		// only the first failing one is prompted.
		if (this.winGidList.Count < 4)
		{
			GlobalFunction.Prompt("需要击败所有对手才能打开宝箱。", 1);
			return;
		}
		if (this.openBoxFlag)
		{
			GlobalFunction.Prompt("你已经开启过宝箱。", 1);
			return;
		}
		if (Singleton<GeneralMgr>.Instance.GetGeneralNum() >= 100)
		{
			GlobalFunction.Prompt("你军营中的武将数量已满，请先整理武将。", 1);
			return;
		}
		Singleton<CommunicateMgr>.Instance.SendMessage(10151, new object[0]);
	}

	public int GetWinNum()
	{
		if (this.winGidList == null)
		{
			return 0;
		}
		return this.winGidList.Count;
	}

	public bool GetOpenTreasureBoxFlag()
	{
		return this.openBoxFlag;
	}

	/// <summary>
	/// Offers a friend request after a combat of type 8 only, and only when the challenged opponent
	/// is still in enemyList, has a non-empty Iid and is not already a friend.
	/// </summary>
	public void AddFriendWhenCombatFinish(int combatType)
	{
		if (combatType != 8)
		{
			return;
		}
		if (this.challengeGid == null || this.challengeGid.Equals(string.Empty))
		{
			return;
		}
		ShadowInfo shadowInfoByGid = this.GetShadowInfoByGid(this.challengeGid);
		if (shadowInfoByGid == null)
		{
			return;
		}
		string iid = shadowInfoByGid.Iid;
		if (iid == null || string.Empty == iid)
		{
			return;
		}
		if (Singleton<FriendMgr>.Instance.IsMyFriend(iid))
		{
			return;
		}
		string msg = string.Format("是否申请对方为好友？", new object[0]);
		Hashtable hashtable = new Hashtable();
		hashtable["iid"] = shadowInfoByGid.Iid;
		GlobalFunction.ShowCfmDlg(msg, new ConfirmDlg.CfmDlgCallback(this.CfmAddFriend), hashtable);
	}

	public void CfmAddFriend(Hashtable table)
	{
		Singleton<FriendMgr>.Instance.AddFriend((string)table["iid"]);
	}

	public void OnYzzRevengeList(Channel channel, int msgNo, object[] args)
	{
		this.revengeList.Clear();
		// args[0] decides whether the dialog opens; an empty list prompts either way, and a
		// non-empty list with false is only stored.
		bool flag = (bool)args[0];
		ShadowInfoImpl[] array = (ShadowInfoImpl[])args[1];
		for (int i = 0; i < array.Length; i++)
		{
			ShadowInfoImpl that = array[i];
			ShadowInfo shadowInfo = new ShadowInfo();
			shadowInfo.InitFromServer(that);
			this.revengeList.Add(shadowInfo);
		}
		if (flag && this.revengeList.Count > 0)
		{
			this.OpenFuChouDlg();
		}
		else if (this.revengeList.Count <= 0)
		{
			GlobalFunction.Prompt("没有人挑战您，没有复仇对象。", 2);
		}
	}

	public void TryOpenFuChouDlg()
	{
		Singleton<CommunicateMgr>.Instance.SendMessage(10203, new object[0]);
	}

	public void OpenFuChouDlg()
	{
		U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("FuChouDlg", string.Empty));
	}

	public List<ShadowInfo> GetRevengeList()
	{
		return this.revengeList;
	}

	public void TryOpenZhanGongRankDlg()
	{
		GlobalFunction.ShowLoadingDlg("ZhanGongRankDlg");
		// The cached updateTime goes with the request; OnMsgZhanGongInfo handles the reply and
		// opens the dialog.
		Singleton<CommunicateMgr>.Instance.SendMessage(10233, new object[]
		{
			this.updateTime
		});
	}

	public void OpenZhanGongRankDlg()
	{
		U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("ZhanGongRankDlg", string.Empty));
		GlobalFunction.HideLoadingDlg("ZhanGongRankDlg");
	}

	public void OnMsgZhanGongInfo(Channel channel, int msgNo, object[] args)
	{
		// args[10] marks whether fresh data follows; when it is false, the cached rank data is
		// kept and the dialog still opens.
		bool flag = (bool)args[10];
		if (flag)
		{
			this.myRank = (int)args[0];
			this.updateTimeDesc = (string)args[1];
			this.updateTime = (long)args[2];
			this.rankDesc.Clear();
			this.rankDesc["desc"] = (string)args[3];
			this.rankDesc["time"] = (string)args[4];
			this.rankDesc["bonusLevel"] = (string)args[5];
			this.rankDesc["bonusDesc"] = (string)args[6];
			this.rankDesc["rankIndex"] = (string)args[7];
			this.rankDesc["rankName"] = (string)args[8];
			this.rankDesc["rankZhangGong"] = (string)args[9];
		}
		this.OpenZhanGongRankDlg();
	}

	/// <summary>
	/// Removes only the first revenge entry with this gid; an unknown gid changes nothing.
	/// </summary>
	public void OnMsgRemoveRevenge(Channel channel, int msgNo, object[] args)
	{
		string x = (string)args[0];
		if (this.revengeList == null || this.revengeList.Count == 0)
		{
			return;
		}
		ShadowInfo shadowInfo = null;
		foreach (ShadowInfo current in this.revengeList)
		{
			if (current.Gid.Equals(x))
			{
				shadowInfo = current;
				break;
			}
		}
		if (shadowInfo != null)
		{
			this.revengeList.Remove(shadowInfo);
		}
	}

	public Dictionary<string, string> GetRankDesc()
	{
		return this.rankDesc;
	}

	public int GetMyRank()
	{
		return this.myRank;
	}

	public string GetUpdateTimeDesc()
	{
		return this.updateTimeDesc;
	}

	/// <summary>
	/// Searches revengeList, not enemyList, and returns the first match by Iid or null.
	/// </summary>
	public ShadowInfo GetEnemyInfoByIid(string iid)
	{
		foreach (ShadowInfo current in this.revengeList)
		{
			if (current.Iid.Equals(iid))
			{
				return current;
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike GetShadowInfoByGid, this searches revengeList.
	/// </summary>
	public ShadowInfo GetEnemyInfoByGid(string gid)
	{
		foreach (ShadowInfo current in this.revengeList)
		{
			if (current.Gid.Equals(gid))
			{
				return current;
			}
		}
		return null;
	}

	/// <summary>
	/// Updates the revenge entry with this gid in place; with no match the update is ignored.
	/// </summary>
	public void OnMsgUpdateRevenge(Channel channel, int msgNo, object[] args)
	{
		string x = (string)args[0];
		ShadowInfoImpl that = (ShadowInfoImpl)args[1];
		ShadowInfo shadowInfo = null;
		foreach (ShadowInfo current in this.revengeList)
		{
			if (current.Gid.Equals(x))
			{
				shadowInfo = current;
			}
		}
		if (shadowInfo == null)
		{
			return;
		}
		shadowInfo.UpdateFromServer(that);
	}

	/// <summary>
	/// Only hides the loading dialog left open by OpenShadowCombatDlg; the cached state is
	/// unchanged.
	/// </summary>
	public void OnMsgShadowCombatFail(Channel channel, int msgNo, object[] args)
	{
		GlobalFunction.HideLoadingDlg("ShadowCombatDlg");
	}
}
