/*
 * Runs the five-step tutorial stored under the guide type "enterCombat", which only starts after
 * "guideComabt3" is finished. The steps are a first system message, a pointer on ZhanYiBtn in
 * MainDlg, a second system message, a pointer on the first checkpoint button of the shown chapter
 * in CheckpointDlg, and a pointer on FightBtn in EnterCombatDlg. Each step pairs a Try method that
 * checks progress and starts a coroutine with a Cs method that checks CanChangeState, clears input
 * limits and writes the next step to GuideMgr. The Cs methods of the two message steps call the
 * next Try method directly, while the click steps leave the next Try call to outside callers.
 * curGECState caches the step for those checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.ViewModel;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Model;

//会战之路1\2\3完成之后，后续新手引导的相关逻辑
public class GuideEnterCombatMgr : BaseMgrSingleton<GuideEnterCombatMgr>
{
    /// <summary>
    /// Step values for "enterCombat" in the order they are reached: 0 first message, 1 ZhanYiBtn, 2
    /// second message, 3 checkpoint button, 4 FightBtn.
    /// </summary>
    private const int GEC_FINISH_TRAIN_TIPS = 0;
	private const int GEC_CLK_ZY = 1;
	private const int GEC_CP_TIPS = 2;
	private const int GEC_CLK_CP = 3;
    private const int GEC_CLK_ENTER_BTN = 4;

	/// <summary>
	/// Cached step, refreshed by CanGuide and GECTryClkZhanYi and written by each Cs method;
	/// CanChangeState compares against this value instead of GuideMgr's.
	/// </summary>
	private int curGECState = 0;

    #region 接口函数
    public override void Init()
    {
        base.Init();
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public override bool  CanReInitialized
    {
        get
        {
            return true;
        }
    }
    #endregion

    #region 工具质量函数
    /// <summary>
    /// The helpers from here to RecoverTween only forward to GuideMgr.Instance.
    /// </summary>
    public bool IsFinishGuideByType(string type)
    {
        return GuideMgr.Instance.IsFinishGuideByType(type);
    }

    public bool IsCurGuideType(string type)
    {
        return GuideMgr.Instance.IsCurGuideType(type);
    }

    public bool SetLimitAllInput()
    {
        return GuideMgr.Instance.SetLimitAllInput();
    }

    public void ClearAcceptInput()
    {
        GuideMgr.Instance.ClearAcceptInput();
    }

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
        GuideMgr.Instance.SetGuideStateByType(type, state);
    }

    public void SetAcceptInput(List<GameObject> limitList)
    {
        GuideMgr.Instance.SetAcceptInput(limitList);
    }

    private void HideGuideClickDlg()
    {
        GuideMgr.Instance.HideGuideClickDlg();
    }

    private void ShieldTween(CmdTarget cmd)
    {
        GuideMgr.Instance.ShieldTween(cmd);
    }

    private void RecoverTween(CmdTarget cmd)
    {
        GuideMgr.Instance.RecoverTween(cmd);
    }

    /// <summary>
    /// Same checks as in GuideEnterCombat3Mgr: unfinished type, current type, stored step equal to
    /// state, then the input lock last. The step read also refreshes curGECState.
    /// </summary>
    public bool CanGuide(string type, int state)
    {
        if (IsFinishGuideByType(type))
            return false;

        if (!IsCurGuideType(type))
            return false;

        curGECState = GetGuideState(type);
        if (curGECState != state)
            return false;

        if (!SetLimitAllInput())
            return false;

        return true;
    }

    /// <summary>
    /// Treats a null or empty current guide type as a mismatch, and compares the cached step rather
    /// than the stored one.
    /// </summary>
    public bool CanChangeState(string type, int state)
    {
        if (IsFinishGuideByType(type))
            return false;


        string curType = GuideMgr.Instance.GetCurGuideType();
        if (string.IsNullOrEmpty(curType) || curType != type)
            return false;

        if (curGECState != state)
            return false;

        return true;
    }
    #endregion
    #region 接口函数
    //尝试GEC通关训练营面板提示弹出
    public void GECTryFinishTrainTips()
    {
        // The whole guide is offered only once "guideComabt3" is finished.
        if (!IsFinishGuideByType("guideComabt3"))
            return;

        //尝试进入GuideEnterCombat
        if (!CanGuide("enterCombat", GEC_FINISH_TRAIN_TIPS))
            return;

        SetCurGuideType("enterCombat");

        U2DHelper.Instance.StartCoroutine(GECFinishTrainTips());
    }

    IEnumerator GECFinishTrainTips()
    {
        //加载系统消息弹出窗口
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg(DlgName.SystemMessageDlg));
        string text = "    你已完整的体验了一遍新手教程，现在正式开启“战役”功能，若是你对战斗规则还不太了解，可以点击“其它”按钮，然后在打开的界面内，选择“新手教程”功能，再次体会新手教程。";

        // The text is set only after SystemMessageDlg has finished opening.
        DlgMgr.SendMsg(DlgName.SystemMessageDlg, null,
        26, "SetSystemText", text);
    }

    //点击系统弹出窗口中关闭
    public void GECCsFinishTrainTips()
    {
        // Accepts the close only while the cached step is 0.
        if (!CanChangeState("enterCombat", GEC_FINISH_TRAIN_TIPS))
            return;

        // Input limits are cleared here and then locked again by GECTryClkZhanYi for the next
        // step.
        ClearAcceptInput();

        //进度变化到点击战役
        curGECState = GEC_CLK_ZY;
        SetGuideState("enterCombat", curGECState);

        // Starts step 1 at once, so closing the first message leads straight into the ZhanYiBtn
        // pointer.
        GECTryClkZhanYi();
    }
    #region CLK_ZY
    //GEC尝试点击战役按钮
    public void GECTryClkZhanYi()
    {
        //若上一个步骤没有完成，则不允许开启下一个步骤
        if (!IsFinishGuideByType("guideComabt3"))
            return;

        //若已经完成，则直接返回
        if (IsFinishGuideByType("enterCombat"))
            return;


        //若已经被开启过其他新手步骤了，则直接返回
        if (!IsCurGuideType("enterCombat"))
            return;

        //检查一下进度是否合法
        curGECState = GetGuideState("enterCombat");
        // Step 1 is accepted because GECCsFinishTrainTips has already stored it. Step 0 is
        // accepted too, and in both cases the step is then forced to 1. Any other value, such as 2
        // after ZhanYiBtn was clicked, returns here.
        if (curGECState != GEC_FINISH_TRAIN_TIPS && curGECState != GEC_CLK_ZY)
            return;

        //开启战役按钮
        curGECState = GEC_CLK_ZY;
        // Step 1 is saved before the input lock, so it stays stored even if SetLimitAllInput later
        // returns false.
        SetGuideState("enterCombat", curGECState);

        // The reply is read as a bool; on false, MainDlg is asked through SetBtnVisible to show
        // ZhanYiBtn.
        bool bIsShow = DlgMgr.SendMsg(DlgName.MainDlg, "Panel/Grid/ZhanYiBtn",
 4, 0, 0).GetValue<bool>();
        if (bIsShow == false)
        {
            DlgMgr.SendMsg(DlgName.MainDlg, null,
                       26, "SetBtnVisible", "Panel/Grid/ZhanYiBtn");
        }

        if (!SetLimitAllInput())
            return;

        SetCurGuideType("enterCombat");

        U2DHelper.Instance.StartCoroutine(GECClkZhanYi());
    }
    IEnumerator GECClkZhanYi()
    {
        //加载引导点击通用界面
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg(DlgName.GuideClickDlg));

        //限制玩家只能点击战役按钮，其他任何东西都不能点，加载并隐藏手指提示
        //打开战役面板，战役竖屏不需要再该按钮上进行提示
        bool bOpen = DlgMgr.SendMsg(DlgName.MainDlg, null,
            4, 0, 0).GetValue<bool>();
        // A false reply abandons the step: the pointer is hidden, the current guide type is nulled
        // and accepted input is cleared, with step 1 still stored.
        if (bOpen == false)
        {
            GuideMgr.Instance.HideGuideClickDlg();

            SetCurGuideType(null);

            ClearAcceptInput();

            yield break ;
        }
        CmdTarget btn = DlgMgr.GetCmdTarget(DlgName.MainDlg,
           "Panel/Grid/ZhanYiBtn");

        GameObject go = btn.GetComponent<Transform>().gameObject;
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(go);
        SetAcceptInput(limitList);

        //屏蔽按钮动效
        ShieldTween(btn);

        //获取面板当前的坐标并设置位置
        CmdTarget panel = DlgMgr.GetCmdTarget(DlgName.MainDlg, "Panel");
        CmdTarget grid = DlgMgr.GetCmdTarget(DlgName.MainDlg, "Panel/Grid");
        Vector2 pos = new Vector2();
        // Same Panel + Grid + button sum as for JiaoChengBtn, giving the button position relative
        // to MainDlg.
        pos.x = panel.Pos.x + grid.Pos.x + btn.Pos.x;
        pos.y = panel.Pos.y + grid.Pos.y + btn.Pos.y;
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
    26, "GuideToBottom", pos);

        //设置引导相对目标
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
   26, "SetRelativeCmdTarget",
       DlgName.MainDlg + "/Panel/Grid/ZhanYiBtn");

        //设置引导按钮位置
        string cloneCtlName = DlgName.MainDlg + "/Panel/Grid/ZhanYiBtn";
        Hashtable table = new Hashtable();
        table["cloneCtlName"] = cloneCtlName;
        table["pos"] = pos;
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
            26, "CreateGuideCmdTarget", table);

    }

    //响应点击战役动作
    public void GECCsClkZhanYi()
    {
        // Accepts only when the cached step is 1.
        if (!CanChangeState("enterCombat", GEC_CLK_ZY))
            return;

        HideGuideClickDlg();

        ClearAcceptInput();

        //获取战役按钮并且回滚缓动动画
        CmdTarget cmdTarget = DlgMgr.GetCmdTarget(DlgName.MainDlg +
           "/Panel/Grid/ZhanYiBtn");
        RecoverTween(cmdTarget);

        //进度变化到关卡提示
        curGECState = GEC_CP_TIPS;
        // Step 2 is stored with no Try call following, so the second message appears only when
        // GECTryCpTips is called.
        SetGuideState("enterCombat", curGECState);
    }
    #endregion


    #region CP_TIPS
    //GEC尝试弹出关卡提示窗口
    public void GECTryCpTips()
    {
        // Requires stored step 2, and locks input when it passes.
        if (!CanGuide("enterCombat", GEC_CP_TIPS))
            return;

        SetCurGuideType("enterCombat");

        U2DHelper.Instance.StartCoroutine(GECCpTips());
    }

    IEnumerator GECCpTips()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg(DlgName.SystemMessageDlg));
        string text ="    温馨提示：正式战役地图中，战胜关底副本有几率获得对应的守护武将哦！";

        DlgMgr.SendMsg(DlgName.SystemMessageDlg, null,
        26, "SetSystemText", text);
    }

    public void GECCsCpTips()
    {
        // Accepts only when the cached step is 2.
        if (!CanChangeState("enterCombat", GEC_CP_TIPS))
            return;

        ClearAcceptInput();

        //进度变化到点击关卡
        curGECState = GEC_CLK_CP;
        SetGuideState("enterCombat", curGECState);

        // Stores step 3 and starts the checkpoint pointer directly.
        GECTryClkCp();
    }
    #endregion
    #region GEC_CLK_CP
    /// <summary>
    /// Private; in this file it is only reached from GECCsCpTips.
    /// </summary>
    private void GECTryClkCp()
    {
        if (!CanGuide("enterCombat", GEC_CLK_CP))
            return;
        SetCurGuideType("enterCombat");

        U2DHelper.Instance.StartCoroutine(GECClkCp());
    }

    //GEC点击关卡
    IEnumerator GECClkCp()
    {
        //加载引导点击通用界面
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg(DlgName.GuideClickDlg));

        // If the dialog, the page target or the button is missing, the step aborts by hiding the
        // pointer and clearing accepted input. The current guide type stays set and step 3 stays
        // stored.
        CheckpointDlg dlg = DlgMgr.GetCmdTarget<CheckpointDlg>(DlgName.CheckpointDlg);
        if (dlg == null)
        {
            HideGuideClickDlg();

            ClearAcceptInput();

            yield break;
        }

        //获取当前显示的章节，点该章节的第1个副本
        int curPage = dlg.CurPage;
        // Target names use the page from GetShowPage(CurPage), and showIndex is fixed at 0, so the
        // first entry of that page is always chosen.
        int showPage = dlg.GetShowPage(curPage);
        int showIndex = 0;

        //获取CheckpointDlg下的{0,1,2,3}目标
        CmdTarget parOb = DlgMgr.GetCmdTarget(DlgName.CheckpointDlg, showPage.ToString());
        // A page target that exists but is not visible is handled like a missing one.
        if (parOb == null || !parOb.Visibled)
        {
            HideGuideClickDlg();

            ClearAcceptInput();

            yield break;
        }

        //根据显示的章节和副本的位置，在{0,1,2,3}目标下获取BtnX_XX目标
        string btnName = string.Format("{0}/{1:D2}/Btn{2}_{3:D2}", showPage,showIndex, showPage,showIndex);
        // btnName follows page/entry/Btn{page}_{entry} with the entry padded to two digits. For
        // example, showPage 2 and showIndex 0 give "2/00/Btn2_00" under CheckpointDlg.
        CmdTarget btn = DlgMgr.GetCmdTarget(DlgName.CheckpointDlg, btnName);
        if (btn == null)
        {
            HideGuideClickDlg();

            ClearAcceptInput();

            yield break;
        }

        GameObject go = btn.GetComponent<Transform>().gameObject;
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(go);
        SetAcceptInput(limitList);

        //设置点击手指位置,设置时，需要考虑每页面的位置以及子节点章位置位置
        Vector2 pos = new Vector2(0, 0);
        // The position sums the page, entry and button local positions, and page and level are the
        // parents along the btnName path. For example, page (-200,0), entry (0,50) and button
        // (10,-5) give (-190,45).
        CmdTarget page = DlgMgr.GetCmdTarget(DlgName.CheckpointDlg + "/" + showPage);
        CmdTarget level = page.GetCmdTarget(string.Format("{0:D2}",showIndex));
        pos.x = page.Pos.x + level.Pos.x + btn.Pos.x;
        pos.y = page.Pos.y + level.Pos.y + btn.Pos.y;
        // This step sends GuideToTop rather than GuideToBottom and applies no ShieldTween, so
        // GECCsClkCp has no tween to recover.
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null, 26, "GuideToTop", pos);


        DlgMgr.SendMsg(DlgName.GuideClickDlg, null, 26,
            "SetRelativeCmdTarget", DlgName.CheckpointDlg + "/" + btnName);
        string cloneCtlName = DlgName.CheckpointDlg + "/" + btnName;
        Hashtable table = new Hashtable();
        table["cloneCtlName"] = cloneCtlName;
        table["pos"] = pos;

        DlgMgr.SendMsg(DlgName.GuideClickDlg, null, 26, "CreateGuideCmdTarget", table);
    }

    //响应点击关卡动作
    public void GECCsClkCp()
    {
        // Accepts only when the cached step is 3.
        if (!CanChangeState("enterCombat", GEC_CLK_CP))
            return;

        HideGuideClickDlg();

        ClearAcceptInput();

        curGECState = GEC_CLK_ENTER_BTN;
        // Step 4 is stored without a following Try call; GECTryClkEnterBtn starts it separately.
        SetGuideState("enterCombat", curGECState);
    }
    #endregion

    #region GEC_CLK_ENTERBTN
    public void GECTryClkEnterBtn()
    {
        if (!CanGuide("enterCombat", GEC_CLK_ENTER_BTN))
            return;

        SetCurGuideType("enterCombat");

         U2DHelper.Instance.StartCoroutine(GECClkEnterBtn());
    }

    //GEC点击进入战斗按钮
    IEnumerator GECClkEnterBtn()
    {
        //加载引导点击通用界面
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg(DlgName.GuideClickDlg));

        //获取FightBtn位置，并且限制只能点击该FightBtn
        CmdTarget btn = DlgMgr.GetCmdTarget(DlgName.EnterCombatDlg,
            "FightBtn");

        // A missing FightBtn aborts without clearing the current guide type, leaving step 4
        // stored.
        if (btn == null)
        {
            HideGuideClickDlg();

            ClearAcceptInput();

            yield break;
        }

        GameObject go = btn.GetComponent<Transform>().gameObject;
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(go);
        SetAcceptInput(limitList);

        //屏蔽按钮动效
        ShieldTween(btn);

        //设置点击手指位置
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
            26, "GuideToBottom", btn.Pos);

        //设置引导相对目标
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
    26, "SetRelativeCmdTarget",DlgName.EnterCombatDlg+"/FightBtn");

        //设置引导按钮位置
        string cloneCtlName = DlgName.EnterCombatDlg + "/FightBtn";
        Hashtable table = new Hashtable();
        table["cloneCtlName"] = cloneCtlName;
        table["pos"] = btn.Pos;
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
            26, "CreateGuideCmdTarget", table);
    }

    public void GECCsClkEnterBtn()
    {
        // Accepts only when the cached step is 4.
        if (!CanChangeState("enterCombat", GEC_CLK_ENTER_BTN))
            return;

        ClearAcceptInput();

        HideGuideClickDlg();

        // Restores the tween shielded in GECClkEnterBtn, then ends the guide.
        RecoverTween(DlgMgr.GetCmdTarget(DlgName.EnterCombatDlg+"/FightBtn"));

        EndGuideEnterCombat();
    }
    #endregion

    #region ENDGUIDEENTERCOMBAT
    /// <summary>
    /// Marks "enterCombat" finished and saves it to the server with true; it checks no step itself,
    /// so callers must gate it.
    /// </summary>
    public void EndGuideEnterCombat()
    {
        GuideMgr.Instance.SetGuideEnd("enterCombat");
        GuideMgr.Instance.SaveGuideInfoToServer("enterCombat", true);
    }
    #endregion
    #endregion

}
