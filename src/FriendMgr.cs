/*
 * Keeps the player's friends in memory, keyed by upper-cased iid, with a separate counter
 * enforcing a cap of 100. Handlers registered in Init replace the whole map, add or update single
 * friends, and confirm additions and removals. They also forward incoming friend requests and chat
 * lines to MessageMgr as hashtables. Outgoing find, add, reply, delete and chat actions check what
 * they can locally, then send a numbered message through CommunicateMgr. Only the later server
 * message changes the map. Every iid-based lookup upper-cases its argument first, so callers may
 * pass any case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;
using U2D.Kernel;

/// <summary>
/// 好友管理操作类
/// </summary>
public class FriendMgr : BaseMgrSingleton <FriendMgr>
{
	/// <summary>
	/// Every insert and iid lookup goes through ToUpper, so "ab1" and "AB1" reach the same entry.
	/// </summary>
	private Dictionary<string, FriendInfo> friendMap;		//我的的好友列表
	private List<string> waitReplyList;			//等待回复列表
	/// <summary>
	/// Friend count used for the 100 cap.
	/// </summary>
	private int friendNum;	

	public FriendMgr()
	{}

	public override void Init()
	{
		base.Init();
		friendMap = new Dictionary<string, FriendInfo>();
		waitReplyList = new List<string>();
		// friendNum is kept by hand rather than read from friendMap.Count: it is set from the full
		// list, raised for each new key and lowered for each successful remove.
		friendNum = 0;

		//注册消息处理函数
		MessageDispatcher.RegisterCallback(10184,new MessageDispatcher.MessageExecutor(OnMsgAllFriendList));
		MessageDispatcher.RegisterCallback (10186, new MessageDispatcher.MessageExecutor(OnUpdateFriendInfo));
		MessageDispatcher.RegisterCallback(10194, new MessageDispatcher.MessageExecutor(OnFindFriendInfo));
		MessageDispatcher.RegisterCallback(10188, new MessageDispatcher.MessageExecutor(OnReplyAddFriend));
		MessageDispatcher.RegisterCallback(10192,new MessageDispatcher.MessageExecutor(OnConfirmAddFriend));
		MessageDispatcher.RegisterCallback(10190,new MessageDispatcher.MessageExecutor(OnConfirmRemoveFriend));
		MessageDispatcher.RegisterCallback(10202,new MessageDispatcher.MessageExecutor(OnFriendMessage));
	}
	
	public override void Dispose()
	{
		MessageDispatcher.UnregisterCallback(10184, new MessageDispatcher.MessageExecutor(OnMsgAllFriendList));
		MessageDispatcher.UnregisterCallback(10186, new MessageDispatcher.MessageExecutor(OnUpdateFriendInfo));
		MessageDispatcher.UnregisterCallback(10194, new MessageDispatcher.MessageExecutor(OnFindFriendInfo));
		MessageDispatcher.UnregisterCallback(10188, new MessageDispatcher.MessageExecutor(OnReplyAddFriend));
		MessageDispatcher.UnregisterCallback(10192, new MessageDispatcher.MessageExecutor(OnConfirmAddFriend));
		MessageDispatcher.UnregisterCallback(10190, new MessageDispatcher.MessageExecutor(OnConfirmRemoveFriend));
		MessageDispatcher.UnregisterCallback(10202, new MessageDispatcher.MessageExecutor(OnFriendMessage));
		if (friendMap != null)
			friendMap.Clear();
		if (waitReplyList != null)
			waitReplyList.Clear();
		
		base.Dispose();
	}
	
	public override bool CanReInitialized 
	{    
		get { return true; }
	}

	//get friendList
	public Dictionary<string, FriendInfo> GetFriendMap() {
		return friendMap;
	}
	
	public List<FriendInfo> GetFriendList() {
		// Builds a new list on each call in the map's enumeration order, so changing the list does
		// not touch the map.
		List<FriendInfo> list = new List<FriendInfo>();
		foreach(string iid in friendMap.Keys) {
			list.Add(friendMap[iid]);
		}
		return list;
	}

	//根据iid得到在列表中的索引序号
	public int GetFriendIndexByIid(string _iid) {
		// Counts keys in the same enumeration order GetFriendList uses, so the index matches that
		// list while the map is unchanged; with keys A, B, C the argument "b" gives 1, and a
		// missing iid gives -1.
		int index = 0;
		foreach(string iid in friendMap.Keys) {
			if (iid.Equals(_iid.ToUpper())) {
				return index;
			}
			index++;
		}
		return -1;
	}

	//if fiendList contains the friend by iid, return it
	public FriendInfo GetFriendInfoByIid(string iid) {
		iid = iid.ToUpper();
		if (friendMap.ContainsKey(iid))
			return friendMap[iid];
		return null;
	}

	public FriendInfo GetFriendInfoByGid(string gid) {
		// Linear scan with case-sensitive gid comparison, unlike the upper-cased iid lookups.
		foreach(KeyValuePair<string, FriendInfo> kv in friendMap) {
			FriendInfo info = kv.Value;
			if (info.gid.Equals(gid)) {
				return info;
			}
		}
		return null;
	}
	
	#region operations
	//reveive my fiendList
	public void OnMsgAllFriendList(Channel channel, int msgNo, params object[] args) {
		// The map is rebuilt and friendNum set to the array length before
		// MessageMgr.DealWithMessage runs. Two entries whose iids match after upper-casing make
		// Dictionary.Add throw.
		friendMap.Clear();
		FriendInfoImpl[] list = (FriendInfoImpl[])args[1];//解析出消息结构体 并存入了结构数组
		friendNum = list.Length;
		for(int i = 0; i < list.Length; i++) {
			FriendInfo info = new FriendInfo();
			info.InitByImpl(list[i]);
			friendMap.Add(info.iid.ToUpper(), info);
		}
		Singleton<MessageMgr>.Instance.DealWithMessage();
	}

	//update or add a friend's info
	public void OnUpdateFriendInfo(Channel channel, int msgNo, params object[] args) {
		FriendInfoImpl impl = (FriendInfoImpl)args[0];
		// A known iid gets a fresh FriendInfo object replacing the old one, so references held
		// elsewhere keep the old values; an unknown iid is added and friendNum raised.
		if (friendMap.ContainsKey(impl.iid.ToUpper())) {
			FriendInfo info = new FriendInfo();
			info.InitByImpl(impl);
			friendMap[impl.iid.ToUpper()] = info;
		} else {
			FriendInfo info = new FriendInfo();
			info.InitByImpl(impl);
			friendMap.Add(impl.iid.ToUpper(), info);
			friendNum++;
		}
	}
	//find a friend by iid
	public void FindFriend(string iid) {
		// Upper-cased first so both the self check and the cached lookup ignore case; only
		// uncached iids are requested with 10117, and OnFindFriendInfo shows what arrives as
		// 10194.
		iid = iid.ToUpper();
		if (iid.Equals(Singleton<MeMgr>.Instance.GetMe().Iid.ToUpper()) ) {
			DlgMgr.SendMsg("FriendDlg", null, UICtlMsg.CM_CALL_METHOD,"ShowTip", "不能查找自己。");
			return;
		}
		if (friendMap.ContainsKey(iid)) {
			ShowFriendInfo(friendMap[iid]);
		} else {
			Singleton<CommunicateMgr>.Instance.SendMessage(10117, iid);
		}
	}

	public void OnFindFriendInfo(Channel channel, int msgNo, params object[] args) {
		FriendInfoImpl impl = (FriendInfoImpl)args[0];
		// A found player is shown but not added to the map.
		FriendInfo info = new FriendInfo();
		info.InitByImpl(impl);
		ShowFriendInfo(info);
	}
	
	public void ShowFriendInfo(FriendInfo info) {
		// Makes the dialog visible first if it is hidden, then calls its ShowFindFriend method
		// with the info.
		if(!DlgMgr.SendMsg("FriendDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>()) {//如果未加载
			DlgMgr.SendMsg("FriendDlg", null, UICtlMsg.CM_SET_VISIBLED, true);
		}
		DlgMgr.SendMsg("FriendDlg", null, UICtlMsg.CM_CALL_METHOD, "ShowFindFriend", info);
	}

	public bool IsMyFriend(string iid) {
		iid = iid.ToUpper();
		if (friendMap.ContainsKey(iid)) {
			return true;
		}
		return false;
	}

	//try to add someone in her friendList
	public void AddFriend(string iid) {
		// Checks in order: self, already a friend, then friendNum at 100 or more. Each failure
		// shows a tip in FriendDlg and sends nothing. Success only sends 10119; the map changes
		// when 10192 reaches OnConfirmAddFriend.
		iid = iid.ToUpper();
		if (iid.Equals(Singleton<MeMgr>.Instance.GetMe().Iid.ToUpper()) ) {
			DlgMgr.SendMsg("FriendDlg", null, UICtlMsg.CM_CALL_METHOD,"ShowTip", "不能增加自己。");
			return;
		}
		if (friendMap.ContainsKey(iid)) {
			DlgMgr.SendMsg("FriendDlg", null, UICtlMsg.CM_CALL_METHOD, "ShowTip", "该玩家已经是你的好友。");
			return;
		}
		if (friendNum >= 100) {
			DlgMgr.SendMsg("FriendDlg", null, UICtlMsg.CM_CALL_METHOD, "ShowTip", "好友数已满。");
			return;
		}
		Singleton<CommunicateMgr>.Instance.SendMessage(10119, iid);
	}

	public void ReplyAddFriend(string iid, bool result) {
		// The cap applies only to accepting; a refusal with result false is sent even at 100
		// friends.
		if (result && friendNum >= 100) {
			GlobalFunction.Prompt("好友数已满。");
			return;
		}
		Singleton<CommunicateMgr>.Instance.SendMessage(10121, iid, result);
	}
	
	public void OnConfirmAddFriend(Channel channel, int msgNo, params object[] args) {
		// The key comes from args[0], not the struct's iid; friendNum rises only for a key not
		// already present, so a repeated confirmation keeps the count.
		string iid = (string)args[0];
		FriendInfoImpl impl = (FriendInfoImpl)args[1];
		FriendInfo info = new FriendInfo();
		info.InitByImpl(impl);	
		if (!friendMap.ContainsKey(iid.ToUpper())) {
			friendNum++;
		}
		friendMap[iid.ToUpper()] = info;
	}

	public void OnReplyAddFriend(Channel channel, int msgNo, params object[] args) {
		FriendInfoImpl impl = (FriendInfoImpl)args[1];
		FriendInfo info = new FriendInfo();
		info.InitByImpl(impl);

		Hashtable table = new Hashtable();
		// Requests reach MessageMgr as type 4 with the sender's info and args[2] as text under
		// "branch"; chat lines from OnFriendMessage use type 2.
		table["type"] = 4;
		table["info"] = info;
		table["branch"] = args[2].ToString();
		Singleton<MessageMgr>.Instance.AddMessage(table);
	}

	public void DeleteFriend(string iid) {
		// Only sends the request; the entry leaves the map when 10190 arrives.
		Singleton<CommunicateMgr>.Instance.SendMessage(10123, iid);
	}

	public void OnConfirmRemoveFriend(Channel channel, int msgNo, params object[] args) {
		string iid = (string)args[0];
		iid = iid.ToUpper();
		// Remove ignores unknown iids.
		if (friendMap.Remove(iid)) {
			// The count drops only when an entry was actually removed, keeping friendNum in step
			// with the map.
			friendNum--;
		}
	}
	/// <summary>
	/// 发送聊天信息（只发送给好友）
	/// </summary>
	/// <param name="iid">对方的iid</param> 
	/// <param name="content">聊天内容</param> 
	public void SendMessage(string iid, string content) {
		Singleton<CommunicateMgr>.Instance.SendMessage(10129, iid, content);
	}

	//接收好友发来的聊天信息，或者系统提示
	public void OnFriendMessage(Channel channel, int msgNo, params object[] args) {
		string iid = (string)args[0];
		string content = (string)args[1];
		string branch = (string)args[2];
		// Upper-cased so the sender iid matches the friendMap keys.
		iid = iid.ToUpper();
		Hashtable table = new Hashtable();
		table["type"] = 2;
		table["iid"] = iid;
		table["content"] = content;
		table["branch"] = branch;

		Singleton<MessageMgr>.Instance.AddMessage(table);
	}
	#endregion operations

}
