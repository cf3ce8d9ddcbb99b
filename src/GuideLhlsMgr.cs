/*
 * Runs a five-step click-through guide stored under the key "guideLHLS" in GuideMgr, where each
 * step is identified by a state number from 0 to 4. Each step has a Try method and a Cs method.
 * The Try method checks CanGuide, marks the guide as current and starts a coroutine that opens
 * GuideClickDlg, limits input to one control, pauses its tween and sends the dialog that control's
 * position and path. The Cs method checks CanChangeState, releases the input limit, hides the
 * dialog, restores the tween and stores the next state number. A Cs method only passes once
 * curGLState holds its step, and CanGuide is what writes curGLState, so each step's Try must run
 * before its Cs. The last Cs marks the guide finished and saves it to the server.
 */
using System.Collections;
using System.Collections.Generic;
using U2D;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;
 
public class GuideLhlsMgr : BaseMgrSingleton<GuideLhlsMgr>
{
   	/// <summary>
   	/// Step numbers saved through SetGuideState. The Cs methods move through them in order: 0, 1,
   	/// 2, 3, 4, then finished.
   	/// </summary>
   	private const int GL_TIPS = 0;
    private const int GL_CLK_SY = 1;
    private const int GL_CLK_HD = 2;
    private const int GL_SELECT_LS = 3;
    private const int GL_CLK_COMBAT_BTN = 4;

    private const string GUIDE_LHLS = "guideLHLS";
    /// <summary>
    /// Command id passed to every DlgMgr.SendMsg call here that carries a named command such as
    /// "GuideToBottom" or "SetSystemText".
    /// </summary>
    private const int DLG_MSG_CMD = 26;

    /// <summary>
    /// Local copy of the step last read from GuideMgr in CanGuide, or last written by a Cs method.
    /// CanChangeState compares against this field, not against GuideMgr's stored state.
    /// </summary>
    private int curGLState;

    public GuideLhlsMgr() {}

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

    public void SetAcceptInput(List<GameObject> limitList)
    {
        Singleton<GuideMgr>.Instance.SetAcceptInput(limitList);
    }

    private void HideGuideClickDlg()
    {
        Singleton<GuideMgr>.Instance.HideGuideClickDlg();
    }
    
    private void ShieldTween(CmdTarget cmd)
    {
        Singleton<GuideMgr>.Instance.ShieldTween(cmd);
    }

    private void RecoverTween(CmdTarget cmd)
    {
        Singleton<GuideMgr>.Instance.RecoverTween(cmd);
    }

