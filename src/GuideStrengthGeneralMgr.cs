/// <summary>
/// Runs a ten-step tutorial, saved under the guide type "strengthGeneral". It leads the player from
/// the main screen's JunYingBtn through picking a general, opening strengthening, choosing
/// materials and confirming. Each step has a GSGTry method that checks the step with CanGuide and
/// starts a coroutine; the coroutine opens GuideClickDlg or SystemMessageDlg, limits input to one
/// control and places a highlighted clone of it. Each step also has a GSGCs method, called from
/// outside after the player acts, that checks with CanChangeState, releases input, advances
/// curGSGState and saves it to GuideMgr. From the first tip onward each GSGCs method calls the next
/// GSGTry directly, and the last step ends the guide and hands over to GuideEnterCombat3Mgr.
/// </summary>
public class GuideStrengthGeneralMgr : U2D.Mgrs.BaseMgrSingleton<GuideStrengthGeneralMgr>
{
    /// <summary>
    /// Step numbers saved to GuideMgr through SetGuideState and compared by CanGuide and
    /// CanChangeState. Each GSGCs handler moves the saved step forward by exactly one, from 0 up to
    /// 9. The first step's methods use the literal 0 instead of GSG_CLK_JY_BTN.
    /// </summary>
    private const int GSG_CLK_JY_BTN = 0;
    private const int GSG_SELECT_GENERAL = 1;
    private const int GSG_CLK_SG_BTN = 2;
    private const int GSG_SG_TIPS = 3;
    private const int GSG_SELECT_VICE_GENERAL1 = 4;
    private const int GSG_SELECT_VICE_GENERAL2 = 5;
    private const int GSG_AUTO_TIPS = 6;
    private const int GSG_SELECT_VICE_AUTO = 7;
    private const int GSG_DO_STRENGTH = 8;
    private const int GSG_STRENGTH_END_TIPS = 9;
    /// <summary>
    /// Cached copy of the saved step. It starts at -1, which matches no step, so CanChangeState
    /// fails until some CanGuide call has read the real step from GuideMgr into it.
    /// </summary>
    private int curGSGState = -1;
    public GuideStrengthGeneralMgr()
    {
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
        get
        {
            return true;
        }
    }

    /// <summary>
    /// This wrapper and the ones below forward straight to the GuideMgr singleton. The finished
    /// flag, the current guide type, the saved step and the input limits therefore all live in
    /// GuideMgr, not in this class.
    /// </summary>
    public bool IsFinishGuideByType(string type)
    {
        return U2D.DesignPattern.Singleton<GuideMgr>.Instance.IsFinishGuideByType(type);
    }

    public bool IsCurGuideType(string type)
    {
        return U2D.DesignPattern.Singleton<GuideMgr>.Instance.IsCurGuideType(type);
    }

    public bool SetLimitAllInput()
    {
        return U2D.DesignPattern.Singleton<GuideMgr>.Instance.SetLimitAllInput();
    }

    private void ClearAcceptInput()
    {
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.ClearAcceptInput();
    }

    private void SetAcceptInput(System.Collections.Generic.List<UnityEngine.GameObject> limitList)
    {
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.SetAcceptInput(limitList);
    }

    public void SetCurGuideType(string type)
    {
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.SetCurGuideType(type);
    }

    public int GetGuideState(string type)
    {
        int guideState = U2D.DesignPattern.Singleton<GuideMgr>.Instance.GetGuideStateByType(type);
        return guideState;
    }

    public void SetGuideState(string type, int state)
    {
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.SetGuideStateByType(type, state);
    }

    private void HideGuideClickDlg()
    {
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.HideGuideClickDlg();
    }

    private void ShieldTween(U2D.ViewModel.Dlgs.Ctrls.CmdTarget cmd)
    {
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.ShieldTween(cmd);
    }

    private void RecoverTween(U2D.ViewModel.Dlgs.Ctrls.CmdTarget cmd)
    {
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.RecoverTween(cmd);
    }

