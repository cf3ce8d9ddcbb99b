/*
 * Keeps the client-side state for score-based combat: enemies sent by the server, the gids listed
 * as already sparred with, and the gid of the last challenge target. The server message handlers
 * registered in Init fill or patch these lists. The enemy-list handler also opens the
 * FightScoreCombatDlg dialog, or refreshes it if it is already visible, through a coroutine. The
 * eligibility checks read the lists and the player's cash before ChallengeFriend or ChallengeEnemy
 * start a combat of type 11. The stored target gid then lets AddFriendWhenCombatFinish offer a
 * friend request afterwards. Init must run first, since it creates both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;

public class FightScoreCombatMgr : BaseMgrSingleton<FightScoreCombatMgr>
{
	/// <summary>
	/// Rebuilt from scratch on each 10282 message, and each old entry is disposed in ClearEnemyList
	/// before being dropped.
	/// </summary>
	private List<FightScoreEnemyInfo> enemyList;	//战斗列表

	/// <summary>
	/// Replaced as a whole by each 10286 message; CanEnterFriendFightScoreCombat refuses any friend
	/// whose gid is in it.
	/// </summary>
	private List<string> fightScoreFriendList;	//今日已切磋的人

	/// <summary>
	/// Set by both challenge methods and read by AddFriendWhenCombatFinish; only Dispose resets it,
	/// so it keeps the last target after a combat ends.
	/// </summary>
	private string challengeGid = string.Empty;	//挑战或切磋对象的gid

	public FightScoreCombatMgr()
	{}
	
	public override void Init()
	{
		base.Init();

		enemyList = new List<FightScoreEnemyInfo>();
		fightScoreFriendList = new List<string>();

		// The three handlers registered here are unregistered in Dispose under the same message
		// numbers.
		MessageDispatcher.RegisterCallback(10282,new MessageDispatcher.MessageExecutor(OnMsgFightScoreEnemy));//收到此服务器发件，说明功能模块已开放
		MessageDispatcher.RegisterCallback(10284,new MessageDispatcher.MessageExecutor(OnMsgUpdateFightScoreEnemyInfo));//更新对手信息
		MessageDispatcher.RegisterCallback(10286,new MessageDispatcher.MessageExecutor(OnMsgRefreshFightScoreFriendList));//收到此服务器发件，说明功能模块已开放
	}
	
	public override void Dispose()
	{
		MessageDispatcher.UnregisterCallback(10282, new MessageDispatcher.MessageExecutor(OnMsgFightScoreEnemy));
		MessageDispatcher.UnregisterCallback(10284, new MessageDispatcher.MessageExecutor(OnMsgUpdateFightScoreEnemyInfo));
		MessageDispatcher.UnregisterCallback(10286, new MessageDispatcher.MessageExecutor(OnMsgRefreshFightScoreFriendList));
		// Dispose empties the state but keeps the list objects, while Init replaces them with new
		// ones.
		challengeGid = string.Empty;
		ClearEnemyList();
		if (fightScoreFriendList != null)
			fightScoreFriendList.Clear();		
		
		base.Dispose();
	}
	
	public override bool CanReInitialized 
	{    
		get { return true; }
	}

	private void ClearEnemyList() {
		// The null check also covers Dispose running before Init has created the list.
		if (enemyList == null || enemyList.Count == 0) {
			return;
		}
		foreach(FightScoreEnemyInfo info in enemyList) {
			info.Dispose();
		}
		enemyList.Clear();
	}

	public void OpenFightScoreCombatDlg() {
		// With no enemies cached only request 10229 is sent; the dialog is opened later by
		// OnMsgFightScoreEnemy once a 10282 message brings at least one enemy.
		if (enemyList.Count <= 0) {//如果没有接到服务器的敌人信息，则要求刷新
			Singleton<CommunicateMgr>.Instance.SendMessage(10229);
		} else {
			U2DHelper.Instance.StartCoroutine(CoroutineOpenFightScoreCombatDlg());
		}
	}

	public void OnMsgFightScoreEnemy(Channel channel, int msgNo, params object[] args) {		
		// Old entries are disposed first, so a null or empty array leaves the list empty and
		// returns before the dialog is opened.
		ClearEnemyList();
		FightScoreEnemyInfoImpl[] list = (FightScoreEnemyInfoImpl[])args[1];//解析出消息结构体 并存入了结构数组
		if (list == null ||list.Length == 0) {
			return;
		}
		for(int i = 0; i < list.Length; i++) {
			FightScoreEnemyInfo info = new FightScoreEnemyInfo();
			FightScoreEnemyInfoImpl impl = list[i];
			info.InitFromServer(impl);
			enemyList.Add(info);
		}
		// Called for every non-empty list; the coroutine refreshes a visible dialog instead of
		// opening it a second time.
		U2DHelper.Instance.StartCoroutine(CoroutineOpenFightScoreCombatDlg());
	}

	private IEnumerator CoroutineOpenFightScoreCombatDlg() {
		// A hidden dialog is opened through LoadUtil and the coroutine waits for that; a visible
		// one only gets its SetDlgInfo method called with no argument.
		if(!DlgMgr.SendMsg("FightScoreCombatDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>()) {
			yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("FightScoreCombatDlg", string.Empty));
		} else {
			DlgMgr.SendMsg("FightScoreCombatDlg", null, UICtlMsg.CM_CALL_METHOD, "SetDlgInfo", null);
		}
	}

	public void OnMsgUpdateFightScoreEnemyInfo(Channel channel, int msgNo, params object[] args) {
		// An update carries one struct in args[0]; a gid that is empty or not in the current list
		// is ignored, so an update arriving before the list is dropped.
		FightScoreEnemyInfoImpl impl = (FightScoreEnemyInfoImpl)args[0];
		string gid = impl.gid;
		if (gid == null || gid == string.Empty)
			return;
		FightScoreEnemyInfo info = GetFightScoreEnemyInfoByGid(gid);
		if (info == null)
			return;
		info.UpdateFromServer(impl);
	}

	/// <summary>
	/// Returns the live list, not a copy, so callers see later clears and rebuilds.
	/// </summary>
	public List<FightScoreEnemyInfo> GetEnemyList() {
		return enemyList;
	}

	//刷新对手
	public void RefreshEnemy() {
		// Request 10231 goes out only when the player's DungeonId is at least 12; below that the
		// call does nothing and shows no prompt.
		if (!CanRefresh()) {
			return;
		}
		Singleton<CommunicateMgr>.Instance.SendMessage(10231);
	}
	private bool CanRefresh() {
		SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
		if (me.DungeonId < 12) {
			return false;
		}
		return true;
	}

	public void ChallengeFriend(string gid) {
		challengeGid = gid;
		CombatParaImpl impl = new CombatParaImpl();
		impl.combatType = 11;//战斗大类
		// ChallengeFriend sends subCombatType 1 and ChallengeEnemy sends 2; apart from that the
		// two methods are identical.
		impl.subCombatType = 1;
		impl.gid = gid;
		// challengeGid is stored before the start attempt, so it stays set even if
		// TryToStartCombat does not start a combat.
		Singleton<CombatRoomMgr>.Instance.TryToStartCombat(impl);
	}

	//挑战
	public void ChallengeEnemy(string gid) {
		challengeGid = gid;
		CombatParaImpl impl = new CombatParaImpl();
		impl.combatType = 11;//战斗大类
		impl.subCombatType = 2;
		impl.gid = gid;
		Singleton<CombatRoomMgr>.Instance.TryToStartCombat(impl);
	}

	//是否胜利
	public bool IsWin(string gid) {
		// A gid missing from the enemy list counts as not won.
		FightScoreEnemyInfo info = GetFightScoreEnemyInfoByGid(gid);
		if (info == null) {
			return false;
		}
		return info.WinFlag;
	}

	public void OnMsgRefreshFightScoreFriendList(Channel channel, int msgNo, params object[] args) {
		// Cleared before the null check, so a null or empty message empties the list.
		fightScoreFriendList.Clear();
		string[] list = (string[])args[1];//解析出消息结构体 并存入了结构数组
		if (list == null ||list.Length == 0) {
			return;
		}
		for(int i = 0; i < list.Length; i++) {
			fightScoreFriendList.Add(list[i]);
		}
	}

	public bool CanEnterFriendFightScoreCombat(FriendInfo info) {
		// Checks run in order: a non-friend fails without a prompt, a gid already in the sparred
		// list prompts with the friend's name, and cash below 200 prompts about low supplies.
		if (!Singleton<FriendMgr>.Instance.IsMyFriend(info.iid)) {
			return false;
		}
		
		if (fightScoreFriendList.Contains(info.gid)) {
			GlobalFunction.Prompt(string.Format("你已经跟{0}切磋过了，等明天再切磋吧。", info.name));
			return false;
		}
		
		if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash < 200) {
			GlobalFunction.Prompt("你的粮草不足，无法进行切磋。");
			return false;
		}
		return true;
	}
	public bool CanEnterFightScoreCombat(string gid) {
		FightScoreEnemyInfo info = null;
		info = GetFightScoreEnemyInfoByGid(gid);
		// An unknown gid fails without a prompt, a beaten enemy prompts, and the same 200-cash
		// floor as the friend check applies.
		if (info == null) {
			return false;
		} 
		
		if (IsWin(gid)) {
			GlobalFunction.Prompt(string.Format("{0}是你的手下败将，不需要再挑战。", info.name));
			return false;
		}
		if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash < 200) {
			GlobalFunction.Prompt("你的粮草不足，无法进行切磋。");
			return false;
		}
		return true;
	}

	/// <summary>
	/// Linear, case-sensitive scan on Gid where the first match wins; returns null if no entry
	/// matches. Unlike FriendMgr's iid lookups, the argument is not upper-cased.
	/// </summary>
	public FightScoreEnemyInfo GetFightScoreEnemyInfoByGid (string gid) {
		FightScoreEnemyInfo info = null;
		foreach(FightScoreEnemyInfo tmpInfo in enemyList) {
			if (tmpInfo.Gid.Equals (gid)) {
				info = tmpInfo;
				break;
			}
		}
		return info;
	}

	/// <summary>
	/// A confirm dialog appears only if every step passes: combatType 11, a stored challengeGid
	/// still in the enemy list, that enemy's DungeonId at least 12, a non-empty Iid, and not
	/// already a friend. For example, after ChallengeEnemy("g1") against an enemy with DungeonId 5,
	/// nothing is shown.
	/// </summary>
	public void AddFriendWhenCombatFinish(int combatType) {
		//不是竞技场战斗
		if (combatType != 11) {
			return;
		}
		//不存在挑战的对象
		if (challengeGid == null || challengeGid.Equals(string.Empty)) {
			return;
		}
		
		FightScoreEnemyInfo enemyInfo = GetFightScoreEnemyInfoByGid(challengeGid);
		if (enemyInfo == null) {
			return;
		}

		//不是人类
		if (enemyInfo.DungeonId < 12) {
			return;
		}
		
		string iid = enemyInfo.Iid;
		if (iid == null || string.Empty == iid)
			return;
		
		//已经是好友了
		if (Singleton<FriendMgr>.Instance.IsMyFriend(iid))
			return;
		
		string str = string.Format("是否申请对方为好友？");
		// The iid rides in the hashtable so CfmAddFriend can read it back when the player
		// confirms.
		Hashtable table = new Hashtable();
		table["iid"] = enemyInfo.Iid;
		GlobalFunction.ShowCfmDlg(str,CfmAddFriend, table);
	}
	
	public void CfmAddFriend(Hashtable table) {
		// AddFriend repeats the self, already-friend and 100-friend checks before sending
		// anything.
		Singleton<FriendMgr>.Instance.AddFriend((string)table["iid"]);
	}

	public List<string> getFightScoreFriendList() {
		return fightScoreFriendList;
	}
}
