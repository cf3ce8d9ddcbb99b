/*
 * Runs the first combat tutorial, "guideCombat1", as an eight-step state machine. The step number
 * is stored in GuideMgr and cached in curGC1State. Each Gc1Try* method calls CanGuide to confirm
 * the current step and lock input. It then starts a coroutine on U2DHelper that opens a prompt
 * dialog and highlights a FightDlg control. Each matching Cs* handler calls CanChangeState, clears
 * input, saves the next step and, for most steps, starts the next prompt at once. Steps 4 and 6
 * wait for outside callers, and the last handler marks the guide ended and saves it to the server.
 */
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

public class GuideCombat1Mgr : BaseMgrSingleton<GuideCombat1Mgr>
{
    #region 战斗1引导阶段
    /// <summary>
    /// Steps run strictly from 0 to 7. Each Cs* handler moves the stored state forward by exactly
    /// one, and CanGuide and CanChangeState refuse to act unless the state equals the step they
    /// were given.
    /// </summary>
    private const int GC1_OPER_ROUND = 0;         //打开操作回合提示
    private const int GC1_LIFE_TIPS = 1;          //打开生命提示
    private const int GC1_SKELETON_1_TIPS = 2;    //打开打该棋子提示
    private const int GC1_SKELETON_1 = 3;         //引导玩家打该棋子
    private const int GC1_ENEMY_ROUND = 4;        //打开敌方回合提示
    private const int GC1_ENEMY_LIFE_TIPS = 5;    //打开敌方生命提示
    private const int GC1_SKELETON_2_TIPS = 6;    //打开打该棋子提示
    private const int GC1_SKELETON_2 = 7;         //引导玩家打该棋子
    #endregion
    /// <summary>
    /// Local copy of the step stored in GuideMgr. CanGuide refreshes it from GuideMgr, while
    /// CanChangeState and IsFinishEnemyRoundGuide read only this copy, so it is only as current as
    /// the last CanGuide call or Cs* handler.
    /// </summary>
    private int curGC1State;

