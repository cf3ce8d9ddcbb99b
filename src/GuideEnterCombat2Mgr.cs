/*
 * Runs the two-step "guideEnterCombat2" guide, which is offered only after "setGeneralCombat1" is
 * finished. Step 0 points at MainDlg's "Panel/Grid/JiaoChengBtn", and step 1 points at GCBtn2 of
 * GuideCheckpointDlg. Each Try method checks the guide's state and locks all input, then starts a
 * coroutine that opens GuideClickDlg, limits input to one button, calls ShieldTween on it and
 * places a pointer and a clone over it. The matching Cs method advances or ends the guide, hides
 * the pointer, releases input and calls RecoverTween. curGEC2State carries the step from each Try
 * call to its Cs call, so that order is required.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using U2D;
using U2D.ViewModel;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.Mgrs;
using U2D.DesignPattern;

public class GuideEnterCombat2Mgr : BaseMgrSingleton<GuideEnterCombat2Mgr>
{
	#region 进入战斗2
    /// <summary>
    /// Step values stored in GuideMgr for "guideEnterCombat2". Clicking GCBtn2 at step 1 ends the
    /// guide instead of moving to a step 2.
    /// </summary>
    private const int GEC2_CLK_ZY = 0;            // 点击征衣
    private const int GEC2_CLK_GCBTN2 = 1;        // 点击 GCBtn2
    /// <summary>
    /// Cached step. CanChangeState compares this value rather than the stored one, so it must have
    /// been refreshed by a Try call or a Cs method here first.
    /// </summary>
    private int curGEC2State = 0;
    #endregion 进入战斗2

	#region 实现部分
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
        get
        {
            return true;
        }
    }
	#endregion 实现部分

    public bool IsFinishGuideByType(string type)
    {
        return Singleton<GuideMgr>.Instance.IsFinishGuideByType(type);
    }
    public bool IsCurGuideType(string type)
    {
        return Singleton<GuideMgr>.Instance.IsCurGuideType(type);
    }
    public bool SetLimitAllInput()
    {
        return Singleton<GuideMgr>.Instance.SetLimitAllInput();
    }
    public void ClearAcceptInput()
    {
        Singleton<GuideMgr>.Instance.ClearAcceptInput();
    }
    public void SetCurGuideType(string type)
    {
        Singleton<GuideMgr>.Instance.SetCurGuideType(type);
    }
    public int GetGuideState(string type)
    {
        return Singleton<GuideMgr>.Instance.GetGuideStateByType(type);
    }
    public void SetGuideState(string type, int state)
    {
        Singleton<GuideMgr>.Instance.SetGuideStateByType(type, state);
    }

    /// <summary>
    /// Checks in order: not finished, current guide type, stored state equals state, then
    /// SetLimitAllInput. Input is locked only when the first three pass. The stored state is cached
    /// even when it does not match.
    /// </summary>
    private bool CanGuide(string type, int state)
    {
        if (IsFinishGuideByType(type))
        {
            return false;
        }
        if (!IsCurGuideType(type))
        {
            return false;
        }
        curGEC2State = GetGuideState(type);
        if (curGEC2State != state)
        {
            return false;
        }
        if (!SetLimitAllInput())
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Compares only the cached curGEC2State with state. A null or empty current guide type, or a
    /// different one, returns false.
    /// </summary>
    public bool CanChangeState(string type, int state)
    {
        if (IsFinishGuideByType(type))
        {
            return false;
        }
        string curType = Singleton<GuideMgr>.Instance.GetCurGuideType();
        if (string.IsNullOrEmpty(curType) || curType != type)
        {
            return false;
        }
        if (curGEC2State != state)
        {
            return false;
        }
        return true;
    }

    public void GEC2TryClkZhanYiBtn()
    {
        // Returns early only when both this guide and "guideCombat2" are finished. If
        // "guideCombat2" is still open, the method goes on to the remaining checks even if this
        // guide is finished.
        if (IsFinishGuideByType("guideEnterCombat2") && IsFinishGuideByType("guideCombat2"))
        {
            return;
        }
        // Also requires "setGeneralCombat1" to be finished; until it is, this step is never
        // offered.
        if (!IsFinishGuideByType("setGeneralCombat1"))
        {
            return;
        }
        if (!IsCurGuideType("guideEnterCombat2"))
        {
            return;
        }
        curGEC2State = GetGuideState("guideEnterCombat2");
        // A stored state of -1 is reset through ResetGuideByType and read again. The step
        // continues only if the new value equals GEC2_CLK_ZY.
        if (curGEC2State == -1)
        {
            Singleton<GuideMgr>.Instance.ResetGuideByType("guideEnterCombat2");
            curGEC2State = GetGuideState("guideEnterCombat2");
        }
        if (curGEC2State != GEC2_CLK_ZY)
        {
            return;
        }
        if (!SetLimitAllInput())
        {
            return;
        }

        // The guide type is set here, and input was already limited, before the coroutine starts.
        // The coroutine's bail-out path clears both.
        SetCurGuideType("guideEnterCombat2");
        U2DHelper.Instance.StartCoroutine(GEC2ClkZhanYiBtn());
    }
    IEnumerator GEC2ClkZhanYiBtn()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        // If MainDlg is not visible once GuideClickDlg has opened, the pointer is hidden, the
        // guide type cleared to null and the input limit removed. The stored state stays at
        // GEC2_CLK_ZY for a later attempt.
        if (!DlgMgr.SendMsg("MainDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())                                //MainDlg
        {
            Singleton<GuideMgr>.Instance.HideGuideClickDlg();
            SetCurGuideType(null);

            ClearAcceptInput();
            yield break;
        }

        // 屏蔽征衣按钮外点击
        CmdTarget btn = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/JiaoChengBtn");                                      // MainDlg
        GameObject go = btn.GetComponent<Transform>().gameObject;
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(go);
        Singleton<GuideMgr>.Instance.SetAcceptInput(limitList);

        Singleton<GuideMgr>.Instance.ShieldTween(btn);

        CmdTarget panel = DlgMgr.GetCmdTarget("MainDlg", "Panel");
        CmdTarget grid = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid");
        Vector2 pos;
        pos = new Vector2();
        // The pointer position is the sum of the local positions of Panel, Grid and the button.
        // Example: Panel (0, -200), Grid (40, 0) and button (120, 15) give (160, -185). The same
        // value is the clone position.
        pos.x = panel.Pos.x + grid.Pos.x + btn.Pos.x;
        pos.y = panel.Pos.y + grid.Pos.y + btn.Pos.y;

        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_BOTTOM, pos);

        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_REL_TARGET, "MainDlg/Panel/Grid/JiaoChengBtn");   // MainDlg


        string cloneCtlName = "MainDlg/Panel/Grid/JiaoChengBtn";                                                            // MainDlg
        Hashtable table = new Hashtable();
        table[GuideMgr.PARAM_CLONE_CTLNAME] = cloneCtlName;
        table[GuideMgr.PARAM_POS] = pos;
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_CREATE_GUIDE_CMDTARGET, table);
    }
    /// <summary>
    /// Stores GEC2_CLK_GCBTN2 first, then removes the pointer, the input limit and the tween, so
    /// GEC2TryClkGc2Btn can pass CanGuide.
    /// </summary>
    public void GEC2CsClkZhanYiBtn()
    {
        if (!CanChangeState("guideEnterCombat2", GEC2_CLK_ZY))
        {
            return;
        }

        curGEC2State = GEC2_CLK_GCBTN2;
        SetGuideState("guideEnterCombat2", curGEC2State);

        Singleton<GuideMgr>.Instance.HideGuideClickDlg();

        ClearAcceptInput();

        // GetCmdTarget is given the full path as one argument here. The lookup that fetched the
        // button for ShieldTween used a dialog name and a control path.
        Singleton<GuideMgr>.Instance.RecoverTween(DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/JiaoChengBtn"));        // MainDlg
    }
    
    public void GEC2TryClkGc2Btn()
    {
        if (!CanGuide("guideEnterCombat2", GEC2_CLK_GCBTN2))
        {
            return;
        }

        SetCurGuideType("guideEnterCombat2");
        U2DHelper.Instance.StartCoroutine(GEC2ClkGc2Btn());
    }
    /// <summary>
    /// Same flow as the first coroutine but on GuideCheckpointDlg. The button's own Pos feeds both
    /// the pointer and the clone, with no parent offsets added.
    /// </summary>
    IEnumerator GEC2ClkGc2Btn()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        if (!DlgMgr.SendMsg("GuideCheckpointDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())                     // GuideCheckpointDlg
        {
            Singleton<GuideMgr>.Instance.HideGuideClickDlg();
            SetCurGuideType(null);

            ClearAcceptInput();
            yield break;
        }

        CmdTarget btn = DlgMgr.GetCmdTarget("GuideCheckpointDlg", "GCBtn2");                                            // GuideCheckpointDlg
        GameObject go = btn.GetComponent<Transform>().gameObject;
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(go);
        Singleton<GuideMgr>.Instance.SetAcceptInput(limitList);

        Singleton<GuideMgr>.Instance.ShieldTween(btn);

        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_BOTTOM, btn.Pos);

        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_REL_TARGET,
                       "GuideCheckpointDlg/GCBtn2");                                                                    // GuideCheckpointDlg
        string cloneCtlName = "GuideCheckpointDlg/GCBtn2";                                                              // GuideCheckpointDlg
        Hashtable table = new Hashtable();
        table[GuideMgr.PARAM_CLONE_CTLNAME] = cloneCtlName;
        table[GuideMgr.PARAM_POS] = btn.Pos;
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_CREATE_GUIDE_CMDTARGET, table);
    }
    /// <summary>
    /// Ends the guide and saves it with SaveGuideInfoToServer before hiding the pointer, releasing
    /// input and restoring the GCBtn2 tween. curGEC2State is not changed.
    /// </summary>
    public void GEC2CsClkGc2Btn()
    {
        if (!CanChangeState("guideEnterCombat2", GEC2_CLK_GCBTN2))
        {
            return;
        }

        Singleton<GuideMgr>.Instance.SetGuideEnd("guideEnterCombat2");
        Singleton<GuideMgr>.Instance.SaveGuideInfoToServer("guideEnterCombat2", true);


        Singleton<GuideMgr>.Instance.HideGuideClickDlg();

        ClearAcceptInput();

        Singleton<GuideMgr>.Instance.RecoverTween(DlgMgr.GetCmdTarget("GuideCheckpointDlg/GCBtn2"));               // GuideCheckpointDlg
    }
}
