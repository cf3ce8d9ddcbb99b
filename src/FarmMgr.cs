/*
 * Keeps the client's farm state and connects server messages, the farm dialog and outgoing
 * commands. Init creates the dictionaries and registers the message handlers, and two CSV tables
 * are loaded once on the post-init event to answer level and expansion lookups. Incoming handlers
 * build or update Farm, Ground, Sentry and log objects, keeping the player's own farm in myFarm
 * and other farms in farmDict keyed by owner GID. They refresh the farm dialog only when it is
 * visible and showing the affected farm. curFarmGid marks the farm being viewed; each TryTo method
 * checks it and local state, then shows a prompt or sends a command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.ViewModel.ViewMgrs;
using U2D.Mgrs;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.Kernel;
using UnityEngine;


// 庄园管理器
public class FarmMgr : U2D.Mgrs.BaseMgrSingleton<FarmMgr> {
	/// <summary>
	/// The outer key is the level parsed from the CSV row key; the inner keys are column names,
	/// read here as ExpToNextLevel and MaxActionPoint.
	/// </summary>
	private Dictionary<int, Dictionary<string, int>> farmExpAndActionPointConfig;	// 庄园经验和行动点配置
	/// <summary>
	/// The outer key is the ground index; TryToAddGround reads the NeedLevel and NeedCash columns.
	/// </summary>
	private Dictionary<int, Dictionary<string, int>> addGroundConfig; 				// 扩建土地所需军令配置
	/// <summary>
	/// Holds other players' farms only; the player's own farm is kept in myFarm instead.
	/// </summary>
	private Dictionary<string, Farm> farmDict;                 						// 庄园GID-庄园Dict
	private Farm myFarm;																// 自身庄园对象
	/// <summary>
	/// Rebuilt from scratch on every friend-farm reply, so it reflects only the latest reply.
	/// </summary>
	private Dictionary<string, FriendFarmInfo> friendFarmInfoDict;                 	// 庄园GID-庄园简略信息Dict
	/// <summary>
	/// An empty string means no farm is being viewed; handlers compare incoming GIDs with it before
	/// refreshing the dialog.
	/// </summary>
	private string curFarmGid = string.Empty;										// 当前查看的庄园GID

	public FarmMgr() {

	}
	
	public override void Init() {
		base.Init();
		
		farmDict = new Dictionary<string, Farm>();
		farmExpAndActionPointConfig = new Dictionary<int, Dictionary<string, int>>();
		addGroundConfig = new Dictionary<int, Dictionary<string, int>>();
		friendFarmInfoDict = new Dictionary<string, FriendFarmInfo>();

		// Config loading is deferred to the mgrPostInit event; LoadConfig unsubscribes itself, so
		// it runs once per Init.
		MgrSchedule.mgrPostInit +=  LoadConfig;

		// Every handler registered here is unregistered in Dispose with the same delegate, and the
		// two lists must stay in step.
		MessageDispatcher.RegisterCallback (MessageCode.MSG_SEND_FARM_INFO_CODE, MsgSendFarmInfo);
		MessageDispatcher.RegisterCallback (MessageCode.MSG_UPDATE_FARM_INFO_CODE, MsgUpdateFarmInfo);
		MessageDispatcher.RegisterCallback (MessageCode.MSG_UPDATE_GROUND_INFO_CODE, MsgUpdateGroundInfo);
		MessageDispatcher.RegisterCallback (MessageCode.MSG_UPDATE_SENTRY_INFO_CODE, MsgUpdateSentryInfo);
		MessageDispatcher.RegisterCallback (MessageCode.MSG_UPDATE_FARM_OPERLOG_CODE, MsgUpdateFarmOperLog);
		MessageDispatcher.RegisterCallback (MessageCode.MSG_GET_FRIEND_FARM_INFO_CODE, MsgGetFriendFarmInfo);
		MessageDispatcher.RegisterCallback (MessageCode.MSG_OPEN_FARM_DLG_CODE, MsgOpenFarmDlg);
		MessageDispatcher.RegisterCallback (MessageCode.MSG_ADD_CASH_BY_FRUIT_CODE, MsgAddCashByFruit);

	}

	public override void Dispose ()
	{
		MessageDispatcher.UnregisterCallback (MessageCode.MSG_SEND_FARM_INFO_CODE, MsgSendFarmInfo);
		MessageDispatcher.UnregisterCallback (MessageCode.MSG_UPDATE_FARM_INFO_CODE, MsgUpdateFarmInfo);
		MessageDispatcher.UnregisterCallback (MessageCode.MSG_UPDATE_GROUND_INFO_CODE, MsgUpdateGroundInfo);
		MessageDispatcher.UnregisterCallback (MessageCode.MSG_UPDATE_SENTRY_INFO_CODE, MsgUpdateSentryInfo);
		MessageDispatcher.UnregisterCallback (MessageCode.MSG_UPDATE_FARM_OPERLOG_CODE, MsgUpdateFarmOperLog);
		MessageDispatcher.UnregisterCallback (MessageCode.MSG_GET_FRIEND_FARM_INFO_CODE, MsgGetFriendFarmInfo);
		MessageDispatcher.UnregisterCallback (MessageCode.MSG_OPEN_FARM_DLG_CODE, MsgOpenFarmDlg);
		MessageDispatcher.UnregisterCallback (MessageCode.MSG_ADD_CASH_BY_FRUIT_CODE, MsgAddCashByFruit);

		// Other farms are disposed before the dictionary is dropped; the null check lets a second
		// Dispose pass through without error.
		if (farmDict != null)
		{
			foreach(Farm farm in farmDict.Values)
			{
				farm.Dispose();
			}
			farmDict.Clear();
			// With farmDict null, the message handlers need Init to run again before their next
			// use.
			farmDict = null;
		}
		if (farmExpAndActionPointConfig != null)
		{
			farmExpAndActionPointConfig.Clear();
		}
		if (addGroundConfig != null)
		{
			addGroundConfig.Clear();
		}

		base.Dispose ();
	}

	/// <summary>
	/// Allows this singleton to be initialized again after Dispose.
	/// </summary>
	public override bool CanReInitialized { get { return true; } }
	
	/// <summary>
	/// 加载配置文件
	/// </summary>
	private void LoadConfig()
	{
		// 移除回调 以免重复读取
		MgrSchedule.mgrPostInit -=  LoadConfig;

		// Both tables have the same row/column shape, so one parser fills either dictionary.
		DealWithConfig("FarmExpAndActionPoint_csv", farmExpAndActionPointConfig);
		DealWithConfig("Ground_csv", addGroundConfig);
	}

	/// <summary>
	/// Converts a CSV Hashtable of rows, each a Hashtable from column name to value, into int-keyed
	/// dictionaries of int cells.
	/// </summary>
	private void DealWithConfig(string fileName, Dictionary<int, Dictionary<string, int>> dict)
	{
		Hashtable table = ReadFileMgr.ReadCsvConfig(fileName, ".txt");
		// A missing or unreadable file leaves the dictionary empty, so the getters below return 0
		// or null.
		if (table == null)
		{
			return;
		}
		
		foreach (DictionaryEntry dicEntry in table)
		{
			Dictionary<string, int> newDict = new Dictionary<string, int>();
			Hashtable valueTable = (Hashtable)dicEntry.Value;
			foreach(DictionaryEntry dicEntry2 in valueTable)
			{
				// Every cell must parse as an int; otherwise int.Parse throws and the remaining
				// rows are not loaded.
				newDict.Add(dicEntry2.Key.ToString(), int.Parse(dicEntry2.Value.ToString()));
			}
			// Add throws if two row keys parse to the same number, for example "1" and "01".
			dict.Add(int.Parse(dicEntry.Key.ToString()), newDict);
		}
	}

	/// <summary>
	/// 获取某个庄园等级升级到下个等级所需的经验值
	/// </summary>
	public int GetFarmExpToNextLevel(int level)
	{
		// A level with no CSV row returns 0 instead of throwing, for example a level beyond the
		// last row.
		if (farmExpAndActionPointConfig.ContainsKey(level))
		{
			return farmExpAndActionPointConfig[level]["ExpToNextLevel"];
		}
		else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// 获取某个庄园等级的最大行动点
	/// </summary>
	public int GetFarmMaxActionPoint(int level)
	{
		if (farmExpAndActionPointConfig.ContainsKey(level))
		{
			return farmExpAndActionPointConfig[level]["MaxActionPoint"];
		}
		else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// 获取扩建某个土地所需的军令和等级
	/// </summary>
	public Dictionary<string, int> GetAddGroundCondition(int index)
	{
		// Returns the stored inner dictionary itself, so a caller that changes it changes the
		// config.
		if (addGroundConfig.ContainsKey(index))
		{
			return addGroundConfig[index];
		}
		else
		{
			return null;
		}
	}


	/// <summary>
	/// 收到服务器发来的庄园信息
	/// </summary>
	public void MsgSendFarmInfo(Channel channel,  int msgNo, params object[] args)
	{
		// args[0] must be a FarmImpl; this message carries a full snapshot of one farm.
		FarmImpl farmImpl = (FarmImpl)args[0];
		// The player's own farm is rebuilt from the snapshot, and the previous object is disposed
		// first.
		if (farmImpl.ownerGid.Equals(Singleton<MeMgr>.Instance.GetMe().Gid))
		{
			// 更新信息
			if (myFarm != null)
			{
				myFarm.Dispose();
			}
			myFarm = new Farm();
			myFarm.Init(farmImpl);
		}
		else
		{
			// 从Dict删除
			if (farmDict.ContainsKey(farmImpl.ownerGid))
			{
				Farm farmTmp = farmDict[farmImpl.ownerGid];
				farmTmp.Dispose();
				
				farmDict.Remove(farmImpl.ownerGid);
			}
			
			Farm farm = new Farm();
			farm.Init(farmImpl);
			
			// The key is OwnerGid as set by Init, which is expected to equal farmImpl.ownerGid.
			farmDict.Add(farm.OwnerGid, farm);
		}
	}
	
	/// <summary>
	/// 收到服务器发来的庄园信息更新
	/// </summary>
	public void MsgUpdateFarmInfo(Channel channel,  int msgNo, params object[] args)
	{
		FarmImpl farmImpl = (FarmImpl)args[0];
		// UpdateFarm returns flags for what changed; this method reads indices 0 (level info), 1
		// (grounds), 3 (sentry) and 4 (level-up animation).
		bool[] needUpdate;
		if (farmImpl.ownerGid.Equals(Singleton<MeMgr>.Instance.GetMe().Gid))
		{
			// 更新自身信息
			if (myFarm == null)
			{
				// If no full snapshot has arrived yet, a blank Farm takes the partial update.
				myFarm = new Farm();
			}
			needUpdate = myFarm.UpdateFarm(farmImpl);
		}
		else if (farmDict.ContainsKey(farmImpl.ownerGid))
		{
			Farm farm = farmDict[farmImpl.ownerGid];
			needUpdate = farm.UpdateFarm(farmImpl);
		}
		else
		{
			// 添加到Dict
			Farm farm = new Farm();
			// A farm not yet known is created from the update alone and then stored.
			needUpdate = farm.UpdateFarm(farmImpl);
			
			farmDict.Add(farm.OwnerGid, farm);
		}

		// Dialog refreshes happen only while the farm dialog is visible and the update belongs to
		// the farm being viewed.
		if ((bool)DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>() &&
			farmImpl.ownerGid.Equals(curFarmGid))
		{
			if (needUpdate[0])
			{
				// 刷新庄园等级
				DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "SetFarmSimpleInfo", null);
			}

			if (needUpdate[1])
			{
				// 刷新土地
				DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "ShowGroundInfo", null);
			}

			if (needUpdate[3])
			{
				// 只有当前庄园是自己庄园的时候哨兵才会有更新信息
				DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "SetSentryInfo", null);
			}
		}
		
		// The level-up animation needs the update to be for the player's own farm while it is
		// being viewed; this check is separate from the visibility check above.
		if (farmImpl.ownerGid.Equals(myFarm.OwnerGid) && myFarm.OwnerGid.Equals(curFarmGid) && needUpdate[4])
		{
			DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "LevelUpAni", null);
		}
	}


	/// <summary>
	/// 土地信息更新
	/// </summary>
	public void MsgUpdateGroundInfo(Channel channel,  int msgNo, params object[] args)
	{
		bool newGround = false;
		// args[0] is the owner GID and args[1] is the ground data.
		string gid = (string)args[0];
		GroundImpl groundImpl = (GroundImpl)args[1];
		Farm farmTmp = null;
		
		if (gid.Equals(Singleton<MeMgr>.Instance.GetMe().Gid))
		{
			farmTmp = myFarm;
		}
		else if (farmDict.ContainsKey(gid))
		{
			farmTmp = farmDict[gid];
		}
		
		// Ground updates for farms that are not held locally are dropped.
		if (farmTmp == null)
		{
			return;
		}
		
		// A ground index the farm lacks means a newly expanded plot, so it is created, initialized
		// and added.
		Ground ground = farmTmp.GetGroundByIndex(groundImpl.index);
		if (ground == null)
		{
			ground = new Ground(farmTmp);
			ground.Init(groundImpl);
			farmTmp.AddGroundByIndex(ground.Index, ground);

			newGround = true;
		}
		else
		{
			ground.UpdateGround(groundImpl);
		}

		if ((bool)DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>() &&
			gid.Equals(curFarmGid))
		{
			// Only the single changed tile is redrawn, by its index.
			DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "SetSignalGroundInfo", ground.Index);
			if (newGround)
			{
				// 扩建新的土地了
				if (gid.Equals(Singleton<MeMgr>.Instance.GetMe().Gid))
				{
					// The congratulation prompt appears only on the player's own farm, but
					// SetKuodiFlag below is sent for any viewed farm.
					GlobalFunction.Prompt("恭喜你，扩建土地成功。");
				}
				DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "SetKuodiFlag", null);
			}
		}
	}
	
	/// <summary>
	/// 哨兵信息更新
	/// </summary>
	public void MsgUpdateSentryInfo(Channel channel,  int msgNo, params object[] args)
	{
		string gid = (string)args[0];
		SentryImpl sentryImpl = (SentryImpl)args[1];
		// The sentry is cloned by classId and filled in before the owning farm is looked up.
		Sentry sentry = Singleton<LoadObjectMgr>.Instance.CloneObject<Sentry>(sentryImpl.classId);
		sentry.UpdateSentry(sentryImpl);
		
		if (gid.Equals(Singleton<MeMgr>.Instance.GetMe().Gid))
		{
			// Any previous sentry is disposed before it is replaced.
			if (myFarm.sentry != null)
			{
				myFarm.sentry.Dispose();
			}
			myFarm.sentry = sentry;
		}
		else
		{
			Farm farm = GetFarmByGid(gid);
			if (farm == null)
			{
				// With no matching farm, the new clone is disposed and nothing else changes.
				sentry.Dispose();
				return;
			}
			if (farm.sentry != null)
			{
				farm.sentry.Dispose();
			}
			farm.sentry = sentry;
		}

		if ((bool)DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>() &&
			gid.Equals(curFarmGid))
		{
			DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "SetSentryInfo", null);
		}
	}

	/// <summary>
	/// 庄园日志更新
	/// </summary>
	public void MsgUpdateFarmOperLog(Channel channel,  int msgNo, params object[] args)
	{
		// Log entries are always added to the player's own farm, as the string produced by getLog.
		FarmOperLogImpl logImpl = (FarmOperLogImpl)args[0];
		FarmOperLog log = new FarmOperLog();
		log.Init(logImpl);


		myFarm.addLog(log.getLog());
	}

	/// <summary>
	/// 获取好友农场信息回调
	/// </summary>
	public void MsgGetFriendFarmInfo(Channel channel,  int msgNo, params object[] args)
	{

		friendFarmInfoDict.Clear();

		// The friend list is read from args[1]; args[0] is not used.
		FriendFarmInfoImpl[] arr = (FriendFarmInfoImpl[])args[1];
		foreach(FriendFarmInfoImpl info in arr)
		{
			FriendFarmInfo friendFarmInfo = new FriendFarmInfo();
			friendFarmInfo.Init(info);
			// Add throws if the reply holds two entries with the same gid.
			friendFarmInfoDict.Add(friendFarmInfo.gid, friendFarmInfo);
		}

		if ((bool)DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
		{
			// 刷新好友庄园信息
			DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "ShowFriendFramInfo", null);
		}
	}

	/// <summary>
	/// 打开农场界面
	/// </summary>
	public void MsgOpenFarmDlg(Channel channel,  int msgNo, params object[] args)
	{
		// Hides the loading dialog that TryToOpenFarm showed, then runs the opening as a
		// coroutine.
		GlobalFunction.HideLoadingDlg(DlgConsts.sFarmDlg);
		U2DHelper.Instance.StartCoroutine(CoroutineOpenFarmDlg());
	}

	/// <summary>
	/// If the dialog is closed, it waits for the open to finish before calling InitFarmInfo, so the
	/// call reaches a live dialog; an open dialog is re-initialized in place with curFarmGid.
	/// </summary>
	IEnumerator CoroutineOpenFarmDlg()
	{
		if (!(bool)DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
		{
			yield return U2DHelper.Instance.StartCoroutine(MainDlg.CoroutineOpenDlg(DlgConsts.sFarmDlg));
			DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "InitFarmInfo", curFarmGid);
		}
		else
		{
			// 刷新庄园信息
			DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "InitFarmInfo", curFarmGid);
		}
	}

	/// <summary>
	/// 农田产出获得军令
	/// </summary>
	public void MsgAddCashByFruit(Channel channel,  int msgNo, params object[] args)
	{
		// args[0] is the amount gained and args[1] is the harvested ground's new state.
		int cash = (int)args[0];
		GroundImpl groundImpl = (GroundImpl)args[1];

		// The ground is looked up in the farm being viewed, not in a farm named by the message.
		Farm farm = GetFarmByGid(curFarmGid);
		if (farm == null)
		{
			return;
		}

		Ground ground = farm.GetGroundByIndex(groundImpl.index);
		if (ground == null)
		{
			return;
		}
		ground.UpdateGround(groundImpl);

		// ShowCash receives both the amount and the ground index, so the dialog can place the gain
		// on the right tile.
		Hashtable table = new Hashtable();
		table["cash"] = cash;
		table["index"] = ground.Index;

		if ((bool)DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
		{
			// 显示获取经验和粮草
			DlgMgr.SendMsg(DlgConsts.sFarmDlg, null, UICtlMsg.CM_CALL_METHOD, "ShowCash", table);
		}
	}

	/// <summary>
	/// 在我的好友排行榜显示庄园
	/// </summary>
	public List<FriendFarmInfo> GetFriendFarmInfoDict()
	{
		// Insertion sort by descending farmLevel: each entry goes before the first entry with a
		// lower level. For example, levels arriving 3, 5, 3 give [3], then [5,3], then [5,3,3], so
		// equal levels keep arrival order.
		List<FriendFarmInfo> showList = new List<FriendFarmInfo>();
		foreach(FriendFarmInfo friendFarmInfo in friendFarmInfoDict.Values)
		{
			if (showList.Count == 0)
			{
				showList.Add(friendFarmInfo);
			}
			else
			{
				// 插入合适的位置
				int i = 0;
				for (i = 0; i < showList.Count; i++)
				{
					FriendFarmInfo compareInfo = showList[i];
					if (compareInfo.farmLevel < friendFarmInfo.farmLevel)
					{
						break;
					}
					else
					{
						continue;
					}
				}
				showList.Insert(i, friendFarmInfo);
			}
		}
		return showList;
	}

	public string GetCurFarmGid()
	{
		return curFarmGid;
	}

	/// <summary>
	/// Changes the viewed farm without sending leave or view commands, unlike TryToOpenFarm and
	/// LeaveFarm.
	/// </summary>
	public void SetCurFarmGid(string gid)
	{
		curFarmGid = gid;
	}

	/// <summary>
	/// myFarm must already exist, because its OwnerGid is checked first; other farms come from
	/// farmDict, and an unknown GID returns null.
	/// </summary>
	public Farm GetFarmByGid(string gid)
	{
		if (gid.Equals(myFarm.OwnerGid))
		{
			return myFarm;
		}
		if (farmDict.ContainsKey(gid))
		{
			return farmDict[gid];
		}
		return null;
	}

	/// <summary>
	/// 尝试获取好友农场信息
	/// </summary>
	public void TryToGetFriendFarmInfo()
	{
		Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_GET_FRIEND_FARM_INFO_CODE);
	}

	/// <summary>
	/// 尝试打开农场界面
	/// </summary>
	public void TryToOpenFarm(string gid)
	{
		// The loading dialog is hidden again when MsgOpenFarmDlg arrives.
		GlobalFunction.ShowLoadingDlg(DlgConsts.sFarmDlg);
		// Reopening the same farm only re-sends VIEW; switching farms sends LEAVE for the old one
		// first. For example, viewing A and opening B sends LEAVE(A), then VIEW(B).
		if (curFarmGid.Equals(gid))
		{
			Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_VIEW_FARM_CODE, gid);
		}
		else
		{
			if (!curFarmGid.Equals(string.Empty))
			{
				Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_LEAVE_FARM_CODE, curFarmGid);
			}
			Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_VIEW_FARM_CODE, gid);
		}
		// curFarmGid changes at once, before any reply, so replies for the new farm already pass
		// the curFarmGid checks.
		curFarmGid = gid;
	}

	/// <summary>
	/// 尝试离开农场界面
	/// </summary>
	public void LeaveFarm()
	{
		if (!curFarmGid.Equals(string.Empty))
		{
			Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_LEAVE_FARM_CODE, curFarmGid);
		}
		curFarmGid = string.Empty;
	}

	/// <summary>
	/// 尝试浇水
	/// </summary>
	public void TryToWaterGround(int index)
	{
		// 1、当前是否在某个农场里
		// 2、是否为自身农场
		// 3、该土地是否已扩建
		// 4、该土地是否处于枯萎状态
		// 5、行动力是否可以
		if (curFarmGid.Equals(string.Empty))
		{
			return;
		}
		
		// Watering is allowed only on other players' farms.
		if (curFarmGid.Equals(myFarm.OwnerGid))
		{
			GlobalFunction.Prompt("不能给自己的庄园浇水");
			return;
		}

		if (!farmDict.ContainsKey(curFarmGid))
		{
			GlobalFunction.Prompt("找不到该庄园");
			return;
		}

		Farm farm = farmDict[curFarmGid];
		Ground ground = farm.GetGroundByIndex(index);
		if (ground == null)
		{
			GlobalFunction.Prompt("找不到该块土地");
			return;
		}
		
		// Only ground whose DamageType equals GROUND_DAMAGE_TYPE_GANHAN can be watered; the prompt
		// calls this the drought state.
		if (ground.DamageType != GlobalConst.GROUND_DAMAGE_TYPE_GANHAN)
		{
			GlobalFunction.Prompt("土地未处于干旱状态，不能浇水");
			return;
		}
		
		// Action points come from the player's own FFarm data, and watering needs at least 1.
		if (Singleton<MeMgr>.Instance.GetMe().GetFFarm().ActionPoint < 1)
		{
			GlobalFunction.Prompt("行动值不够，无法浇水");
			return;
		}

		Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_WATER_GROUND_CODE, curFarmGid, index);
	}

	/// <summary>
	/// 尝试扩建土地
	/// </summary>
	public void TryToAddGround(int index)
	{
		// 1、当前是否在某个农场里
		// 2、是否为自身农场
		// 3、该土地是否已扩建
		// 4、军令是否可以
		// 5、等级是否可以
		if (curFarmGid.Equals(string.Empty))
		{
			return;
		}
		
		if (!curFarmGid.Equals(myFarm.OwnerGid))
		{
			GlobalFunction.Prompt("不是自己的庄园，不能扩建土地");
			return;
		}
		
		// A ground index already in GroundDict counts as expanded.
		if (myFarm.GroundDict.ContainsKey(index))
		{
			GlobalFunction.Prompt("该块土地已经扩建，无需再次扩建");
			return;
		}

		Dictionary<string, int> addGroundConDic = GetAddGroundCondition(index); // 扩建土地的条件
		// An index with no config row is ignored with no prompt.
		if (addGroundConDic == null)
		{
			return;
		}

		// For example, with NeedLevel 5 and a farm at level 4, the player gets the prompt and no
		// command is sent.
		if (myFarm.Level < addGroundConDic["NeedLevel"])
		{
			GlobalFunction.Prompt(string.Format("扩建这块土地需要等级{0}级，你的等级不足。", addGroundConDic["NeedLevel"]));
			return;
		}

		// NeedCash is compared against the player's Cash, which the prompts call grain.
		if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash < addGroundConDic["NeedCash"])
		{
			GlobalFunction.Prompt(string.Format("扩建这块土地需要消耗{0}粮草，你的粮草不足。", addGroundConDic["NeedCash"]));
			return;
		}
		Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_ADD_GROUND_CODE, curFarmGid, index);

	}
	
	/// <summary>
	/// 尝试种植作物
	/// </summary>
	public void TryToPlantCrop(int index, int cropId)
	{
		// 1、当前是否在某个农场里
		// 2、是否为自身农场
		// 3、该土地是否已扩建
		// 4、该土地是否可以种植
		// 5、作物是否存在
		// 6、等级是否可以
		// 7、行动力是否可以
		if (curFarmGid.Equals(string.Empty))
		{
			return;
		}
		
		if (!curFarmGid.Equals(myFarm.OwnerGid))
		{
			GlobalFunction.Prompt("不是自己的庄园，不能种植作物");
			return;
		}

		if (!myFarm.GroundDict.ContainsKey(index))
		{
			GlobalFunction.Prompt("该块土地未扩建，无法种植作物");
			return;
		}
		
		// The ground is non-null here because of the ContainsKey check above.
		Ground ground = myFarm.GetGroundByIndex(index);
		if (!ground.CanPlant)
		{
			GlobalFunction.Prompt("该块土地现在不能种植作物");
			return;
		}

		CropData crop = Singleton<LoadObjectMgr>.Instance.GetObjectData<CropData>(cropId);
		if (crop == null)
		{
			GlobalFunction.Prompt("无法找到该作物，无法种植");
			return;
		}

		// A crop is refused when the farm level is too low, unless the crop has a VIP requirement
		// the player's VIP level meets (as FarmDlg marks it); VipLevel 0 means VIP never unlocks it.
		if (crop.FarmLevel > myFarm.Level && (crop.VipLevel == 0
		    || crop.VipLevel > Singleton<MeMgr>.Instance.GetMe().VipLevel))
		{
			GlobalFunction.Prompt("庄园等级不够，无法种植该作物");
			return;
		}

		// Planting needs both enough action points (PlantActionPoint) and enough cash (CostCash);
		// each shortfall has its own prompt.
		if (Singleton<MeMgr>.Instance.GetMe().GetFFarm().ActionPoint < crop.PlantActionPoint)
		{
			GlobalFunction.Prompt("你的行动值不够，无法种植该作物");
			return;
		}

		if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash < crop.CostCash)
		{
			GlobalFunction.Prompt("你的粮草不够，无法种植该作物");
			return;
		}
		
		Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_PLANT_CROP_CODE, curFarmGid, index, cropId);
	}
	
	/// <summary>
	/// 尝试收获作物
	/// </summary>
	public void TryToGetFruit(int index)
	{
		// 1、当前是否在某个农场里
		// 2、是否为自身农场
		// 3、该土地是否已扩建
		// 4、该土地是否可以收获
		if (curFarmGid.Equals(string.Empty))
		{
			return;
		}
		
		// On the player's own farm this is a normal harvest; on another farm it is the steal path
		// with extra checks.
		if (curFarmGid.Equals(myFarm.OwnerGid))
		{
			if (!myFarm.GroundDict.ContainsKey(index))
			{
				GlobalFunction.Prompt("该块土地未扩建，无法收获作物");
				return;
			}
			
			Ground ground = myFarm.GetGroundByIndex(index);
			if (!ground.IsWaitGet)
			{
				GlobalFunction.Prompt("该块土地的作物还不能收获");
				return;
			}
			
			Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_GET_FRUIT_CODE, curFarmGid, index);
		}
		else
		{
			if (!farmDict.ContainsKey(curFarmGid))
			{
				GlobalFunction.Prompt("找不到该庄园");
				return;
			}

			Farm farm = farmDict[curFarmGid];
			Ground ground = farm.GetGroundByIndex(index);
			if (ground == null)
			{
				GlobalFunction.Prompt("找不到该块土地");
				return;
			}

			if (!ground.IsWaitGet)
			{
				GlobalFunction.Prompt("该块土地的作物还不能收获");
				return;
			}

			// A ground that is already marked IsBeSteal cannot be taken from again.
			if (ground.IsBeSteal)
			{
				GlobalFunction.Prompt("该块土地已经被偷过，无法再偷取");
				return;
			}

			int cropId = ground.CropId;
			// Crop data supplies StealActionPoint; if the data is missing, the method returns
			// without a prompt.
			CropData crop = Singleton<LoadObjectMgr>.Instance.GetObjectData<CropData>(cropId);
			if (crop == null)
			{
				return;
			}
			if (Singleton<MeMgr>.Instance.GetMe().GetFFarm().ActionPoint < crop.StealActionPoint)
			{
				GlobalFunction.Prompt("你的行动值不够，无法收获该作物");
				return;
			}
			
			Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_GET_FRUIT_CODE, curFarmGid, index);
		}
	}

	/// <summary>
	/// 尝试收获所有作物
	/// </summary>
	public void TryToGetAllFruit()
	{
		// 1、当前是否在某个农场里
		// 2、是否为自身农场
		// 3、是否有作物可以收获
		if (curFarmGid.Equals(string.Empty))
		{
			return;
		}
		
		if (!curFarmGid.Equals(myFarm.OwnerGid))
		{
			GlobalFunction.Prompt("不是自己的庄园，不能一键收获作物");
			return;
		}
		
		// One GET_ALL command is sent as soon as any ripe ground is found; the remaining grounds
		// are not scanned.
		foreach (int index in myFarm.GroundDict.Keys)
		{
			Ground ground = myFarm.GroundDict[index];
			if (ground.IsWaitGet)
			{
				Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_GET_ALL_FRUIT_CODE, curFarmGid);
				return;
			}
		}
		// Reached only when no ground is ripe, including when GroundDict is empty.
		GlobalFunction.Prompt("现在没有可以收获的土地");
	}

	/// <summary>
	/// 尝试使用道具
	/// </summary>
	public void TryToUseItem(int index, int classId)
	{
		// IDs 5020 to 5022 are the catalyst items listed in GetAllItemShowInShop; IDs 5600 to 5604
		// are looked up as SentryData. Any other ID does nothing.
		if (classId >= 5020 && classId <= 5022)
		{
			if (!curFarmGid.Equals(myFarm.OwnerGid))
			{
				return;
			}

			Ground ground = myFarm.GetGroundByIndex(index);
			if (ground == null)
			{
				GlobalFunction.Prompt("找不到该块土地");
				return;
			}

			if (!ground.IsPlanting)
			{
				GlobalFunction.Prompt("该块土地未种植作物无法施肥");
				return;
			}

			// An item in stock is used directly; otherwise the player is offered a purchase,
			// except 5020, which the prompt says cannot be bought.
			int itemNeedNum = Singleton<ItemMgr>.Instance.GetItemAmount(classId);
			if (itemNeedNum > 0)
			{
				Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_USE_FERTILIZER_CODE, curFarmGid, classId, index);
			}
			else
			{
				if (classId != 5020)
				{
					Hashtable table = new Hashtable();
					table["index"] = index;
					table["classId"] = classId;
					GlobalFunction.ShowCfmDlg("你是否要购买一份催化剂，用于施肥？", CfmToBuyFertilizer, table);
				}
				else
				{
					GlobalFunction.Prompt("催化剂(低级)可在副本战斗中得到，不能购买");
				}

			}
		}
		else if (classId >= 5600 && classId <= 5604)
		{
			if (!curFarmGid.Equals(myFarm.OwnerGid))
			{
				return;
			}

			SentryData sentryData = Singleton<LoadObjectMgr>.Instance.GetObjectData<SentryData>(classId);
			if (sentryData == null)
			{
				return;
			}
			// The sentry's JunLing cost is compared against the player's GoldCoin.
			if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin < sentryData.JunLing)
			{
				GlobalFunction.Prompt("你的军令不足，无法购买");
			}
			else if (myFarm.sentry != null)
			{
				Hashtable table = new Hashtable();
				table["classId"] = classId;
				GlobalFunction.ShowCfmDlg("你已经有了哨兵，是否再次购买，并更新？", CfmToBuySentry, table);
			}
			else
			{
				Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_BUY_SENTRY_CODE, classId);
			}

		}
	}

	/// <summary>
	/// 购买催化剂确认
	/// </summary>
	public void CfmToBuyFertilizer(Hashtable table)
	{
		// The table comes from TryToUseItem and holds index and classId.
		int index = (int)table["index"];
		int classId = (int)table["classId"];
		ItemData itemData = Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId);
		
		if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin < itemData.JunLing)
		{
			GlobalFunction.Prompt(string.Format("你的军令不足，无法购买{0}", itemData.Name));
		}
		else
		{
			// The buy and use commands are sent back to back, without waiting for the purchase
			// reply.
			Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_BUY_ITEM_CODE, classId, 1, 2);
			Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_USE_FERTILIZER_CODE, curFarmGid, classId, index);
		}
	}


	/// <summary>
	/// 购买哨兵确认
	/// </summary>
	public void CfmToBuySentry(Hashtable table)
	{
		int classId = (int)table["classId"];
		Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_BUY_SENTRY_CODE, classId);
	}

	/// <summary>
	/// 尝试获取庄园操作日志信息
	/// </summary>
	public List<string> TryToGetOperLog()
	{
		// 1、当前是否在某个农场里
		// 2、是否为自身农场
		if (curFarmGid.Equals(string.Empty))
		{
			// Returns null when no farm is viewed or the viewed farm is not the player's, so
			// callers must handle null.
			return null;
		}
		
		if (!curFarmGid.Equals(myFarm.OwnerGid))
		{
			GlobalFunction.Prompt("不是自己的庄园，不能查看记录");
			return null;
		}

		return myFarm.ShowLogList;
	}

	public List<FarmShowInfo> GetAllItemShowInShop()
	{
		// Items (type 2) are added first in a fixed order; sentries are then inserted after them
		// in ascending JunLing order.
		List<FarmShowInfo> showList = new List<FarmShowInfo>();
		List<int> addList = new List<int>(); // 把要加的道具都扔进addList
		addList.Add(5020); // 催化剂(低级)
		addList.Add(5021); // 催化剂(中级)
		addList.Add(5022); // 催化剂(高级)

		foreach(int mVal in addList)
		{
			ItemData mItemData = Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(mVal);
			// Listed items whose SubType is not Farm are skipped.
			if (mItemData.SubType != (int)ItemData.ItemSubType.Farm)
			{
				continue;
			}
			FarmShowInfo farmShowInfo = new FarmShowInfo();
			farmShowInfo.classId = mItemData.ClassId;
			farmShowInfo.type = 2; // 道具
			showList.Add(farmShowInfo);
		}
		
		List<object> listSentry = Singleton<LoadObjectMgr>.Instance.GetObjectDataByType((int)DataType.SENTRY);
		foreach(object obj in listSentry)
		{
			if (obj == null)
			{
				continue;
			}
			
			SentryData sentryData = (SentryData)obj;
			
			FarmShowInfo farmShowInfo = new FarmShowInfo();
			farmShowInfo.classId = sentryData.ClassId;
			farmShowInfo.type = (int)DataType.SENTRY;
			farmShowInfo.junLing = sentryData.JunLing;

			if (showList.Count == 0)
			{
				showList.Add(farmShowInfo);
			}
			else
			{
				// 插入合适的位置
				int i = 0;
				// The loop steps past item entries, so sentries always land after them. For
				// example, with [I,I,I] and sentry costs 50 then 20: 50 is appended to give
				// [I,I,I,50], then 20 breaks at index 3 to give [I,I,I,20,50]. Equal costs go
				// after existing entries.
				for (i = 0; i < showList.Count; i++)
				{
					FarmShowInfo compareInfo = showList[i];
					if (compareInfo.type == 2)
					{
						continue;
					}
					if (compareInfo.junLing > sentryData.JunLing)
					{
						break;
					}
					else
					{
						continue;
					}
				}
				showList.Insert(i, farmShowInfo);
			}
		}
		return showList;
	}

	/// <summary>
	/// Lists every crop in ascending FarmLevel order, without filtering by the player's level; ties
	/// go after existing entries.
	/// </summary>
	public List<FarmShowInfo> GetCropCanUse()
	{
		List<FarmShowInfo> showList = new List<FarmShowInfo>();
		
		List<object> listCrops = Singleton<LoadObjectMgr>.Instance.GetObjectDataByType((int)DataType.CROP);
		foreach(object obj in listCrops)
		{
			if (obj == null)
			{
				continue;
			}
			
			CropData cropData = (CropData)obj;
			
			FarmShowInfo farmShowInfo = new FarmShowInfo();
			farmShowInfo.classId = cropData.ClassId;
			farmShowInfo.type = (int)DataType.CROP;
			farmShowInfo.level = cropData.FarmLevel;

			
			if (showList.Count == 0)
			{
				showList.Add(farmShowInfo);
			}
			else
			{
				// 插入合适的位置
				int i = 0;
				for (i = 0; i < showList.Count; i++)
				{
					FarmShowInfo compareInfo = showList[i];
					// Breaks at the first entry with a strictly higher level, so for levels 2, 1,
					// 2 the order becomes [1,2,2].
					if (compareInfo.level > cropData.FarmLevel)
					{
						break;
					}
					else
					{
						continue;
					}
				}
				showList.Insert(i, farmShowInfo);
			}
		}
		return showList;
	}

	/// <summary>
	/// 现在查看的是自己的庄园
	/// </summary>
	public bool IsMyFarm()
	{
		// Compares against the player's Gid from MeMgr rather than myFarm, so it works before
		// myFarm exists.
		if (curFarmGid.Equals(Singleton<MeMgr>.Instance.GetMe().Gid))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

}

/// <summary>
/// One entry in the shop or crop list: type is 2 for items, or DataType.SENTRY or DataType.CROP;
/// level is filled only for crops and junLing only for sentries.
/// </summary>
public class FarmShowInfo
{
	public int classId;
	public int type;
	public int level;
	public int junLing;
}
