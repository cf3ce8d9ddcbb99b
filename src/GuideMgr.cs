/*
 * Runs the client's new-player tutorials. Each tutorial type has a progress integer in
 * guideStateInfo, curGuideType names the one tutorial now running, and UICamera.acceptInputs holds
 * the list of controls the player may touch. Server guide info decides which types are still
 * unfinished. Each tutorial then steps through numbered sub-states: a Try/Guide method locks input
 * and starts a coroutine that opens GuideClickDlg or SystemMessageDlg to point at one control, and
 * a matching CS... handler, called after the player acts, advances the sub-state. Finishing a type
 * sets GUIDE_END, clears curGuideType and the input limits, and calls SaveGuideInfoToServer, which
 * keeps the entry in localSaveGuideInfo and resends it on a timer until the server echo matches;
 * entries still unacknowledged are written to local storage on Dispose and read back on Init.
 */
using UnityEngine;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Util;
using U2D.ViewModel.ViewMgrs;
using System.Collections.Generic;
using System.Collections;
using System;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;

/// <summary>
/// 客户端前端引导类型
/// 
/// destroyFourRune — 消除4连后奖励 
/// destroySkeleton — 消除骷髅 
/// useSkill — 释放技能（允许前端重发请求） 
/// setGeneralCombat1 — 设置武将上阵 剑
/// setGeneralCombat2 — 设置武将上阵 法杖
/// setGeneralCombat3 — 设置武将上阵 权杖
/// strengthGeneral — 强化武将
/// operRound — 显示指定回合 
/// combatBonus — 战斗奖励 
/// cancelSkill — 技能取消 
/// </summary>
public class GuideMgr : BaseMgrSingleton<GuideMgr>
{
    // GuideClickDlg 的方法名与 CreateGuideCmdTarget 参数表的键
    public const string CMD_SET_LEFT = "GuideToLeft";
    public const string CMD_SET_BOTTOM = "GuideToBottom";
    public const string CMD_SET_REL_TARGET = "SetRelativeCmdTarget";
    public const string CMD_CREATE_GUIDE_CMDTARGET = "CreateGuideCmdTarget";
    /// <summary>
    /// Each call site below spells "cloneCtlName" and "pos" literally rather than using these
    /// constants, so renaming a key here must be matched at every call site.
    /// </summary>
    public const string PARAM_CLONE_CTLNAME = "cloneCtlName";
    public const string PARAM_POS = "pos";
    // CombatGeneralInfoDlg 的释放技能按钮
    public const string BTN_CAST = "Cast";

    /// <summary>
    /// GUIDE_END (-1) is the finished marker that IsFinishGuideByType compares against. GUIDE_START
    /// (0) is written for a type the server reports as never run.
    /// </summary>
    private const int GUIDE_END					= -1;		//新手引导逻辑结束状态
    private const int GUIDE_START				= 0;		//新手引导逻辑开始状态
	
	/// <summary>
	/// Sub-state numbers are local to one tutorial and overlap across tutorials (several reuse 0 or
	/// 1), so a value only has meaning together with the field or guideStateInfo entry that holds
	/// it.
	/// </summary>
	private const int GSS_FOUR_RUNE_TIPS		= 1;		//消除4连提示状态
	private const int GSS_DESTROY_FOUR_RUNE		= 2;		//消除4连状态

	private const int GSS_SKELETON_DESTROY_TIPS = 1;		//消除骷髅提示状态
	private const int GSS_SKELETON_DESTROY 		= 2;		//消除骷髅状态
	
	private const int GSS_USE_SKILL_TIPS 		= 1;		//释放技能提示状态
	private const int GSS_CLICK_SKILL			= 2;		//点击技能状态
	private const int GSS_USE_SKILL				= 3;		//释放技能状态

	/// <summary>
	/// Collect-polar starts at 0, the same value as GUIDE_START; TryGuideCollectPolar sets this
	/// step directly.
	/// </summary>
	private const int GSS_COLLECT_POLAR_TIPS 	= 0;		//收集元素提示状态
	private const int GSS_COLLECT 				= 1;		//收集元素状态
	
	/// <summary>
	/// The set-general steps are stored in guideStateInfo itself rather than only in a field.
	/// GSS_CLICK_JUNYING equals GUIDE_START, so a type the server reports as unrun begins at the
	/// barracks step. CSGuideSetGeneralCombat walks 0→1→2→3→4→5 and then ends the type.
	/// </summary>
	private const int GSS_CLICK_JUNYING 		= 0;		//设置武将上阵-军营状态
	private const int GSS_SELECT_GENERAL		= 1;		//设置武将上阵-选择武将
	private const int GSS_CLICK_COMBAT 			= 2;		//设置武将上阵-点击武将出战	
	private const int GSS_SELECT_POS 			= 3;		//设置武将上阵-选择上阵位置
	private const int GSS_END_TIPS 				= 4;		//设置武将上阵-结束提示
	private const int GSS_CLS_DLG				= 5;		//设置武将上阵-关闭窗口
	
	/// <summary>
	/// Lottery steps are kept in guideStateInfo["dolottery"]; TryGuideEnteryLottery writes step 0
	/// when the tutorial starts.
	/// </summary>
	private const int GSS_LOTTERY_CLK_BTN		= 0;		//免费摇奖-点击抽奖按钮
	private const int GSS_LOTTERY_TIP			= 1;		//免费摇奖-摇奖提示
	private const int GSS_LOTTERY_DO_LOTTERY	= 2;		//免费摇奖-进行摇奖
	
	/// <summary>
	/// Round-tip steps are kept in guideStateInfo["operRound"]. A fresh type's 0 is GSS_MY_ROUND,
	/// so the player's own round is explained first and the opponent's round second.
	/// </summary>
	private const int GSS_MY_ROUND				= 0;		//指定回合-我的回合
	private const int GSS_OP_ROUND				= 1;		//指定回合-对方回合
	
	/// <summary>
	/// Rune-skill steps live only in curUseRuneSkillState, so they exist only for the current
	/// session.
	/// </summary>
	private const int GSS_USE_RUNESKILL_TIPS	= 1;		//使用符文技能-提示
	private const int GSS_CLICK_RUNESKILL		= 2;		//使用符文技能-点击技能
	private const int GSS_USE_RUNESKILL			= 3;		//使用符文技能-使用技能	
	private const int GSS_CANCEL_RUNESKILL		= 4;		//使用符文技能-取消使用符文技能
	
	/// <summary>
	/// Benefit steps live in gssBenefitState, not in guideStateInfo, so the stored value for
	/// "benefit" stays GUIDE_START until the final step writes GUIDE_END.
	/// </summary>
	private const int GSS_BENEFIT_CLICK_SHOUYE		= 1;		//福利引导-点击收音按钮
	private const int GSS_BENEFIT_TIP1				= 2;		//福利引导-提示1
	private const int GSS_BENEFIT_CLICK_FULI		= 3;		//福利引导-点击福利按钮
	private const int GSS_BENEFIT_CLICK_LINGQU		= 4;		//福利引导-点击领取按钮
	private const int GSS_BENEFIT_TIP2				= 5;		//福利引导-提示2
	private const int GSS_BENEFIT_CLICK_ZHANYI		= 6;		//福利引导-点击战役按钮
	
    /// <summary>
    /// Maps guide type to progress. InitGuideInfo seeds every entry of guideTypes as finished, and
    /// server and local data then reopen or override entries. Reads through the indexer throw
    /// KeyNotFoundException for a type that was never added.
    /// </summary>
    private Dictionary<string, int> guideStateInfo			= null;		//新手引导状态
    /// <summary>
    /// Maps guide type to a save that has not been confirmed yet. GUIDE_END means finish=true was
    /// sent and GUIDE_START means finish=false. An entry is removed only when the server echo
    /// carries the same value.
    /// </summary>
    private Dictionary<string, int> localSaveGuideInfo		= null;		//本地缓存需要保存到服务器的新手引导状态
    /// <summary>
    /// Holds -1 when no resend timer is armed.
    /// </summary>
    private long reSendResultTimerId	        		= -1;		//重发定时器
    /// <summary>
    /// Null or empty means no tutorial is running. Both IsCurGuideType and HasGuideExecute test
    /// with IsNullOrEmpty, so the string.Empty set on some abandon paths also counts as idle.
    /// </summary>
    private string curGuideType								= null;		//当前进行的新手引导类型
    /// <summary>
    /// Only these keys are seeded as finished and looked up in local storage. A type outside this
    /// list is reported unfinished by IsFinishGuideByType and throws on indexer reads until
    /// something writes it.
    /// </summary>
    private string[] guideTypes								= new string[]{
        "enterCombat", "destroyFourRune", "useSkill", "useSkill2", "useSkill3",
        "destroySkeleton", "setGeneralCombat4", "collectPolar", "operRound",
        "setGeneralCombat1", "setGeneralCombat2", "setGeneralCombat3", "strengthGeneral", //setGeneralCombat4应置于destroySkeleton之后
        "destroyUniversal", "dolottery", "combatBonus", "cancelSkill", "benefit",
        "guideCombat1", "guideCombat2", "guideComabt3", "enterWorldTips",
        "guideEnterCombat1", "guideEnterCombat2", "guideEnterCombat3", "guideLHLS",
    };	
	
	/// <summary>
	/// In-session sub-step fields for tutorials whose progress is not kept in guideStateInfo. Each
	/// holds GUIDE_END while its tutorial is idle or done.
	/// </summary>
	private int curGuideFourRuneState =  GUIDE_END;		//当前消除4连的引导状态
	private int curGuideSkeletonDestroyState = GUIDE_END;	//当前消除骷髅的引导状态
	private int curUseSkillState = GUIDE_END;				//当前释放技能的引导状态	
	private int curGuideCollectPolarState = GUIDE_END;		//当前收集元素的引导状态
	private int curGuideSGCState = GUIDE_END;				//当前设置出战武将的引导状态
	private int curUseRuneSkillState = GUIDE_END;			//当前使用符文技能的引导状态
	
	/// <summary>
	/// Starts at the int default 0, which matches none of the benefit step constants until
	/// tryClickShouYeBtn assigns one.
	/// </summary>
	private int gssBenefitState;							//当前使用福利的引导状态