    /// <summary>
    /// Passes only when the guide is unfinished, is the current guide type, is stored at exactly
    /// the requested state, and SetLimitAllInput returns true. curGLState is overwritten before the
    /// state comparison, so a call that fails on state or input limiting still leaves the stored
    /// state cached.
    /// </summary>
    public bool CanGuide(string type, int state)
    {
        if (IsFinishGuideByType(type))
        {
            return false;
        }
        if (!IsCurGuideType(type))
        {
            return false;
        }
        curGLState = GetGuideState(type);
        if (curGLState != state)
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
    /// Unlike CanGuide, this does not read GuideMgr's stored state and does not touch input limits.
    /// Example: after GLTryClkHd has cached 2, GLCsClkHd passes while GLCsClkSy, which checks for
    /// 1, is rejected.
    /// </summary>
    public bool CanChangeState(string type, int state)
    {
        if (IsFinishGuideByType(type))
        {
            return false;
        }
        // A null or empty current type always fails, even when the requested type is not empty.
        string guideType = Singleton<GuideMgr>.Instance.GetCurGuideType();
        if (string.IsNullOrEmpty(guideType) || guideType != type) 
        {
            return false;
        }
        if (curGLState != state)
        {
            return false;
        }
        return true;
    }

    #region GL_TIPS
    
    /// <summary>
    /// Only the first step's Try returns a bool, which reports whether the tips coroutine was
    /// started.
    /// </summary>
    public bool GLTryTips()
    {
        if (!CanGuide(GUIDE_LHLS, GL_TIPS))
        {
            return false;
        }
        SetCurGuideType(GUIDE_LHLS);
        U2DHelper.Instance.StartCoroutine(GLTips());
        return true;
    }

    private IEnumerator GLTips()
    {
        // Waits until SystemMessageDlg has loaded before sending it text. Sending the text earlier
        // could target a dialog that does not exist yet.
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
        string str =  "    粮草不足，你可以去“活动”中挑战特殊关卡，可以获得丰厚的粮草奖励哦。";
		DlgMgr.SendMsg("SystemMessageDlg", null, DLG_MSG_CMD,
			"SetSystemText", str);
    }

    public void GLCsTips()
    {
        if (!CanChangeState(GUIDE_LHLS, GL_TIPS))
        {
            return;
        }
        ClearAcceptInput();
        // Finishing the tips step immediately chains into the next step's Try. The later Cs
        // methods only store the next state and leave its Try to other callers.
        curGLState = GL_CLK_SY;
        SetGuideState(GUIDE_LHLS, curGLState);
        GLTryClkSy();
    }
    
    #endregion

    #region GL_CLK_SY
    
    private void GLTryClkSy()
    {
        if (!CanGuide(GUIDE_LHLS, GL_CLK_SY))
        {
            return;
        }
        SetCurGuideType(GUIDE_LHLS);
        U2DHelper.Instance.StartCoroutine(GLClkSy());
    }

    private IEnumerator GLClkSy()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        // If MainDlg is not visible, the step is abandoned. Here the current guide type is also
        // cleared, which the other coroutines' early exits do not do. The stored state stays at 1,
        // so a later GLTryClkSy call can retry.
        bool btn = DlgMgr.SendMsg("MainDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>();
        if (!btn)
        {
            Singleton<GuideMgr>.Instance.HideGuideClickDlg();
            SetCurGuideType(null);
            ClearAcceptInput();
            yield break;
        }
        var generalBtnOb = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/ShouYeBtn");
        // Only this button's GameObject is put in the accept list, so input elsewhere stays
        // limited while the step is shown.
        GameObject gameBtn = generalBtnOb.GetComponent<Transform>().gameObject;
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(gameBtn);
        Singleton<GuideMgr>.Instance.SetAcceptInput(limitList);
        Singleton<GuideMgr>.Instance.ShieldTween(generalBtnOb);

        var panel = DlgMgr.GetCmdTarget("MainDlg", "Panel");
        var grid = DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid");
        
        Vector2 pos = new Vector2();
        // The button's Pos appears to be relative to its parents, so the panel, grid and button
        // offsets are added together. For example, panel (0,-300), grid (-200,0) and button (50,0)
        // give (-150,-300).
        pos.x = panel.Pos.x + grid.Pos.x + generalBtnOb.Pos.x;
        pos.y = panel.Pos.y + grid.Pos.y + generalBtnOb.Pos.y;
        DlgMgr.SendMsg("GuideClickDlg", null, DLG_MSG_CMD, "GuideToBottom", pos);
		DlgMgr.SendMsg ("GuideClickDlg", null, DLG_MSG_CMD, "SetRelativeCmdTarget", "MainDlg/Panel/Grid/ShouYeBtn");
        
        string cloneCtlName = "MainDlg/Panel/Grid/ShouYeBtn";
        Hashtable table = new Hashtable();
        // CreateGuideCmdTarget receives the full "Dialog/path" name of the control to copy, plus
        // the position computed above.
        table["cloneCtlName"] = cloneCtlName;
        table["pos"] = pos;
        DlgMgr.SendMsg("GuideClickDlg", null, DLG_MSG_CMD, "CreateGuideCmdTarget", table);
    }
 
    public void GLCsClkSy()
    {
        if (!CanChangeState(GUIDE_LHLS, GL_CLK_SY))
        {
            return;
        }
        ClearAcceptInput();
        HideGuideClickDlg();
        // Looks up the same button path that GLClkSy paused, so its tween is restored before the
        // step advances.
        RecoverTween(DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/ShouYeBtn"));
        curGLState = GL_CLK_HD;
        SetGuideState(GUIDE_LHLS, curGLState);
    }
    
    #endregion
    
    #region GL_CLK_HD
        
    public void GLTryClkHd()
    {
        if (!CanGuide(GUIDE_LHLS, GL_CLK_HD))
        {
            return;
        }
        SetCurGuideType(GUIDE_LHLS);
        U2DHelper.Instance.StartCoroutine(GLClkHd());
    }

    private IEnumerator GLClkHd()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        var generalBtnOb = DlgMgr.GetCmdTarget("MainLoginDlg", "HuoDongBtn");
        // Casting to object compares the reference itself, so any overloaded == on the target type
        // is bypassed. A missing button hides the click dialog, frees input and ends the coroutine
        // without changing the stored state.
        if ((object)generalBtnOb == null)
        {
            HideGuideClickDlg();
            ClearAcceptInput();
            yield break;
        }
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(generalBtnOb.GetComponent<Transform>().gameObject);
        SetAcceptInput(limitList);

        ShieldTween(generalBtnOb);
        
		// This step points the guide from the left and passes the button's own Pos unchanged,
		// unlike the summed position used in GLClkSy.
		DlgMgr.SendMsg ("GuideClickDlg", null, DLG_MSG_CMD, "GuideToLeft", generalBtnOb.Pos);
		DlgMgr.SendMsg ("GuideClickDlg", null, DLG_MSG_CMD, "SetRelativeCmdTarget", "MainLoginDlg/HuoDongBtn");
        
        Hashtable param = new Hashtable ();
        param ["cloneCtlName"] = "MainLoginDlg/HuoDongBtn";
        param ["pos"] = generalBtnOb.Pos;
        DlgMgr.SendMsg ("GuideClickDlg", null, DLG_MSG_CMD, "CreateGuideCmdTarget", param);
    }

    public void GLCsClkHd()
    {
        if (!CanChangeState(GUIDE_LHLS, GL_CLK_HD))
        {
            return;
        }
        ClearAcceptInput();
        HideGuideClickDlg();
        RecoverTween(DlgMgr.GetCmdTarget("MainLoginDlg", "HuoDongBtn"));
        curGLState = GL_SELECT_LS;
        SetGuideState(GUIDE_LHLS, curGLState);
    }

    #endregion
    
    #region GL_SELECT_LS

    public void GLTrySelectLs()
    {
        if (!CanGuide(GUIDE_LHLS, GL_SELECT_LS))
        {
            return;
        }
        SetCurGuideType(GUIDE_LHLS);
        U2DHelper.Instance.StartCoroutine(GLSelectLs());
    }

    private IEnumerator GLSelectLs()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        // ActivityTipsDlg has to be open already for this lookup to find the button. If it is not
        // open, the coroutine takes the early exit below.
        var generalBtnOb = DlgMgr.GetCmdTarget("ActivityTipsDlg", "LhlsBtn");
        if ((object)generalBtnOb == null)
        {
            HideGuideClickDlg();
            ClearAcceptInput();
            yield break;
        }
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(generalBtnOb.GetComponent<Transform>().gameObject);
        SetAcceptInput(limitList);
        ShieldTween(generalBtnOb);
        DlgMgr.SendMsg("GuideClickDlg", null, DLG_MSG_CMD, "GuideToBottom", generalBtnOb.Pos);
        DlgMgr.SendMsg("GuideClickDlg", null, DLG_MSG_CMD, "SetRelativeCmdTarget",
		               "ActivityTipsDlg/LhlsBtn");
        
        Hashtable param = new Hashtable ();
        param ["cloneCtlName"] = "ActivityTipsDlg/LhlsBtn";
        param ["pos"] = generalBtnOb.Pos;
        DlgMgr.SendMsg ("GuideClickDlg", null, DLG_MSG_CMD, "CreateGuideCmdTarget", param);
    }

