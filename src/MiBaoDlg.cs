/*
 * Runs a two-mode panel that lists each MiBao type as a row in a scrollable grid. In treasure mode
 * a row shows its level and compose state and can open a row of pieces; in defense mode a row
 * offers a button that adds defense points. ChangeState picks the mode and starts the ShowMiBao
 * coroutine, which builds any missing rows, fills them through SetMiBaoPreob and opens again the
 * piece rows remembered in MiBaoItemList. Click handlers read the type or item class id back from
 * the button name and pass the request to MiBaoMgr, while message hooks and a repeating timer
 * redraw rows when item, player or compose data changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using U2D.Util;
using U2D.Mgrs;
using Sprite = U2D.ViewModel.Dlgs.Ctrls.Sprite;

public class MiBaoDlg : EmbedDlg
{
	/// <summary>
	/// Values of dlgState; ChangeState and SetMiBaoPreob render any value other than MIBAOSTATE as
	/// the defense mode.
	/// </summary>
	private const int MIBAOSTATE = 1;
	private const int DEFENSESTATE = 2;
	
	/// <summary>
	/// Item atlas taken in Create; setMiBaoItemPreob reads its UIAtlas for every piece icon, so it
	/// must be set before any piece row is built.
	/// </summary>
	private GameObject imgs = null;
	
	/// <summary>
	/// Main rows keyed by MiBao type; each is a grid child named the type followed by "0", e.g.
	/// type 3 gives "30", and UpdateCompose and OnShowItem rebuild paths from that name.
	/// </summary>
	private Dictionary<int, CmdTarget> MiBaoPreob = null;
	/// <summary>
	/// Open piece rows keyed by MiBao type, each named the type followed by "1", e.g. "31" for type
	/// 3.
	/// </summary>
	private Dictionary<int, CmdTarget> MiBaoItemPreob = null;
	/// <summary>
	/// Maps an item class id to the path of its piece cell; filled when a cell is created and
	/// emptied when its row is hidden, the mode changes or the dialog is cleaned up.
	/// </summary>
	private Dictionary<int, string> ItemClassIdToPath = null;
	/// <summary>
	/// Types whose piece row the player opened; unlike MiBaoItemPreob it outlives a switch to
	/// defense mode, so ShowMiBao can open those rows again.
	/// </summary>
	private List<int> MiBaoItemList = null;
	/// <summary>
	/// Scroll position saved before another dialog is opened, and restored at the end of ShowMiBao.
	/// </summary>
	private float scrollValue = 0;
	
	// 界面显示状态，防御界面或者是秘宝界面
    private int dlgState = MIBAOSTATE;	
	
	//update label callback
	private long updateLeftComposeTimer = -1;
	
	/// <summary>
	/// Lets only one CoroutineOneGeneral open the general info dialog at a time.
	/// </summary>
	private bool isOpening = false;
	
	
	/// <summary>
	/// The hooks registered here are removed only in Dispose; both lists must stay in step, or a
	/// disposed dialog keeps receiving callbacks.
	/// </summary>
	public MiBaoDlg(string name, CmdTarget parent) : base(name, parent)
	{
		AddMsg(UICtlMsg.BN_CLICKED, "DefenseBtn", new UIMsgTransDelegate.MsgFunc(OnDefenseBtn));
		AddMsg(UICtlMsg.BN_CLICKED, "AvengeBtn", new UIMsgTransDelegate.MsgFunc(OnAvengeBtn));
		AddMsg(UICtlMsg.BN_CLICKED, "MiBaoBtn", new UIMsgTransDelegate.MsgFunc(OnMiBaoBtn));
		
		MiBaoPreob = new Dictionary<int, CmdTarget>();
		MiBaoItemPreob = new Dictionary<int, CmdTarget>();
		
		ItemClassIdToPath = new Dictionary<int, string>();
		MiBaoItemList = new List<int>();
		
		MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_ITEM_INFO_CODE, HookRefreshItemInfo);
		MessageDispatcher.RegisterHook(MessageCode.MSG_REMOVE_ITEM_LIST_CODE, HookRefreshItemInfo);
		MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookUpdatePlayerInfo);
	}
	
	public override void Dispose()
	{
		MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_ITEM_INFO_CODE, HookRefreshItemInfo);
		MessageDispatcher.UnregisterHook(MessageCode.MSG_REMOVE_ITEM_LIST_CODE, HookRefreshItemInfo);
		MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookUpdatePlayerInfo);
		
		base.Dispose();
	}
	
	public override bool Create()
	{
		if (!base.Create())
		{
			return false;
		}
		
		// The atlas is fetched before ChangeState because ShowMiBao may build piece rows that need
		// it.
		imgs = Singleton<ProjectObjectMgr>.Instance.Take("itemAtlas");
		
		// ChangeState is called directly because dlgState already equals MIBAOSTATE, and
		// TryToChangeState would skip the first render.
		ChangeState(MIBAOSTATE);
		
		AudioClipUtil.AddUISound("MiBaoDlg", "DefenseBtn", "button_click");
		AudioClipUtil.AddUISound("MiBaoDlg", "AvengeBtn", "button_click");
		AudioClipUtil.AddUISound("MiBaoDlg", "MiBaoBtn", "button_click");
		
		UITweenUtil.AddButtonTween(GetCmdTarget("DefenseBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("AvengeBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("MiBaoBtn"));
		CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));
		SendMsg("Scroll Bar", UICtlMsg.SBM_SET_VISIBLE, false, 0);
		
		// 弹开动画  
		GlobalFunction.TweenOpenDlg(this);

		return true;
	}

	public override void Cleanup(CtlContext ctx)
	{
		// The countdown stops before the rows go, so UpdateCompose never looks up rows that no
		// longer exist.
		if (updateLeftComposeTimer != -1)
		{
			TimerUtil.DeleteTimer(updateLeftComposeTimer);
			updateLeftComposeTimer = -1;
		}
		
		CleanAllMiBaoItem();
		CleanAllMiBao();
		
		if(ItemClassIdToPath != null)
		{
			ItemClassIdToPath.Clear();
		}
		
		base.Cleanup(ctx);
	}
	
	// delete all MiBaoItemPreob
	private void CleanAllMiBaoItem()
	{
		if (MiBaoItemPreob != null && MiBaoItemPreob.Count > 0)
		{
			// Each row is disposed before the map is cleared; Clear alone would leave the grid
			// children alive.
			foreach (int id in MiBaoItemPreob.Keys)
			{
				CmdTarget preob = MiBaoItemPreob[id];
				preob.Dispose();
			}
			
			MiBaoItemPreob.Clear();
		}
		
		// Reposition closes the gaps in the grid left by the removed rows.
		CmdTarget Grid = GetCmdTarget("Panel/Grid");
		if (Grid != null)
		{
			Grid.GetComponent<UIGrid>().Reposition();
		}
	}
	
	// delete all MiBaoPreob
	private void CleanAllMiBao()
	{
		if (MiBaoPreob != null && MiBaoPreob.Count > 0)
		{
			foreach (int id in MiBaoPreob.Keys)
			{
				CmdTarget preob = MiBaoPreob[id];
				preob.Dispose();
			}
			
			MiBaoPreob.Clear();
		}
		
		CmdTarget Grid = GetCmdTarget("Panel/Grid");
		if (Grid != null)
		{
			Grid.GetComponent<UIGrid>().Reposition();
		}
	}
	
	private void InitUpdateCompose()
	{
		// Schedules UpdateCompose through TimerUtil with 500 ms values; the id is kept so it can
		// be deleted, and callers test it for -1 so that a second timer is not started.
		updateLeftComposeTimer = TimerUtil.SetTimer(500, 500, new System.Threading.TimerCallback(UpdateCompose), null);
	}

	/// <summary>
	/// One countdown tick: rows that are not composing get their TimeDesc hidden, and composing
	/// rows show the time left until composeFinishTime. When a tick finds no composing type, the
	/// timer deletes itself and resets the id to -1, so SetMiBaoPreob can start a new one later.
	/// </summary>
	private void UpdateCompose(object state)
	{
		Dictionary<int, MiBaoInfo> infoDic = Singleton<MiBaoMgr>.Instance.GetAllMiBaoInfo();
		bool isComposeItem = false;
		foreach(int type in infoDic.Keys)
		{
			MiBaoInfo info = infoDic[type];
			
			if (info.isComposing == false)
			{
				string tempDescName = string.Format("Panel/Grid/{0}0/TimeDesc", type);
				// Expects a main row to exist for every type the manager returns.
				GetCmdTarget(tempDescName).Visibled = false;
				continue;
			}
			
			isComposeItem = true;
			
			long finishTime = info.composeFinishTime;
			
			string tempDescName1 = string.Format("Panel/Grid/{0}0/TimeDesc", type);
			GetCmdTarget(tempDescName1).Visibled = true;
			string str = GlobalFunction.UpdateLeftTime(finishTime, string.Empty);
			GetCmdTarget<Label>(tempDescName1).Text = str;
		}
		
		if (!isComposeItem)
		{
			TimerUtil.DeleteTimer(updateLeftComposeTimer);
			updateLeftComposeTimer = -1;
		}
	}

	public CtlMsgObject OnDefenseBtn(object param, object paramEx)
	{
		TryToChangeState(DEFENSESTATE);
		return null;
	}
	
	public CtlMsgObject OnMiBaoBtn(object param, object paramEx)
	{
		TryToChangeState(MIBAOSTATE);
		return null;
	}
	
	public CtlMsgObject OnAvengeBtn(object param, object paramEx)
	{
		Singleton<MiBaoMgr>.Instance.TryToOpenRevengeDlg();
		
		// Saves the scroll position so the next ShowMiBao restores it.
		scrollValue = SendMsg("Scroll Bar", UICtlMsg.SBM_GET_VALUE, 0, 0).GetValue<float>();
		
		return null;
	}
	
	/// <summary>
	/// Clicking the current mode does nothing, so rows are not refilled without need.
	/// </summary>
	private void TryToChangeState(int state)
	{
		if (state == dlgState)
		{
			return;
		}
		ChangeState(state);
	}
	
	private void ChangeState(int state)
	{
		// Both modes swap the button pair and show the player's defense total; leaving treasure
		// mode also stops the countdown, because defense rows hide their TimeDesc labels.
		dlgState = state;
		if (dlgState == MIBAOSTATE)
		{
			GetCmdTarget("MiBaoBtn").Visibled = false;
			GetCmdTarget("DefenseBtn").Visibled = true;
			GetCmdTarget("DefenseDesc").Visibled = true;
			GetCmdTarget<Label>("DefenseDesc").Text = Singleton<MeMgr>.Instance.GetMe().GetFMiBao().defense.ToString();
		}
		else
		{
			GetCmdTarget("MiBaoBtn").Visibled = true;
			GetCmdTarget("DefenseBtn").Visibled = false;
			GetCmdTarget("DefenseDesc").Visibled = true;
			GetCmdTarget<Label>("DefenseDesc").Text = Singleton<MeMgr>.Instance.GetMe().GetFMiBao().defense.ToString();
			if (updateLeftComposeTimer != -1)
			{
				TimerUtil.DeleteTimer(updateLeftComposeTimer);
				updateLeftComposeTimer = -1;
			}
			// Piece rows only exist in the treasure view; MiBaoItemList keeps them for replay.
			CleanAllMiBaoItem();
			// Drops the paths of the destroyed piece cells, so setMiBaoItemPreob can add the same
			// class ids again when the rows are rebuilt.
			ItemClassIdToPath.Clear();
		}
		
		StartCoroutine(ShowMiBao());
	}
	
	/// <summary>
	/// After waiting for the end of the frame, builds a main row for each type that has config and
	/// no row yet. Its buttons are renamed to "type,Name" so that a click passes the type. Every
	/// row is then filled, positioned and shown. It stops when there is no data, and it skips types
	/// whose config is null.
	/// </summary>
	public IEnumerator ShowMiBao()
	{
		yield return new WaitForEndOfFrame();
		
		Dictionary<int, MiBaoInfo> allMiBaoInfo = Singleton<MiBaoMgr>.Instance.GetAllMiBaoInfo();
		
		if(allMiBaoInfo == null || allMiBaoInfo.Count == 0)
		{
			yield break;
		}
		
		CmdTarget Grid = GetCmdTarget("Panel/Grid");
		CmdTarget Panel = GetCmdTarget("Panel");
		
		CmdTarget ob = null;

		foreach (int type in allMiBaoInfo.Keys)
		{
			// Stops building if the dialog was hidden while the coroutine waited or looped.
			if (!Visibled)
			{
				yield break;
			}
			
			MiBaoInfo info = allMiBaoInfo[type];
			MiBaoConfig config = Singleton<MiBaoMgr>.Instance.GetMiBaoConfigByType(type);
			if (config == null)
			{
				continue;
			}
			
			if (!MiBaoPreob.ContainsKey(type))
			{
				ob = CreateCmdTarget("MiBaoShowInfo", Grid);
		        ob.name = type.ToString() + "0";
		
		        CmdTarget btn = GetCmdTarget("Panel/Grid/" + ob.name + "/ShowItemBtn");
		        // A name such as "3,ShowItemBtn" is what the handlers split on ',' to get type 3
		        // back.
		        btn.name = type.ToString() + "," + btn.name;
		
		        btn = GetCmdTarget("Panel/Grid/" + ob.name + "/HideItemBtn");
		        btn.name = type.ToString() + "," + btn.name;
		
		        btn = GetCmdTarget("Panel/Grid/" + ob.name + "/ComposeBtn");
		        btn.name = type.ToString() + "," + btn.name;
		
		        btn = GetCmdTarget("Panel/Grid/" + ob.name + "/Defense1Btn");
		        btn.name = type.ToString() + "," + btn.name;
		        btn = GetCmdTarget("Panel/Grid/" + ob.name + "/background");
		        // Dragging a row's background scrolls the whole panel.
		        btn.AddComponent<UIDragPanelContents>().draggablePanel = Panel.GetComponent<UIDraggablePanel>();
		        MiBaoPreob.Add(type, ob);
		        ob.Visibled = true;
			}
			
			SetMiBaoPreob(MiBaoPreob[type], info, config);
			ob = MiBaoPreob[type];
	        // Rows stay hidden until the grid has been repositioned below, and then they are all
	        // shown together.
	        ob.Visibled = false;
		}
		
		// With hideInactive false, the hidden rows still get positions from Reposition.
		Grid.GetComponent<UIGrid>().hideInactive = false;
        Grid.GetComponent<UIGrid>().Reposition();

        foreach (int type in MiBaoPreob.Keys)
        {
            ob = MiBaoPreob[type];
	        if (ob != null)
	        {
	            ob.Visibled = true;
	        }
        }

        // 播放物品动画
        foreach (int type in MiBaoItemList)
        {
            // Opens remembered piece rows again by calling the click handler with the name a
            // button would pass; defense mode opens none.
            if (dlgState == MIBAOSTATE)
            {
                OnShowItem(type + ",ShowItemBtn", null);
            }
        }
        
        // The saved position is applied only after the rows exist, so the bar has content to
        // scroll.
        SendMsg("Scroll Bar", UICtlMsg.SBM_SET_VALUE, scrollValue, 0);
        
        GetComponent<UIPanel>().Refresh();
	}
	
	/// <summary>
	/// Fills one main row. In treasure mode the status is chosen in this order: composing, waiting
	/// to be collected, can compose, and otherwise the plain description.
	/// </summary>
	private void SetMiBaoPreob(CmdTarget ob, MiBaoInfo info, MiBaoConfig config)
	{
		string preobNameStr = string.Format("Panel/Grid/{0}", ob.name);	
		
		GetCmdTarget<Sprite>(string.Format("{0}/MiBaoImg ( Sprite )", preobNameStr)).OnSetSprite(config.icon);
		GetCmdTarget<Label>(string.Format("{0}/Name", preobNameStr)).Text = config.name;
		
		string levelStr = string.Empty;
		// Levels of 100 and above show MAX, e.g. 99 shows "99" and 100 shows "MAX".
		if (info.level < 100)
		{
			levelStr = info.level.ToString();
		}
		else
		{
			levelStr = "MAX";
		}
		
		GetCmdTarget<Label>(string.Format("{0}/Level", preobNameStr)).Text = levelStr;
		if (dlgState == MIBAOSTATE)
		{
			// Handlers are bound to the renamed button names, so the click parameter is a string
			// such as "3,ShowItemBtn".
			ob.AddMsg(UICtlMsg.BN_CLICKED, string.Format("{0},ShowItemBtn", info.type), new UIMsgTransDelegate.MsgFunc(OnShowItem));
			ob.AddMsg(UICtlMsg.BN_CLICKED, string.Format("{0},HideItemBtn", info.type), new UIMsgTransDelegate.MsgFunc(OnHideItem));
			ob.AddMsg(UICtlMsg.BN_CLICKED, string.Format("{0},ComposeBtn", info.type), new UIMsgTransDelegate.MsgFunc(OnComposeBtn));
		
			GetCmdTarget(string.Format("{0}/{1},ShowItemBtn", preobNameStr, info.type)).Visibled = true;
			GetCmdTarget(string.Format("{0}/{1},HideItemBtn", preobNameStr, info.type)).Visibled = false;
			GetCmdTarget(string.Format("{0}/{1},Defense1Btn", preobNameStr, info.type)).Visibled = false;
			
			GetCmdTarget(string.Format("{0}/Maxlevel", preobNameStr)).Visibled = true;
			GetCmdTarget<Label>(string.Format("{0}/Maxlevel", preobNameStr)).Text = "最大等级:" + 100;
			if (info.isComposing)
			{
				GetCmdTarget(string.Format("{0}/Desc", preobNameStr)).Visibled = false;
				GetCmdTarget(string.Format("{0}/StateDesc", preobNameStr)).Visibled = true;
				GetCmdTarget<Label>(string.Format("{0}/StateDesc", preobNameStr)).Text = "正在合成中...";
				GetCmdTarget(string.Format("{0}/{1},ComposeBtn", preobNameStr, info.type)).Visibled = true;
				CmdTarget composeBtn = GetCmdTarget(string.Format("{0}/{1},ComposeBtn", preobNameStr, info.type));
				// The collider is turned off so the button cannot be clicked while composing; the
				// waiting and can-compose branches turn it back on.
				composeBtn.GetComponent<BoxCollider>().enabled = false;
				// One timer covers every composing type, so it is started only when none is
				// running.
				if (updateLeftComposeTimer == -1)
				{
					InitUpdateCompose();
				}
			}
			else if (info.isWaitGet)
			{
				GetCmdTarget(string.Format("{0}/Desc", preobNameStr)).Visibled = false;
				GetCmdTarget(string.Format("{0}/TimeDesc", preobNameStr)).Visibled = false;
				GetCmdTarget(string.Format("{0}/StateDesc", preobNameStr)).Visibled = true;
				GetCmdTarget<Label>(string.Format("{0}/StateDesc", preobNameStr)).Text = "点击领取秘宝";
				GetCmdTarget(string.Format("{0}/{1},ComposeBtn", preobNameStr, info.type)).Visibled = true;
				CmdTarget composeBtn = GetCmdTarget(string.Format("{0}/{1},ComposeBtn", preobNameStr, info.type));
				composeBtn.GetComponent<BoxCollider>().enabled = true;
			}	
			else if (info.isCanCompose)
			{
				GetCmdTarget(string.Format("{0}/Desc", preobNameStr)).Visibled = false;
				GetCmdTarget(string.Format("{0}/TimeDesc", preobNameStr)).Visibled = false;
				GetCmdTarget(string.Format("{0}/StateDesc", preobNameStr)).Visibled = true;
				GetCmdTarget<Label>(string.Format("{0}/StateDesc", preobNameStr)).Text = "点击合成秘宝";
				GetCmdTarget(string.Format("{0}/{1},ComposeBtn", preobNameStr, info.type)).Visibled = true;
				CmdTarget composeBtn = GetCmdTarget(string.Format("{0}/{1},ComposeBtn", preobNameStr, info.type));
				composeBtn.GetComponent<BoxCollider>().enabled = true;
			}	
			else
			{
				GetCmdTarget(string.Format("{0}/StateDesc", preobNameStr)).Visibled = false;
				GetCmdTarget(string.Format("{0}/TimeDesc", preobNameStr)).Visibled = false;
				GetCmdTarget(string.Format("{0}/Desc", preobNameStr)).Visibled = true;
				GetCmdTarget<Label>(string.Format("{0}/Desc", preobNameStr)).Text = config.desc;
				GetCmdTarget(string.Format("{0}/{1},ComposeBtn", preobNameStr, info.type)).Visibled = false;
			}	
		}
		else
		{
			// Defense mode shows only the add-defense button.
			GetCmdTarget(string.Format("{0}/{1},ShowItemBtn", preobNameStr, info.type)).Visibled = false;
			GetCmdTarget(string.Format("{0}/{1},HideItemBtn", preobNameStr, info.type)).Visibled = false;
			GetCmdTarget(string.Format("{0}/{1},ComposeBtn", preobNameStr, info.type)).Visibled = false;
			GetCmdTarget(string.Format("{0}/{1},Defense1Btn", preobNameStr, info.type)).Visibled = true;
			ob.AddMsg(UICtlMsg.BN_CLICKED, string.Format("{0},Defense1Btn", info.type), new UIMsgTransDelegate.MsgFunc(OnAddDefense));
			
			GetCmdTarget(string.Format("{0}/StateDesc", preobNameStr)).Visibled = false;
			GetCmdTarget(string.Format("{0}/TimeDesc", preobNameStr)).Visibled = false;
			
			// The Maxlevel label is reused to show this type's defense points.
			GetCmdTarget<Label>(string.Format("{0}/Maxlevel", preobNameStr)).Text = "防御点数：" + info.defensePoint;
			GetCmdTarget(string.Format("{0}/Desc", preobNameStr)).Visibled = true;
			GetCmdTarget<Label>(string.Format("{0}/Desc", preobNameStr)).Text = config.desc;
		}
	}
	
	public CtlMsgObject OnComposeBtn(object param, object paramEx)
	{
		// The parameter is the button name, e.g. "3,ComposeBtn" gives type 3; when neither flag
		// below is set, as while composing, the click does nothing.
		string[] strs = param.ToString().Split(',');
		int type = int.Parse(strs[0]);
		MiBaoInfo info = Singleton<MiBaoMgr>.Instance.GetMiBaoInfoByType(type);
		if (info.isCanCompose)
		{
			Singleton<MiBaoMgr>.Instance.TryToCompose(type);
		}
		else if (info.isWaitGet)
		{
			Singleton<MiBaoMgr>.Instance.TryToGetMiBao(type);
		}
		
		return null;
	}
	
	public CtlMsgObject OnAddDefense(object param, object paramEx)
	{
		string[] strs = param.ToString().Split(',');
		int type = int.Parse(strs[0]);
		// Each click asks for one defense point for this type.
		Singleton<MiBaoMgr>.Instance.TryToAddMiBaoDefense(type, 1);
		
		return null;
	}
	
	/// <summary>
	/// Records the type as open, builds its piece row once and swaps Show for Hide on its main row.
	/// ShowMiBao also calls it to open remembered rows again.
	/// </summary>
	public CtlMsgObject OnShowItem(object param, object paramEx)
	{	
		string[] strs = param.ToString().Split(',');
		int type = int.Parse(strs[0]);
		
		if (!MiBaoItemList.Contains(type))
		{
			MiBaoItemList.Add(type);
		}
		
		if (!MiBaoItemPreob.ContainsKey(type))
		{
			Dictionary<int, MiBaoConfig> miBaoConfig = Singleton<MiBaoMgr>.Instance.GetAllMiBaoConfig();
			// The dictionary indexer throws if the type has no config.
			MiBaoConfig config = miBaoConfig[type];
			CmdTarget Grid = GetCmdTarget("Panel/Grid");
			
			CmdTarget Panel = GetCmdTarget("Panel");
			
			CmdTarget ob = CreateCmdTarget("MiBaoShowItemInfo", Grid);
            // The name, e.g. "31" for type 3, must be set before setMiBaoItemPreob, which builds
            // its cell paths from it.
            ob.name = type + "1" ;
            ob.AddComponent<UIDragPanelContents>().draggablePanel = Panel.GetComponent<UIDraggablePanel>();
            ob.Visibled = true;
            setMiBaoItemPreob(ob, config);

            Grid.GetComponent<UIGrid>().Reposition();
            
            MiBaoItemPreob.Add(type, ob);
		}
		
		GetCmdTarget(string.Format("Panel/Grid/{0}0/{1},ShowItemBtn", type, type)).Visibled = false;
		GetCmdTarget(string.Format("Panel/Grid/{0}0/{1},HideItemBtn", type, type)).Visibled = true;
		
		return null;
	}
	
	public CtlMsgObject OnHideItem(object param, object paramEx)
	{
		string[] strs = param.ToString().Split(',');
		int type = int.Parse(strs[0]);
		
		CmdTarget ob;
		// If the row was never built there is nothing to hide, and the list and buttons are left
		// as they are.
		if (!MiBaoItemPreob.TryGetValue(type, out ob))
		{
			return null;
		}
		if (MiBaoItemList.Contains(type))
		{
			MiBaoItemList.Remove(type);
		}
		ob.Dispose();
        MiBaoItemPreob.Remove(type);
		
		// Removes the cell paths of this type's pieces so a later opening can add them again.
		List<int> itemClassIdList = Singleton<MiBaoMgr>.Instance.GetMiBaoConfigByType(type).classIdList;
		for (int i = 0; i < itemClassIdList.Count; i++)
		{
			ItemClassIdToPath.Remove(itemClassIdList[i]);
		}
		
		CmdTarget Grid = GetCmdTarget("Panel/Grid");
		Grid.GetComponent<UIGrid>().Reposition();
		
		// The bar is moved to 0 and back so the saved position is applied again to the grid just
		// repositioned.
		float tempScrollValue = SendMsg("Scroll Bar", UICtlMsg.SBM_GET_VALUE, 0, 0).GetValue<float>();
		SendMsg("Scroll Bar", UICtlMsg.SBM_SET_VALUE, 0f, 0);
		SendMsg("Scroll Bar", UICtlMsg.SBM_SET_VALUE, tempScrollValue, 0);
		
		GetCmdTarget(string.Format("Panel/Grid/{0}0/{1},ShowItemBtn", type, type)).Visibled = true;
        GetCmdTarget(string.Format("Panel/Grid/{0}0/{1},HideItemBtn", type, type)).Visibled = false;
        
        return null;
	}
	
	/// <summary>
	/// For each class id in the config, in order, uses the rows Level1, Level2 and so on (index 0
	/// goes to Level1). It builds the item cell only once, then refreshes the icon and owned count
	/// on every call.
	/// </summary>
	private void setMiBaoItemPreob(CmdTarget ob, MiBaoConfig config)
	{
		string preobNameStr = string.Format("Panel/Grid/{0}", ob.name);
		
		List<int> itemClassIdList = config.classIdList;
		
		for (int i = 0; i < itemClassIdList.Count; i++)
		{
			// Stops if the dialog was hidden.
			if (!Visibled)
			{
				return;
			}
			
			int classId = itemClassIdList[i];
			
			CmdTarget RowOb = GetCmdTarget(string.Format("{0}/Level{1}", preobNameStr, i+1));
			CmdTarget MiBaoItemOb = GetCmdTarget(string.Format("{0}/Level{1}/{2}", preobNameStr, i+1, classId));
			if (MiBaoItemOb == null)
			{
				MiBaoItemOb = CreateCmdTarget("MiBaoItemInfo", RowOb);
				MiBaoItemOb.name = classId.ToString();
				MiBaoItemOb.Visibled = true;
				
				// 务必先设置Name，以便在行为 ClickPerformer 中查找根节点，并作为ParamObject传给 OnRobBtn
				CmdTarget Item = GetCmdTarget(string.Format("{0}/Level{1}/{2}/ItemBtn", preobNameStr, i+1, classId));
				Item.name = classId.ToString();
				MiBaoItemOb.AddMsg(UICtlMsg.BN_CLICKED, Item.name, new UIMsgTransDelegate.MsgFunc(OnRobBtn));
				
				// The path is recorded only when the cell is created, so a refresh never adds the
				// same class id twice.
				ItemClassIdToPath.Add(classId, string.Format("{0}/Level{1}/{2}", preobNameStr, i+1, classId));	
			}
			
			string iconId = Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId).Icon;
			
			Sprite itemSprite = GetCmdTarget<Sprite>(string.Format("{0}/Level{1}/{2}/ItemImg ( Sprite )", preobNameStr, i+1, classId));
			itemSprite.OnSetUIAtlas(imgs.GetComponent<UIAtlas>());
			itemSprite.OnSetSprite(iconId);
			
			// 防止物品图片变形
			IAtlas.Sprite sprite = imgs.GetComponent<UIAtlas>().GetSprite(iconId);
			// Scaling to 70% of the atlas sprite's outer size keeps its proportions, e.g. 100x80
			// becomes 70x56.
			itemSprite.OnSetScale(sprite.outer.width * 0.7f, sprite.outer.height * 0.7f);

			int count = Singleton<ItemMgr>.Instance.GetItemAmount(classId);
			GetCmdTarget<Label>(string.Format("{0}/Level{1}/{2}/Num", preobNameStr, i+1, classId)).Text = count.ToString();
		}
	}
	
	public CtlMsgObject OnRobBtn(object param, object paramEx)
	{
		// The button was renamed to the bare class id, so the whole parameter parses as the id.
		int classId = int.Parse(param.ToString());
		
		Singleton<MiBaoMgr>.Instance.TryToOpenRobDlg(classId);
		// Saves the scroll position so the next ShowMiBao restores it.
		scrollValue = SendMsg("Scroll Bar", UICtlMsg.SBM_GET_VALUE, 0, 0).GetValue<float>();
		
		return null;
	}
	
	/// <summary>
	/// Redraws one type's rows only if they exist; it creates none.
	/// </summary>
	public void RefershOneMiBao(int type)
	{
		MiBaoInfo info = Singleton<MiBaoMgr>.Instance.GetMiBaoInfoByType(type);
		MiBaoConfig config = Singleton<MiBaoMgr>.Instance.GetMiBaoConfigByType(type);
		
		if (info == null || config == null)
		{
			return;
		}
		
		if (MiBaoPreob != null && MiBaoPreob.ContainsKey(type))
		{
			CmdTarget ob = MiBaoPreob[type];
			SetMiBaoPreob(ob, info, config);
		}
		
		if (MiBaoItemPreob != null && MiBaoItemPreob.ContainsKey(type))
		{
			CmdTarget ob = MiBaoItemPreob[type];
			setMiBaoItemPreob(ob, config);
		}
	}
	
	public void HookRefreshItemInfo(int msgNo)
	{
		// 物品信息更新回调
		if (!Visibled)
		{
			return;
		}
		
		if (MiBaoItemPreob == null || MiBaoItemPreob.Count == 0)
		{
			return;
		}
		
		// Item counts changed, so every open piece row is redrawn to match ItemMgr.
		foreach(int id in MiBaoItemPreob.Keys)
		{
			MiBaoConfig miBaoConfig = Singleton<MiBaoMgr>.Instance.GetMiBaoConfigByType(id);
			setMiBaoItemPreob(MiBaoItemPreob[id], miBaoConfig);
		}
	}
	
	public void HookUpdatePlayerInfo(int msgNo)
	{
		if (!Visibled)
		{
			return;
		}
		
		// Treasure mode also shows the defense label, but this hook refreshes it only in defense
		// mode.
		if (dlgState != DEFENSESTATE)
		{
			return;
		}
		
		GetCmdTarget<Label>("DefenseDesc").Text = Singleton<MeMgr>.Instance.GetMe().GetFMiBao().defense.ToString();
	}
	
	/// <summary>
	/// Expects int entries "type" and "generalId"; a generalId of 0 means there is no general to
	/// show.
	/// </summary>
	public void DoWhenGetMiBao(Hashtable table)
	{
		int type = (int)table["type"];
		int generalId = (int)table["generalId"];
		
		RefershOneMiBao(type);
		
		if (generalId != 0)
		{
			StartCoroutine(CoroutineOneGeneral(generalId));
		}
	}
	
	/// <summary>
	/// Opens GeneralInfoDlg, waits for it, then sends it this one general with MiBaoDlg as the
	/// dialog to return to. It ends early for an unknown id or while another open is running.
	/// </summary>
	private IEnumerator CoroutineOneGeneral(int id)
	{
		ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(id);
		if(general == null)
		{
			yield break;
		}
		
		if (isOpening)
		{
			yield break;
		}
		// Set before the yield so that a second call during the open is turned away; it is reset
		// only after SetInfo is sent.
		isOpening = true;
		
		yield return StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralInfoDlg"));

		List<ShowGeneral> generalList = new List<ShowGeneral>();
		generalList.Add(general);
		
		Hashtable table = new Hashtable();
		table["returnDlg"] = "MiBaoDlg";
		table["general"] = general;
		table["generalList"] = generalList;
		table["operatorId"] = true;
        DlgMgr.SendMsg("GeneralInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "SetInfo", table);
        
        isOpening = false;
	}
}
