/*
 * Runs the two-step "guideEnterCombat1" guide. Step 0 points at MainDlg's
 * "Panel/Grid/JiaoChengBtn", and step 1 points at GCBtn1 of GuideCheckpointDlg. Each Try method
 * checks that the guide is current, unfinished and at its step, and locks all input. It then
 * starts a coroutine that opens GuideClickDlg, limits input to one button, calls ShieldTween on it
 * and builds a pointer and a clone over it. The matching Cs method runs after the click: it
 * advances or ends the guide, hides the pointer, releases input and calls RecoverTween on the
 * button. curGEC1State caches the step from the Try path and CanChangeState reads it back, so each
 * Try call must come before its Cs call.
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

public class GuideEnterCombat1Mgr : BaseMgrSingleton<GuideEnterCombat1Mgr>
{
	#region 进入战斗1
    /// <summary>
    /// Step values stored in GuideMgr for "guideEnterCombat1". After step 1 the guide is ended
    /// rather than advanced.
    /// </summary>
    private const int GEC1_CLK_ZY = 0;            // 点击征衣
    private const int GEC1_CLK_GCBTN1 = 1;        // 点击 GCBtn1
    /// <summary>
    /// Cached step, set by GEC1TryClkZhanYiBtn or CanGuide and advanced by GEC1CsClkZhanYiBtn.
    /// CanChangeState compares against this value without asking GuideMgr again.
    /// </summary>
    private int curGEC1State = 0;
    #endregion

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
    /// Uses the same ordered checks as the entry method but does not reset a -1 state.
    /// SetLimitAllInput runs last, so input is locked only when the guide is current, unfinished
    /// and at state.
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
        curGEC1State = GetGuideState(type);
        if (curGEC1State != state)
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
    /// Uses the cached curGEC1State, so it passes only for the step last read or written here. A
    /// null or empty current type returns false.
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
        if (curGEC1State != state)
        {
            return false;
        }
        return true;
    }

    public void GEC1TryClkZhanYiBtn()
    {
        // Returns early only when both this guide and "guideCombat1" are finished. If
        // "guideCombat1" is still open, the method goes on to the remaining checks even if this
        // guide is finished.
        if (IsFinishGuideByType("guideEnterCombat1") && IsFinishGuideByType("guideCombat1"))
        {
            return;
        }
        if (!IsCurGuideType("guideEnterCombat1"))
        {
            return;
        }
        curGEC1State = GetGuideState("guideEnterCombat1");
        // A stored state of -1 is reset through ResetGuideByType and read again. The step
        // continues only if the new value equals GEC1_CLK_ZY.
        if(curGEC1State == -1)
        {
            Singleton<GuideMgr>.Instance.ResetGuideByType("guideEnterCombat1");
            curGEC1State = GetGuideState("guideEnterCombat1");
        }
        if (curGEC1State != GEC1_CLK_ZY)
        {
            return;
        }
        if (!SetLimitAllInput())
        {
            return;
        }

        // The guide type is set here, and input was already limited, before the coroutine runs.
        // That is why the coroutine's bail-out path undoes both.
        SetCurGuideType("guideEnterCombat1");
        U2DHelper.Instance.StartCoroutine(GEC1ClkZhanYiBtn());
    }
    IEnumerator GEC1ClkZhanYiBtn()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        // If MainDlg is not visible once GuideClickDlg has opened, the attempt ends: the pointer
        // is hidden, the guide type cleared to null and the input limit removed. The stored state
        // is left unchanged.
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
        // sum is used as the clone position.
        pos.x = panel.Pos.x + grid.Pos.x  + btn.Pos.x;
        pos.y = panel.Pos.y + grid.Pos.y + btn.Pos.y;

        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_BOTTOM , pos );
        

        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_REL_TARGET, "MainDlg/Panel/Grid/JiaoChengBtn");   // MainDlg


        string cloneCtlName = "MainDlg/Panel/Grid/JiaoChengBtn";                                                            // MainDlg
        Hashtable table = new Hashtable();
        table[GuideMgr.PARAM_CLONE_CTLNAME] = cloneCtlName;
        table[GuideMgr.PARAM_POS] = pos;
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_CREATE_GUIDE_CMDTARGET, table);
    }
    /// <summary>
    /// Stores step GEC1_CLK_GCBTN1 first, then removes the pointer, the input limit and the tween.
    /// The stored step lets GEC1TryClkGc1Btn pass on its next call.
    /// </summary>
    public void GEC1CsClkZhanYiBtn()
    {
        if (!CanChangeState("guideEnterCombat1", GEC1_CLK_ZY))
        {
            return;
        }

        curGEC1State = GEC1_CLK_GCBTN1;
        SetGuideState("guideEnterCombat1", curGEC1State);

        Singleton<GuideMgr>.Instance.HideGuideClickDlg();
        
        ClearAcceptInput();
        
        // This GetCmdTarget call takes the full "MainDlg/..." path as one argument. The lookup
        // that fetched the button for ShieldTween used two arguments.
        Singleton<GuideMgr>.Instance.RecoverTween(DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/JiaoChengBtn"));        // MainDlg
    }
    
    public void GEC1TryClkGc1Btn()
    {
        if (!CanGuide("guideEnterCombat1", GEC1_CLK_GCBTN1))
        {
            return;
        }

        SetCurGuideType("guideEnterCombat1");
        U2DHelper.Instance.StartCoroutine(GEC1ClkGc1Btn());
    }
    /// <summary>
    /// Follows the same pattern as the first coroutine, but for GuideCheckpointDlg. The button's
    /// own Pos is used for both pointer and clone, with no parent positions added.
    /// </summary>
    IEnumerator GEC1ClkGc1Btn()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        if (!DlgMgr.SendMsg("GuideCheckpointDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())                     // GuideCheckpointDlg
        {
            Singleton<GuideMgr>.Instance.HideGuideClickDlg();
            SetCurGuideType(null);

            ClearAcceptInput();
            yield break;
        }

        CmdTarget btn = DlgMgr.GetCmdTarget("GuideCheckpointDlg", "GCBtn1");                                            // GuideCheckpointDlg
        GameObject go = btn.GetComponent<Transform>().gameObject;
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(go);
        Singleton<GuideMgr>.Instance.SetAcceptInput(limitList);

        Singleton<GuideMgr>.Instance.ShieldTween(btn);

        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_BOTTOM, btn.Pos);

        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_REL_TARGET,
                       "GuideCheckpointDlg/GCBtn1");                                                                    // GuideCheckpointDlg
        string cloneCtlName = "GuideCheckpointDlg/GCBtn1";                                                              // GuideCheckpointDlg
        Hashtable table = new Hashtable();
        table[GuideMgr.PARAM_CLONE_CTLNAME] = cloneCtlName;
        table[GuideMgr.PARAM_POS] = btn.Pos;
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_CREATE_GUIDE_CMDTARGET, table);
    }
    /// <summary>
    /// Ends and saves the guide first, then hides the pointer, releases input and restores the
    /// button's tween. The cached step stays at GEC1_CLK_GCBTN1.
    /// </summary>
    public void GEC1CsClkGc1Btn()
    {
        if (!CanChangeState("guideEnterCombat1", GEC1_CLK_GCBTN1))
        {
            return;
        }


        Singleton<GuideMgr>.Instance.SetGuideEnd("guideEnterCombat1");
        Singleton<GuideMgr>.Instance.SaveGuideInfoToServer("guideEnterCombat1", true);

        Singleton<GuideMgr>.Instance.HideGuideClickDlg();

        ClearAcceptInput();

        Singleton<GuideMgr>.Instance.RecoverTween(DlgMgr.GetCmdTarget("GuideCheckpointDlg/GCBtn1"));               // GuideCheckpointDlg
    }
    
}