    public void GLCsSelectLs()
    {
        if (!CanChangeState(GUIDE_LHLS, GL_SELECT_LS))
        {
            return;
        }
        ClearAcceptInput();
        HideGuideClickDlg();
        RecoverTween(DlgMgr.GetCmdTarget("ActivityTipsDlg", "LhlsBtn"));
        curGLState = GL_CLK_COMBAT_BTN;
        SetGuideState(GUIDE_LHLS, curGLState);
    }

    #endregion

    #region GL_CLK_COMBAT_BTN

    public void GLTryClkCombatBtn()
    {
        if (!CanGuide(GUIDE_LHLS, GL_CLK_COMBAT_BTN))
        {
            return;
        }
        SetCurGuideType(GUIDE_LHLS);
        U2DHelper.Instance.StartCoroutine(GLClkCombatBtn());
    }

    private IEnumerator GLClkCombatBtn()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        // Tries the control at "Panel/0/0" first and falls back to "Panel/1/1". ctlName keeps
        // whichever path was tried last, so the path sent to the dialog matches the control that
        // was found.
        string ctlName = "Panel/0/0/CombatBtn1";
        var generalBtnOb = DlgMgr.GetCmdTarget("ActivityDlg", ctlName);
        if ((object)generalBtnOb == null)
        {
            ctlName = "Panel/1/1/CombatBtn1";
            generalBtnOb = DlgMgr.GetCmdTarget("ActivityDlg", ctlName);
        }
        if ((object)generalBtnOb == null)
        {
            HideGuideClickDlg();
            ClearAcceptInput();
            yield break;
        }
        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(generalBtnOb.GetComponent<Transform>().gameObject);
        SetAcceptInput(limitList);
        ShieldTween(generalBtnOb);
        DlgMgr.SendMsg("GuideClickDlg", null, DLG_MSG_CMD, "GuideToBottom", generalBtnOb.Pos);
        DlgMgr.SendMsg("GuideClickDlg", null, DLG_MSG_CMD, "SetRelativeCmdTarget",
            "ActivityDlg/" + ctlName);
        
        Hashtable param = new Hashtable ();
        param ["cloneCtlName"] = "ActivityDlg/" + ctlName;
        param ["pos"] = generalBtnOb.Pos;
        DlgMgr.SendMsg ("GuideClickDlg", null, DLG_MSG_CMD, "CreateGuideCmdTarget", param);
    }

    public void GLCsClkCombatBtn()
    {
        if (!CanChangeState(GUIDE_LHLS, GL_CLK_COMBAT_BTN))
        {
            return;
        }
        ClearAcceptInput();
        HideGuideClickDlg();
        // Restores the tween on both candidate paths, because this method does not know which one
        // GLClkCombatBtn paused.
        RecoverTween(DlgMgr.GetCmdTarget("ActivityDlg", "Panel/0/0/CombatBtn1"));
        RecoverTween(DlgMgr.GetCmdTarget("ActivityDlg", "Panel/1/1/CombatBtn1"));
        // Marks the guide as ended and saves it to the server with true. After this,
        // IsFinishGuideByType makes every CanGuide and CanChangeState call for this guide fail.
        Singleton<GuideMgr>.Instance.SetGuideEnd(GUIDE_LHLS);
        Singleton<GuideMgr>.Instance.SaveGuideInfoToServer(GUIDE_LHLS, true);
    }
    #endregion
}