    /// <summary>
    /// Gate used before each step is shown. It returns false if the guide is finished, another
    /// guide type is current, or GuideMgr's saved step differs from state. The saved step is copied
    /// into curGSGState before the comparison, so the field is refreshed even when that comparison
    /// fails. SetLimitAllInput is called only after the other checks pass, and callers that later
    /// give up call ClearAcceptInput to undo it.
    /// </summary>
    private bool CanGuide(string type, int state)
    {
        if (this.IsFinishGuideByType(type) == true)
        {
            return false;
        }

        if (this.IsCurGuideType(type) == false)
        {
            return false;
        }

        this.curGSGState = this.GetGuideState(type);
        if (this.curGSGState != state)
        {
            return false;
        }

        if (this.SetLimitAllInput() == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gate used by the GSGCs handlers after a player action. Unlike CanGuide, it compares state
    /// with the cached curGSGState instead of re-reading GuideMgr, and it does not touch input. It
    /// also rejects a null or empty current type before comparing names.
    /// </summary>
    public bool CanChangeState(string type, int state)
    {
        if (this.IsFinishGuideByType(type) == true)
        {
            return false;
        }

        string curType = U2D.DesignPattern.Singleton<GuideMgr>.Instance.GetCurGuideType();
        if (string.IsNullOrEmpty(curType) || curType != type)
        {
            return false;
        }

        if (this.curGSGState != state)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Entry point of the guide. It needs guideCombat2 finished and step 0 saved. If CanStartGSG
    /// then fails, the input limit taken by CanGuide is released and no coroutine starts, so every
    /// condition is checked again on the next call.
    /// </summary>
    public void GSGTryClkJunYing()
    {
        if (this.IsFinishGuideByType("guideCombat2") == false)
        {
            return;
        }

        if (this.CanGuide("strengthGeneral", 0) == false)
        {
            return;
        }

        if (false == this.CanStartGSG())
        {
            this.ClearAcceptInput();
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGClkJunYing());
    }

    /// <summary>
    /// 发现很多玩家 引导完 退出游戏 重进所有武将和战法都满级了跳过引导
    /// 这个地方要判断下 再启动引导
    /// </summary>
    /// <returns></returns>
    private bool CanStartGSG()
    {
        // Needs at least one general, three books and 300 cash, and any shortfall returns false.
        // Example: 2 generals, 3 books and 250 cash pass the first two checks and fail on cash.
        int generalNum = U2D.DesignPattern.Singleton<GeneralMgr>.Instance.GetGeneralNum();
        if (generalNum < 1)
        {
            return false;
        }

        int bookNum = U2D.DesignPattern.Singleton<BookMgr>.Instance.GetBookNum();
        if (bookNum < 3)
        {
            return false;
        }

        int cash = U2D.DesignPattern.Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash;
        if (cash < 300)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Waits until GuideClickDlg is open before looking anything up. If JunYingBtn is missing, the
    /// dialog is hidden and input released, so the player is not left with everything blocked.
    /// </summary>
    private System.Collections.IEnumerator GSGClkJunYing()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg"));
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget panel = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("MainDlg", "Panel");
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget grid = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid");
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget btn = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("MainDlg", "Panel/Grid/JunYingBtn");
        if (btn == null)
        {
            this.HideGuideClickDlg();
            this.ClearAcceptInput();
            yield break;
        }

        // Only the button's GameObject accepts input, and its tweens stay shielded until
        // GSGCsClkJunYing recovers them.
        System.Collections.Generic.List<UnityEngine.GameObject> limitList = new System.Collections.Generic.List<UnityEngine.GameObject>();
        limitList.Add(btn.GetComponent<UnityEngine.Transform>().gameObject);
        this.SetAcceptInput(limitList);

        this.ShieldTween(btn);

        // The position is the sum of the button's Pos and the Pos of its Grid and Panel parents.
        // Example: panel (0,-300), grid (-200,0) and button (100,20) give (-100,-280). That point
        // goes both to GuideToBottom and to the clone.
        UnityEngine.Vector2 pos = new UnityEngine.Vector2();
        pos.x = panel.Pos.x + grid.Pos.x + btn.Pos.x;
        pos.y = panel.Pos.y + grid.Pos.y + btn.Pos.y;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "GuideToBottom", pos);
        // SetRelativeCmdTarget and CreateGuideCmdTarget take the dialog-qualified path
        // "MainDlg/Panel/Grid/JunYingBtn", while GetCmdTarget above took the dialog and the path
        // as separate arguments.
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "SetRelativeCmdTarget", "MainDlg/Panel/Grid/JunYingBtn");

        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param["cloneCtlName"] = "MainDlg/Panel/Grid/JunYingBtn";
        param["pos"] = pos;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateGuideCmdTarget", param);
    }

    /// <summary>
    /// Handler for the JunYingBtn click. It recovers the tween shielded in GSGClkJunYing by looking
    /// the button up with its full path, then saves GSG_SELECT_GENERAL. It does not start the next
    /// step; that is left to a later GSGTrySelectGeneral call.
    /// </summary>
    public void GSGCsClkJunYing()
    {
        if (this.CanChangeState("strengthGeneral", 0) == false)
        {
            return;
        }

        this.HideGuideClickDlg();
        this.ClearAcceptInput();
        this.RecoverTween(U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/JunYingBtn"));
        this.curGSGState = GSG_SELECT_GENERAL;
        this.SetGuideState("strengthGeneral", this.curGSGState);
    }

    /// <summary>
    /// Points the guide at the first general that has a button on GeneralListDlg's first page.
    /// </summary>
    public void GSGTrySelectGeneral()
    {
        if (this.CanGuide("strengthGeneral", GSG_SELECT_GENERAL) == false)
        {
            return;
        }

        System.Collections.Generic.List<ShowGeneral> generalList = U2D.DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetAllShowGeneralList();
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget cmd = null;
        string page = string.Empty;
        string name = string.Empty;
        // For each non-null general, GeneralListDlg is asked for the button name of its gameId.
        // Empty names are skipped; otherwise "Panel/0/<name>" is looked up and the first control
        // found ends the loop. Example: replies "" and then "g12" skip the first general, and if
        // Panel/0/g12 exists the loop stops with page "Panel/0/g12" and name "g12".
        for (int i = 0; i < generalList.Count; ++i)
        {
            ShowGeneral general = generalList[i];
            if (general == null)
            {
                continue;
            }

            page = U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GeneralListDlg", null, UICtlMsg.GL_GET_BTN_NAME, general.gameId, 0).GetValue<string>();
            if (string.IsNullOrEmpty(page) == true)
            {
                continue;
            }

            name = page;
            page = string.Format("Panel/0/{0}", page);
            cmd = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralListDlg", page);
            if (cmd != null)
            {
                break;
            }
        }

        // No general had a button, so the input limit from CanGuide is released and the saved step
        // stays at GSG_SELECT_GENERAL.
        if (cmd == null)
        {
            this.ClearAcceptInput();
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGSelectGeneral(page, name));
    }

    /// <summary>
    /// ctlName is the page path "Panel/0/&lt;name&gt;" and btnName the bare name; both come from
    /// GSGTrySelectGeneral.
    /// </summary>
    private System.Collections.IEnumerator GSGSelectGeneral(string ctlName, string btnName)
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg"));
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget ob = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralListDlg", ctlName);
        if (ob == null)
        {
            this.HideGuideClickDlg();
            this.ClearAcceptInput();
            yield break;
        }

        // Input goes to the child of the item that carries the button name when there is one,
        // otherwise to the item itself.
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget childOb = ob.GetCmdTarget(btnName);
        if (childOb != null)
        {
            System.Collections.Generic.List<UnityEngine.GameObject> limitList = new System.Collections.Generic.List<UnityEngine.GameObject>();
            limitList.Add(childOb.GetComponent<UnityEngine.Transform>().gameObject);
            this.SetAcceptInput(limitList);
        }
        else
        {
            System.Collections.Generic.List<UnityEngine.GameObject> limitList = new System.Collections.Generic.List<UnityEngine.GameObject>();
            limitList.Add(ob.GetComponent<UnityEngine.Transform>().gameObject);
            this.SetAcceptInput(limitList);
        }

        // The position is summed from Panel, Panel/0 and the item, as in the JunYingBtn step.
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget panel = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralListDlg", "Panel");
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget grid = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralListDlg", "Panel/0");
        UnityEngine.Vector2 pos = new UnityEngine.Vector2(0f, 0f);
        pos.x = panel.Pos.x + grid.Pos.x + ob.Pos.x;
        pos.y = panel.Pos.y + grid.Pos.y + ob.Pos.y;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "GuideToBottom", pos);
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "SetRelativeCmdTarget", "GeneralListDlg/" + ctlName);

        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param["cloneCtlName"] = "GeneralListDlg/" + ctlName;
        param["pos"] = pos;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateGuideCmdTarget", param);
        // The clone is looked up in GuideClickDlg by the bare button name. Each of its three star
        // sprites copies the visibility of the matching sprite on the original item, so the clone
        // shows the same stars.
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget cloneOb = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GuideClickDlg", btnName);
        if (cloneOb != null)
        {
            cloneOb.SendMsg("Star1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GeneralListDlg", ctlName + "/Star1 ( Sprite )", UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>());
            cloneOb.SendMsg("Star2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GeneralListDlg", ctlName + "/Star2 ( Sprite )", UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>());
            cloneOb.SendMsg("Star3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GeneralListDlg", ctlName + "/Star3 ( Sprite )", UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>());
        }
    }

    /// <summary>
    /// Handler for picking the general. It gates with CanGuide, which re-reads the saved step and
    /// calls SetLimitAllInput before ClearAcceptInput releases input here. It then saves
    /// GSG_CLK_SG_BTN without starting the next step.
    /// </summary>
    public void GSGCsSelectGeneral()
    {
        if (this.CanGuide("strengthGeneral", GSG_SELECT_GENERAL) == false)
        {
            return;
        }

        this.HideGuideClickDlg();
        this.ClearAcceptInput();
        this.curGSGState = GSG_CLK_SG_BTN;
        this.SetGuideState("strengthGeneral", this.curGSGState);
    }

    public void GSGTryCLKStrengthBtn()
    {
        if (this.CanGuide("strengthGeneral", GSG_CLK_SG_BTN) == false)
        {
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGClkStengthBtn());
    }

    /// <summary>
    /// Targets GeneralInfoDlg's StrengthBtn. Its own Pos is used directly, without adding parent
    /// positions as the list steps do.
    /// </summary>
    private System.Collections.IEnumerator GSGClkStengthBtn()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg"));
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget generalBtnOb = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralInfoDlg", "StrengthBtn");
        if (generalBtnOb == null)
        {
            this.HideGuideClickDlg();
            this.ClearAcceptInput();
            yield break;
        }

        System.Collections.Generic.List<UnityEngine.GameObject> limitList = new System.Collections.Generic.List<UnityEngine.GameObject>();
        limitList.Add(generalBtnOb.GetComponent<UnityEngine.Transform>().gameObject);
        this.SetAcceptInput(limitList);

        this.ShieldTween(generalBtnOb);

        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "GuideToBottom", generalBtnOb.Pos);
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "SetRelativeCmdTarget", "GeneralInfoDlg/StrengthBtn");

        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param["cloneCtlName"] = "GeneralInfoDlg/StrengthBtn";
        param["pos"] = generalBtnOb.Pos;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateGuideCmdTarget", param);
    }

    /// <summary>
    /// Saves GSG_SG_TIPS; the tip itself is shown only when GSGTrySgTips is called later.
    /// </summary>
    public void GSGCsClkStrengthBtn()
    {
        if (this.CanChangeState("strengthGeneral", GSG_CLK_SG_BTN) == false)
        {
            return;
        }

        this.HideGuideClickDlg();
        this.ClearAcceptInput();
        this.curGSGState = GSG_SG_TIPS;
        this.SetGuideState("strengthGeneral", this.curGSGState);
    }

    public void GSGTrySgTips()
    {
        if (this.CanGuide("strengthGeneral", GSG_SG_TIPS) == false)
        {
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGSgTips());
    }

    /// <summary>
    /// Shows a text-only tip in SystemMessageDlg. SetAcceptInput is not called here, so no control
    /// is given input until GSGCsSgTips calls ClearAcceptInput.
    /// </summary>
    private System.Collections.IEnumerator GSGSgTips()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg"));
        string text = "    强化能够有效的提升武将的能力。";
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);
    }

    /// <summary>
    /// From here on, each handler saves the next step and calls its GSGTry method at once, so the
    /// remaining steps chain without another outside call.
    /// </summary>
    public void GSGCsSgTips()
    {
        if (this.CanChangeState("strengthGeneral", GSG_SG_TIPS) == false)
        {
            return;
        }

        this.ClearAcceptInput();
        this.curGSGState = GSG_SELECT_VICE_GENERAL1;
        this.SetGuideState("strengthGeneral", this.curGSGState);

        this.GSGTrySelectViceGeneral1();
    }

    private void GSGTrySelectViceGeneral1()
    {
        if (this.CanGuide("strengthGeneral", GSG_SELECT_VICE_GENERAL1) == false)
        {
            return;
        }

        // GeneralStrengthDlg is asked for a material slot name. A null reply, or no control at
        // "Panel/0/<name>", releases input while the saved step stays at GSG_SELECT_VICE_GENERAL1.
        U2D.ViewModel.Dlgs.Ctrls.CtlMsgObject retMsg = U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GeneralStrengthDlg", null, UICtlMsg.GS_GET_VICE, 0, 0);
        if (retMsg == null)
        {
            this.ClearAcceptInput();
            return;
        }

        string page = retMsg.GetValue<string>();
        string name = page;
        page = string.Format("Panel/0/{0}", page);
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget cmd = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", page);
        if (cmd == null)
        {
            this.ClearAcceptInput();
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGSelectViceGeneral1(page, name));
    }

    /// <summary>
    /// Here name holds the full "Panel/0/&lt;slot&gt;" path. Input goes to the child of the slot
    /// that has the slot's own name.
    /// </summary>
    private System.Collections.IEnumerator GSGSelectViceGeneral1(string name, string btnName)
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg"));
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget ob = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", name);
        if (ob == null)
        {
            this.HideGuideClickDlg();
            this.ClearAcceptInput();
            yield break;
        }

        System.Collections.Generic.List<UnityEngine.GameObject> limitList = new System.Collections.Generic.List<UnityEngine.GameObject>();
        limitList.Add(ob.GetCmdTarget(ob.name).GetComponent<UnityEngine.Transform>().gameObject);
        this.SetAcceptInput(limitList);

        U2D.ViewModel.Dlgs.Ctrls.CmdTarget panel = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", "Panel");
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget grid = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", "Panel/0");
        UnityEngine.Vector2 pos = new UnityEngine.Vector2(0f, 0f);
        // The position is summed from Panel, Panel/0 and the slot, as in the earlier list steps.
        pos.x = panel.Pos.x + grid.Pos.x + ob.Pos.x;
        pos.y = panel.Pos.y + grid.Pos.y + ob.Pos.y;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "GuideToBottom", pos);
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "SetRelativeCmdTarget", "GeneralStrengthDlg/" + name);

        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param["cloneCtlName"] = "GeneralStrengthDlg/" + name;
        param["pos"] = pos;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateGuideCmdTarget", param);
    }

    public void GSGCsSelectViceGeneral1()
    {
        if (this.CanChangeState("strengthGeneral", GSG_SELECT_VICE_GENERAL1) == false)
        {
            return;
        }

        this.HideGuideClickDlg();
        this.ClearAcceptInput();
        this.curGSGState = GSG_SELECT_VICE_GENERAL2;
        this.SetGuideState("strengthGeneral", this.curGSGState);

        this.GSGTrySelectViceGeneral2();
    }

    /// <summary>
    /// Repeats the first material lookup for the step saved as GSG_SELECT_VICE_GENERAL2. The slot
    /// is whatever GeneralStrengthDlg's GS_GET_VICE returns at this point.
    /// </summary>
    private void GSGTrySelectViceGeneral2()
    {
        if (this.CanGuide("strengthGeneral", GSG_SELECT_VICE_GENERAL2) == false)
        {
            return;
        }

        U2D.ViewModel.Dlgs.Ctrls.CtlMsgObject retMsg = U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GeneralStrengthDlg", null, UICtlMsg.GS_GET_VICE, 0, 0);
        if (retMsg == null)
        {
            this.ClearAcceptInput();
            return;
        }

        string page = retMsg.GetValue<string>();
        string name = page;
        page = string.Format("Panel/0/{0}", page);
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget cmd = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", page);
        if (cmd == null)
        {
            this.ClearAcceptInput();
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGSelectViceGeneral2(page, name));
    }

    /// <summary>
    /// Same layout as GSGSelectViceGeneral1: input goes to the slot's child with the slot's name,
    /// and the guide sits at the summed position.
    /// </summary>
    private System.Collections.IEnumerator GSGSelectViceGeneral2(string name, string btnName)
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg"));
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget ob = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", name);
        if (ob == null)
        {
            this.HideGuideClickDlg();
            this.ClearAcceptInput();
            yield break;
        }

        System.Collections.Generic.List<UnityEngine.GameObject> limitList = new System.Collections.Generic.List<UnityEngine.GameObject>();
        limitList.Add(ob.GetCmdTarget(ob.name).GetComponent<UnityEngine.Transform>().gameObject);
        this.SetAcceptInput(limitList);

        U2D.ViewModel.Dlgs.Ctrls.CmdTarget panel = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", "Panel");
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget grid = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", "Panel/0");
        UnityEngine.Vector2 pos = new UnityEngine.Vector2(0f, 0f);
        pos.x = panel.Pos.x + grid.Pos.x + ob.Pos.x;
        pos.y = panel.Pos.y + grid.Pos.y + ob.Pos.y;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "GuideToBottom", pos);
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "SetRelativeCmdTarget", "GeneralStrengthDlg/" + name);

        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param["cloneCtlName"] = "GeneralStrengthDlg/" + name;
        param["pos"] = pos;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateGuideCmdTarget", param);
    }


    /// <summary>
    /// After the second material is chosen, saves GSG_AUTO_TIPS and shows the tip about automatic
    /// selection straight away.
    /// </summary>
    public void GSGCsSelectViceGeneral2()
    {
        if (this.CanChangeState("strengthGeneral", GSG_SELECT_VICE_GENERAL2) == false)
        {
            return;
        }

        this.HideGuideClickDlg();
        this.ClearAcceptInput();
        this.curGSGState = GSG_AUTO_TIPS;
        this.SetGuideState("strengthGeneral", this.curGSGState);

        this.GSGTryAutoTips();
    }

    private void GSGTryAutoTips()
    {
        if (this.CanGuide("strengthGeneral", GSG_AUTO_TIPS) == false)
        {
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGAutoTips());
    }

    /// <summary>
    /// Another text-only tip with no targeted control; GSGCsAutoTips releases the input limit taken
    /// in CanGuide.
    /// </summary>
    private System.Collections.IEnumerator GSGAutoTips()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg"));
        string text = "    除了手动选择强化材料以外，还可以点击“自动选择”批量强化。";
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);
    }

    public void GSGCsAutoTips()
    {
        if (this.CanChangeState("strengthGeneral", GSG_AUTO_TIPS) == false)
        {
            return;
        }

        this.ClearAcceptInput();
        this.curGSGState = GSG_SELECT_VICE_AUTO;
        this.SetGuideState("strengthGeneral", this.curGSGState);

        this.GSGTrySelectViceAuto();
    }

    private void GSGTrySelectViceAuto()
    {
        if (this.CanGuide("strengthGeneral", GSG_SELECT_VICE_AUTO) == false)
        {
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGSelectViceAuto());
    }

    /// <summary>
    /// Targets GeneralStrengthDlg's SelectBtn. It uses GuideToTop rather than GuideToBottom and
    /// asks for a breathing clone with isBreath set to true.
    /// </summary>
    private System.Collections.IEnumerator GSGSelectViceAuto()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg"));
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget selectBtn = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", "SelectBtn");
        if (selectBtn == null)
        {
            // As in the earlier steps, this branch clears accept input, so the limit set by
            // CanGuide is released.
            this.HideGuideClickDlg();
            this.ClearAcceptInput();
            yield break;
        }

        System.Collections.Generic.List<UnityEngine.GameObject> limitList = new System.Collections.Generic.List<UnityEngine.GameObject>();
        limitList.Add(selectBtn.GetComponent<UnityEngine.Transform>().gameObject);
        this.SetAcceptInput(limitList);

        this.ShieldTween(selectBtn);

        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "GuideToTop", selectBtn.Pos);
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "SetRelativeCmdTarget", "GeneralStrengthDlg/SelectBtn");

        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param["cloneCtlName"] = "GeneralStrengthDlg/SelectBtn";
        param["pos"] = selectBtn.Pos;
        param["isBreath"] = true;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateGuideCmdTarget", param);
    }

    /// <summary>
    /// Saves GSG_DO_STRENGTH and starts the confirm step at once.
    /// </summary>
    public void GSGCsSelectViceAuto()
    {
        if (this.CanChangeState("strengthGeneral", GSG_SELECT_VICE_AUTO) == false)
        {
            return;
        }

        this.HideGuideClickDlg();
        this.ClearAcceptInput();
        this.curGSGState = GSG_DO_STRENGTH;
        this.SetGuideState("strengthGeneral", this.curGSGState);

        this.GSGTryDoStrength();
    }

    private void GSGTryDoStrength()
    {
        if (this.CanGuide("strengthGeneral", GSG_DO_STRENGTH) == false)
        {
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGDoSrength());
    }

    /// <summary>
    /// Targets the PlayerInfo control, but only its TuJianInfo child accepts input. The guide
    /// position and the clone both use the whole PlayerInfo, with isBreath set to false.
    /// </summary>
    private System.Collections.IEnumerator GSGDoSrength()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg"));
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget strengthBtn = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GeneralStrengthDlg", "PlayerInfo");
        if (strengthBtn == null)
        {
            this.HideGuideClickDlg();
            this.ClearAcceptInput();
            yield break;
        }

        System.Collections.Generic.List<UnityEngine.GameObject> limitList = new System.Collections.Generic.List<UnityEngine.GameObject>();
        limitList.Add(strengthBtn.GetCmdTarget("TuJianInfo").GetComponent<UnityEngine.Transform>().gameObject);
        this.SetAcceptInput(limitList);

        this.ShieldTween(strengthBtn);

        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "GuideToBottom", strengthBtn.Pos);
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "SetRelativeCmdTarget", "GeneralStrengthDlg/PlayerInfo");

        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param["cloneCtlName"] = "GeneralStrengthDlg/PlayerInfo";
        param["pos"] = strengthBtn.Pos;
        param["isBreath"] = false;
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateGuideCmdTarget", param);

        // On the clone, TuJianInfo/Name is hidden and tweens are shielded. Its strength sprite
        // gets a breathing tween toward 1.1 times its size with 0.5 and -1 as the other arguments;
        // a sprite of 200x80 grows toward 220x88.
        U2D.ViewModel.Dlgs.Ctrls.CmdTarget cloneOb = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("GuideClickDlg", "PlayerInfo");
        if (cloneOb != null)
        {
            cloneOb.GetCmdTarget("TuJianInfo/Name").Visibled = false;
            this.ShieldTween(cloneOb);
            U2D.ViewModel.Dlgs.Ctrls.CmdTarget strengthSprite = cloneOb.GetCmdTarget("Strength ( Sprite )");
            if (strengthSprite != null)
            {
                UnityEngine.Vector3 newSize = new UnityEngine.Vector3(strengthSprite.Size.x * 1.1f, strengthSprite.Size.y * 1.1f, 1f);
                U2D.ViewModel.Dlgs.UITween.UITweenUtil.TweenUIBreath(strengthSprite, new U2D.ViewModel.Dlgs.UITween.TweenParam1<UnityEngine.Vector3>(newSize, 0.5f), -1);
            }
        }
    }

    /// <summary>
    /// Saves GSG_STRENGTH_END_TIPS and shows the closing tip at once.
    /// </summary>
    public void GSGCsDoStrength()
    {
        if (this.CanChangeState("strengthGeneral", GSG_DO_STRENGTH) == false)
        {
            return;
        }

        this.HideGuideClickDlg();
        this.ClearAcceptInput();
        this.curGSGState = GSG_STRENGTH_END_TIPS;
        this.SetGuideState("strengthGeneral", this.curGSGState);

        this.GSGTryStrengthEndTips();
    }

    private void GSGTryStrengthEndTips()
    {
        if (this.CanGuide("strengthGeneral", GSG_STRENGTH_END_TIPS) == false)
        {
            return;
        }

        this.SetCurGuideType("strengthGeneral");
        U2DHelper.Instance.StartCoroutine(this.GSGStrengthEndTips());
    }

    /// <summary>
    /// The guide is ended and saved to the server as soon as the closing text is set, before the
    /// player dismisses the tip.
    /// </summary>
    private System.Collections.IEnumerator GSGStrengthEndTips()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg"));
        string text = "    你已强化了武将的能力，再去战斗教程中感受一下强化后武将的能力吧。";
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);
        this.GSGEndStrengthGeneral();
    }

    /// <summary>
    /// Checks only the cached curGSGState, skipping CanChangeState's finished and current-type
    /// tests, since the guide was already ended in GSGStrengthEndTips. It then releases input and
    /// starts GuideEnterCombat3Mgr's first step.
    /// </summary>
    public void GSGCsStrengthEndTips()
    {
        if (this.curGSGState != GSG_STRENGTH_END_TIPS)
        {
            return;
        }

        this.ClearAcceptInput();

        U2D.DesignPattern.Singleton<GuideEnterCombat3Mgr>.Instance.GEC3TryClkZhanYiBtn();
    }

    /// <summary>
    /// Marks strengthGeneral as ended in GuideMgr, then saves that to the server with true, in that
    /// order.
    /// </summary>
    public void GSGEndStrengthGeneral()
    {
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.SetGuideEnd("strengthGeneral");
        U2D.DesignPattern.Singleton<GuideMgr>.Instance.SaveGuideInfoToServer("strengthGeneral", true);
    }
}
