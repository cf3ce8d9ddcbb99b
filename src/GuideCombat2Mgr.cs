/*
 * Runs the second combat tutorial, stored under the guide type "guideCombat2", as a fixed chain of
 * numbered steps. Each step has a Try method and a Cs method. The Try method checks CanGuide,
 * marks the guide type as current and starts a coroutine that opens a guide dialog and highlights
 * or clones a combat control. The Cs method checks CanChangeState, clears the accepted-input list,
 * moves curGc2State to the next step and stores it through GuideMgr. Some Cs methods call the next
 * Try directly; the others leave the next step waiting for an outside caller to invoke its public
 * Try method. The last Cs method marks the guide finished and saves it to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;

/// <summary>
/// Singleton manager that mostly forwards its guide queries and input limits to GuideMgr.Instance
/// and keeps the tutorial's current step in curGc2State.
/// </summary>
public class GuideCombat2Mgr: BaseMgrSingleton<GuideCombat2Mgr>
{
    //新手引导第二场战斗
	private const int GC2_INTRO_GENERAL = 0;//武将技能介绍
	private const int GC2_ADD_LIFE = 1;//角色血量增加
	private const int GC2_COLLECT_POLAR_TIPS = 2;//收集元素提示
	private const int GC2_COLLECT_POLAR = 3;//收集元素
	/// <summary>
	/// The step numbers run consecutively from 0 to 13, and each Cs method moves curGc2State
	/// exactly one step forward. The same integers are passed to SetGuideState, so renumbering them
	/// changes how stored state values map to steps.
	/// </summary>
	private const int GC2_TOTAL_POLAR = 4;
	private const int GC2_FOUR_RUNE_TIPS = 5;
	private const int GC2_FOUR_RUNE = 6;
	private const int GC2_USE_SKILL_TIPS = 7;
	private const int GC2_CLICK_SKILL = 8;
	private const int GC2_USE_SKILL = 9;
	private const int GC2_SKILL_TIPS = 10;//生命减少提示
	private const int GC2_USE_SKILL_AGAIN_TIPS = 11;
	private const int GC2_USE_SKILL_AGAIN_CLK_GENERAL = 12;
	private const int GC2_USE_SKILL_AGAIN = 13;
	/// <summary>
	/// Cached step number. CanGuide reloads it from GuideMgr, and each Cs method overwrites it.
	/// CanChangeState, IsFinsihGuideTotalPolar and IsFinishSkillTips read it without reloading it,
	/// so a step's Try must have run before its Cs can succeed.
	/// </summary>
	private int curGc2State;

    public GuideCombat2Mgr(){
	}

    public override void Init()
    {
        base.Init();
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get { return true; }
    }

	//判断某类型引导是否结束
	public bool IsFinishGuideByType(string type)
	{
		return GuideMgr.Instance.IsFinishGuideByType(type);
	}

	//判断某类型在服务器引导中是否为主引导
	public bool IsCurGuideType(string type)
	{
		return GuideMgr.Instance.IsCurGuideType(type);
	}

	//设置为所有的输入响应为限制输入
	public bool SetLimitAllInput()
	{
		// CanGuide treats a false result here as a failed check. A true result leaves every input
		// restricted until SetAcceptInput allows specific objects.
		return GuideMgr.Instance.SetLimitAllInput();
	}

	//清空可响应输入列表为空
	public void ClearAcceptInput()
	{
		GuideMgr.Instance.ClearAcceptInput();
	}

	//设置当前进行的引导类型
	public void SetCurGuideType(string type)
	{
        GuideMgr.Instance.SetCurGuideType(type);
	}

	public int GetGuideState(string type)
	{
		return GuideMgr.Instance.GetGuideStateByType(type);
	}

	public void SetGuideState(string type, int state)
	{
		GuideMgr.Instance.SetGuideStateByType(type,state);
	}

	//设置可响应输入的列表
	public void SetAcceptInput(List<GameObject> limitList)
	{
		GuideMgr.Instance.SetAcceptInput(limitList);
	}

	private void CloseInfoDlg()
	{
		// Each dialog is queried for visibility before anything is sent to it. A visible player
		// info dialog is sent its CreateDlgWhenEnterCombat method, while a visible general info
		// dialog is closed.
		if (DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
		{
			DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateDlgWhenEnterCombat");
		}
		if (DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
		{
			DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CLOSE);
		}
	}

	//总判断
	public bool CanGuide(string type,int state){
		if(IsFinishGuideByType(type)){
			return false;
		}
		if(!IsCurGuideType(type)){
			return false;
		}
		curGc2State =GetGuideState(type);
		if (curGc2State!=state) {
			return false;
		}
		if(!SetLimitAllInput()){
			return false;
		}
		return true;
	}

	//判断是否能从state状态切换到下一个状态
	public bool CanChangeState(string type,int state){
		if(IsFinishGuideByType(type)){
			return false;
		}
		string curType =GuideMgr.Instance.GetCurGuideType();
		if(string.IsNullOrEmpty(curType) || curType!=type){
			return false;
		}
		if (curGc2State!=state) {
			return false;
		}
		return true;
	}

	/////////////////////////////////////////////////
	#region 对武将的介绍
	public void Gc2TryIntroGeneral()
	{
		if(!CanGuide("guideCombat2",GC2_INTRO_GENERAL)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2IntroGeneral());
	}

	private IEnumerator Gc2IntroGeneral()
	{
		// Waits for the dialog load to finish before any message is sent to it, so the message
		// calls that follow reach an open dialog.
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("SystemMessageDlg", string.Empty));

		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"TopOpen",null);
		string mstr = "    正在闪烁的是你的参战武将，武将格上对应的棋子及其下方的数字，指的是消除5个“蓝色”棋子和4个“绿色”棋子即可释放该武将的技能。";
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"SetSystemText",mstr);

		CmdTarget cmdOb = DlgMgr.GetCmdTarget ("FightDlg","heroSkill1");
		// Places the cloned skill slot 200 units below the original's y position. For example, a
		// slot at (120, 300) is shown at (120, 100).
		Vector2 pos = new Vector2(cmdOb.Pos.x,cmdOb.Pos.y-200f);
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "FightDlg/heroSkill1";
		param["pos"] = pos;
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateGuideCmdTarget",param);
    }

	public void CsGc2CloseIntroGeneral()
	{
		// Moves from the intro to the life step and starts it at once. The player never has to
		// trigger the life step separately.
		if(!CanChangeState("guideCombat2",GC2_INTRO_GENERAL)){
			return;
		}
		ClearAcceptInput();
		curGc2State = GC2_ADD_LIFE;
		SetGuideState("guideCombat2",curGc2State);
		Gc2TryGuideAddLife();
	}
	#endregion
	/////////////////////////////////////////////////
	#region 角色血量增加提示
	private void Gc2TryGuideAddLife()
	{
		if(!CanGuide("guideCombat2",GC2_ADD_LIFE)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2GuideAddLife());
	}
	
	private IEnumerator Gc2GuideAddLife()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"OpenTween",null);
		string mstr = "    由于携带了武将上阵，你的气血值得到了加成，你的气血值=[FF0000]主公气血值+武将气血值[-]。";
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"SetSystemText",mstr);
		
		string ctlName = "HeroLifePro";
		CmdTarget cmdOb = DlgMgr.GetCmdTarget ("FightDlg",ctlName);
		// If FightDlg has no HeroLifePro control, the step is abandoned. The message dialog closes
		// and the guide type is cleared, while the stored step stays GC2_ADD_LIFE.
		if(cmdOb == null){
			DlgMgr.SendMsg("SystemMessageDlg","",UICtlMsg.CM_CLOSE);
			SetCurGuideType(null);
			yield break;
		}

		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "FightDlg/HeroLifePro";
		param["pos"] = cmdOb.Pos;
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateGuideCmdTarget",param);
	}
	
	public void CsGc2GuideAddLife()
	{
		if(!CanChangeState("guideCombat2",GC2_ADD_LIFE)){
			return;
		}
		ClearAcceptInput();
		curGc2State = GC2_COLLECT_POLAR_TIPS;
		SetGuideState("guideCombat2",curGc2State);
		// Chains straight into the collection tip, as the intro step does for this one.
		Gc2TryGuideCollectPolarTips();
	}
	#endregion
	/////////////////////////////////////////////////
	#region 收集元素的提示
	private void Gc2TryGuideCollectPolarTips()
	{
		if(!CanGuide("guideCombat2",GC2_COLLECT_POLAR_TIPS)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2GuideCollectPolarTips());
	}
	
	private IEnumerator Gc2GuideCollectPolarTips()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"OpenTween",null);
		string mstr = "    3个及3个以上同色棋子相连，即产生消除，消除的同时可收集对应颜色的元素。";
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"SetSystemText",mstr);
	}
	
	public void CsGc2CollectPolarTips()
	{
		if(!CanChangeState("guideCombat2",GC2_COLLECT_POLAR_TIPS)){
			return;
		}
		ClearAcceptInput();
		curGc2State = GC2_COLLECT_POLAR;
		SetGuideState("guideCombat2",curGc2State);
		// The tip's close goes directly into the guided move.
		Gc2TryGuideCollectPolar();
	}
	#endregion
	/////////////////////////////////////////////////
	#region 收集元素
	private void Gc2TryGuideCollectPolar()
	{
		if(!CanGuide("guideCombat2",GC2_COLLECT_POLAR)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2GuideCollectPolar());
    }

	private IEnumerator Gc2GuideCollectPolar()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("GuideClickDlg", string.Empty));

        // This same key is passed unchanged to RuneMgr for the collision lookup and to the
        // GuideMgr calls below. All of them therefore refer to the same single allowed move.
        string moveKey = "16,17";
        CollisionInfo info = RuneMgr.Instance.GetCollisionInfoByIndex(CombatRoomMgr.Instance.GetRoom(), moveKey);
		// When the room has no collision info for this key, the guide type and the accepted inputs
		// are cleared, and no move is limited or highlighted.
		if(info == null){
			SetCurGuideType(null);
			ClearAcceptInput();
			yield break;
		}
		
		// Limits input to the keyed move, records that move's polar value and starts the breathing
		// highlight for it. After that, the click dialog shows only its cover image.
		GuideMgr.Instance.SetLimitInput(moveKey);
		GuideMgr.Instance.SetMoveRuneInfo(moveKey, info.polar);
		GuideMgr.Instance.SetRuneBreath(moveKey, info);
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"OnlyShowCoverImg",null);
    }

	public void CsGc2CollectPolar()
	{
		// Advances to GC2_TOTAL_POLAR without starting it. The total tip begins only when a caller
		// invokes the public Gc2TryTotalPolarTips.
		if(!CanChangeState("guideCombat2",GC2_COLLECT_POLAR)){
			return;
		}
		ClearAcceptInput();
		GuideMgr.Instance.HideGuideClickDlg();
		curGc2State = GC2_TOTAL_POLAR;
		SetGuideState("guideCombat2",curGc2State);
	}
	#endregion
	/////////////////////////////////////////////////
	#region 收集元素总和的提示
	public void Gc2TryTotalPolarTips()
	{
		if(!CanGuide("guideCombat2",GC2_TOTAL_POLAR)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2TotalPolarTips());
	}

	private IEnumerator Gc2TotalPolarTips()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"BottomOpen",null);
		string mstr = "    此处各个棋子下方对应的数字代表你当前收集该种元素的总值。";
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"SetSystemText",mstr);
		
		string ctlName = "HeroTotalPolar";
		CmdTarget cmdOb = DlgMgr.GetCmdTarget ("FightDlg",ctlName);
		if(cmdOb == null){
			DlgMgr.SendMsg("SystemMessageDlg","",UICtlMsg.CM_CLOSE);
			SetCurGuideType(null);
			yield break;
		}
		
		// Places the highlight 150 units above the HeroTotalPolar control. This step asks for a
		// target group where the other steps ask for a single target.
		Vector2 pos = new Vector2(cmdOb.Pos.x,cmdOb.Pos.y+150f);
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "FightDlg/HeroTotalPolar";
		param["pos"] = pos;
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateGuideCmdTargetGroup",param);
	}
	
	public void CsGc2TotalPolarTips()
	{
		if(!CanChangeState("guideCombat2",GC2_TOTAL_POLAR)){
			return;
		}
		// Stores the four-rune tip as the next step but does not start it; Gc2TryFourRuneTips is
		// public for that.
		ClearAcceptInput();
		curGc2State = GC2_FOUR_RUNE_TIPS;
		SetGuideState("guideCombat2",curGc2State);
	}

	/*这里对总和收集是必须了解的，没了解不能进行下一个教学*/
	public bool IsFinsihGuideTotalPolar()
	{
		if(IsFinishGuideByType("guideCombat2")){
			return true;
		}
		if(curGc2State == GC2_TOTAL_POLAR){
			return false;
		}
		return true;
	}
	#endregion
	/////////////////////////////////////////////////
	#region 消除获得额外行动力的教学
	public void Gc2TryFourRuneTips()
	{
		if(!CanGuide("guideCombat2",GC2_FOUR_RUNE_TIPS)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2FourRuneTips());
	}
	
	private IEnumerator Gc2FourRuneTips()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"OpenTween",null);
		string mstr = "    4个或4个以上直线消除，能[0000FF]额外获得1次[-]行动机会。";
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"SetSystemText",mstr);
	}
	
	public void CsGc2FourRuneTips()
	{
		if(!CanChangeState("guideCombat2",GC2_FOUR_RUNE_TIPS)){
			return;
		}
		ClearAcceptInput();
		curGc2State = GC2_FOUR_RUNE;
		SetGuideState("guideCombat2",curGc2State);
		// Chains into the guided four-in-a-row move right after the tip is closed.
		Gc2TryFourRune();
	}

	private void Gc2TryFourRune()
	{
		if(!CanGuide("guideCombat2",GC2_FOUR_RUNE)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2FourRune());
    }
	
	private IEnumerator Gc2FourRune()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("GuideClickDlg", string.Empty));
		
		// A second fixed move key, handled the same way as in Gc2GuideCollectPolar.
		string moveKey = "44,52";
        CollisionInfo info = RuneMgr.Instance.GetCollisionInfoByIndex(CombatRoomMgr.Instance.GetRoom(), moveKey);
		if(info == null){
			SetCurGuideType(null);
			ClearAcceptInput();
			yield break;
		}
		
		GuideMgr.Instance.SetLimitInput(moveKey);
		GuideMgr.Instance.SetMoveRuneInfo(moveKey, info.polar);
		GuideMgr.Instance.SetRuneBreath(moveKey, info);
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"OnlyShowCoverImg",null);
    }
	
	public void CsGc2FourRune()
	{
		if(!CanChangeState("guideCombat2",GC2_FOUR_RUNE)){
			return;
		}
		ClearAcceptInput();
		GuideMgr.Instance.HideGuideClickDlg();
		// Advances to the skill tip without starting it; Gc2TryUseSkillTips is public.
		curGc2State = GC2_USE_SKILL_TIPS;
		SetGuideState("guideCombat2",curGc2State);
	}
	#endregion
	/////////////////////////////////////////////////
	#region 招式的使用
	public void Gc2TryUseSkillTips()
	{
		if(!CanGuide("guideCombat2",GC2_USE_SKILL_TIPS)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2UseSkillTips());
	}
	
	private IEnumerator Gc2UseSkillTips()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"OpenTween",null);
		string mstr = "    你已经收集满该武将技能释放的元素了，点击武将头像，在弹出的武将技能窗口中点击“使用技能”，即可释放武将技能了，释放后，收集的元素总值减少对应值。";
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"SetSystemText",mstr);
	}
	
	public void CsGc2UseSkillTips()
	{
		if(!CanChangeState("guideCombat2",GC2_USE_SKILL_TIPS)){
			return;
		}
		ClearAcceptInput();
		curGc2State = GC2_CLICK_SKILL;
		SetGuideState("guideCombat2",curGc2State);
		// Chains straight into the click on the general's slot.
		Gc2TryClickSkill();
	}
	
	private void Gc2TryClickSkill()
	{
		if(!CanGuide("guideCombat2",GC2_CLICK_SKILL)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2ClickSkill());
	}
	
	private IEnumerator Gc2ClickSkill()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("GuideClickDlg", string.Empty));
		
		string ctlName = "heroSkill1";
		CmdTarget ob = DlgMgr.GetCmdTarget ("FightDlg",ctlName);
		// Builds the inner button path "heroSkill1/0/heroSkill1". That button is the only object
		// put in the accepted-input list, so it is the only one the player can press.
		string btnName = ctlName+"/0/"+ctlName;
		CmdTarget skillBtn = DlgMgr.GetCmdTarget ("FightDlg",btnName);
		List<GameObject> limitList = new List<GameObject> ();
		limitList.Add (skillBtn.GetComponent<Transform> ().gameObject);
		SetAcceptInput(limitList);

		CmdTarget imgOb = DlgMgr.GetCmdTarget ("FightDlg",ctlName+"/0/BackImg3 ( Sprite )");
		Vector2 pos = new Vector2(0f,0f);
		// The pointer's x is the slot's x plus the BackImg3 child's x, and its y is the slot's own
		// y. For example, a slot at (100, 50) with the image at x 40 gives (140, 50).
		pos.x = ob.Pos.x + imgOb.Pos.x;
		pos.y = ob.Pos.y;
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"GuideToLeft",pos);
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"SetRelativeCmdTarget","FightDlg/"+ctlName);
		
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "FightDlg/"+ctlName;
		param["pos"] = ob.Pos;
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateGuideCmdTarget",param);
		
		// Looks up the clone that CreateGuideCmdTarget added to GuideClickDlg and hides its
		// "0/Label3" child. Both lookups are null-checked, so a missing clone or label is skipped.
		CmdTarget cloneOb = DlgMgr.GetCmdTarget ("GuideClickDlg",ctlName);
		if(cloneOb != null){
			CmdTarget cdOb = cloneOb.GetCmdTarget("0/Label3");
			if(cdOb != null){cdOb.Visibled = false;}
		}
	}
	
	public void CsGc2ClickSkill()
	{
		if(!CanChangeState("guideCombat2",GC2_CLICK_SKILL)){
			return;
		}
		ClearAcceptInput();
		GuideMgr.Instance.HideGuideClickDlg();
		// Stores GC2_USE_SKILL without starting it, because the Cast button lives in
		// CombatGeneralInfoDlg. Gc2TryUseSkill is public for the caller that reaches that point.
		curGc2State = GC2_USE_SKILL;
		SetGuideState("guideCombat2",curGc2State);
	}

	public void Gc2TryUseSkill()
	{
		if(!CanGuide("guideCombat2",GC2_USE_SKILL)){
			return;
		}
		// Unlike the other steps, this one does not call CloseInfoDlg and leaves
		// CombatGeneralInfoDlg as it is. The coroutine next looks for that dialog's Cast button.
		if(DlgMgr.SendMsg("CombatPlayerInfoDlg",null,UICtlMsg.CM_GET_VISIBLED).GetValue<bool>()){
			DlgMgr.SendMsg("CombatPlayerInfoDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateDlgWhenEnterCombat");
		}
		
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2UseSkill());
	}
	
	private IEnumerator Gc2UseSkill()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("GuideClickDlg", string.Empty));

		CmdTarget btn = DlgMgr.GetCmdTarget ("CombatGeneralInfoDlg","Cast");
		// Without a Cast button, the click dialog is hidden and the accepted inputs are cleared.
		// The guide type and the stored step stay as they were.
		if(btn == null){
			GuideMgr.Instance.HideGuideClickDlg();
			ClearAcceptInput();
			yield break;
		}
		
		// Only the Cast button accepts input, and the pointer is placed below it before the button
		// is cloned into the click dialog.
		List<GameObject> limitList = new List<GameObject> ();
		limitList.Add (btn.GetComponent<Transform> ().gameObject);
		SetAcceptInput(limitList);
		GuideMgr.Instance.ShieldTween(btn);

		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"GuideToBottom",btn.Pos);
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"SetRelativeCmdTarget","CombatGeneralInfoDlg/Cast");
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "CombatGeneralInfoDlg/Cast";
		param["pos"] = btn.Pos;
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateGuideCmdTarget",param);
	}
	
	public void CsGc2UseSkill()
	{
		if(!CanChangeState("guideCombat2",GC2_USE_SKILL)){
			return;
		}
		ClearAcceptInput();
		GuideMgr.Instance.HideGuideClickDlg();
		// Stores GC2_SKILL_TIPS without starting it; Gc2TrySkillTips is public.
		curGc2State = GC2_SKILL_TIPS;
		SetGuideState("guideCombat2",curGc2State);
	}

	#endregion
	/////////////////////////////////////////////////
	#region 对生命值减少的教学
	public void Gc2TrySkillTips()
	{
		if(!CanGuide("guideCombat2",GC2_SKILL_TIPS)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2SkillTips());
	}
	
	private IEnumerator Gc2SkillTips()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"OpenTween",null);
		// Hides the click dialog left over from the Cast step before the message is shown.
		GuideMgr.Instance.HideGuideClickDlg();
		string mstr = "    武将的技能伤害，能对敌方造成更强的伤害，以后的战斗中，一定要及时释放武将技能哦。";
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"SetSystemText",mstr);
		
		string ctlName = "monsterLifePro";
		CmdTarget cmdOb = DlgMgr.GetCmdTarget ("FightDlg",ctlName);
		if(cmdOb == null){
			DlgMgr.SendMsg("SystemMessageDlg","",UICtlMsg.CM_CLOSE);
			SetCurGuideType(null);
			yield break;
		}
		
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "FightDlg/monsterLifePro";
		param["pos"] = cmdOb.Pos;
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateGuideCmdTarget",param);
		// After cloning monsterLifePro, the original is hidden so only the highlighted copy shows.
		// CsGc2SkillTips makes it visible again, and if that method is never reached it stays
		// hidden.
		DlgMgr.SendMsg("FightDlg","monsterLifePro",UICtlMsg.CM_SET_VISIBLED,false);
	}
	
	public void CsGc2SkillTips()
	{
		if(!CanChangeState("guideCombat2",GC2_SKILL_TIPS)){
			return;
		}
		ClearAcceptInput();
		// Restores the enemy life control that Gc2SkillTips hid.
		DlgMgr.SendMsg("FightDlg","monsterLifePro",UICtlMsg.CM_SET_VISIBLED,true);
		curGc2State = GC2_USE_SKILL_AGAIN_TIPS;
		SetGuideState("guideCombat2",curGc2State);
	}

	/// <summary>
	/// Same pattern as IsFinsihGuideTotalPolar: false only while the guide is unfinished and the
	/// cached step is GC2_SKILL_TIPS.
	/// </summary>
	public bool IsFinishSkillTips()
	{
		if(IsFinishGuideByType("guideCombat2")){
			return true;
		}
		if(curGc2State == GC2_SKILL_TIPS){
			return false;
		}
		return true;
	}
	#endregion
	/////////////////////////////////////////////////
	#region 再次的武将技能使用
	public void Gc2TryUseSkillAgainTips()
	{
		if(!CanGuide("guideCombat2",GC2_USE_SKILL_AGAIN_TIPS)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2UseSkillAgainTips());
	}
	
	private IEnumerator Gc2UseSkillAgainTips()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("SystemMessageDlg", string.Empty));
		
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"OpenTween",null);
		string mstr = "    武将技能元素又收集满啦，可以使用技能咯。";
		DlgMgr.SendMsg("SystemMessageDlg",null,UICtlMsg.CM_CALL_METHOD,"SetSystemText",mstr);
	}
	
	public void CsGc2UseSkillAgainTips()
	{
		if(!CanChangeState("guideCombat2",GC2_USE_SKILL_AGAIN_TIPS)){
			return;
		}
		ClearAcceptInput();
		curGc2State = GC2_USE_SKILL_AGAIN_CLK_GENERAL;
		SetGuideState("guideCombat2",curGc2State);
		// Chains straight into clicking the general's slot again.
		Gc2TryClickSkillAgain();
	}
	
	private void Gc2TryClickSkillAgain()
	{
		if(!CanGuide("guideCombat2",GC2_USE_SKILL_AGAIN_CLK_GENERAL)){
			return;
		}
		CloseInfoDlg();
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2ClickSkillAgain());
	}
	
	private IEnumerator Gc2ClickSkillAgain()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("GuideClickDlg", string.Empty));
		
		// Repeats the Gc2ClickSkill setup: the same slot, the same button limit, the same pointer
		// position and the same hidden label. A change to one of the two coroutines usually needs
		// to be made in both.
		string ctlName = "heroSkill1";
		CmdTarget ob = DlgMgr.GetCmdTarget ("FightDlg",ctlName);
		string btnName = ctlName+"/0/"+ctlName;
		CmdTarget skillBtn = DlgMgr.GetCmdTarget ("FightDlg",btnName);
		List<GameObject> limitList = new List<GameObject> ();
		limitList.Add (skillBtn.GetComponent<Transform> ().gameObject);
		SetAcceptInput(limitList);
		
		CmdTarget imgOb = DlgMgr.GetCmdTarget ("FightDlg",ctlName+"/0/BackImg3 ( Sprite )");
		Vector2 pos = new Vector2(0f,0f);
		pos.x = ob.Pos.x + imgOb.Pos.x;
		pos.y = ob.Pos.y;
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"GuideToLeft",pos);
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"SetRelativeCmdTarget","FightDlg/"+ctlName);
		
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "FightDlg/"+ctlName;
		param["pos"] = ob.Pos;
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateGuideCmdTarget",param);
		
		CmdTarget cloneOb = DlgMgr.GetCmdTarget ("GuideClickDlg",ctlName);
		if(cloneOb != null){
			CmdTarget cdOb = cloneOb.GetCmdTarget("0/Label3");
			if(cdOb != null){cdOb.Visibled = false;}
		}
	}
	
	public void CsGc2ClickSkillAgain()
	{
		if(!CanChangeState("guideCombat2",GC2_USE_SKILL_AGAIN_CLK_GENERAL)){
			return;
		}
		ClearAcceptInput();
		GuideMgr.Instance.HideGuideClickDlg();
		// Stores GC2_USE_SKILL_AGAIN without starting it; Gc2TryUseSkillAgain is public.
		curGc2State = GC2_USE_SKILL_AGAIN;
		SetGuideState("guideCombat2",curGc2State);
	}
	
	public void Gc2TryUseSkillAgain()
	{
		if(!CanGuide("guideCombat2",GC2_USE_SKILL_AGAIN)){
			return;
		}
		// As in Gc2TryUseSkill, only the player info dialog is handled, so the general dialog
		// holding Cast stays as it is.
		if(DlgMgr.SendMsg("CombatPlayerInfoDlg",null,UICtlMsg.CM_GET_VISIBLED).GetValue<bool>()){
			DlgMgr.SendMsg("CombatPlayerInfoDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateDlgWhenEnterCombat");
		}
		
		SetCurGuideType("guideCombat2");
		U2DHelper.Instance.StartCoroutine(Gc2UseSkillAgain());
	}
	
	private IEnumerator Gc2UseSkillAgain()
	{
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg ("GuideClickDlg", string.Empty));
		
		// Same Cast-button handling as Gc2UseSkill, including the early exit when the button is
		// missing.
		CmdTarget btn = DlgMgr.GetCmdTarget ("CombatGeneralInfoDlg","Cast");
		if(btn == null){
			GuideMgr.Instance.HideGuideClickDlg();
			ClearAcceptInput();
			yield break;
		}
		
		List<GameObject> limitList = new List<GameObject> ();
		limitList.Add (btn.GetComponent<Transform> ().gameObject);
		SetAcceptInput(limitList);
		GuideMgr.Instance.ShieldTween(btn);
		
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"GuideToBottom",btn.Pos);
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"SetRelativeCmdTarget","CombatGeneralInfoDlg/Cast");
		Hashtable param = new Hashtable();
		param["cloneCtlName"] = "CombatGeneralInfoDlg/Cast";
		param["pos"] = btn.Pos;
		DlgMgr.SendMsg("GuideClickDlg",null,UICtlMsg.CM_CALL_METHOD,"CreateGuideCmdTarget",param);
	}
	
	public void CsGc2UseSkillAgain()
	{
		// Final step. No next state is stored here; the guide is marked ended in GuideMgr and then
		// saved to the server with true.
		if(!CanChangeState("guideCombat2",GC2_USE_SKILL_AGAIN)){
			return;
		}
		ClearAcceptInput();
		GuideMgr.Instance.HideGuideClickDlg();

		GuideMgr.Instance.SetGuideEnd("guideCombat2");
		GuideMgr.Instance.SaveGuideInfoToServer("guideCombat2", true);
	}
	#endregion
}
