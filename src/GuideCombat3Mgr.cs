/*
 * Runs the "guideComabt3" guide in combat, which has three steps. Step 0 points at the
 * "heroSkill1" control of FightDlg, step 1 points at the cast button of CombatGeneralInfoDlg, and
 * step 2 shows a system message. Each step has a Try method and a Cs method. The Try method calls
 * CanGuide to check that the guide is current, unfinished and at the matching state, locks input,
 * and starts a coroutine that opens GuideClickDlg and aims it at one control. The Cs method runs
 * after the player acts: it checks CanChangeState, releases input, and advances or ends the guide
 * stored in GuideMgr. CanGuide caches the step in curGc3State and CanChangeState reads it back, so
 * each Try call must come before its Cs call.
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

public class GuideCombat3Mgr : BaseMgrSingleton<GuideCombat3Mgr>
{
    #region 战斗3
    /// <summary>
    /// These step values are stored in GuideMgr for "guideComabt3" and advance 0 → 1 → 2. After
    /// step 2 the guide is marked ended rather than moved to a further value.
    /// </summary>
    private const int GC3_CLK_SKILL = 0;
    private const int GC3_USE_SKILL = 1;
    private const int GC3_SKILL_TIPS = 2;
    /// <summary>
    /// Local copy of the step, set by CanGuide and by the Cs methods. CanChangeState and
    /// IsFinishSkillTips read this copy instead of asking GuideMgr again. It starts at 0, which
    /// equals GC3_CLK_SKILL.
    /// </summary>
    private int curGc3State = 0;
    #endregion 战斗3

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
    public void SetAcceptInput(List<GameObject> limitList)
    {
        Singleton<GuideMgr>.Instance.SetAcceptInput(limitList);
    }

    /// <summary>
    /// Each dialog is checked for visibility first, so a hidden dialog gets no message. A visible
    /// CombatPlayerInfoDlg is sent a call to its "CreateDlgWhenEnterCombat" method rather than a
    /// close message. A visible CombatGeneralInfoDlg is closed.
    /// </summary>
    private void CloseInfoDlg()
    {
        bool isOpen;

        isOpen = DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>();
        if (isOpen)
        {
            DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateDlgWhenEnterCombat", 0);
        }

        isOpen = DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>();
        if (isOpen)
        {
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
        }
    }

    /// <summary>
    /// The checks run in order: not finished, current guide type, stored state equals state, then
    /// SetLimitAllInput. Input is locked only when the first three pass, and a false from
    /// SetLimitAllInput also fails the check. The stored state is copied into curGc3State even when
    /// it does not match: stored 1 with state 0 leaves curGc3State at 1 and returns false.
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
        curGc3State = GetGuideState(type);
        if (curGc3State != state)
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
    /// Unlike CanGuide, this does not read the state from GuideMgr again. It compares the cached
    /// curGc3State, so it only agrees with the last CanGuide or Cs step run here. A null or empty
    /// current type fails before that comparison.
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
        if (curGc3State != state)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The info dialogs are handled through CloseInfoDlg before the guide type is recorded and the
    /// pointer coroutine starts.
    /// </summary>
    public void Gc3TryClickSkill()
    {
        if (!CanGuide("guideComabt3", GC3_CLK_SKILL))
        {
            return;
        }

        CloseInfoDlg();

        SetCurGuideType("guideComabt3");
        U2DHelper.Instance.StartCoroutine(Gc3ClickSkill());
    }
    /// <summary>
    /// Waits until GuideClickDlg has finished opening before sending it messages. Input is limited
    /// to the nested button at "heroSkill1/0/heroSkill1". The pointer and the clone are based on
    /// the outer "heroSkill1" control.
    /// </summary>
    IEnumerator Gc3ClickSkill()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));

        string ctlName = "heroSkill1";
        CmdTarget ob = DlgMgr.GetCmdTarget("FightDlg", ctlName);
        string btnName = ctlName + "/0/" + ctlName;
        CmdTarget skillBtn = DlgMgr.GetCmdTarget("FightDlg", btnName);

        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(skillBtn.GetComponent<Transform>().gameObject);
        SetAcceptInput(limitList);

        CmdTarget imgOb = DlgMgr.GetCmdTarget("FightDlg", ctlName + "/0/BackImg3 ( Sprite )");

        // The pointer's x adds the x offset of the BackImg3 sprite to the control's x, but y uses
        // only the control. Example: a control at (100, -40) with the sprite at (30, 12) gives
        // (130, -40).
        Vector2 pos = new Vector2(0.0f, 0.0f);
        pos.x = ob.Pos.x + imgOb.Pos.x;
        pos.y = ob.Pos.y;
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_LEFT, pos);
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_REL_TARGET, "FightDlg/" + ctlName);
        Hashtable param = new Hashtable();
        param[GuideMgr.PARAM_CLONE_CTLNAME] = "FightDlg/" + ctlName;
        param[GuideMgr.PARAM_POS] = ob.Pos;
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_CREATE_GUIDE_CMDTARGET, param);
        // The clone made by CMD_CREATE_GUIDE_CMDTARGET is found under GuideClickDlg by the same
        // control name, and its "0/Label3" child is hidden. Both lookups are null-checked, so a
        // missing clone or child skips the hide.
        CmdTarget cloneOb = DlgMgr.GetCmdTarget("GuideClickDlg", ctlName);
        if (cloneOb != null)
        {
            CmdTarget cdOb = cloneOb.GetCmdTarget("0/Label3");
            if (cdOb != null)
            {
                cdOb.Visibled = false;
            }
        }

    }
    /// <summary>
    /// Acts only when the cached step is GC3_CLK_SKILL. Input is released and the pointer hidden
    /// before the stored state moves to GC3_USE_SKILL, which is the state Gc3TryUseSkill needs to
    /// pass CanGuide.
    /// </summary>
    public void CsGc3ClickSkill()
    {
        if (!CanChangeState("guideComabt3", GC3_CLK_SKILL))
        {
            return;
        }

        ClearAcceptInput();

        Singleton<GuideMgr>.Instance.HideGuideClickDlg();

        curGc3State = GC3_USE_SKILL;
        SetGuideState("guideComabt3", curGc3State);
    }
    
    
    public void Gc3TryUseSkill()
    {
        if (!CanGuide("guideComabt3", GC3_USE_SKILL))
        {
            return;
        }

        // Only CombatPlayerInfoDlg is handled here, not both dialogs as in CloseInfoDlg.
        // CombatGeneralInfoDlg stays open because Gc3UseSkill looks up its cast button.
        bool isOpen = DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>();
        if (isOpen)
        {
            DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateDlgWhenEnterCombat", 0);
        }

        SetCurGuideType("guideComabt3");
        U2DHelper.Instance.StartCoroutine(Gc3UseSkill());
    }
    IEnumerator Gc3UseSkill()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        // If the cast button is not found, the pointer is hidden and input released. The guide
        // type and the stored state are left unchanged, so a later Gc3TryUseSkill can still pass
        // CanGuide for this step.
        CmdTarget btn = DlgMgr.GetCmdTarget("CombatGeneralInfoDlg", GuideMgr.BTN_CAST);
        if (btn == null)
        {
            Singleton<GuideMgr>.Instance.HideGuideClickDlg();
            ClearAcceptInput();
            yield break;
        }

        List<GameObject> limitList = new List<GameObject>();
        limitList.Add(btn.GetComponent<Transform>().gameObject);
        SetAcceptInput(limitList);
        
        Singleton<GuideMgr>.Instance.ShieldTween(btn);
        
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_BOTTOM, btn.Pos);
        
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_SET_REL_TARGET,
                       "CombatGeneralInfoDlg/" + GuideMgr.BTN_CAST);
        Hashtable param = new Hashtable();
        param[GuideMgr.PARAM_CLONE_CTLNAME] = "CombatGeneralInfoDlg/" + GuideMgr.BTN_CAST;
        param[GuideMgr.PARAM_POS] = btn.Pos;
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, GuideMgr.CMD_CREATE_GUIDE_CMDTARGET, param);
    }
    /// <summary>
    /// Moves the stored state to GC3_SKILL_TIPS. From then until the guide ends, IsFinishSkillTips
    /// returns false.
    /// </summary>
    public void CsGc3UseSkill()
    {
        if (!CanChangeState("guideComabt3", GC3_USE_SKILL))
        {
            return;
        }

        ClearAcceptInput();
        
        Singleton<GuideMgr>.Instance.HideGuideClickDlg();

        curGc3State = GC3_SKILL_TIPS;
        SetGuideState("guideComabt3", curGc3State);
    }


    public void Gc3TrySkillTips()
    {
        if (!CanGuide("guideComabt3", GC3_SKILL_TIPS))
        {
            return;
        }

        CloseInfoDlg();
        SetCurGuideType("guideComabt3");
        U2DHelper.Instance.StartCoroutine(Gc3SkillTips());
    }
    /// <summary>
    /// Opens SystemMessageDlg, starts its tween, hides the guide pointer and sets the message text.
    /// No control is added to the accepted input here; that is left as CanGuide set it.
    /// </summary>
    IEnumerator Gc3SkillTips()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "OpenTween", null);
        Singleton<GuideMgr>.Instance.HideGuideClickDlg();

        string text = "    太厉害了！经过强化，您的武将技能伤害得到了加强，竟然一刀秒杀敌人!";
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);

    }
    /// <summary>
    /// Final step: releases input, marks the guide ended in GuideMgr, then calls
    /// SaveGuideInfoToServer with true.
    /// </summary>
    public void CsGc3SkillTips()
    {
        if (!CanChangeState("guideComabt3", GC3_SKILL_TIPS))
        {
            return;
        }

        ClearAcceptInput();

        Singleton<GuideMgr>.Instance.SetGuideEnd("guideComabt3");
        Singleton<GuideMgr>.Instance.SaveGuideInfoToServer("guideComabt3", true);
    }



    /// <summary>
    /// Returns false only while the guide is unfinished and the cached step is GC3_SKILL_TIPS.
    /// Example: unfinished with curGc3State at 1 returns true, so it is also true during every
    /// earlier step.
    /// </summary>
    public bool IsFinishSkillTips()
    {
        if (IsFinishGuideByType("guideComabt3"))
        {
            return true;
        }
        if (curGc3State == GC3_SKILL_TIPS)
        {
            return false;
        }
        return true;
    }
}
