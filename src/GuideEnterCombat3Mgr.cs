/*
 * Runs the two-step tutorial stored in GuideMgr under the guide type "guideEnterCombat3": first a
 * pointer on JiaoChengBtn in MainDlg, then a pointer on GCBtn3 in GuideCheckpointDlg. Each step
 * has three parts. A Try method checks GuideMgr's progress and locks all input. A coroutine opens
 * GuideClickDlg, limits input to the one target button and places the pointer. A Cs method then
 * clears the limits and advances or ends the stored progress. The field curGEC3State caches the
 * step that was last read or written, and the Cs methods compare against it. Persistent progress
 * lives only in GuideMgr.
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

//战役3完成之后，后续新手引导的相关逻辑
public class GuideEnterCombat3Mgr : BaseMgrSingleton<GuideEnterCombat3Mgr>
{
    #region 变量
    /// <summary>
    /// Step values stored in GuideMgr for this guide type: 0 while the JiaoChengBtn pointer is
    /// pending, 1 while the GCBtn3 pointer is pending.
    /// </summary>
    private const int GEC3_CLK_ZY = 0;
    private const int GEC3_CLK_GCBTN3 = 1;

    /// <summary>
    /// Starts at 0 and is refreshed by each gate that reads GuideMgr and by each Cs method that
    /// writes it; CanChangeState checks this cached copy, not the stored value.
    /// </summary>
    private int curGEC3State = 0;
    #endregion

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

    #region 工具函数
    /// <summary>
    /// The public helpers from here to SetGuideState only forward to GuideMgr.Instance with no
    /// extra logic.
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

    /// <summary>
    /// Gate for starting a step: the type must be unfinished, must be GuideMgr's current type, and
    /// its stored step must equal state. Reading the step refreshes curGEC3State even when the step
    /// check then fails.
    /// </summary>
    private bool CanGuide(string type, int state)
    {
        if (IsFinishGuideByType(type))
            return false;

        if (!IsCurGuideType(type))
            return false;

        curGEC3State = GetGuideState(type);
        if (curGEC3State != state)
            return false;

        // Input is locked last, so it is only attempted after every other check has passed.
        if (!SetLimitAllInput())
            return false;

        return true;
    }

    /// <summary>
    /// Gate for handling a click. It reads the current type directly and treats null or empty as a
    /// mismatch. It compares state with the cached curGEC3State rather than re-reading GuideMgr,
    /// and it changes nothing.
    /// </summary>
    public bool CanChangeState(string type, int state)
    {
        if (IsFinishGuideByType(type))
            return false;

        string curType = GuideMgr.Instance.GetCurGuideType();
        if (string.IsNullOrEmpty(curType) || curType != type)
            return false;

        if (curGEC3State != state)
            return false;

        return true;
    }
    #endregion
    #region 接口函数
    //尝试点击战役按钮
	public void GEC3TryClkZhanYiBtn()
	{
        //若界面结束完新手，直接返回
        if (IsFinishGuideByType("guideEnterCombat3") && IsFinishGuideByType("guideComabt3"))
            return;

        //若强化武将还未完成，后边进度不再开启
        if (!IsFinishGuideByType("strengthGeneral"))
            return;

        //若当前不是进入战斗3的步骤，则返回
        if (!IsCurGuideType("guideEnterCombat3"))
            return;

        //检查一下进度是否合法，不合法重置一下进度
        curGEC3State = GetGuideState("guideEnterCombat3");
        // A stored -1 counts as invalid progress: the guide is reset in GuideMgr and the step is
        // read again, and the method only continues if the reset value equals GEC3_CLK_ZY.
        if (curGEC3State == -1)
        {
            GuideMgr.Instance.ResetGuideByType("guideEnterCombat3");
            curGEC3State = GetGuideState("guideEnterCombat3");
        }

        // Any other step, for example 1 after JiaoChengBtn was already clicked, stops here; step 1
        // is started by GEC3TryClkGc3Btn.
        if (curGEC3State != GEC3_CLK_ZY)
            return;

        if (!SetLimitAllInput())
            return;

        SetCurGuideType("guideEnterCombat3");

        // Work that needs the opened dialog runs as a coroutine, because opening GuideClickDlg is
        // awaited with yield return.
        U2DHelper.Instance.StartCoroutine(GEC3ClkZhanYiBtn());
	}

    //GEC3尝试点击战役按钮
    IEnumerator GEC3ClkZhanYiBtn()
    {
        //加载引导点击通用界面
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg(DlgName.GuideClickDlg));

        //限制玩家只能点击战役按钮，其他任何东西都不能点，加载并隐藏手指提示
        //打开战役面板，战役竖屏不需要再该按钮上进行提示
        bool bOpen = DlgMgr.SendMsg(DlgName.MainDlg, null,
            4, 0, 0).GetValue<bool>();
        // If MainDlg replies false, the guide is dropped for now: the pointer is hidden, the
        // current guide type is set to null and accepted input is cleared, while the stored step
        // stays 0.
        if (bOpen == false)
        {
            GuideMgr.Instance.HideGuideClickDlg();

            SetCurGuideType(null);

            ClearAcceptInput();

            yield break;
        }

        //获取战役竖屏按钮
        CmdTarget btn = DlgMgr.GetCmdTarget(DlgName.MainDlg,
           "Panel/Grid/JiaoChengBtn");

        // Only this button's GameObject is whitelisted, so input stays limited to it until a
        // ClearAcceptInput call.
        GameObject go = btn.GetComponent<Transform>().gameObject;
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(go);
        GuideMgr.Instance.SetAcceptInput(limitList);

        //屏蔽按钮动效
        GuideMgr.Instance.ShieldTween(btn);

        //获取面板当前的坐标并设置位置
        CmdTarget panel = DlgMgr.GetCmdTarget(DlgName.MainDlg, "Panel");
        CmdTarget grid = DlgMgr.GetCmdTarget(DlgName.MainDlg, "Panel/Grid");
        Vector2 pos = new Vector2();
        // The button sits under Panel/Grid, so its position relative to MainDlg is the sum of
        // three local positions. For example, Panel (0,-300), Grid (120,0) and button (40,10) give
        // (160,-290).
        pos.x = panel.Pos.x + grid.Pos.x + btn.Pos.x;
        pos.y = panel.Pos.y + grid.Pos.y + btn.Pos.y;
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
    26, "GuideToBottom", pos);

        //设置引导相对目标
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
    26, "SetRelativeCmdTarget",
        DlgName.MainDlg + "/Panel/Grid/JiaoChengBtn");

        //设置引导按钮位置
        string cloneCtlName = DlgName.MainDlg + "/Panel/Grid/JiaoChengBtn";
        // The same summed pos goes to both GuideToBottom and the clone, so the pointer and the
        // cloned button line up; CreateGuideCmdTarget takes its arguments as a Hashtable with keys
        // cloneCtlName and pos.
        Hashtable table = new Hashtable();
        table["cloneCtlName"] = cloneCtlName;
        table["pos"] = pos;
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
            26, "CreateGuideCmdTarget", table);
    }

    //GEC3响应点击战役按钮
    public void GEC3CsClkZhanYiBtn()
    {
        // Accepts the click only when the cached step is 0 and this guide type is current.
        if (!CanChangeState("guideEnterCombat3", GEC3_CLK_ZY))
            return;

        // Step 1 is written to both the field and GuideMgr before cleanup, which lets the next
        // CanGuide call for GCBtn3 pass.
        curGEC3State = GEC3_CLK_GCBTN3;
        SetGuideState("guideEnterCombat3", curGEC3State);

        GuideMgr.Instance.HideGuideClickDlg();

        ClearAcceptInput();

        //获取战役按钮并且回滚缓动动画
        CmdTarget cmdTarget = DlgMgr.GetCmdTarget(DlgName.MainDlg +
          "/Panel/Grid/JiaoChengBtn");
        // Undoes the ShieldTween applied to this same button in GEC3ClkZhanYiBtn.
        GuideMgr.Instance.RecoverTween(cmdTarget);
    }


    #region GEC3GCBTN3
    //GEC3尝试点击第3个关卡按钮
    public void GEC3TryClkGc3Btn()
    {
        // Requires stored step 1, and locks input when it passes.
        if (!CanGuide("guideEnterCombat3", GEC3_CLK_GCBTN3))
            return;

        SetCurGuideType("guideEnterCombat3");

        U2DHelper.Instance.StartCoroutine(GEC3ClkGc3Btn());
    }

    //GEC3尝试点击第3个关卡按钮
    IEnumerator GEC3ClkGc3Btn()
    {
        //加载引导点击通用界面
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg(DlgName.GuideClickDlg));

        //获取GuideBtn位置，并且限制只能点击该GuideBtn
        bool bIsShow = DlgMgr.SendMsg(DlgName.GuideCheckpointDlg, null,
           4, 0, 0).GetValue<bool>();
        // A false reply from GuideCheckpointDlg drops the guide the same way as for MainDlg, with
        // the stored step left at 1.
        if (bIsShow == false)
        {
            GuideMgr.Instance.HideGuideClickDlg();

            SetCurGuideType(null);

            ClearAcceptInput();

            yield break;
        }

        //获取第3个关卡按钮
        CmdTarget btn = DlgMgr.GetCmdTarget(DlgName.GuideCheckpointDlg,
           "GCBtn3");

        GameObject go = btn.GetComponent<Transform>().gameObject;
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(go);
        GuideMgr.Instance.SetAcceptInput(limitList);

        //屏蔽按钮动效
        GuideMgr.Instance.ShieldTween(btn);

        //设置点击手指位置
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
            26, "GuideToBottom", btn.Pos);

        //设置引导相对目标
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
    26, "SetRelativeCmdTarget",
        DlgName.GuideCheckpointDlg + "/GCBtn3");

        //设置引导按钮位置
        string cloneCtlName = DlgName.GuideCheckpointDlg + "/GCBtn3";
        // GCBtn3's own Pos is used directly here, with no parent offsets added, unlike the
        // JiaoChengBtn case.
        Hashtable table = new Hashtable();
        table["cloneCtlName"] = cloneCtlName;
        table["pos"] = btn.Pos;
        DlgMgr.SendMsg(DlgName.GuideClickDlg, null,
            26, "CreateGuideCmdTarget", table);
    }

    //GEC3响应点击第3个关卡按钮
    public void GEC3CsClkGc3Btn()
    {
        if (!CanChangeState("guideEnterCombat3", GEC3_CLK_GCBTN3))
            return;

        // This is the final step: the guide is marked ended and saved to the server with true
        // before cleanup. From then on, CanGuide and CanChangeState reject this type.
        GuideMgr.Instance.SetGuideEnd("guideEnterCombat3");
        GuideMgr.Instance.SaveGuideInfoToServer("guideEnterCombat3", true);
        GuideMgr.Instance.HideGuideClickDlg();

        ClearAcceptInput();

        //获取关卡按钮并且回滚缓动动画
        CmdTarget cmdTarget = DlgMgr.GetCmdTarget(DlgName.GuideCheckpointDlg +
          "/GCBtn3");
        GuideMgr.Instance.RecoverTween(cmdTarget);
    }
    #endregion
    #endregion
}