    #region 继承、重写方法
    public override void Init( )
    {
        base.Init( );
    }
    public override void Dispose( )
    {
        base.Dispose( );
    }
    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }
    #endregion

    #region 通用方法
    /// <summary>
    /// Thin wrappers that forward to the GuideMgr singleton, so the step methods below work in
    /// terms of the guide type string.
    /// </summary>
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
    private void CloseInfoDlg()
    {
        // The player info dialog is not closed here; if it is visible, it is sent a call to
        // "CreateDlgWhenEnterCombat". The general info dialog is closed outright if visible.
        if (DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateDlgWhenEnterCombat", 0);
        }
        if (DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
        }
    }
    /// <summary>
    /// 判断是否可以引导
    /// </summary>
    private bool CanGuide(string type, int state)
    {
        if(IsFinishGuideByType(type))
        {
            return false;
        }
        if (!IsCurGuideType(type))
        {
            return false;
        }
        // The cache is overwritten before the comparison, so it takes GuideMgr's value even when
        // this check fails.
        curGC1State = GetGuideState(type);
        if (curGC1State != state)
        {
            return false;
        }
        // Input is locked before any dialog is touched; if the lock cannot be taken, nothing is
        // closed and the step does not start.
        if (!SetLimitAllInput())
        {
            return false;
        }
        // Runs only after every check has passed, so a refused step leaves the info dialogs as
        // they were.
        CloseInfoDlg();
        return true;
    }
    /// <summary>
    /// 判断是否可以切换状态
    /// </summary>
    public bool CanChangeState(string type, int state)
    {
        if (IsFinishGuideByType(type))
        {
            return false;
        }
        string curGuideType = Singleton<GuideMgr>.Instance.GetCurGuideType();
        // A null or empty current type counts as a mismatch, so handlers do nothing when no guide
        // is active.
        if (string.IsNullOrEmpty(curGuideType) || curGuideType != type)
        {
            return false;
        }
        // Compares against the cached step, not GuideMgr's stored value, so a handler only fires
        // for the step most recently loaded or advanced.
        if(curGC1State != state)
        {
            return false;
        }
        return true;
    }
    #endregion
    #region 引导阶段方法
    //引导回合操作提示
    public void Gc1TryGuideOperRound()
    {
        if (!CanGuide("guideCombat1", GC1_OPER_ROUND))
        {
            return;
        }
        SetCurGuideType("guideCombat1");
        // The coroutine runs on U2DHelper's instance, and this method returns before the prompt is
        // actually shown.
        U2DHelper.Instance.StartCoroutine(Gc1GuideOperRound());
    }
    private IEnumerator Gc1GuideOperRound()
    {
        // Waiting for the dialog to finish loading ensures that the messages that follow reach an
        // open SystemMessageDlg.
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "OpenTween", null);
        string text = "    左侧是你的阵营，绿色闪烁框出现在左侧，就代表轮到你来操作！";
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);
        string ctlName = "HeroAttack ( Sprite )";
        CmdTarget sprite = DlgMgr.GetCmdTarget("FightDlg", ctlName);
        // If the highlight control is missing, the prompt is closed and the current guide type is
        // cleared. The stored step stays at 0, so a later Gc1TryGuideOperRound can retry.
        if (sprite == null)
        {
            DlgMgr.SendMsg("SystemMessageDlg", string.Empty, UICtlMsg.CM_CLOSE, 0, 0);
            SetCurGuideType(null);
            yield break;
        }
        Vector3 size = sprite.GetComponent<Transform>().localScale;
        // Only x and y grow by 10 percent; for example, a localScale of (1, 1, 1) gives a breath
        // target of (1.1, 1.1, 1).
        Vector3 newSize = new Vector3(size.x * 1.1f, size.y * 1.1f, size.z);
        UITweenUtil.TweenUIBreath(sprite, new TweenParam1<Vector3>(newSize, 0.5f), -1);
    }
    //关闭回合操作提示
    public void CsGc1CloseOperroundTips()
    {
        if (!CanChangeState("guideCombat1", GC1_OPER_ROUND))
        {
            return;
        }
        ClearAcceptInput();
        CmdTarget sprite = DlgMgr.GetCmdTarget("FightDlg", "HeroAttack ( Sprite )");
        if (sprite != null)
        {
            // Stops the scale tween started by Gc1GuideOperRound, then sets a fixed Size on the
            // sprite.
            UITweenUtil.DisabledUITween(sprite, typeof(TweenScale));
            sprite.Size = new Vector2(170f, 606f);
        }
        curGC1State = GC1_LIFE_TIPS;
        // The new step must be saved before the next Try call, because CanGuide rereads the state
        // from GuideMgr and would refuse while it still held 0.
        SetGuideState("guideCombat1", curGC1State);
        Gc1TryGuideLifeTips();
    }
    //引导生命值提示
    public void Gc1TryGuideLifeTips()
    {
        if (!CanGuide("guideCombat1", GC1_LIFE_TIPS))
        {
            return;
        }
        SetCurGuideType("guideCombat1");
        U2DHelper.Instance.StartCoroutine(Gc1GuideLifeTips());
    }
    private IEnumerator Gc1GuideLifeTips()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "OpenTween", null);
        string text = "    正在闪烁的红条，是你当前状态下拥有的气血值，当你的气血值减少到“0”时，则战斗失败。";
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);
        string ctlName = "HeroLifePro";
        CmdTarget cmdOb = DlgMgr.GetCmdTarget("FightDlg", ctlName);
        if (cmdOb == null)
        {
            DlgMgr.SendMsg("SystemMessageDlg", string.Empty, UICtlMsg.CM_CLOSE, 0, 0);
            SetCurGuideType(null);
            yield break;
        }
        Hashtable param = new Hashtable();
        // The hashtable carries the control's "dialog/control" path and its current position,
        // which are passed to SystemMessageDlg's CreateGuideCmdTarget method.
        param["cloneCtlName"] = "FightDlg/HeroLifePro";
        param["pos"] = cmdOb.Pos;
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateGuideCmdTarget", param);
    }
    //关闭生命提示
    public void CsGc1CloseLifeTips()
    {
        if (!CanChangeState("guideCombat1", GC1_LIFE_TIPS))
        {
            return;
        }
        ClearAcceptInput();
        curGC1State = GC1_SKELETON_1_TIPS;
        SetGuideState("guideCombat1", curGC1State);
        Gc1TryGuideSkeleton1Tips();
    }
    //引导打该棋子提示
    private void Gc1TryGuideSkeleton1Tips()
    {
        if (!CanGuide("guideCombat1", GC1_SKELETON_1_TIPS))
        {
            return;
        }
        SetCurGuideType("guideCombat1");
        U2DHelper.Instance.StartCoroutine(Gc1GuideSkeleton1Tips());
    }
    private IEnumerator Gc1GuideSkeleton1Tips()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "OpenTween", null);
        // This prompt has no highlight control, so it cannot fail after the dialog opens. The text
        // contains colour markup around one phrase.
        string text = "减少敌方气血值最直接的方法是消除“白色骷髅”或“红色骷髅”。请按照提示移动棋子。\n消除骷髅造成的伤害，与己方主公[FF0000]攻击力[-]有关。";
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);
    }
    //关闭打该棋子提示
    public void CsGc1CloseSkeleton1Tips()
    {
        if (!CanChangeState("guideCombat1", GC1_SKELETON_1_TIPS))
        {
            return;
        }
        ClearAcceptInput();
        curGC1State = GC1_SKELETON_1;
        SetGuideState("guideCombat1", curGC1State);
        Gc1TryGuideSkeleton1();
    }
    //引导打该棋子
    private void Gc1TryGuideSkeleton1()
    {
        if (!CanGuide("guideCombat1", GC1_SKELETON_1))
        {
            return;
        }
        SetCurGuideType("guideCombat1");
        U2DHelper.Instance.StartCoroutine(Gc1GuideSkeleton1());
    }
    private IEnumerator Gc1GuideSkeleton1()
    {
        // The click dialog is opened instead of SystemMessageDlg, because this step asks the
        // player to move a piece rather than read a prompt.
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        string moveKey = "17,18";
        // Looks up collision info for the fixed moveKey in the current combat room. A null result
        // ends the step, releasing the input lock and clearing the guide type without changing the
        // stored step.
        CollisionInfo info = Singleton<RuneMgr>.Instance.GetCollisionInfoByIndex(Singleton<CombatRoomMgr>.Instance.GetRoom(), moveKey);
        if (info == null)
        {
            SetCurGuideType(null);
            ClearAcceptInput();
            yield break;
        }
        // Input is limited to moveKey alone, and the move and its polar value are registered with
        // GuideMgr. The matching rune is set to breathe so the only accepted action is the
        // demonstrated move.
        Singleton<GuideMgr>.Instance.SetLimitInput(moveKey);
        Singleton<GuideMgr>.Instance.SetMoveRuneInfo(moveKey, info.polar);
        Singleton<GuideMgr>.Instance.SetRuneBreath(moveKey, info);
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "OnlyShowCoverImg", null);
    }
    //引导打该棋子
    public void CsGc1Skeleton1()
    {
        if (!CanChangeState("guideCombat1", GC1_SKELETON_1))
        {
            return;
        }
        ClearAcceptInput();
        Singleton<GuideMgr>.Instance.HideGuideClickDlg();
        // Unlike the earlier handlers, this one stops at step 4 without starting the next prompt;
        // the enemy-round prompt appears only when Gc1TryGuideEnemyRound is called from elsewhere.
        curGC1State = GC1_ENEMY_ROUND;
        SetGuideState("guideCombat1", curGC1State);
    }
    //引导敌方回合提示
    public void Gc1TryGuideEnemyRound()
    {
        if (!CanGuide("guideCombat1", GC1_ENEMY_ROUND))
        {
            return;
        }
        SetCurGuideType("guideCombat1");
        U2DHelper.Instance.StartCoroutine(Gc1GuideEnemyRound());
    }
    /// <summary>
    /// Public, unlike the other step coroutines, but it does no checks of its own; the step checks
    /// happen in Gc1TryGuideEnemyRound.
    /// </summary>
    public IEnumerator Gc1GuideEnemyRound()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "OpenTween", null);
        // Sent for both enemy-side prompts (steps 4 and 5) and for neither player-side prompt.
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "showFlipHorizontal", null);
        string text = "    右侧是敌方的阵营，绿色闪烁框出现在右侧，则代表轮到敌方操作！此时，你不能移动棋子哦。";
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);
        string ctlName = "MonsterAttack ( Sprite )";
        CmdTarget sprite = DlgMgr.GetCmdTarget("FightDlg", ctlName);
        if (sprite == null)
        {
            DlgMgr.SendMsg("SystemMessageDlg", string.Empty, UICtlMsg.CM_CLOSE, 0, 0);
            SetCurGuideType(null);
            yield break;
        }
        Vector3 size = sprite.GetComponent<Transform>().localScale;
        Vector3 newSize = new Vector3(size.x * 1.1f, size.y * 1.1f, size.z);
        UITweenUtil.TweenUIBreath(sprite, new TweenParam1<Vector3>(newSize, 0.5f), -1);
    }
    //关闭敌方回合提示
    public void CsGc1CloseEnemyOperTips()
    {
        if (!CanChangeState("guideCombat1", GC1_ENEMY_ROUND))
        {
            return;
        }
        ClearAcceptInput();
        // Mirrors CsGc1CloseOperroundTips for the enemy sprite: the breath tween is stopped and
        // the same fixed Size is applied.
        CmdTarget sprite = DlgMgr.GetCmdTarget("FightDlg", "MonsterAttack ( Sprite )");
        if (sprite != null)
        {
            UITweenUtil.DisabledUITween(sprite, typeof(TweenScale));
            sprite.Size = new Vector2(170f, 606f);
        }
        curGC1State = GC1_ENEMY_LIFE_TIPS;
        SetGuideState("guideCombat1", curGC1State);
        // As with step 1, the state is saved first so CanGuide in Gc1TryGuideEnemyLife sees step
        // 5.
        Gc1TryGuideEnemyLife();
    }
    //引导敌方生命值提示
    private void Gc1TryGuideEnemyLife()
    {
        if (!CanGuide("guideCombat1", GC1_ENEMY_LIFE_TIPS))
        {
            return;
        }
        SetCurGuideType("guideCombat1");
        U2DHelper.Instance.StartCoroutine(Gc1GuideEnemyLife());
    }
    private IEnumerator Gc1GuideEnemyLife()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "OpenTween", null);
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "showFlipHorizontal", null);
        string text = "    正在闪烁的红条，是敌方当前状态下拥有的气血值，当敌方气血值减少到“0”时，则战斗胜利。";
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);
        string ctlName = "monsterLifePro";
        CmdTarget cmdOb = DlgMgr.GetCmdTarget("FightDlg", ctlName);
        if (cmdOb == null)
        {
            DlgMgr.SendMsg("SystemMessageDlg", string.Empty, UICtlMsg.CM_CLOSE, 0, 0);
            SetCurGuideType(null);
            yield break;
        }
        Hashtable param = new Hashtable();
        param["cloneCtlName"] = "FightDlg/monsterLifePro";
        param["pos"] = cmdOb.Pos;
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateGuideCmdTarget", param);
    }
    //关闭敌方生命值提示
    public void CsGc1CloseEnemyLifeTips()
    {
        if (!CanChangeState("guideCombat1", GC1_ENEMY_LIFE_TIPS))
        {
            return;
        }
        ClearAcceptInput();
        // Stops at step 6 without chaining; IsFinishEnemyRoundGuide now reports true, and
        // Gc1TryGuideSkeleton2Tips must be called from outside.
        curGC1State = GC1_SKELETON_2_TIPS;
        SetGuideState("guideCombat1", curGC1State);
    }
    //是否已完成敌方回合引导
    public bool IsFinishEnemyRoundGuide()
    {
        // Returns true when the guide is finished or the cached step is exactly 6. At step 7 with
        // the guide unfinished, for example, it returns false.
        if(IsFinishGuideByType("guideCombat1"))
        {
            return true;
        }
        if(curGC1State == GC1_SKELETON_2_TIPS)
        {
            return true;
        }
        return false;
    }
    //引导打该棋子提示
    public void Gc1TryGuideSkeleton2Tips()
    {
        if (!CanGuide("guideCombat1", GC1_SKELETON_2_TIPS))
        {
            return;
        }
        SetCurGuideType("guideCombat1");
        U2DHelper.Instance.StartCoroutine(Gc1GuideSkeleton2Tips());
    }
    private IEnumerator Gc1GuideSkeleton2Tips()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SystemMessageDlg", string.Empty));
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "OpenTween", null);
        // Hides the click dialog left open by the first piece-move step before the new text is
        // shown.
        Singleton<GuideMgr>.Instance.HideGuideClickDlg();
        string text = "消除的骷髅中，若是带有“红色骷髅”，则会对敌方造成更大的伤害，每个“红色骷髅”的伤害相当于“3”个“白色骷髅”伤害。";
        DlgMgr.SendMsg("SystemMessageDlg", null, UICtlMsg.CM_CALL_METHOD, "SetSystemText", text);
    }
    //关闭打该棋子提示
    public void CsGc1CloseSkeleton2Tips()
    {
        if (!CanChangeState("guideCombat1", GC1_SKELETON_2_TIPS))
        {
            return;
        }
        ClearAcceptInput();
        curGC1State = GC1_SKELETON_2;
        SetGuideState("guideCombat1", curGC1State);
        // The state is saved before calling Gc1TryGuideSkeleton2, because that method is public
        // and rechecks step 7 through CanGuide.
        Gc1TryGuideSkeleton2();
    }
    //引导打该棋子
    public void Gc1TryGuideSkeleton2()
    {
        if (!CanGuide("guideCombat1", GC1_SKELETON_2))
        {
            return;
        }
        SetCurGuideType("guideCombat1");
        U2DHelper.Instance.StartCoroutine(Gc1GuideSkeleton2());
    }
    private IEnumerator Gc1GuideSkeleton2()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("GuideClickDlg", string.Empty));
        // Same flow as Gc1GuideSkeleton1 with a different fixed moveKey; a failed lookup again
        // releases input and clears the guide type.
        string moveKey = "52,53";
        CollisionInfo info = Singleton<RuneMgr>.Instance.GetCollisionInfoByIndex(Singleton<CombatRoomMgr>.Instance.GetRoom(), moveKey);
        if (info == null)
        {
            SetCurGuideType(null);
            ClearAcceptInput();
            yield break;
        }
        Singleton<GuideMgr>.Instance.SetLimitInput(moveKey);
        Singleton<GuideMgr>.Instance.SetMoveRuneInfo(moveKey, info.polar);
        Singleton<GuideMgr>.Instance.SetRuneBreath(moveKey, info);
        DlgMgr.SendMsg("GuideClickDlg", null, UICtlMsg.CM_CALL_METHOD, "OnlyShowCoverImg", null);
    }
    //引导打该棋子
    public void CsGc1Skeleton2()
    {
        // Final handler: runs only at step 7 and does not advance curGC1State any further.
        if (!CanChangeState("guideCombat1", GC1_SKELETON_2))
        {
            return;
        }
        ClearAcceptInput();
        Singleton<GuideMgr>.Instance.HideGuideClickDlg();
        // 通知服务器，引导结束
        Singleton<GuideMgr>.Instance.SetGuideEnd("guideCombat1");
        Singleton<GuideMgr>.Instance.SaveGuideInfoToServer("guideCombat1", true);
    }
    #endregion
}