    /// <summary>
    /// Registers both network handlers, restores pending saves from local storage, then builds
    /// guideStateInfo with every type finished; a later guide info message reopens the unfinished
    /// types.
    /// </summary>
    public override void Init()
    {
        base.Init();
        MessageDispatcher.RegisterCallback(MessageCode.MSG_GUIDE_INFO_CODE, OnMsgGuideInfo);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_SAVE_GUIDE_RESULT_CODE, OnMsgSaveGuideResult);
        // Must run before any UpdateGuideInfoFromServer call, because that method overlays
        // localSaveGuideInfo onto the server state and starts the resend loop when the dictionary
        // is non-empty.
        ReadLocalSaveGuideInfo();
        InitGuideInfo();
    }

    /// <summary>
    /// Undoes Init. It unregisters the handlers, lifts any input restriction, cancels a pending
    /// resend, writes unconfirmed saves to local storage so the next Init can resend them, and
    /// empties the state table.
    /// </summary>
    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_GUIDE_INFO_CODE, OnMsgGuideInfo);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_SAVE_GUIDE_RESULT_CODE, OnMsgSaveGuideResult);        
        if( null != UICamera.acceptInputs )
        {
        	ClearAcceptInput();
        }
        if (reSendResultTimerId != -1) {
        	TimerUtil.DeleteTimer(reSendResultTimerId);
        	reSendResultTimerId = -1;
        }
        // Pairs with ReadLocalSaveGuideInfo, which deletes each key after reading it, so a pending
        // entry lives either in memory or in local storage, not both.
        SaveLocalSaveGuideInfo();
        guideStateInfo.Clear();
        base.Dispose();
    }

    /// <summary>
    /// For every type in guideTypes that has a local-storage key, parses the stored string into
    /// localSaveGuideInfo and deletes the key. Values come from SaveLocalSaveGuideInfo as "-1" or
    /// "0"; for example, "-1" becomes GUIDE_END and is later resent with finish=true. A stored
    /// string that is not an integer makes int.Parse throw.
    /// </summary>
    private void ReadLocalSaveGuideInfo()
    {
        localSaveGuideInfo = new Dictionary<string, int>();
        foreach(var type in guideTypes)
        {
        	if( LocalStoreUtil.HasKey(type) )
        	{
        		var value = LocalStoreUtil.Get(type);
        		var stringValue = value.ToString();
        		var intValue = int.Parse(stringValue);
        		localSaveGuideInfo[type] = intValue;
        		LocalStoreUtil.Remove(type);
        	}
        }
    }

    /// <summary>
    /// Writes each pending entry as its integer text under the guide type key; returns at once when
    /// nothing is pending.
    /// </summary>
    private void SaveLocalSaveGuideInfo()
    {
    	if( null == localSaveGuideInfo || localSaveGuideInfo.Count == 0)
    	{
    		return;
    	}
    	foreach(var info in localSaveGuideInfo)
    	{
    		LocalStoreUtil.Put(info.Key, info.Value.ToString());
    	}
    }
	
	
    /// <summary>
    /// Returns true. Init recreates both dictionaries, so running Init again after Dispose rebuilds
    /// state from local storage and defaults.
    /// </summary>
    public override bool CanReInitialized { get { return true; } }	

    #region 网络处理
    /**
     * 新手引导信息
     */
    public void OnMsgGuideInfo(Channel channel, int msgNo, params object[] args)
    {
        // Only args[1], the GuideInfoImpl array, is used; it is cast without a type check.
        GuideInfoImpl[] infos = (GuideInfoImpl[])args[1];
        UpdateGuideInfoFromServer(infos);
    }
	
	/**
	 * 保存新手引导信息结果
	 */
	public void OnMsgSaveGuideResult(Channel channel, int msgNo, params object[] args)
	{
		// The echo carries the saved type and state. A matching pending value confirms the save
		// and drops the entry. A mismatch resends the pending value: for example, pending
		// GUIDE_END with echo 0 resends finish=true. An echo for a type with no pending entry is
		// ignored.
		string type = (string)args[0];
		int guideState = (int)args[1];
		if( localSaveGuideInfo.ContainsKey(type) )
		{
			int curLocalState = localSaveGuideInfo[type];
			if( curLocalState == guideState)
			{
				localSaveGuideInfo.Remove(type);
			}
			else
			{
				// The pending value chooses the finish flag, just as ResendGuideInfo does:
				// GUIDE_END sends true, and anything else sends false.
				if ( curLocalState == GUIDE_END )
				{
					SaveGuideInfoToServer(type, true);
				}
				else
				{
					SaveGuideInfoToServer(type, false);
				}					
			}		
		}
	}

    #endregion

	//初始化引导类型
    public void InitGuideInfo() {
        // Every type defaults to finished, so with no server data, or for types the server omits,
        // no tutorial ever starts.
        guideStateInfo = new Dictionary<string, int>();
        foreach (var type in guideTypes) {
            guideStateInfo[type] = GUIDE_END; //默认已结束
        }
    }
	
	//开启重发定时器，发送没有得到服务器回应的引导成功的引导
	public void StartResendTimer() 
	{		
        // Arms a one-shot resend. ResendGuideInfo deletes this timer and re-arms only if entries
        // remain. The arguments 5000 and 0 are passed to TimerUtil as given.
        reSendResultTimerId = TimerUtil.SetTimer(5000, 0, ResendGuideInfo, null);		
	}
	
	//重发没有得到服务器回应的引导成功的引导
	public void ResendGuideInfo( object state )
	{
		// Deletes its own timer and resets the id before doing anything else, then sends message
		// 10237 for every pending entry. When nothing is pending it returns without re-arming,
		// which is how the loop stops once every echo has matched.
		TimerUtil.DeleteTimer(reSendResultTimerId);
		reSendResultTimerId = -1;
		if( null == localSaveGuideInfo || localSaveGuideInfo.Count == 0)
		{
			return;
		}
		foreach(var info in localSaveGuideInfo)
		{
			if( info.Value == GUIDE_END )
			{
				CommunicateMgr.Instance.SendMessage(10237, new object[]{ info.Key, true });
			}
			else
			{
				CommunicateMgr.Instance.SendMessage(10237, new object[]{ info.Key, false });
			}
		}
		//若还有未保存的引导，再开个定时器
		StartResendTimer();
	}
	
	//保存引导成功到服务器
	public void SaveGuideInfoToServer(string type, bool finish)
	{
		// Records the pending value before sending, so an echo arriving straight away finds the
		// entry. The timer is the fallback when the echo never comes or does not match.
		if(finish)
		{
			localSaveGuideInfo[type] = GUIDE_END;
		}
		else
		{
			localSaveGuideInfo[type] = GUIDE_START;
		}
		StartResendTimer(); //开启重发定时器
		// The payload {type, finish} has the same shape ResendGuideInfo uses, so first sends and
		// resends look alike to the server.
		CommunicateMgr.Instance.SendMessage(10237, new object[]{ type, finish });
	}

    //从服务器端获取新手引导类型数量与状态
    public void UpdateGuideInfoFromServer(GuideInfoImpl[] infos)
    {		
    	// Saves left from an earlier session (restored in Init) start the resend loop here.
    	if( localSaveGuideInfo.Count != 0 )
    	{
    		StartResendTimer();
    	}
    	foreach(var info in infos)
    	{
    		// Count 0 means the player was never guided, so the type becomes GUIDE_START; any
    		// other count leaves the default GUIDE_END. For example, {useSkill, 0} gives 0 and
    		// {useSkill, 2} stays -1.
    		if(info.count == 0)
    		{
    			guideStateInfo[info.type] = GUIDE_START;	//0就是没引导过
    		}	
    	}
    	// Pending local values win over server data, so a finish the server has not confirmed
    	// stays finished locally. For example, server count 0 for "collectPolar" with pending -1
    	// results in -1.
    	foreach(var info in localSaveGuideInfo)
    	{
    		guideStateInfo[info.Key] = info.Value;
    	}
    }
	
	//是否完成引导 
    public bool IsFinishGuideByType(string type)  
    {
    	// A type missing from the table returns false, meaning it is treated as unfinished rather
    	// than finished.
    	int state = GUIDE_END;
    	if( ! guideStateInfo.TryGetValue(type, out state) )
    	{
    		return false;
    	}
    	return state == GUIDE_END ;    	
    }

	//当前类型的引导是否正在执行中
    public bool IsCurGuideType(string type) 
    {
		// Answers "may this type act now": true when no tutorial is running or when this same type
		// is running. It is therefore not a plain equality test.
		if( string.IsNullOrEmpty(curGuideType) )
		{
			//没有引导类型正在执行
			return true;
		}
		if ( curGuideType.Equals(type) )
		{
			return true;
		}
		return false;
    }
	
	//是否有引导类型正在执行
	public bool HasGuideExecute()
	{
		// Uses IsNullOrEmpty, so both null and string.Empty count as no tutorial running.
		if( string.IsNullOrEmpty(curGuideType) )
		{
			return false;
		}
		return true;
	}
	
	//清空界面可操作性
	public void ClearAcceptInput(){
		// Setting null removes the whitelist; Dispose and every tutorial end path call this.
		UICamera.acceptInputs = null;
	}
	
	//设置界面可操作性
	public void SetAcceptInput(System.Collections.Generic.List<GameObject> limitList){
		// Replaces any earlier whitelist with limitList, then lets GlobalFunction add modal dialog
		// inputs on top of it.
		UICamera.acceptInputs = limitList;
		
		GlobalFunction.AddModalDlgAcceptInput();
	}

	//设置界面所有操作不可执行
	public bool SetLimitAllInput()
	{
		// A list whose only entry is null is non-empty yet names no control, so it blocks guided
		// input until a later SetAcceptInput supplies the real target. Always returns true.
		System.Collections.Generic.List<GameObject> limitList = new System.Collections.Generic.List<GameObject>();
		limitList.Add(null);
		SetAcceptInput(limitList);
		return true;
	}
	
	//隐藏引导面板
	public void HideGuideClickDlg()
	{
		// Sends message 2 to the dialog only when message 4 returns true. HideSysMsgDlg below
		// follows the same pattern for SystemMessageDlg.
		if( DlgMgr.SendMsg("GuideClickDlg", null, 4, 0, 0).GetValue<bool>() )
		{
			DlgMgr.SendMsg("GuideClickDlg", null, 2, 0, 0);
		}		
	}
	private void HideSysMsgDlg()
	{
		if( DlgMgr.SendMsg("SystemMessageDlg", null, 4, 0, 0).GetValue<bool>() )
		{
			DlgMgr.SendMsg("SystemMessageDlg", null, 2, 0, 0);
		}		
	}
	
	//当玩家在操作引导时，点击了红点提示的按钮打开了其他界面，则需要将当前引导状态回退到上一步，防止发送了引导完成后的消息，导致引导重置的问题
	public void BackToLastGuideState(string type, int curState, int lastState)
	{
		// Only guideStateInfo[type] changes. curState is a by-value parameter, so a caller's field
		// such as curGuideSGCState keeps its old value until it re-reads the table, which the
		// set-general methods do on entry.
		curState = lastState;
		guideStateInfo[type] = curState;
	}
	
	//屏蔽按键的缩放效果
	public void ShieldTween(CmdTarget cmd)
	{
		// Null-safe. Disables the ButtonTweener on a highlighted control; every guided button's
		// CS... handler calls RecoverTween to re-enable it.
		if( null == cmd)
		{
			return;
		}
		ButtonTweener tween = cmd.GetComponent<ButtonTweener>();
		if( null != tween )
		{
			tween.enabled = false;
		}
	}
	
	//恢复按键的缩放效果
	public void RecoverTween(CmdTarget cmd)
	{
		if( null == cmd)
		{
			return;
		}
		ButtonTweener tween = cmd.GetComponent<ButtonTweener>();
		if( null != tween )
		{
			tween.enabled = true;
		}	
	}
	
	public void ResetGuideByType(string type)
	{
		// Writing 0 (GUIDE_START) reopens the type without touching curGuideType or pending saves.
		guideStateInfo[type] = 0;
	}
	
	public void SetCurGuideType(string type)
	{
		curGuideType = type;
	}
	
	public string GetCurGuideType()
	{
		return curGuideType;
	}

    public int GetGuideStateByType(string type)
    {
        return guideStateInfo[type];
    }
	
	public void SetGuideStateByType(string type, int state)
	{
        guideStateInfo[type] = state;
	}

    /// <summary>
    /// Ends the type locally only; callers such as GuideClickJunYing follow it with
    /// SaveGuideInfoToServer to record the finish.
    /// </summary>
    public void SetGuideEnd(string type)
    {
        guideStateInfo[type] = GUIDE_END;
        curGuideType = null;
    }
	
	//点击战役按钮的过程
    private IEnumerator ClickZhanYiBtn()
    {
		// Every coroutine first waits for GuideClickDlg or SystemMessageDlg to open, so the
		// messages that follow reach a loaded dialog.
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

        // When MainDlg's message 4 returns false, the tutorial step is abandoned: the overlay is
        // hidden, the type is released and the whitelist is cleared.
        if (! DlgMgr.SendMsg("MainDlg", null, 4, 0, 0).GetValue<bool>())
        {
			HideGuideClickDlg();
			curGuideType = null;
			ClearAcceptInput();
            yield break;
        }
		CmdTarget btn = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/ZhanYiBtn");
		GameObject btnObj = btn.GetComponent<Transform>().gameObject;

        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(btnObj);
        SetAcceptInput(limitList);
		ShieldTween(btn);

		CmdTarget panel = DlgMgr.GetCmdTarget("MainDlg", "Panel");
		CmdTarget grid = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid");
		Vector2 pos = new Vector2();
		// The pointer position is the sum of three parent-relative Pos values. For example, panel
		// (0,-300), grid (100,0) and button (50,20) give (150,-280).
		pos.x = panel.Pos.x + grid.Pos.x + btn.Pos.x;
		pos.y = panel.Pos.y + grid.Pos.y + btn.Pos.y;
		// Call order used throughout: place the pointer, register the relative target path, then
		// clone that control into GuideClickDlg at the same pos.
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", pos); //孤立存在，需要传入资源相对路径
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "MainDlg/Panel/Grid/ZhanYiBtn");
		string cloneCtlName = "MainDlg/Panel/Grid/ZhanYiBtn";  //修改成预设中的路径		
		//根据传入的预设相对路径，创建导引面板预设中相应的对象
		Hashtable table = new Hashtable();
		table["cloneCtlName"] = cloneCtlName;
		table["pos"] = pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", table);
    }
	
	//指引消除4连后的奖励
    public void GuideFourRuneDestroyTips()
    {
		// Runs only while "destroyFourRune" is unfinished and either idle or already current, and
		// not while its tip is already shown.
		if( IsFinishGuideByType("destroyFourRune") )
		{
			return;
		}
		if( ! IsCurGuideType("destroyFourRune") )
		{
			return;
		}
		
		if( curGuideFourRuneState == GSS_FOUR_RUNE_TIPS )
		{
            return;
		}
        
		//不是消除4连的情况下，不需要处理
        var ret = RuneMgr.Instance.GetCollisionInfo( CombatRoomMgr.Instance.GetRoom(), 4, string.Empty );                //选中三个符文变量
        if( null == ret )
        {
            return;
        }
		if( !SetLimitAllInput() )
		{
			return;
		}
		//关闭打开的详情界面
		CloseInfoDlg();
		// Claiming curGuideType here makes IsCurGuideType false for every other type until this
		// tutorial ends or is abandoned.
		curGuideType = "destroyFourRune";		//控制不能触发其他的引导
		curGuideFourRuneState = GSS_FOUR_RUNE_TIPS;
		U2DHelper.Instance.StartCoroutine( FourRuneDestroyTips() );
    }
	
    private IEnumerator FourRuneDestroyTips()
    {        
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "OpenTween"); //指引系统提示框出现
		
		string text = "每消除[FF0000]4个或更多[-]的同类型棋子，能[00FF00]额外获得1次[-]行动机会。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
    }
	
	//客户端指引 消除4连的奖励
	public void CSGuideForuRune()
	{
		// Called after the tip is dismissed; moves from tip (1) to destroy (2). The board is
		// checked again because it may have changed while the tip was showing.
		if( IsFinishGuideByType("destroyFourRune") )
		{
			return;
		}
		if( ! HasGuideExecute() )
		{
			return;
		}
		if(  ! IsCurGuideType("destroyFourRune") )
		{
			return;
		}
		if( curGuideFourRuneState != GSS_FOUR_RUNE_TIPS )
		{
            return;
		}
		curGuideFourRuneState = GSS_DESTROY_FOUR_RUNE;

        //不是消除4连的情况下，不需要处理
        var ret = RuneMgr.Instance.GetCollisionInfo(CombatRoomMgr.Instance.GetRoom(), 4, string.Empty);                //选中三个符文变量
        if (null == ret)
        {
			curGuideType = null;
			// Abandoning resets the state to 0 rather than GUIDE_END; the "already showing tips"
			// guard then lets GuideFourRuneDestroyTips start over later.
			curGuideFourRuneState = 0;
			ClearAcceptInput();
            return;
        }
		U2DHelper.Instance.StartCoroutine( GuideFourRune(ret) );
	}
	
	public IEnumerator GuideFourRune(Hashtable ret)
	{
		// Unpacks the collision result. "moveKey" holds two comma-separated board indices and
		// "collisionInfo" the match. It whitelists the two runes to swap, draws their clones and
		// the move arrow, marks the runes that will match, and then shows only the cover image.
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

        string moveKey = (string)ret["moveKey"];
        CollisionInfo info = (CollisionInfo)ret["collisionInfo"];
                
        SetLimitInput(moveKey);
        SetMoveRuneInfo(moveKey, info.polar);
        SetRuneBreath(moveKey, info);	
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "OnlyShowCoverImg"); //孤立存在，需要传入资源相对路径	
	}
	
	//客户端指引 消除4连奖励后
	public void CSAfterFourRune()
	{
		// Called once the move has been made in state 2: releases input and overlay, marks the
		// type finished and queues the save.
		if( IsFinishGuideByType("destroyFourRune") )
		{
			return;
		}
		if(  ! IsCurGuideType("destroyFourRune") )
		{
			return;
		}
		if( curGuideFourRuneState != GSS_DESTROY_FOUR_RUNE )
		{
            return;
		}
		ClearAcceptInput();
		HideGuideClickDlg();
		curGuideFourRuneState = GUIDE_END;
		curGuideType = null;
		guideStateInfo["destroyFourRune"] = GUIDE_END;
		SaveGuideInfoToServer("destroyFourRune", true);
	}
	
	//指引消除骷髅
    public void GuideSkeletonDestroyTips()
    {
		// Same flow as the four-rune tutorial, but it searches for a 3-rune match of polar
		// "attack".
		if( IsFinishGuideByType("destroySkeleton") )
		{
			return;
		}
		if( ! IsCurGuideType("destroySkeleton") )
		{
			return;
		}
		if( curGuideSkeletonDestroyState == GSS_SKELETON_DESTROY_TIPS )
		{
            return;
		}
		
		//不是消除骷髅的情况下，不需要处理
        var ret = RuneMgr.Instance.GetCollisionInfo(CombatRoomMgr.Instance.GetRoom(), 3, "attack");                //选中三个符文变量
        if (null == ret)
        {
            return;
        }
		if( !SetLimitAllInput() )
		{
			return;
		}
		//关闭打开的详情界面
		CloseInfoDlg();
		
		// The state is set before curGuideType here, the reverse of the four-rune flow; nothing
		// reads them in between.
		curGuideSkeletonDestroyState = GSS_SKELETON_DESTROY_TIPS;
		curGuideType = "destroySkeleton";
		U2DHelper.Instance.StartCoroutine( SkeletonDestroyTips() );
    }
	
    private IEnumerator SkeletonDestroyTips()
    {        
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "OpenTween"); //指引系统提示框出现
		
		string text = "减少敌方生命值最直接的方法是消除[FF0000]骷髅[-]，消除骷髅造成的伤害，与己方主公[FF0000]基础攻击力[-]有关。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
	}
	
	//客户端指引 消除骷髅
	public void CSSkeletonDestroy()
	{
		// Moves the skeleton tutorial from tip (1) to destroy (2) after the tip is dismissed,
		// checking the board again first.
		if( IsFinishGuideByType("destroySkeleton") )
		{
			return;
		}
		if( ! HasGuideExecute() )
		{
			return;
		}
		if(  ! IsCurGuideType("destroySkeleton") )
		{
			return;
		}
		if( curGuideSkeletonDestroyState != GSS_SKELETON_DESTROY_TIPS )
		{
            return;
		}
		curGuideSkeletonDestroyState = GSS_SKELETON_DESTROY;
		
		//不是消除骷髅的情况下，不需要处理
        var ret = RuneMgr.Instance.GetCollisionInfo(CombatRoomMgr.Instance.GetRoom(), 3, "attack");                //选中三个符文变量
        if (null == ret)
        {
			curGuideType = null;
			// Reset to 0 rather than GUIDE_END, so a later GuideSkeletonDestroyTips call can
			// retry.
			curGuideSkeletonDestroyState = 0;
			ClearAcceptInput();
            return;
        }
		U2DHelper.Instance.StartCoroutine( GuideSkeletonDestroy(ret) );
	}
	
	private IEnumerator GuideSkeletonDestroy(Hashtable ret)
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

        string moveKey = (string)ret["moveKey"];
        CollisionInfo info = (CollisionInfo)ret["collisionInfo"];           
        SetLimitInput(moveKey);                
        SetMoveRuneInfo(moveKey, info.polar); 
        SetRuneBreath(moveKey, info);
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "OnlyShowCoverImg"); //孤立存在，需要传入资源相对路径	
	}
	
	//客户端指引 消除骷髅奖励后
	public void CSAfterDestroySkeleton()
	{
		// Finishes the skeleton tutorial from state 2 and queues its save.
		if( IsFinishGuideByType("destroySkeleton") )
		{
			return;
		}
		if(  ! IsCurGuideType("destroySkeleton") )
		{
			return;
		}
		if( curGuideSkeletonDestroyState != GSS_SKELETON_DESTROY )
		{
            return;
		}
		ClearAcceptInput();
		HideGuideClickDlg();
		curGuideSkeletonDestroyState = GUIDE_END;
		curGuideType = null;
		guideStateInfo["destroySkeleton"] = GUIDE_END;
		SaveGuideInfoToServer("destroySkeleton", true);
	}
		
	//指引释放技能
    public void GuideUseSkillTips(string type)
    {
		// Shared by "useSkill", "useSkill2" and "useSkill3". Only "useSkill" shows the system tip
		// first; the other two go straight to the click-general step.
		if( IsFinishGuideByType(type) )
		{
			return;
		}
		if( ! IsCurGuideType(type) )
		{
			return;
		}
		// The repeat guard applies only to "useSkill"; for the other types, re-entry restarts the
		// flow from the tip state.
		if( type == "useSkill" && curUseSkillState == GSS_USE_SKILL_TIPS)
		{
            return;
		}
		if( !SetLimitAllInput() )
		{
			return;
		}
		CloseInfoDlg();
		
		curGuideType = type;		
		curUseSkillState =  GSS_USE_SKILL_TIPS;
		if("useSkill" == type)
		{
			U2DHelper.Instance.StartCoroutine( DealWithGuideUseSkill() );
		}
		else
		{
			CSGuideUseSkillAfterClkSysBack(type);
		}
    }
	
    private IEnumerator DealWithGuideUseSkill()
    {
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "OpenTween"); //指引系统提示框出现
		
		string text = "当武将收集到足够的对应元素后，即可[FF0000]释放技能[-]。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
	}
	
	//客户端指引 释放技能 需要发送协议
	public void CSGuideUseSkillAfterClkSysBack(string type)
	{
		// Moves from tip (1) to click (2) and clears the input block. It then finds the first
		// combat general whose slot-0 active skill is active. With no such general it returns,
		// leaving state 2, curGuideType still set and input unlimited.
		if( IsFinishGuideByType(type) )
		{
			return;
		}
		if( ! HasGuideExecute() )
		{
			return;
		}
		if(  ! IsCurGuideType(type) )
		{
			return;
		}
		if( curUseSkillState != GSS_USE_SKILL_TIPS )
		{
            return;
		}
		curUseSkillState = GSS_CLICK_SKILL;
		ClearAcceptInput();
		
		var room = CombatRoomMgr.Instance.GetRoom(); 	   			
		var player = room.GetCombatPlayer();				
		var combatCts = player.GetAllCombatGeneral(); 	
		
		string ctlName = string.Empty;
		// Null generals, generals without a slot-0 CombatActiveSkill, and inactive skills are all
		// skipped; the first match wins.
		foreach(var cc in combatCts)
		{
			if( null == cc )
			{
				continue;
			}
			var skill = cc.GetSkillByPos<CombatActiveSkill>(0);
			if( null == skill )
			{
				continue;
			}		
			if( ! skill.getFActive().IsActive)
			{
				continue;
			}	
			ctlName = SkillMgr.Instance.GetObjectNameByShowGeneralId(cc.Id);
			break;
		}
		
		if( string.IsNullOrEmpty(ctlName) )
		{
			return;
		}
		
		if( !SetLimitAllInput() )
		{
			return;
		}
		U2DHelper.Instance.StartCoroutine( GuideClickSkill(ctlName) );
	}
	
	//引导点击武将，为释放技能做准备 限制战斗界面所有能点击的都不能点
	private IEnumerator GuideClickSkill(string ctlName)
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

		CmdTarget ob = DlgMgr.GetCmdTarget("FightDlg", ctlName);
		
		// The clickable button sits at "<name>/0/<name>"; for example, "Hero2" gives
		// "Hero2/0/Hero2".
		string btnName = ctlName + "/0/" + ctlName;
		CmdTarget skillBtn = DlgMgr.GetCmdTarget("FightDlg", btnName);
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(skillBtn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		
		CmdTarget imgOb = DlgMgr.GetCmdTarget("FightDlg", ctlName + "/0/BackImg3 ( Sprite )");
		Vector2 pos = new Vector2(0, 0);
		// x adds the BackImg3 offset to the general's x, while y uses only the general's y, so the
		// left-pointing arrow lines up with that image.
		pos.x = ob.Pos.x + imgOb.Pos.x;
		pos.y = ob.Pos.y;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToLeft", pos); //孤立存在，需要传入资源相对路径	
		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "FightDlg/" + ctlName);
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "FightDlg/" + ctlName;
		param["pos"] = ob.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
		
		//GuideClickDlg界面创建预设的相应路径
		CmdTarget cloneOb = DlgMgr.GetCmdTarget("GuideClickDlg", ctlName);
		// The clone made in GuideClickDlg is named after ctlName; its "0/Label3" child is hidden
		// when present.
		if( null != cloneOb )
		{
			CmdTarget cdOb = cloneOb.GetCmdTarget("0/Label3");
	        if( null != cdOb)
	        {
	        	cdOb.Visibled = false;
	        }
		}		
	}
	
	//客户端指引 点击技能后
	public void CSAfterClickSkill(string type)
	{
		// Called after the general is clicked in state 2; moves to state 3 and points at the Cast
		// button on CombatGeneralInfoDlg.
		if( IsFinishGuideByType(type) )
		{
			return;
		}
		if( ! HasGuideExecute() )
		{
			return;
		}
		if(  ! IsCurGuideType(type) )
		{
			return;
		}
		if( curUseSkillState != GSS_CLICK_SKILL )
		{
            return;
		}
		curUseSkillState = GSS_USE_SKILL;
		HideGuideClickDlg();
		
		if( !SetLimitAllInput() )
		{
			return;
		}
		U2DHelper.Instance.StartCoroutine( GuideUseSkill() );
	}
	
	private IEnumerator GuideUseSkill( )
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

        // Without a Cast button the overlay and whitelist are dropped, but curGuideType and state
        // 3 stay, so CSUseSkill can still finish the type.
        var btn = DlgMgr.GetCmdTarget("CombatGeneralInfoDlg", "Cast");
        if (null == btn)
        {
			HideGuideClickDlg();
			ClearAcceptInput();
            yield break;
        }

		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(btn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(btn);
		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", btn.Pos); //孤立存在，需要传入资源相对路径		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "CombatGeneralInfoDlg/Cast");
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "CombatGeneralInfoDlg/Cast";
		param["pos"] = btn.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	//客户端指引 释放技能
	public void CSUseSkill(string type)
	{
		// Finishes whichever skill type is passed in, from state 3 only, and queues its save.
		if( IsFinishGuideByType(type) )
		{
			return;
		}
		if( ! HasGuideExecute() )
		{
			return;
		}
		if(  ! IsCurGuideType(type) )
		{
			return;
		}
		if( curUseSkillState != GSS_USE_SKILL )
		{
            return;
		}
		guideStateInfo[type] = GUIDE_END;
		curUseSkillState = GUIDE_END;
		curGuideType = null;
		HideGuideClickDlg();
		ClearAcceptInput();
		SaveGuideInfoToServer(type, true);		
	}
	
	//可能在引导某个武将使用技能期间，点击战囊、武将图标，这时需要将当前引导结束掉
	public void RemoveCurGuideUseSkillType()
	{
		// Abandons any of the three skill tutorials without saving. guideStateInfo is unchanged,
		// so the tutorial can run again, and curUseSkillState keeps its last value.
		if( ! HasGuideExecute() )
		{
			return;
		}
		if( curGuideType.Equals("useSkill") || curGuideType.Equals("useSkill2") || curGuideType.Equals("useSkill3") )
		{
			curGuideType = null;
			HideGuideClickDlg();
			HideSysMsgDlg();
			ClearAcceptInput();
		}			
	}
	
	public string GetCurGtSkill()
	{
		// Returns the first unfinished skill type in the fixed order useSkill, useSkill2,
		// useSkill3, or null when all three are done.
		if( ! IsFinishGuideByType("useSkill") )
		{
			return "useSkill";
		}
		if( ! IsFinishGuideByType("useSkill2") )
		{
			return "useSkill2";
		}
		if( ! IsFinishGuideByType("useSkill3") )
		{
			return "useSkill3";
		}
		return null;
	}

    //引导收集元素
    public void TryGuideCollectPolar()
    {
		// Starts only when no other tutorial is running, unlike the four-rune and skeleton
		// tutorials, which also accept their own type.
		if( IsFinishGuideByType("collectPolar") )
		{
			return;
		}
		if( HasGuideExecute() )
		{
			return;
		}
		
        var hm = RuneMgr.Instance.GetCollisionInfo(CombatRoomMgr.Instance.GetRoom(), 3, string.Empty);                //选中三个符文变量
        if ( null == hm )
        {
            return;
        }
		bool limit = SetLimitAllInput();
		if( !limit )
		{
			return;
		}
		CloseInfoDlg();
		
		curGuideType = "collectPolar";
		curGuideCollectPolarState = GSS_COLLECT_POLAR_TIPS;
		U2DHelper.Instance.StartCoroutine( GuideCollectTips() );
    }
	
	//关闭详情界面
	private void CloseInfoDlg()
	{
		// An open player-info dialog gets "CreateDlgWhenEnterCombat" with 0, while an open
		// general-info dialog is sent message 2.
		if( DlgMgr.SendMsg("CombatPlayerInfoDlg", null, 4, 0, 0).GetValue<bool>() )	//玩家信息界面
		{
			DlgMgr.SendMsg("CombatPlayerInfoDlg", null, 26, "CreateDlgWhenEnterCombat", 0);
		}
		if( DlgMgr.SendMsg("CombatGeneralInfoDlg", null, 4, 0, 0).GetValue<bool>() )	//武将信息界面，会触发教程引导消除骷髅，需要重新创建骷髅的引导指针
		{
			DlgMgr.SendMsg("CombatGeneralInfoDlg", null, 2, 0, 0);
		}
	}
    private IEnumerator GuideCollectTips()
    {        
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "OpenTween"); //指引系统提示框出现
		
		string text = "[FF0000]3个及3个以上[-]同色棋子相连，即产生消除，消除的同时可收集对应颜色的元素。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
	}
	
	//客户端指引 收集符文提示
	public void CSGuideCollectTips()
	{
		// Does not check for a finished type; it depends on the tip state (0), which only
		// TryGuideCollectPolar sets. Moves to collect (1).
		if(  ! IsCurGuideType("collectPolar") )
		{
			return;
		}		
		if( curGuideCollectPolarState != GSS_COLLECT_POLAR_TIPS )
		{
            return;
		}
		curGuideCollectPolarState = GSS_COLLECT;
        var ret = RuneMgr.Instance.GetCollisionInfo(CombatRoomMgr.Instance.GetRoom(), 3, string.Empty);                //选中三个符文变量
        if (null == ret)
        {
			curGuideType = null;
			curGuideCollectPolarState = 0;
			ClearAcceptInput();
            return;
        }
		U2DHelper.Instance.StartCoroutine( GuideCollect(ret) );
	}
	
	public IEnumerator GuideCollect(Hashtable ret)
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

        string moveKey = (string)ret["moveKey"];
        CollisionInfo info = (CollisionInfo)ret["collisionInfo"];
                
        SetLimitInput(moveKey);
        SetMoveRuneInfo(moveKey, info.polar);
        SetRuneBreath(moveKey, info);		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "OnlyShowCoverImg"); //孤立存在，需要传入资源相对路径
	}
	
    /// <summary>
    /// Parses "a,b" into two board indices with the smaller first; for example, "13,12" gives src
    /// 12 and dest 13. Any split that yields other than two parts returns silently, and non-numeric
    /// parts throw from int.Parse. When either rune is missing, the earlier whitelist stays in
    /// place.
    /// </summary>
    public void SetLimitInput(string indexStr)
    {
        if (string.IsNullOrEmpty(indexStr))
            return;
        string[] sArray = indexStr.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        if (null == sArray || sArray.Length != 2)
            return;
        int index1 = int.Parse(sArray[0]);
        int index2 = int.Parse(sArray[1]);

        int srcIndex = index1 < index2 ? index1 : index2;
        int destIndex = index1 < index2 ? index2 : index1;
		ShowRune rune1 = ShowRuneMgr.Instance.GetRuneByIndex(srcIndex);
		ShowRune rune2 = ShowRuneMgr.Instance.GetRuneByIndex(destIndex);
		
		if( null == rune1 || null == rune2)
		{
			return;
		}

        System.Collections.Generic.List<GameObject> limitList = new System.Collections.Generic.List<GameObject>();
        limitList.Add(rune1.gameObject);
        limitList.Add(rune2.gameObject);
        SetAcceptInput(limitList);
    }

    /// <summary>
    /// Uses the same "a,b" parsing as SetLimitInput. It clones both swap runes into GuideClickDlg
    /// (runes of the target polar breathe), then positions the arrow, which is placed relative to
    /// those clones.
    /// </summary>
    public void SetMoveRuneInfo(string indexStr, string polar)
    {
        if (string.IsNullOrEmpty(indexStr))
            return;
        string[] sArray = indexStr.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        if (null == sArray || sArray.Length != 2)
            return;
        int index1 = int.Parse(sArray[0]);
        int index2 = int.Parse(sArray[1]);

        int srcIndex = index1 < index2 ? index1 : index2;
        int destIndex = index1 < index2 ? index2 : index1;
        ShowRune rune1 = ShowRuneMgr.Instance.GetRuneByIndex(srcIndex);
        ShowRune rune2 = ShowRuneMgr.Instance.GetRuneByIndex(destIndex);
        CreateTempShowRune(rune1, polar);
        CreateTempShowRune(rune2, polar);
        GuideMoveRune(index1, index2);
    }
	
	//处理点击移动箭头的提示
	private void GuideMoveRune(int index1, int index2)
	{
        // Converts the ordered pair to a direction code via ShowRuneMgr and offsets the arrow 30
        // units from the lower-index rune's clone.
        int src = index1 < index2 ? index1 : index2;
        int dest = index1 < index2 ? index2 : index1;
        int moveDir = ShowRuneMgr.Instance.GetMoveDirByIndex(src, dest);
        ShowRune rune1 = ShowRuneMgr.Instance.GetRuneByIndex(src);
		
		Vector2 dlgPos = Vector2.zero;
		string ctlName = string.Empty;
		// Codes 3 and 0 use the vertical sprite with y -30 and +30, and 1 uses the horizontal
		// sprite with x -30. Any other code falls through to x +30. For example, a clone at
		// (100,50) with code 1 gives (70,50).
		if( moveDir == 3)
		{
			dlgPos.y = -30;
			ctlName = "VerMoveSprite";
		}
		else if( moveDir == 0 )
		{
			dlgPos.y = 30;
			ctlName = "VerMoveSprite";
		}
		else if ( moveDir == 1)
		{
			dlgPos.x = -30;
			ctlName = "HorMoveSprite";
		}
		else
		{
			dlgPos.x = 30;
			ctlName = "HorMoveSprite";
		}
		
		// Looks up the clone by the rune's name, so CreateTempShowRune must already have run for
		// rune1; SetMoveRuneInfo guarantees this order.
		CmdTarget ob = DlgMgr.GetCmdTarget("GuideClickDlg", rune1.name);
		dlgPos.x += ob.Pos.x;
		dlgPos.y += ob.Pos.y;

		CmdTarget moveOb = DlgMgr.GetCmdTarget("GuideClickDlg", ctlName);
		moveOb.Visibled = true;
		moveOb.Pos = dlgPos;
	}
	
	//选中要交换的符文
	public void ShowSelectRune( string ctlName, bool show)
	{
		// Acts only while one of the three board tutorials is running and GuideClickDlg's message
		// 4 returns true.
		if( ! HasGuideExecute() )
		{
			return;
		}
		if( ! IsCurGuideType("collectPolar") && ! IsCurGuideType("destroyFourRune") && ! IsCurGuideType("destroySkeleton") )
		{
			return;
		}
		if( !DlgMgr.SendMsg("GuideClickDlg", null, 4, 0, 0).GetValue<bool>() )
		{
			return;
		}
		if(show)
		{
			CmdTarget rune = DlgMgr.GetCmdTarget("GuideClickDlg", ctlName);
			if( null == rune )
			{
				return;
			}
			CmdTarget moveOb = DlgMgr.GetCmdTarget("GuideClickDlg", "SelectImg");
			moveOb.Visibled = show;
			moveOb.Pos = rune.Pos;
		}
		else
		{
			// Hiding goes through message 3 with false on the "SelectImg" child rather than
			// through Visibled.
			DlgMgr.SendMsg("GuideClickDlg", "SelectImg", 3, false, 0);
		}
	}
	
	//创建一个临时的引导符文
	private void CreateTempShowRune( ShowRune rune, string polar)
	{
        // Projects the rune's world position through the scene camera to screen space, then back
        // through the UI camera, so the clone sits over the real rune in the UI layer.
        Camera uiCamera = ProjectObjectMgr.Instance.Take("Fight UI Root (2D)/Camera").camera;
        Camera sceneCamera = ProjectObjectMgr.Instance.Take("tk2dCamera").camera;
        Vector3 temp = sceneCamera.WorldToScreenPoint(rune.transform.position);
        Vector3 newPos = uiCamera.camera.ScreenToWorldPoint(temp);
		bool attack = false;
		if( rune.polar.Equals("attack"))
		{
			attack = true;
		}
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "TempRunePrefab";
		param["ctlName"] = rune.name;
		param["pos"] = newPos;
		param["attack"] = attack ;
		param["spriteName"] = rune.CurrentSprite.CurrentSprite.name;
		// "breath" is true only for runes of the target polar; "attack" flags runes whose polar is
		// "attack".
		param["breath"] = rune.polar.Equals(polar);
        
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateTempRune", param);
	}
	
	//客户端指引 收集符文
	public void CSAfterCollectPolar()
	{
		// Finishes collect-polar from state 1 and queues its save.
		if( IsFinishGuideByType("collectPolar") )
		{
			return;
		}
		if(  ! IsCurGuideType("collectPolar") )
		{
			return;
		}		
		if( curGuideCollectPolarState != GSS_COLLECT )
		{
            return;
		}
		ClearAcceptInput();
		HideGuideClickDlg();
		curGuideCollectPolarState = GUIDE_END;
		curGuideType = null;
		guideStateInfo["collectPolar"] = GUIDE_END;
		SaveGuideInfoToServer("collectPolar", true);
	}
	
	//设置元素引导时，显示气息的符文，涉及到当前位置、移动后的位置
	public void SetRuneBreath(string indexStr, CollisionInfo info)
	{
		// Walks info.count runes from info.index, stepping in info.dir with GetIndexByDir, and
		// clones each rune not already in GuideClickDlg. For example, count 3 from index 10 visits
		// index 10 and then two further indices along dir.
		int startIndex = info.index;
		int dir = info.dir;
		ShowRune rune = ShowRuneMgr.Instance.GetRuneByIndex(startIndex);
		if( null == rune )
		{
			return;
		}
        CmdTarget runeCmd = DlgMgr.GetCmdTarget("GuideClickDlg", rune.name);		
		if( null == runeCmd)
		{
			CreateTempShowRune(rune, info.polar);	
		}		
		
		for(int i=0; i<info.count-1; i++)
		{			
			int destIndex = RuneMgr.Instance.GetIndexByDir( startIndex, dir );
			ShowRune destRune = ShowRuneMgr.Instance.GetRuneByIndex(destIndex);
			// The lookup-before-create check keeps runes already cloned by SetMoveRuneInfo from
			// being cloned twice.
			runeCmd = DlgMgr.GetCmdTarget("GuideClickDlg", destRune.name);
            if (null == runeCmd)
			{
				CreateTempShowRune(destRune, info.polar);
			}
			
			startIndex = destIndex;			
		}
	}
	
	//指引设置武将出战
	public void GuideSetGeneralCombat()
	{
		// Dispatcher for the set-general tutorial: reads the stored step and starts that step's
		// coroutine. Step 1 has no case here, because GuideSelectGeneral starts its own coroutine.
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		if( !IsCurGuideType(type) )
		{
			return;
		}		
		// Claims the type even for a step with no case, such as step 1.
		curGuideType = type;
		
		// The step is read fresh from guideStateInfo, so it reflects BackToLastGuideState and
		// CSGuideSetGeneralCombat writes.
		curGuideSGCState = guideStateInfo[type];
		switch(curGuideSGCState)
		{
		case GSS_CLICK_JUNYING:
			U2DHelper.Instance.StartCoroutine(ClickJunYing());
			break;
		case GSS_CLICK_COMBAT:
			U2DHelper.Instance.StartCoroutine(ClickCombat());
			break;
		case GSS_SELECT_POS:
			U2DHelper.Instance.StartCoroutine(GuideSGCSelectPos());
			break;
		case GSS_END_TIPS:
			U2DHelper.Instance.StartCoroutine(EndTips());
			break;
		case GSS_CLS_DLG:
			U2DHelper.Instance.StartCoroutine(SGCCloseDlg());
			break;
		default:
			break;
		}
	}	

	//客户端指引 点击军营按钮，准备设置武将出战
	public void GuideClickJunYing()
	{
		// Entry point from the main screen. It requires "guideCombat1" finished, no tutorial
		// running and at least one combat slot. It may auto-finish the type instead of guiding.
		if( ! IsFinishGuideByType("guideCombat1") )
		{
			return;
		}
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		
		if( ! string.IsNullOrEmpty(curGuideType) )
		{
			return;
		}
		SgmrzPlayer player = MeMgr.Instance.GetMe();
		if( player.CombatGeneralNum < 1 )
		{
			return;
		}
        var sgmrzGenerals = GeneralMgr.Instance.GetAllCombatGeneral();
		// The required count is the type's last character; for example, "setGeneralCombat3" gives
		// 3.
		int needNum = int.Parse(type.Substring(type.Length-1, 1));
		if( player.CombatGeneralNum >= needNum && sgmrzGenerals.Count >= needNum )
		{
			SetGuideEnd(type);
			SaveGuideInfoToServer(type, true);
			return;
		}
        // If the player owns fewer generals than needNum, the step cannot be done, so it is marked
        // finished and saved. For example, 2 generals with needNum 3 ends the type.
        int generalNum = GeneralMgr.Instance.GetGeneralNum();
		if( generalNum < needNum )
		{
			SetGuideEnd(type);
			SaveGuideInfoToServer(type, true);
			return;
		}
		// Proceeds only at step 0; later steps are driven by the dialogs' own handlers.
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_CLICK_JUNYING )
		{
			return;
		}
		CmdTarget junyingBtn = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/JunYingBtn");
		if( null == junyingBtn )
		{
			return;
		}
		if( !SetLimitAllInput() )
		{
			return;
		}
		
		GuideSetGeneralCombat();
	}
	
	/// <summary>
	/// Closes an open EnterCombatDlg before pointing at the barracks button.
	/// </summary>
	private IEnumerator ClickJunYing()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

        var btn = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/JunYingBtn");
        if (null == btn)
        {
			HideGuideClickDlg();
			ClearAcceptInput();
            yield break;
        }
		
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(btn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(btn);

        if (DlgMgr.SendMsg("EnterCombatDlg", null, 4, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("EnterCombatDlg", null, 2, 0, 0);
        }		
		CmdTarget panel = DlgMgr.GetCmdTarget("MainDlg", "Panel");
		CmdTarget grid = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid");
		Vector2 pos = new Vector2();
		pos.x = panel.Pos.x + grid.Pos.x + btn.Pos.x;
		pos.y = panel.Pos.y + grid.Pos.y + btn.Pos.y;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", pos); //孤立存在，需要传入资源相对路径
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "MainDlg/Panel/Grid/JunYingBtn");

		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "MainDlg/Panel/Grid/JunYingBtn";
		param["pos"] = pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	//当前引导允许选其他武将
	public void GuideSelectGeneral()
	{
		// At step 1, picks the first general that is not in combat and whose button GeneralListDlg
		// can name and find, then points at it.
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_SELECT_GENERAL )
		{
			return;
		}
		//找到需要点击的武将
		var shows = ShowGeneralMgr.Instance.GetAllShowGeneralList();
		CmdTarget tonkenOb = null;
		string tokenName = string.Empty;
		string tokenChildName = string.Empty;
		foreach(var show in shows)
		{
			if( null == show )
			{
				continue;
			}
			if( show.combatGeneral )
			{
				continue;
			}
			tokenName = DlgMgr.SendMsg("GeneralListDlg", null, UICtlMsg.GL_GET_BTN_NAME, show.gameId, 0).GetValue<string>();
			
			if( string.IsNullOrEmpty(tokenName) )
			{
				continue;
			}
			tokenChildName = tokenName;
			// Button names are relative to "Panel/0/"; for example, "Btn5" becomes "Panel/0/Btn5",
			// while tokenChildName keeps "Btn5" for the clone lookup.
			tokenName = tokenName.Insert(0, "Panel/0/");
			tonkenOb = DlgMgr.GetCmdTarget("GeneralListDlg", tokenName);
			if( null != tonkenOb )
			{
				break;
			}
		}
		
		if( null == tonkenOb )
		{
			return;
		}
		
		if( !SetLimitAllInput() )
		{
			return;
		}
		
		U2DHelper.Instance.StartCoroutine( SelectGeneral(tokenName, tokenChildName) );
	}
	
	private IEnumerator SelectGeneral(string name, string btnName)
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

		string type = GetCurGtSetCombat();		
		CmdTarget ob = DlgMgr.GetCmdTarget("GeneralListDlg", name);
		// If the button has gone, the stored step falls back to the barracks step (0).
		if( null == ob )
		{
			HideGuideClickDlg();
			ClearAcceptInput();
			BackToLastGuideState(type, curGuideSGCState, GSS_CLICK_JUNYING); //上一步的时候，将引导状态改到上一步
			yield break;
		}
		
        var childOb = ob.GetCmdTarget(btnName);
        if (null != childOb) //类型15的武将
        {
            List<GameObject> limitList = new List<GameObject>();
            limitList.Add(childOb.GetComponent<Transform>().gameObject);
            SetAcceptInput(limitList);
        }
        else //武将信息预设为 U2DSelectBtn类型的武将
        {
            List<GameObject> limitList = new List<GameObject>();
            limitList.Add(ob.GetComponent<Transform>().gameObject);
            SetAcceptInput(limitList);
        }
						
		CmdTarget panel = DlgMgr.GetCmdTarget("GeneralListDlg", "Panel");
		CmdTarget grid = DlgMgr.GetCmdTarget("GeneralListDlg", "Panel/0");
		Vector2 pos = new Vector2(0, 0);
		pos.x = panel.Pos.x + grid.Pos.x + ob.Pos.x;
		pos.y = panel.Pos.y + grid.Pos.y + ob.Pos.y;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", pos); //孤立存在，需要传入资源相对路径	
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "GeneralListDlg/" + name);
		//根据传子预设对应的路径，创建引导按钮
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "GeneralListDlg/" + name;
		param["pos"] = pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
		
		//为克隆的预设的星星赋值
		CmdTarget cloneOb = DlgMgr.GetCmdTarget("GuideClickDlg", btnName);
		// The clone starts without the original's state, so each of the three star visibilities is
		// copied across.
		if( null != cloneOb)
		{
            cloneOb.SendMsg("Star1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, DlgMgr.SendMsg("GeneralListDlg", name + "/Star1 ( Sprite )", UICtlMsg.CM_GET_VISIBLED).GetValue<bool>());
            cloneOb.SendMsg("Star2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, DlgMgr.SendMsg("GeneralListDlg", name + "/Star2 ( Sprite )", UICtlMsg.CM_GET_VISIBLED).GetValue<bool>());
            cloneOb.SendMsg("Star3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, DlgMgr.SendMsg("GeneralListDlg", name + "/Star3 ( Sprite )", UICtlMsg.CM_GET_VISIBLED).GetValue<bool>());
		}
	}

	//当前是否能选取别的武将
	public bool CanSelectGeneral()
	{
		// Returns false only while the current set-general type is running at step 1. When type is
		// null, the Equals test fails and the method returns true.
		string type = GetCurGtSetCombat();
		if( ! HasGuideExecute() || ! curGuideType.Equals(type) )
		{
			return true;
		}
		
		// TryGetValue writes 0 on a miss, so the GUIDE_END preset never survives a failed lookup.
		curGuideSGCState = GUIDE_END;
		guideStateInfo.TryGetValue(type, out curGuideSGCState);
		if( curGuideSGCState != GSS_SELECT_GENERAL )
		{
			return true;
		}
		return false;
	}
	
	//客户端指引 点击武将，准备设置武将出战
	public void GuideClickCombat()
	{
		// At step 2, requires GeneralInfoDlg's CombatBtn to exist before locking input and
		// dispatching.
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_CLICK_COMBAT )
		{
			return;
		}
		CmdTarget btn = DlgMgr.GetCmdTarget("GeneralInfoDlg", "CombatBtn");
		if( null == btn )
		{
			return;
		}
		if( !SetLimitAllInput() )
		{
			return;
		}
		
		GuideSetGeneralCombat();
	}
	
	private IEnumerator ClickCombat()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

		string type = GetCurGtSetCombat();
		
		CmdTarget combatBtnOb = DlgMgr.GetCmdTarget("GeneralInfoDlg", "CombatBtn");
		// A false result from message 4 on CombatBtn steps the stored state back to select-general
		// (1).
		if( ! DlgMgr.SendMsg("GeneralInfoDlg", "CombatBtn", 4, 0, 0).GetValue<bool>())
		{
			HideGuideClickDlg();
			BackToLastGuideState(type, curGuideSGCState, GSS_SELECT_GENERAL);
			ClearAcceptInput();
			yield break;
		}
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(combatBtnOb.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(combatBtnOb);
		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", combatBtnOb.Pos); //孤立存在，需要传入资源相对路径		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "GeneralInfoDlg/CombatBtn");
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "GeneralInfoDlg/CombatBtn";
		param["pos"] = combatBtnOb.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	//客户端指引 准备选取武将的上阵位置
	public void GuideSGCTrySelectPos()
	{
		// At step 3, locks input and dispatches to the position-select coroutine.
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_SELECT_POS )
		{
			return;
		}
		
		if( !SetLimitAllInput() )
		{
			return;
		}
		
		GuideSetGeneralCombat();
	}
	
	private IEnumerator GuideSGCSelectPos()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		
		// Abandoning here clears only curGuideType; the stored step stays at 3, so the guide
		// resumes on the next trigger.
		if ( ! DlgMgr.SendMsg("CombatGeneralSettingDlg", null, 4, 0, 0).GetValue<bool>()) 
		{			
			GuideMgr.Instance.HideGuideClickDlg();
			SetCurGuideType(null);
			ClearAcceptInput();
			yield break;
		}
		
		CmdTarget btn = DlgMgr.GetCmdTarget("CombatGeneralSettingDlg", "General1Btn");
		GameObject go = btn.GetComponent<Transform>().gameObject;
		
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(go);
		GuideMgr.Instance.SetAcceptInput(limitList);
		
		GuideMgr.Instance.ShieldTween(btn);
		
		// Uses "GuideToTop" for this button rather than the "GuideToBottom" used on main-screen
		// buttons.
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToTop", btn.Pos);
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "CombatGeneralSettingDlg/General1Btn");
		string cloneCtlName = "CombatGeneralSettingDlg/General1Btn";
			
		//根据传入的相对路径，创建相应的位置
		Hashtable table = new Hashtable();
		table["cloneCtlName"] = cloneCtlName;
		table["pos"] = btn.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", table);
	}
	
	//客户端指引 选完服务器上阵位置后的重设引导状态
	public void GuideSGCCsSelectPos()
	{
		// Called after a slot is chosen at step 3. It advances to 4 via CSGuideSetGeneralCombat,
		// then GuideSGCEndTips reads the stored 4 and shows the end tip; reversing these two calls
		// would skip the tip.
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_SELECT_POS )
		{
			return;
		}
		HideGuideClickDlg();
		ClearAcceptInput();
		// Uses the single-argument GetCmdTarget with a full "dialog/control" path, as the other
		// RecoverTween calls do.
		RecoverTween(DlgMgr.GetCmdTarget("CombatGeneralSettingDlg/General1Btn"));
		CSGuideSetGeneralCombat();
		GuideSGCEndTips();
	}
	
	//指引成功后的结束提示
	public void GuideSGCEndTips()
	{
		// Shows the end tip only when the stored step is 4.
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_END_TIPS )
		{
			return;
		}
		GuideSetGeneralCombat();
	}
	
	private IEnumerator EndTips()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "OpenTween"); //指引系统提示框出现
		
		string text = "你已成功派遣了新的武将上阵，快去[FF0000]教程[-]中选择关卡，再次尝试战斗吧。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
	}
	
	//客户端指引 关闭指引弹窗, 引导指向关闭按钮
	public void GuideSGCCloseDlg()
	{
		// Points at the close button only when the stored step is 5.
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_CLS_DLG )
		{
			return;
		}
		GuideSetGeneralCombat();
	}
	
	private IEnumerator SGCCloseDlg()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		
		if ( ! DlgMgr.SendMsg("CombatGeneralSettingDlg", null, 4, 0, 0).GetValue<bool>()) 
		{			
			GuideMgr.Instance.HideGuideClickDlg();
			SetCurGuideType(null);
			ClearAcceptInput();
			yield break;
		}
		
		CmdTarget btn = DlgMgr.GetCmdTarget("CombatGeneralSettingDlg", "CloseBtn");
		GameObject go = btn.GetComponent<Transform>().gameObject;
		
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(go);
		GuideMgr.Instance.SetAcceptInput(limitList);
		
		GuideMgr.Instance.ShieldTween(btn);
		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToTop", btn.Pos);
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "CombatGeneralSettingDlg/CloseBtn");
		string cloneCtlName = "CombatGeneralSettingDlg/CloseBtn";
			
		//根据传入的相对路径，创建相应的位置
		Hashtable table = new Hashtable();
		table["cloneCtlName"] = cloneCtlName;
		table["pos"] = btn.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", table);
	}
	
	//客户端指引 关闭弹窗后，重设为以前的引导状态
	public void CsWhenCloseDlg()
	{
		// At step 5, CSGuideSetGeneralCombat calls EndSetGeneralCombatGuide, which finishes and
		// saves the type.
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_CLS_DLG )
		{
			return;
		}
		CSGuideSetGeneralCombat();
	}
	
	/// <summary>
	/// After the barracks click at step 0: restores the button tween and advances to step 1.
	/// </summary>
	public void CSWhenClickJunYing()
	{
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_CLICK_JUNYING )
		{
			return;
		}
		HideGuideClickDlg();
		ClearAcceptInput();
		RecoverTween(DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/JunYingBtn"));
		CSGuideSetGeneralCombat();
	}
	
	/// <summary>
	/// After a general is picked at step 1: drops the overlay and advances to step 2.
	/// </summary>
	public void CSWhenSelectGeneral()
	{
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_SELECT_GENERAL )
		{
			return;
		}
		HideGuideClickDlg();
		ClearAcceptInput();
		CSGuideSetGeneralCombat();
	}	
	
	public void CSWhenClickCombat()
	{
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_CLICK_COMBAT )
		{
			return;
		}
		HideGuideClickDlg();
		ClearAcceptInput();
		CSGuideSetGeneralCombat();
	}
	
	/// <summary>
	/// At step 4, advances to 5, then GuideSGCCloseDlg sees 5 and points at CloseBtn.
	/// </summary>
	public void CSWhenEndTips()
	{
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		curGuideSGCState = guideStateInfo[type];
		if( curGuideSGCState != GSS_END_TIPS )
		{
			return;
		}
		CSGuideSetGeneralCombat();
		GuideSGCCloseDlg();
	}
	
	/// <summary>
	/// Advances the step already loaded into curGuideSGCState by the caller; it does not re-read
	/// the table. Example: loaded 2 gives 3 (and hides the overlay), which is then written to
	/// guideStateInfo.
	/// </summary>
	public void CSGuideSetGeneralCombat()
	{
		string type = GetCurGtSetCombat();
		if( null == type )
		{
			return;
		}
		// Requires some tutorial to be running and, through IsCurGuideType, that it is this
		// set-general type.
		if( string.IsNullOrEmpty(curGuideType) ) 
		{
			return;
		}
		if( !IsCurGuideType(type) )
		{
			return;
		}
		
		switch(curGuideSGCState)
		{
		case GSS_CLICK_JUNYING:
			curGuideSGCState = GSS_SELECT_GENERAL;
			break;
		case GSS_SELECT_GENERAL:
			curGuideSGCState = GSS_CLICK_COMBAT;
			break;
		case GSS_CLICK_COMBAT:
			curGuideSGCState = GSS_SELECT_POS;
			HideGuideClickDlg();
			break;
		case GSS_SELECT_POS:
			curGuideSGCState = GSS_END_TIPS;
			break;
		case GSS_END_TIPS:
			curGuideSGCState = GSS_CLS_DLG;
			break;
		case GSS_CLS_DLG:
			EndSetGeneralCombatGuide();
			break;
		default:
			break;
		}
		// For step 5, EndSetGeneralCombatGuide has already set the field to GUIDE_END, so this
		// write stores the same finished value.
		guideStateInfo[type] = curGuideSGCState;
	}
	
	/// <summary>
	/// Finishes the current set-general type, clears every overlay and the whitelist, and queues
	/// the save.
	/// </summary>
	public void EndSetGeneralCombatGuide()
	{
		string type = GetCurGtSetCombat();
		if( null == type ) 
		{
			return;
		}
		curGuideSGCState = GUIDE_END;
		curGuideType = null;
		guideStateInfo[type] = curGuideSGCState;
		HideGuideClickDlg();
		ClearAcceptInput();
		HideSysMsgDlg();
		// Queued before GEC2TryClkZhanYiBtn runs, so that call sees the type already finished.
		SaveGuideInfoToServer(type, true);
		
		//如果是第2场引导完成，需要尝试点击二阶段战役按钮
		GuideEnterCombat2Mgr.Instance.GEC2TryClkZhanYiBtn();
	}
	
	/*
	 * 判断军营按钮是否需要出现
	 * 如果已经完成设置武将引导，需要出现军营按钮
	 * 如果在进行设置武将引导时，且当前进行该类型引导时，需要出现军营按钮
	 */
	public bool CanShowJunYingBtn()
	{
		// The barracks button shows once setGeneralCombat1 is finished or while that type is the
		// running tutorial.
		if( IsFinishGuideByType("setGeneralCombat1") )
		{
			return true;
		}

		if( HasGuideExecute() && IsCurGuideType("setGeneralCombat1")) 
		{
			return true;
		}
		return false;
	}
	
	//取出当前设置出战武将的类型
	public string GetCurGtSetCombat()
	{
		// Returns the first unfinished type in the fixed order 1, 2, 3, 4, or null when all are
		// finished. For example, with 1 finished and 2 open it returns "setGeneralCombat2".
		// Callers treat null as nothing to do.
		if( ! IsFinishGuideByType("setGeneralCombat1") )
		{
			return "setGeneralCombat1";
		}
		if( ! IsFinishGuideByType("setGeneralCombat2") )
		{
			return "setGeneralCombat2";
		}
		if( ! IsFinishGuideByType("setGeneralCombat3") )
		{
			return "setGeneralCombat3";
		}
		if( ! IsFinishGuideByType("setGeneralCombat4") )
		{
			return "setGeneralCombat4";
		}
		return null;
	}
		
    //尝试引导万能符文
    public void TryGuideUniversalRune()
    {
		// Starts only when no tutorial is running and a universal rune is on the board. Input is
		// not locked for this tutorial.
		if( IsFinishGuideByType("destroyUniversal") )
		{
			return;
		}
		if( HasGuideExecute() )
		{
			return;
		}
        var hm = ShowRuneMgr.Instance.GetUniversalRune();
        if (null == hm)
        {
            return;
        }

		curGuideType = "destroyUniversal";
        U2DHelper.Instance.StartCoroutine(GuideUniversalRune(hm));
    }

    private IEnumerator GuideUniversalRune(ShowRune rune)
    {
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		//万能符文被消除后
        if (rune == null || rune.gameId == 0)
        {
			DlgMgr.SendMsg("SystemMessageDlg", string.Empty, 2);
            yield break;
        }
		// Tip placement compares the rune's logical position with half the board. For example,
		// 8×7=56 and position 30 > 28 gives "TopOpen"; 28 or less gives "BottomOpen".
		int total = RuneMgr.Instance.GetMaxRow() * RuneMgr.Instance.GetMaxColumn();
		if( rune.logicalPos > total/2) //位于下半部
		{
			DlgMgr.SendMsg("SystemMessageDlg", null, 26, "TopOpen"); 
		}
		else
		{
			DlgMgr.SendMsg("SystemMessageDlg", null, 26, "BottomOpen");
		}
		string text = "万能棋子可以与任意2个（及2个以上）的相同颜色棋子相连。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
		
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		// Checked again after the second dialog load, since the rune may have been cleared during
		// the wait.
		if (rune == null || rune.gameId == 0)
        {
			DlgMgr.SendMsg("SystemMessageDlg", string.Empty, 2);//关闭前面打开的两个界面
			DlgMgr.SendMsg("GuideClickDlg", string.Empty, 2);
            yield break;
        }
		// Hides the cover image via message 3 and clones the rune itself, with its own polar, so
		// it breathes.
		DlgMgr.SendMsg("GuideClickDlg", "CoverImg", 3, false);
		CreateTempShowRune(rune, rune.polar);
    }
	
	//客户端指引 消除万能符文
	public void CSGuideUniversalRune()
	{
		// Finishes the universal-rune tutorial whenever it is running; there is no sub-state.
		if( IsFinishGuideByType("destroyUniversal") )
		{
			return;
		}
		if( ! HasGuideExecute() )
		{
			return;
		}
		if(  ! IsCurGuideType("destroyUniversal") )
		{
			return;
		}
		HideGuideClickDlg();
		HideSysMsgDlg();
		guideStateInfo["destroyUniversal"] = GUIDE_END;
		curGuideType = null;
		SaveGuideInfoToServer("destroyUniversal", true);
	}
	
	//尝试引导抽奖
	public void TryGuideEnteryLottery()
	{
		// Starts only when no tutorial is running, DungeonId is at least 7, a free draw is left
		// and the ChouJiangBtn exists. An open DailyTaskDlg is closed first.
		if( IsFinishGuideByType("dolottery") )
		{
			return;
		}
		if( HasGuideExecute() )
		{
			return;
		}
		if( MeMgr.Instance.GetMe().DungeonId < 7 )
		{
			return;
		}
		if( LotteryMgr.Instance.GetFreeTimes() < 1 )
		{
			return;
		}
		CmdTarget btn = DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/ChouJiangBtn");
		if( null == btn )
		{
			return;
		}
		if( !SetLimitAllInput() )
		{
			return;
		}
        if (DlgMgr.SendMsg("DailyTaskDlg", null, 4, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("DailyTaskDlg", null, 2, 0, 0);
        }		
		curGuideType = "dolottery";
		// Step 0 is written to the table, overwriting the GUIDE_START that the server path set.
		guideStateInfo[curGuideType] = GSS_LOTTERY_CLK_BTN;
		U2DHelper.Instance.StartCoroutine( GuideClickChouJiangBtn() );
	}
	
	public IEnumerator GuideClickChouJiangBtn()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		
		CmdTarget panel = DlgMgr.GetCmdTarget("MainDlg", "Panel");
		CmdTarget grid = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid");
        CmdTarget btn = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/ChouJiangBtn");
        if (null == btn)
        {
			HideGuideClickDlg();
			// string.Empty, like null, counts as idle for HasGuideExecute; the stored step stays
			// 0.
			curGuideType = string.Empty;
			ClearAcceptInput();
            yield break;
        }
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(btn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(btn);
		
		Vector2 pos = new Vector2();
		pos.x = panel.Pos.x + grid.Pos.x + btn.Pos.x;
		pos.y = panel.Pos.y + grid.Pos.y + btn.Pos.y;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", pos); //孤立存在，需要传入资源相对路径
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "MainDlg/Panel/Grid/ChouJiangBtn");

		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "MainDlg/Panel/Grid/ChouJiangBtn";
		param["pos"] = pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	/// <summary>
	/// After the draw button is clicked at step 0: restores its tween, drops the overlay and
	/// advances.
	/// </summary>
	public void CSWhenClickChouJiang()
	{
		if( IsFinishGuideByType("dolottery") )
		{
			return;
		}
		if( ! IsCurGuideType("dolottery") )
		{
			return;
		}
		if( guideStateInfo["dolottery"] != GSS_LOTTERY_CLK_BTN )
		{
			return;
		}
		RecoverTween(DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/ChouJiangBtn"));
		HideGuideClickDlg();
		ClearAcceptInput();
		CSGuideLottery();
	}
	
	/// <summary>
	/// Lottery state machine. 0→1, after which TryGuideLotteryTip shows the tip. 1→2, which
	/// immediately tries to point at the draw button. 2→finish.
	/// </summary>
	public void CSGuideLottery()
	{
		if( IsFinishGuideByType("dolottery") )
		{
			return;
		}
		if( ! IsCurGuideType("dolottery") )
		{
			return;
		}
		int state = guideStateInfo["dolottery"];
		switch(state)
		{
		case GSS_LOTTERY_CLK_BTN:
			guideStateInfo["dolottery"] = GSS_LOTTERY_TIP;
			break;
		case GSS_LOTTERY_TIP:
			guideStateInfo["dolottery"] = GSS_LOTTERY_DO_LOTTERY;
			TryGuideClickDoLottery();
			break;
		case GSS_LOTTERY_DO_LOTTERY:
			EndGuideLottery();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Finishes the lottery tutorial and queues its save.
	/// </summary>
	public void EndGuideLottery()
	{
		if( IsFinishGuideByType("dolottery") )
		{
			return;
		}
		if( ! IsCurGuideType("dolottery") )
		{
			return;
		}
		guideStateInfo["dolottery"] = GUIDE_END;
		curGuideType = null;
		HideGuideClickDlg();
		ClearAcceptInput();
		HideSysMsgDlg();
		SaveGuideInfoToServer("dolottery", true);
	}

	/// <summary>
	/// Shows the tip only at step 1 while a free draw remains.
	/// </summary>
	public void TryGuideLotteryTip()
	{
		if( IsFinishGuideByType("dolottery") )
		{
			return;
		}
		if( ! IsCurGuideType("dolottery") )
		{
			return;
		}
		if( LotteryMgr.Instance.GetFreeTimes() < 1 )
		{
			return;
		}
		if( guideStateInfo["dolottery"] != GSS_LOTTERY_TIP )
		{
			return;
		}
		U2DHelper.Instance.StartCoroutine( GuideLotteryTip() );
	}

	private IEnumerator GuideLotteryTip()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "OpenTween"); //指引系统提示框出现
		
		string text = "  摇奖是获得武将的最快途径，每隔2个小时，就可获得1次免费摇奖机会。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
	}
	
	/// <summary>
	/// Dismissing the tip at step 1 advances to 2 and points at YaoJiangBtn.
	/// </summary>
	public void CSGuideLotteryTip()
	{
		if( IsFinishGuideByType("dolottery") )
		{
			return;
		}
		if( ! IsCurGuideType("dolottery") )
		{
			return;
		}
		if( guideStateInfo["dolottery"] != GSS_LOTTERY_TIP )
		{
			return;
		}
		CSGuideLottery();
	}
	
	/// <summary>
	/// Needs a free draw and an existing LotteryDlg/YaoJiangBtn before locking input.
	/// </summary>
	public void TryGuideClickDoLottery()
	{
		if( IsFinishGuideByType("dolottery") )
		{
			return;
		}
		if( ! IsCurGuideType("dolottery") )
		{
			return;
		}
		if( LotteryMgr.Instance.GetFreeTimes() < 1 )
		{
			return;
		}
        CmdTarget btn = DlgMgr.GetCmdTarget("LotteryDlg/YaoJiangBtn");
		if( null == btn )
		{
			return;
		}
		if( !SetLimitAllInput() )
		{
			return;
		}

		U2DHelper.Instance.StartCoroutine( GuideClickYaoJiangBtn() );
	}
	
	public IEnumerator GuideClickYaoJiangBtn()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		
		CmdTarget btn = DlgMgr.GetCmdTarget("LotteryDlg", "YaoJiangBtn");
        if (null == btn)
        {
			HideGuideClickDlg();
			// A missing draw button sets the stored step back to the tip step (1).
			BackToLastGuideState("dolottery", GSS_LOTTERY_DO_LOTTERY, GSS_LOTTERY_TIP);
			ClearAcceptInput();
            yield break;
        }
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(btn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(btn);
		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", btn.Pos); //孤立存在，需要传入资源相对路径
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "LotteryDlg/YaoJiangBtn");

		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "LotteryDlg/YaoJiangBtn";
		param["pos"] = btn.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	/// <summary>
	/// Clicking the draw button at step 2 goes through CSGuideLottery to EndGuideLottery.
	/// </summary>
	public void CSWhenClickYaoJiang()
	{
		if( IsFinishGuideByType("dolottery") )
		{
			return;
		}
		if( ! IsCurGuideType("dolottery") )
		{
			return;
		}
		if( guideStateInfo["dolottery"] != GSS_LOTTERY_DO_LOTTERY )
		{
			return;
		}
		RecoverTween(DlgMgr.GetCmdTarget("LotteryDlg/YaoJiangBtn"));
		CSGuideLottery();
	}
	
	/// <summary>
	/// Shows the round tip that matches the stored step: step 0 only on the player's round, step 1
	/// only on the opponent's. For example, stored 1 with isMe true does nothing.
	/// </summary>
	public void tryToGuideOperRound(bool isMe) {
		if( IsFinishGuideByType("operRound") )
		{
			return;
		}
		if( HasGuideExecute() )
		{
			return;
		}
		var room = CombatRoomMgr.Instance.GetRoom();
		if( null == room)
		{
			return;
		}
		int state = guideStateInfo["operRound"];
		if( (state == GSS_MY_ROUND && isMe) || (state == GSS_OP_ROUND && !isMe))
		{
			curGuideType = "operRound";		
			U2DHelper.Instance.StartCoroutine( GuideOperRound(isMe) );
		}
	}
	
	public IEnumerator GuideOperRound(bool isMe)
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "OpenTween"); //指引系统提示框出现

		string text = string.Empty;
		if( isMe )
		{
			text = "  左侧是你的武将，绿色闪烁框出现左侧，就代表轮到你来操作！";
		}
		else
		{
			// The opponent variant flips the tip box horizontally before setting its text.
			DlgMgr.SendMsg("SystemMessageDlg", null, 26, "showFlipHorizontal");
			text = "  右侧是敌方的武将，绿色闪烁框出现在右侧，则代表轮到敌方操作！此时，你不能移动棋子哦。";
		}
		
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
		string ctlName = string.Empty;
		if( isMe )
		{
			ctlName = "HeroAttack ( Sprite )";
		}
		else
		{
			ctlName = "MonsterAttack ( Sprite )";
		}
		CmdTarget sprite = DlgMgr.GetCmdTarget("FightDlg", ctlName);
		if( null == sprite )
		{
			DlgMgr.SendMsg("SystemMessageDlg", string.Empty, 2);
			curGuideType = null;
			yield break;
		}
	    // The breathing tween scales x and y by 1.1; for example, localScale (1,1,1) targets
	    // (1.1,1.1,1) over 0.5, and -1 is passed as given.
	    Vector3 size = sprite.GetComponent<Transform>().localScale;
	    Vector3 newSize = new Vector3(size.x*1.1f, size.y*1.1f, size.z);
		UITweenUtil.TweenUIBreath( sprite, new TweenParam1<Vector3>(newSize, 0.5f), -1 );
	}
	
	/// <summary>
	/// Dismissing the tip advances 0→1, or 1→finished with a save, and stops the breathing on the
	/// matching sprite.
	/// </summary>
	public void CSGuideOperRoundTip()
	{
		if( IsFinishGuideByType("operRound") )
		{
			return;
		}
		if( ! IsCurGuideType("operRound") )
		{
			return;
		}
		int state = guideStateInfo["operRound"];
		CmdTarget ob = null;
		if( state == GSS_MY_ROUND )
		{
			guideStateInfo["operRound"] = GSS_OP_ROUND;
			ob = DlgMgr.GetCmdTarget("FightDlg", "HeroAttack ( Sprite )");
		}
		else if( state == GSS_OP_ROUND )
		{
			guideStateInfo["operRound"] = GUIDE_END;
			ob = DlgMgr.GetCmdTarget("FightDlg", "MonsterAttack ( Sprite )");
			SaveGuideInfoToServer("operRound", true);
		}
		
		if( null != ob )
		{
			UITweenUtil.DisabledUITween( ob, typeof(TweenScale));
			// After the tween is disabled, the sprite's Size is set to the fixed 170×606.
			ob.Size = new Vector2(170, 606);
		}
		// Releases the type in every case, so the opponent-round tip can be claimed later by
		// tryToGuideOperRound.
		curGuideType = null;
		HideSysMsgDlg();
	}
	
	//是否结束当前的回合提示指引
	//me == true表示当前是我的回合
	public bool isEndCurOperRound(bool me)
	{
		// Returns false only while this tutorial is current and the stored step matches whose
		// round it is.
		if( IsFinishGuideByType("operRound") )
		{
			return true;
		}
		if( ! IsCurGuideType("operRound") )
		{
			return true;
		}
		int state = guideStateInfo["operRound"];
		if( me && state == GSS_MY_ROUND )
		{
			return false;
		}
		if( !me && state == GSS_OP_ROUND )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Unless finished, sends the stored step back to 0 at each combat start, so a half-done round
	/// tutorial starts again with the player's round.
	/// </summary>
	public void ResetOperRoundWhenStartCombat()
	{
		if( IsFinishGuideByType("operRound") )
		{
			return;
		}
		BackToLastGuideState("operRound", guideStateInfo["operRound"], GSS_MY_ROUND);
	}
	
	/// <summary>
	/// Runs only when idle and CombatBonusDlg's message 4 returns true; the type is claimed before
	/// input is locked.
	/// </summary>
	public void tryToGuideCloseCombatBonusDlg()
	{
		if( IsFinishGuideByType("combatBonus") )
		{
			return;
		}
		//如果有引导正在执行中，退出
		if( HasGuideExecute() )
		{
			return;
		}
		if ( ! DlgMgr.SendMsg("CombatBonusDlg", string.Empty, 4, 0, 0).GetValue<bool>()) {
			return;
		}
		curGuideType = "combatBonus";
		if( !SetLimitAllInput() )
		{
			return;
		}
		U2DHelper.Instance.StartCoroutine( GuideClickCBDCloseBtn() );
	}
	
	public IEnumerator GuideClickCBDCloseBtn()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		
		CmdTarget btn = DlgMgr.GetCmdTarget("CombatBonusDlg", "CloseBtn");
        if (null == btn)
        {
			HideGuideClickDlg();
			curGuideType = string.Empty;
			ClearAcceptInput();
            yield break;
        }		
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(btn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(btn);
		
		Vector2 pos = btn.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToTopRight", pos); //孤立存在，需要传入资源相对路径
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "CombatBonusDlg/CloseBtn");

		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "CombatBonusDlg/CloseBtn";
		param["pos"] = pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	public void CSWhenClickCBDCloseBtn()
	{
		if( IsFinishGuideByType("combatBonus") )
		{
			return;
		}
		// Even when the tutorial is not running, clicking close finishes and saves "combatBonus",
		// so it is never shown afterwards.
		if( string.IsNullOrEmpty(curGuideType) || !curGuideType.Equals("combatBonus") )
		{
			guideStateInfo["combatBonus"]=GUIDE_END;
			SaveGuideInfoToServer("combatBonus", true);
			return;
		}
		RecoverTween(DlgMgr.GetCmdTarget("CombatBonusDlg/CloseBtn"));
		guideStateInfo["combatBonus"] = GUIDE_END;
        curGuideType = null;
		HideGuideClickDlg();
		ClearAcceptInput();
		SaveGuideInfoToServer("combatBonus", true);
	}
	
	/// <summary>
	/// Sets tip state 1 and immediately calls CSGuideUseRuneSkill; no system tip is shown before
	/// the general is highlighted.
	/// </summary>
	public void GuideUseRuneSkillTips()
	{
		if( IsFinishGuideByType("cancelSkill") )
		{
			return;
		}
		if( !IsCurGuideType("cancelSkill") )
		{
			return;
		}
		if( !SetLimitAllInput() )
		{
			return;
		}
		CloseInfoDlg();
		
		curGuideType = "cancelSkill";		
		curUseRuneSkillState =  GSS_USE_RUNESKILL_TIPS;
		CSGuideUseRuneSkill();
	}
	
	//客户端指引 使用符文技能 需要发送协议
	public void CSGuideUseRuneSkill()
	{
		// Same search as CSGuideUseSkillAfterClkSysBack, moving state 1→2, but it also requires
		// the skill to need at least one rune.
		if( IsFinishGuideByType("cancelSkill") )
		{
			return;
		}
		if( ! HasGuideExecute() )
		{
			return;
		}
		if(  ! IsCurGuideType("cancelSkill") )
		{
			return;
		}
		if( curUseRuneSkillState != GSS_USE_RUNESKILL_TIPS )
		{
            return;
		}
		curUseRuneSkillState = GSS_CLICK_RUNESKILL;
		ClearAcceptInput();
		
		var room = CombatRoomMgr.Instance.GetRoom();
		var player = room.GetCombatPlayer();
		var combatCts = player.GetAllCombatGeneral();
		
		string ctlName = string.Empty;
		foreach(var cc in combatCts)
		{
			if( null == cc )
			{
				continue;
			}
			var skill = cc.GetSkillByPos<CombatActiveSkill>(0);
			if( null == skill )
			{
				continue;
			}
			if( ! skill.getFActive().IsActive)
			{
				continue;
			}
			// Skills with a rune need of zero or less are skipped, so only skills that require a
			// board action are highlighted.
			if( skill.GetNeedRuneNum() <= 0 )
			{
				continue;
			}
			ctlName = SkillMgr.Instance.GetObjectNameByShowGeneralId(cc.Id);
			break;
		}
		
		if( string.IsNullOrEmpty(ctlName) )
		{
			return;
		}
		
		if( !SetLimitAllInput() )
		{
			return;
		}
		U2DHelper.Instance.StartCoroutine( GuideClickRuneSkill(ctlName) );
	}
	
	//引导点击武将，为释放技能做准备 限制战斗界面所有能点击的都不能点
	private IEnumerator GuideClickRuneSkill(string ctlName)
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		
		CmdTarget ob = DlgMgr.GetCmdTarget("FightDlg", ctlName);
		
		// The button path follows the "<name>/0/<name>" layout also used by GuideClickSkill.
		string btnName = ctlName + "/0/" + ctlName;
		CmdTarget skillBtn = DlgMgr.GetCmdTarget("FightDlg", btnName);
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(skillBtn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		
		CmdTarget imgOb = DlgMgr.GetCmdTarget("FightDlg", ctlName + "/0/BackImg3 ( Sprite )");
		Vector2 pos = new Vector2(0, 0);
		pos.x = ob.Pos.x + imgOb.Pos.x;
		pos.y = ob.Pos.y;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToLeft", pos); //孤立存在，需要传入资源相对路径	
		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "FightDlg/" + ctlName);
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "FightDlg/" + ctlName;
		param["pos"] = ob.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
		
		//GuideClickDlg界面创建预设的相应路径
		CmdTarget cloneOb = DlgMgr.GetCmdTarget("GuideClickDlg", ctlName);
		if( null != cloneOb )
		{
			CmdTarget cdOb = cloneOb.GetCmdTarget("0/Label3");
	        if( null != cdOb)
	        {
	        	cdOb.Visibled = false;
	        }
		}		
	}
	
	//客户端指引 点击技能后
	public void CSAfterClickRuneSkill()
	{
		// Called after the general is clicked. The state is left at GSS_CLICK_RUNESKILL, which is
		// the state CSUseRuneSkill checks for next.
		if( IsFinishGuideByType("cancelSkill") )
		{
			return;
		}
		if( ! HasGuideExecute() )
		{
			return;
		}
		if(  ! IsCurGuideType("cancelSkill") )
		{
			return;
		}
		if( curUseRuneSkillState != GSS_CLICK_RUNESKILL )
		{
            return;
		}
		curUseRuneSkillState = GSS_CLICK_RUNESKILL;
		HideGuideClickDlg();
		
		if( !SetLimitAllInput() )
		{
			return;
		}
		U2DHelper.Instance.StartCoroutine( GuideUseRuneSkill() );
	}
	
	private IEnumerator GuideUseRuneSkill()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

        var btn = DlgMgr.GetCmdTarget("CombatGeneralInfoDlg", "Cast");
        if (null == btn)
        {
			HideGuideClickDlg();
			ClearAcceptInput();
            yield break;
        }

		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(btn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(btn);
		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", btn.Pos); //孤立存在，需要传入资源相对路径		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "CombatGeneralInfoDlg/Cast");
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "CombatGeneralInfoDlg/Cast";
		param["pos"] = btn.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	//客户端指引 释放技能
	public void CSUseRuneSkill()
	{
		if( IsFinishGuideByType("cancelSkill") )
		{
			return;
		}
		if( ! HasGuideExecute() )
		{
			return;
		}
		if(  ! IsCurGuideType("cancelSkill") )
		{
			return;
		}
		// Casting is accepted from GSS_CLICK_RUNESKILL and moves to the cancel step (4).
		if( curUseRuneSkillState != GSS_CLICK_RUNESKILL )
		{
            return;
		}
		curUseRuneSkillState = GSS_CANCEL_RUNESKILL;
		HideGuideClickDlg();
		
		if( !SetLimitAllInput() )
		{
			return;
		}
		U2DHelper.Instance.StartCoroutine( GuideCancelRuneSkill() );
	}
	
	/// <summary>
	/// Places the tip box at (0,180) and sends RemoveBoxCollider to it, then opens GuideClickDlg
	/// over CastSkillTipDlg's CancelBtn.
	/// </summary>
	private IEnumerator GuideCancelRuneSkill()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSysTipPos", new Vector2(0f, 180f));
		
		string text = "有一些武将的技能，释放后需要在棋盘上进行对应操作，此时若是想要取消释放技能，可点击箭头位置的“取消”按钮。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "RemoveBoxCollider");
		
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

        // Both the dialog and its CancelBtn are needed, because the pointer position adds the two
        // Pos values.
        CmdTarget dlg = DlgMgr.GetCmdTarget("CastSkillTipDlg");
        var btn = DlgMgr.GetCmdTarget("CastSkillTipDlg", "CancelBtn");
        if (null == btn || null == dlg)
        {
			HideGuideClickDlg();
			ClearAcceptInput();
            yield break;
        }

		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(btn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);					
		ShieldTween(btn);
		
		Vector2 pos = new Vector2(0, 0);
		pos.x = dlg.Pos.x + btn.Pos.x;
		pos.y = dlg.Pos.y + btn.Pos.y;
		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToLeft", pos); //孤立存在，需要传入资源相对路径
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "CastSkillTipDlg/CancelBtn");

		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "CastSkillTipDlg/CancelBtn";
		param["pos"] = pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	//客户端指引 取消使用符文技能
	public void CSCancelRuneSkill()
	{
		// Finishes "cancelSkill" without checking the type or state, then clears the overlays and
		// queues the save.
		guideStateInfo["cancelSkill"] = GUIDE_END;
		curUseRuneSkillState = GUIDE_END;
		curGuideType = null;
		HideGuideClickDlg();
		ClearAcceptInput();
		HideSysMsgDlg();
		SaveGuideInfoToServer("cancelSkill", true);		
	}
	
	/// <summary>
	/// Abandons the rune-skill tutorial without saving, so it can run again; curUseRuneSkillState
	/// is left as it was.
	/// </summary>
	public void RemoveGuideUseRuneSkill()
	{
		if( ! HasGuideExecute() )
		{
			return;
		}
		if( curGuideType.Equals("cancelSkill") )
		{
			curGuideType = null;
			HideGuideClickDlg();
			HideSysMsgDlg();
			ClearAcceptInput();
		}			
	}
	
	/// <summary>
	/// Starts when idle, "benefit" is unfinished and the benefit "disposable_cash_1" exists and is
	/// finished.
	/// </summary>
	public void tryClickShouYeBtn()
	{
		if( IsFinishGuideByType("benefit") )
		{
			return;
		}
		if( HasGuideExecute() ) //已经有引导进行中
		{
			return;
		}

		var benefit = BenefitMgr.Instance.GetBenefit("disposable_cash_1");
		if( benefit == null )
		{
			return;
		}
		if( ! benefit.IsFinish )
		{
			return;
		}
		if( !SetLimitAllInput() )
		{
			return;
		}
		// When MainLoginDlg's message 4 returns false, the player is pointed at ShouYeBtn first;
		// otherwise the tutorial goes straight to the first tip.
		if( ! DlgMgr.SendMsg("MainLoginDlg", string.Empty, 4, 0, 0).GetValue<bool>() )
		{
			CmdTarget btn = DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/ShouYeBtn");
			if( null == btn )
			{
				ClearAcceptInput();
				return;
			}
			curGuideType = "benefit";
			gssBenefitState = GSS_BENEFIT_CLICK_SHOUYE;
			U2DHelper.Instance.StartCoroutine( GuideClickShouYeBtn() );
		}
		else
		{
			curGuideType = "benefit";
			gssBenefitState = GSS_BENEFIT_TIP1;
			U2DHelper.Instance.StartCoroutine( ShowBenefitTip1() );
		}
	}
	
	public IEnumerator GuideClickShouYeBtn()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		
		// Gives up if MainLoginDlg's message 4 turns true during the load, leaving curGuideType
		// set at the click step.
		if( DlgMgr.SendMsg("MainLoginDlg", string.Empty, 4, 0, 0).GetValue<bool>() )
		{
			HideGuideClickDlg();
			ClearAcceptInput();
			yield break;
		}
		
		CmdTarget panel = DlgMgr.GetCmdTarget("MainDlg", "Panel");
		CmdTarget grid = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid");
        CmdTarget btn = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/ShouYeBtn");
        if (null == btn)
        {
			HideGuideClickDlg();
			curGuideType = string.Empty;
			ClearAcceptInput();
            yield break;
        }
		
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(btn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(btn);
		
		Vector2 pos = new Vector2();
		pos.x = panel.Pos.x + grid.Pos.x + btn.Pos.x;
		pos.y = panel.Pos.y + grid.Pos.y + btn.Pos.y;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", pos); //孤立存在，需要传入资源相对路径
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "MainDlg/Panel/Grid/ShouYeBtn");
		
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "MainDlg/Panel/Grid/ShouYeBtn";
		param["pos"] = pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	public void CSWhenClickShouYeBtn()
	{
		if( IsFinishGuideByType("benefit") )
		{
			return;
		}
		if( ! IsCurGuideType("benefit") )
		{
			return;
		}
		if( gssBenefitState != GSS_BENEFIT_CLICK_SHOUYE )
		{
			return;
		}
		RecoverTween(DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/ShouYeBtn"));
		HideGuideClickDlg();
		ClearAcceptInput();
		gssBenefitState = GSS_BENEFIT_TIP1;
		U2DHelper.Instance.StartCoroutine( ShowBenefitTip1() );
	}
	
	private IEnumerator ShowBenefitTip1()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		string text = "福利系统可以获得丰厚的奖励，请及时关注哦。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
	}
	
	/// <summary>
	/// After the first tip, requires MainLoginDlg/benefit to exist before moving to the
	/// benefit-button step (3).
	/// </summary>
	public void CSWhenClickBenefitTip1()
	{
		if( IsFinishGuideByType("benefit") )
		{
			return;
		}
		if( ! IsCurGuideType("benefit") )
		{
			return;
		}
		if( gssBenefitState != GSS_BENEFIT_TIP1 )
		{
			return;
		}
		var loginBtn = DlgMgr.GetCmdTarget("MainLoginDlg/benefit");
		if( null == loginBtn )
		{
			return;
		}
		RecoverTween(DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/ShouYeBtn"));
		HideGuideClickDlg();
		ClearAcceptInput();

		if( !SetLimitAllInput() )
		{
			return;
		}
		gssBenefitState = GSS_BENEFIT_CLICK_FULI;
		U2DHelper.Instance.StartCoroutine( GuideClickFuliBtn() );
	}
	
	public IEnumerator GuideClickFuliBtn()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		
        var btnOb = DlgMgr.GetCmdTarget("MainLoginDlg", "benefit");
        if (null == btnOb)
        {
			HideGuideClickDlg();
			curGuideType = string.Empty;
			ClearAcceptInput();
            yield break;
        }
		
		// The whitelist holds the child BenefitBtn, while the pointer and clone use the parent
		// "benefit" position.
		var btn = btnOb.GetCmdTarget("BenefitBtn");//MainLoginDlg/benefit/BenefitBtn
		List<GameObject> limitList = new List<GameObject>();
		limitList.Add(btn.GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(btn);
		
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToLeft", btnOb.Pos); //孤立存在，需要传入资源相对路径
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", "MainLoginDlg/benefit");
		
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "MainLoginDlg/benefit";
		param["pos"] = btnOb.Pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
	}
	
	public void CSWhenClickFuliBtn()
	{
		if( IsFinishGuideByType("benefit") )
		{
			return;
		}
		if( ! IsCurGuideType("benefit") )
		{
			return;
		}
		if( gssBenefitState != GSS_BENEFIT_CLICK_FULI )
		{
			return;
		}
		RecoverTween(DlgMgr.GetCmdTarget("MainLoginDlg/benefit/BenefitBtn"));
		HideGuideClickDlg();
		ClearAcceptInput();

		// With no finished benefit task, the tutorial stops here with state 3 and curGuideType
		// still "benefit".
		if( ! BenefitMgr.Instance.HasFinishTask )
		{
			return;
		}
		gssBenefitState = GSS_BENEFIT_CLICK_LINGQU;
		U2DHelper.Instance.StartCoroutine( GuideBenefitClickLingQu() );
	}
	
	public IEnumerator GuideBenefitClickLingQu()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
		
		// btnName needs at least three '/'-separated parts: part 0 is the panel, parts 0/1 the
		// grid and part 2 the clone's name in GuideClickDlg. For example, "P/G/Item3". Fewer parts
		// throw IndexOutOfRangeException.
		string btnName = DlgMgr.SendMsg("BenefitDlg", string.Empty, UICtlMsg.BD_GET_FINISH_BTN_NAME).GetValue<string>();
		if( btnName == null )
		{
			HideGuideClickDlg();
			curGuideType = string.Empty;
			ClearAcceptInput();
			yield break;
		}
		string[] nameStrs = btnName.Split('/');
		CmdTarget Panel = DlgMgr.GetCmdTarget("BenefitDlg", nameStrs[0]);
		
		CmdTarget Grid = DlgMgr.GetCmdTarget("BenefitDlg", string.Format("{0}/{1}",nameStrs[0], nameStrs[1]));
		
		CmdTarget btn = DlgMgr.GetCmdTarget("BenefitDlg", btnName);
		if( null == btn || null == Grid || null == Panel )
		{
			HideGuideClickDlg();
			curGuideType = string.Empty;
			ClearAcceptInput();
			yield break;
		}
		
		List<GameObject> limitList = new List<GameObject>();
		// The whitelist holds the row's ItemBtn child, while the tween is shielded on the row
		// itself.
		limitList.Add(btn.GetCmdTarget("ItemBtn").GetComponent<Transform>().gameObject);
		SetAcceptInput(limitList);
		ShieldTween(btn);
		
		Vector2 pos = Vector2.zero;
		pos.x = Panel.Pos.x + Grid.Pos.x + btn.Pos.x;
		pos.y = Panel.Pos.y + Grid.Pos.y + btn.Pos.y;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "GuideToBottom", pos); //孤立存在，需要传入资源相对路径
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "SetRelativeCmdTarget", string.Format("BenefitDlg/{0}",btnName));
		
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = string.Format("BenefitDlg/{0}",btnName);
		param["pos"] = pos;
		DlgMgr.SendMsg("GuideClickDlg", null, 26, "CreateGuideCmdTarget", param);
		
		// Copies the selection, portrait, text, progress, item sprite and both completion marks
		// from the original row onto the clone.
		CmdTarget t = DlgMgr.GetCmdTarget("GuideClickDlg", nameStrs[2]);
		if( null != t )
		{
			bool selectS = btn.SendMsg("Select ( Sprite )", UICtlMsg.CM_GET_VISIBLED).GetValue<bool>();
			string portrailS = btn.SendMsg("Portrail ( Sprite )", UICtlMsg.SPM_GET_SPRITE).GetValue<string>();
			string desc = btn.SendMsg("Desc", UICtlMsg.CM_GET_TEXT).GetValue<string>();
			string finishRate = btn.SendMsg("FinishRate", UICtlMsg.CM_GET_TEXT).GetValue<string>();
			string itemBtnS = btn.SendMsg("ItemBtn", UICtlMsg.IBM_GETSPRITE_NAME).GetValue<string>();
			bool complete1S = btn.SendMsg("Complete1 ( Sprite )", UICtlMsg.CM_GET_VISIBLED).GetValue<bool>();
			bool complete2S = btn.SendMsg("Complete2 ( Sprite )", UICtlMsg.CM_GET_VISIBLED).GetValue<bool>();
			t.SendMsg("Select ( Sprite )", UICtlMsg.CM_SET_VISIBLED, selectS);
			t.SendMsg("Portrail ( Sprite )", UICtlMsg.SPM_SET_SPRITE, portrailS);
			t.SendMsg("Desc", UICtlMsg.CM_SET_TEXT, desc);
			t.SendMsg("FinishRate", UICtlMsg.CM_SET_TEXT, finishRate);
			t.SendMsg("ItemBtn", UICtlMsg.BM_SET_NORMAL_IMG, itemBtnS);
			t.SendMsg("Complete1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, complete1S);
			t.SendMsg("Complete2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, complete2S);
		}
	}
	
	/// <summary>
	/// The clicked control's path arrives as name, so RecoverTween restores whichever row was
	/// highlighted.
	/// </summary>
	public void CSWhenClickBonusItemBtn(string name)
	{
		if( IsFinishGuideByType("benefit") )
		{
			return;
		}
		if( ! IsCurGuideType("benefit") )
		{
			return;
		}
		if( gssBenefitState != GSS_BENEFIT_CLICK_LINGQU )
		{
			return;
		}
		RecoverTween(DlgMgr.GetCmdTarget(name));
		HideGuideClickDlg();
		ClearAcceptInput();
		gssBenefitState = GSS_BENEFIT_TIP2;
		U2DHelper.Instance.StartCoroutine( ShowBenefitTip2() );
	}
	
	private IEnumerator ShowBenefitTip2()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
		
		string text = "你已成功领取了奖品，快去[FF0000]战役[-]中选择关卡，再次尝试战斗吧。";
		DlgMgr.SendMsg("SystemMessageDlg", null, 26, "SetSystemText", text);
	}
	
	/// <summary>
	/// After the second tip, hides it and, if ZhanYiBtn exists, moves to step 6.
	/// </summary>
	public void CSWhenClickBenefitTip2()
	{
		if( IsFinishGuideByType("benefit") )
		{
			return;
		}
		if( ! IsCurGuideType("benefit") )
		{
			return;
		}
		if( gssBenefitState != GSS_BENEFIT_TIP2 )
		{
			return;
		}
		HideSysMsgDlg();
		
		CmdTarget zyBtn = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/ZhanYiBtn");
		if( null == zyBtn )
		{
			return;
		}

		if( !SetLimitAllInput() )
		{
			return;
		}
		
		gssBenefitState = GSS_BENEFIT_CLICK_ZHANYI;
		// Reuses ClickZhanYiBtn; if MainDlg's message 4 returns false there, the tutorial is
		// released before step 6 can finish.
		U2DHelper.Instance.StartCoroutine( ClickZhanYiBtn() );
	}
	
	/// <summary>
	/// Clicking ZhanYiBtn at step 6 finishes "benefit" and queues its save.
	/// </summary>
	public void CSWhenClickBenefitZhanYiBtn()
	{
		if( IsFinishGuideByType("benefit") )
		{
			return;
		}
		if( ! IsCurGuideType("benefit") )
		{
			return;
		}
		if( gssBenefitState != GSS_BENEFIT_CLICK_ZHANYI )
		{
			return;
		}
		RecoverTween(DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/ZhanYiBtn"));
		HideGuideClickDlg();
		ClearAcceptInput();
		guideStateInfo["benefit"] = GUIDE_END;
        curGuideType = null;
		SaveGuideInfoToServer("benefit", true);
	}

    //已经进行了新手引导，那么不应该能拉取玩家过来，因为现在玩家对操作不熟悉
    public bool IsInNewbieGuide()
    {
        // Returns true only while one of the listed types is running; the "guideComabt3" spelling
        // matches its guideTypes entry.
        if (string.IsNullOrEmpty(curGuideType))
        {
            return false;
        }
        if (curGuideType == "guideEnterCombat1" 
            || curGuideType == "guideCombat1" 
            || curGuideType == "guideEnterCombat2" 
            || curGuideType == "guideCombat2" 
            || curGuideType == "guideEnterCombat3" 
            || curGuideType == "guideComabt3" 
            || curGuideType == "enterCombat" 
            || curGuideType == "strengthGeneral" 
            || curGuideType == "setGeneralCombat1")
        {
            return true;
        }
        return false;
    }
	

}
