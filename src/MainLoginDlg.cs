/*
 * Drives the main lobby screen: it shows the player's stats, lays out and animates the side
 * buttons, runs a countdown for the next Con refill, and redraws itself when the message
 * dispatcher reports changes. The constructor wires button clicks and dispatcher hooks, and
 * Dispose unregisters the same hooks. Create runs the setup in order: it records the Con label's
 * start position, lays out the buttons, fades the dialog in, fills the stats, starts the countdown
 * timer, lets each guide manager react, and starts the coroutines. Cleanup deletes the timer and,
 * unless cleanup is immediate, messages the two dialogs this screen opens.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Util;
using UnityEngine;

public class MainLoginDlg : Dialog, IEmbedDlg
{
    public MainLoginDlg(string name, U2D.ViewModel.Dlgs.Ctrls.CmdTarget parent) : 
            base(name, parent)
    {
        // Click handlers are bound by child control path, so renaming a control in the layout
        // breaks the binding silently.
        this.AddMsg(UICtlMsg.BN_CLICKED, "ConBtn", new U2D.ViewModel.Dlgs.Ctrls.UIMsgTransDelegate.MsgFunc(this.OnAddConBtn));
        this.AddMsg(UICtlMsg.BN_CLICKED, "CashBtn", new U2D.ViewModel.Dlgs.Ctrls.UIMsgTransDelegate.MsgFunc(this.OnAddCashBtn));
        this.AddMsg(UICtlMsg.BN_CLICKED, "RenWuBtn", new U2D.ViewModel.Dlgs.Ctrls.UIMsgTransDelegate.MsgFunc(this.OnDailyTaskBtn));
        // The benefit button is bound through the nested path "benefit/BenefitBtn", not its
        // "benefit" container, using message 62 and a handler that returns nothing.
        this.AddVoidMsg(62, "benefit/BenefitBtn", new U2D.ViewModel.Dlgs.Ctrls.UIMsgTransDelegate.VoidMsgFunc(this.OnBenefitBtn));
        this.AddCoroutineMsg(UICtlMsg.BN_CLICKED, "HuoDongBtn", new U2D.ViewModel.Dlgs.Ctrls.UIMsgTransDelegate.CoroutineMsgFunc(this.OnActivityBtn));
        this.AddMsg(UICtlMsg.BN_CLICKED, "GmBtn", new U2D.ViewModel.Dlgs.Ctrls.UIMsgTransDelegate.MsgFunc(this.OnGmBtn));
        // Two message numbers share each handler below, so any of them triggers the same refresh.
        MessageDispatcher.RegisterHook(10166, new MessageDispatcher.MessageHook(this.OnHookPlayerInfo));
        MessageDispatcher.RegisterHook(10162, new MessageDispatcher.MessageHook(this.OnHookPlayerInfo));
        MessageDispatcher.RegisterHook(10320, new MessageDispatcher.MessageHook(this.OnHookBeneift));
        MessageDispatcher.RegisterHook(10322, new MessageDispatcher.MessageHook(this.OnHookBeneift));
        MessageDispatcher.RegisterHook(10188, new MessageDispatcher.MessageHook(this.HookRefreshMessageNum));
        MessageDispatcher.RegisterHook(10202, new MessageDispatcher.MessageHook(this.HookRefreshMessageNum));
        MessageDispatcher.RegisterHook(10252, new MessageDispatcher.MessageHook(this.HookRefreshMessageNum));
    }

    public override void Dispose()
    {
        // These are new delegate instances, but C# delegates compare equal by target and method,
        // so they match the ones registered in the constructor.
        MessageDispatcher.UnregisterHook(10166, new MessageDispatcher.MessageHook(this.OnHookPlayerInfo));
        MessageDispatcher.UnregisterHook(10162, new MessageDispatcher.MessageHook(this.OnHookPlayerInfo));
        MessageDispatcher.UnregisterHook(10320, new MessageDispatcher.MessageHook(this.OnHookBeneift));
        MessageDispatcher.UnregisterHook(10322, new MessageDispatcher.MessageHook(this.OnHookBeneift));
        MessageDispatcher.UnregisterHook(10188, new MessageDispatcher.MessageHook(this.HookRefreshMessageNum));
        MessageDispatcher.UnregisterHook(10202, new MessageDispatcher.MessageHook(this.HookRefreshMessageNum));
        MessageDispatcher.UnregisterHook(10252, new MessageDispatcher.MessageHook(this.HookRefreshMessageNum));
        base.Dispose();
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }

        // This must run before InitUpdateConAndFightPoint and ModifyConPos move the Con label,
        // because ModifyConPos uses this value as its anchor.
        initConPos = SendMsg("Con", UICtlMsg.CM_GET_POS, 0, 0).GetValue<Vector2>();

        // Hiding the benefit container also relays out the left buttons and refreshes the benefit
        // badge, because ShowButton calls both.
        ShowButton("benefit", false);
        AddBtnTween();

        OpenTween();

        ShowAttribInfo();

        InitUpdateConAndFightPoint();

        // Each guide manager decides for itself whether its step applies, so these calls can run
        // in any state.
        GuideEnterTipsMgr.Instance.GETTryEnterWorldTips();

        GuideEnterCombat1Mgr.Instance.GEC1TryClkZhanYiBtn();
        GuideMgr.Instance.GuideClickJunYing();
        GuideEnterCombat2Mgr.Instance.GEC2TryClkZhanYiBtn();
        GuideStrengthGeneralMgr.Instance.GSGTryClkJunYing();
        GuideEnterCombat3Mgr.Instance.GEC3TryClkZhanYiBtn();
        GuideEnterCombatMgr.Instance.GECTryClkZhanYi();
        GuideMgr.Instance.TryGuideEnteryLottery();
        GuideMgr.Instance.CSWhenClickShouYeBtn();

        StartCoroutine(CoroutineOpenCombatGeneralDlg());
        StartCoroutine(ShowButtonAni());
        GuideLhlsMgr.Instance.GLTryClkHd();

        // IsFinish stays false when base.Create fails, because that path returns early.
        IsFinish = true;

        return true;
    }
    public bool IsFinish { get; set; }

    private void ShowButton(string name, bool show)
    {
        // Sends the show flag as message 3, then relays out the buttons so that hidden ones leave
        // no gap.
        SendMsg(name, 3, show, 0);
        AdjustButton();
        RefreshBenefitBtn();
    }

    private void AdjustButton()
    {
        // Buttons stack downward from 165 in steps of 100. If all three are shown, HuoDongBtn is
        // at 165, RenWuBtn at 65 and benefit at -35. If RenWuBtn is hidden, benefit moves up to
        // 65.
        float y = LEFT_BUTTON_Y;
        AdjustButton("HuoDongBtn", ref y);
        AdjustButton("RenWuBtn", ref y);
        AdjustButton("benefit", "benefit/BenefitBtn", ref y);
    }

    private void AdjustButton(string name, ref float y)
    {
        AdjustButton(name, name, ref y);
    }

    /// <summary>
    /// The check (message 4) reads buttonName, but the move (messages 6 and 5) acts on name. For
    /// benefit, the inner button is checked and its container is moved. A button that fails the
    /// check leaves y unchanged.
    /// </summary>
    private void AdjustButton(string name, string buttonName, ref float y)
    {
        if (SendMsg(buttonName, 4, 0, 0).GetValue<bool>())
        {
            Vector2 pos = SendMsg(name, 6, 0, 0).GetValue<Vector2>();
            pos.y = y;
            SendMsg(name, 5, pos.x, pos.y);
            y -= LEFT_BUTTON_INTERVAL;
        }
    }

    private void RefreshBenefitBtn()
    {
        // When tasks are finished, the benefit button shows the sprite and a count badge and
        // starts pulsing. Otherwise the badge is hidden.
        bool hasFinishTaks = BenefitMgr.Instance.HasFinishTask;
        SendMsg("benefit/NewSp ( Sprite )", UICtlMsg.CM_SET_VISIBLED, hasFinishTaks, 0);

        if (hasFinishTaks)
        {
            StartCoroutine(ShowBenefitBtnAni());

            int num = BenefitMgr.Instance.GetCanBonusTask();
            SendMsg("benefit/MessTip", UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg("benefit/MessTip/Num", UICtlMsg.CM_SET_TEXT, num.ToString(), 0);
        }
        else
        {
            SendMsg("benefit/MessTip", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
    }

    IEnumerator ShowButtonAni()
    {
        // The button pulses every 5 seconds until the dialog stops being visible, and the
        // condition is checked again after each wait.
        while (Visibled)
        {
            CmdTarget btn = GetCmdTarget("HuoDongBtn");
            if (btn != null)
            {
                UITweenUtil.TweenUIBreath(btn, new TweenParam1<Vector3>(new Vector3(1.1f, 1.1f, 1.1f), 0.5f), 1);
            }

            CmdTarget btn2 = GetCmdTarget("RenWuBtn");
            if (btn2 != null)
            {
                UITweenUtil.TweenUIBreath(btn2, new TweenParam1<Vector3>(new Vector3(1.1f, 1.1f, 1.1f), 0.5f), 1);
            }

            yield return new WaitForSeconds(5.0f);
        }
    }

    /// <summary>
    /// The finished-task state and IsInit are checked before each pulse, so the loop ends on the
    /// first check after the tasks are claimed or the dialog is torn down.
    /// </summary>
    IEnumerator ShowBenefitBtnAni()
    {
        bool hasFinishTaks = false;

        do 
        {
            hasFinishTaks = BenefitMgr.Instance.HasFinishTask;

            if (!hasFinishTaks || !IsInit)
            {
                break;
            }

            CmdTarget btn = GetCmdTarget("benefit");
            if (btn != null)
            {
                UITweenUtil.TweenUIBreath(btn, new TweenParam1<Vector3>(new Vector3(1.1f, 1.1f, 1.1f), 0.5f), 1);
            }

            yield return new WaitForSeconds(5.0f);
        } while (hasFinishTaks);
    }
        
    private void OpenTween()
    {
        // Fades the whole dialog in by tweening its alpha from 0 to 1.
        UITweenUtil.TweenUIAlpha(this, new TweenParam<float>(0.0f, 1.0f, 0.3f));
    }

    private void AddBtnTween()
    {
        UITweenUtil.AddButtonTween(GetCmdTarget("ConBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("CashBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("HuoDongBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("GmBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("benefit/BenefitBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("RenWuBtn"));
    }

    /// <summary>
    /// Each entry attaches the "button_click" sound to one control of this dialog.
    /// </summary>
    private void AddUiSound()
    {
        // Use predefined ui sound.
        AudioClipUtil.AddUISound("MainLoginDlg", "ConBtn", "button_click");
        AudioClipUtil.AddUISound("MainLoginDlg", "CashBtn", "button_click");
        AudioClipUtil.AddUISound("MainLoginDlg", "HuoDongBtn", "button_click");
        AudioClipUtil.AddUISound("MainLoginDlg", "benefit/BenefitBtn", "button_click");
    }

    public override void Cleanup(CtlContext ctx)
    {
        // An id of -1 means the timer was never started.
        if (updateConAndFightPointTimerId != -1)
        {
            TimerUtil.DeleteTimer(updateConAndFightPointTimerId);
        }

        CtlCleanupContext context = ctx.GetValue<CtlCleanupContext>();
        // With deferred cleanup, message 2 is also sent to the dialogs this screen opens.
        if (!context.CleanupImmediately)
        {
            DlgMgr.SendMsg("CombatGeneralDlg", null, 2, 0, 0);
            DlgMgr.SendMsg("BenefitDlg", null, 2, 0, 0);
        }

        StopCoroutine("ShowButtonAni");
        base.Cleanup(ctx);
    }

    private IEnumerator CoroutineOpenCombatGeneralDlg()
    {
        // Waits for the open to finish. If the screen was torn down in the meantime, it sends the
        // same message Cleanup sends, because Cleanup may have run before the dialog existed.
        yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatGeneralDlg", string.Empty));
        if (!this.IsInit)
        {
            DlgMgr.SendMsg("CombatGeneralDlg", null, 2, 0, 0);
        }
    }

    private void InitUpdateConAndFightPoint()
    {
        // The countdown starts hidden and empty, so the first ModifyConPos call centres Con over
        // the bar.
        SendMsg("Contime", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("Contime", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        ModifyConPos();

        // The id is kept so that Cleanup can delete the timer.
        updateConAndFightPointTimerId = TimerUtil.SetTimer(0, 500, UpdateConAndFightPoint, null);

        SgmrzPlayer player = MeMgr.Instance.GetMe();
        if (player == null)
        {
            return;
        }
    }

    private void UpdateConAndFightPoint(object state)
    {
        SgmrzPlayer player = MeMgr.Instance.GetMe();
        if (player == null)
        {
            return;
        }

        // A non-positive time returns early, leaving the previous text and visibility of the
        // countdown as they were.
        long time = player.GetFCon().GetNextTimeUpdateCon();
        if (time <= 0)
        {
            return;
        }

        string show = GlobalFunction.UpdateLeftTime(time, string.Empty);
        SendMsg("Contime", UICtlMsg.CM_SET_TEXT, show, 0);

        // An empty string from UpdateLeftTime hides the countdown label.
        if (string.IsNullOrEmpty(show))
        {
            SendMsg("Contime", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
        else
        {
            SendMsg("Contime", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }

        // Visibility may have just changed, so the Con label is repositioned on every tick that
        // reaches here.
        ModifyConPos();
    }

    private void ShowAttribInfo()
    {
        SgmrzPlayer player = MeMgr.Instance.GetMe();
        if (player == null)
        {
            return;
        }

        SendMsg("Name", UICtlMsg.CM_SET_TEXT, player.Name, 0);
        SendMsg("Level", UICtlMsg.CM_SET_TEXT, player.Level.ToString(), 0);
        SendMsg("Goldcoin", UICtlMsg.CM_SET_TEXT, player.GetFEconomy().GoldCoin.ToString(), 0);
        SendMsg("Cash", UICtlMsg.CM_SET_TEXT, player.GetFEconomy().Cash.ToString(), 0);
        // Fight capability is computed from the player object fetched again through MeMgr, not
        // from the local variable.
        int fc = UtilFormula.calcPlayerTotalFightCapability(MeMgr.Instance.GetMe());
        SendMsg("FightCapability", UICtlMsg.CM_SET_TEXT, fc.ToString(), 0);

        SendMsg("Exp", UICtlMsg.CM_SET_TEXT, player.Exp.ToString() + "/" + player.ExpToNextLevel.ToString(), 0);
        // The bar value is the ratio of the two values in float division: 30 exp out of 120 gives
        // 0.25.
        SendMsg("Exp_pgsb", UICtlMsg.SLM_SET_VALUE, (float)player.Exp / (float)player.ExpToNextLevel, 0);
        SendMsg("Con", UICtlMsg.CM_SET_TEXT, player.GetFCon().Con.ToString() + "/" + player.GetFCon().getMaxCon().ToString(), 0);
        SendMsg("Con_pgsb", UICtlMsg.SLM_SET_VALUE, (float)player.GetFCon().Con / (float)player.GetFCon().getMaxCon(), 0);
        // The GM button is shown only when GmCmdMgr.CheckGmLevel passes, and it is set again on
        // every stats refresh.
        if (GmCmdMgr.Instance.CheckGmLevel())
        {
            SendMsg("GmBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }
        else
        {
            SendMsg("GmBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
    }

    private void ModifyConPos()
    {
        // While the countdown is visible, Con sits at its recorded position. Otherwise it is
        // centred over the bar's foreground at the same height. For example, a bar at x 100 with a
        // foreground 200 wide puts Con at x 200.
        if (SendMsg("Contime", UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
        {
            SendMsg("Con", UICtlMsg.CM_SET_POS, initConPos.x, initConPos.y);
        }
        else
        {
            CmdTarget foreGround = GetCmdTarget("Con_pgsb/pgsb_Con_pgsb_foreground ( Foreground )");
            CmdTarget pgsb = GetCmdTarget("Con_pgsb");
            Vector2 v = new Vector2(pgsb.Pos.x + foreGround.Width / 2, initConPos.y);
            SendMsg("Con", UICtlMsg.CM_SET_POS, v.x, v.y);
        }
    }

    /// <summary>
    /// Adds the MaxLife of every combat general to the player's own MaxLife. For example, 500 plus
    /// generals with 200 and 300 gives 1000.
    /// </summary>
    private int calcPlayerLife()
    {
        SgmrzPlayer player = MeMgr.Instance.GetMe();
        int MaxLife = player.MaxLife;

        List<SgmrzGeneral> list = GeneralMgr.Instance.GetAllCombatGeneral();
        foreach (SgmrzGeneral general in list)
        {
            MaxLife += general.MaxLife;
        }

        return MaxLife;
    }

    private void SetMessageNum()
    {
        SgmrzPlayer player = MeMgr.Instance.GetMe();
        if (player == null)
        {
            return;
        }

        // Below dungeon 12 the badge is not touched at all, so it keeps whatever state it had.
        if (player.DungeonId < 12)
        {
            return;
        }

        int num = 0;
        CmdTarget btn = GetCmdTarget("MessTip");
        // Counts messages of type 15. Counts above 99 show "99+", so 150 shows "99+" and 7 shows
        // "7". A count of zero hides the badge.
        if ((num=MessageMgr.Instance.GetMessageNumByType(15))>0)
        {
            if (num>99)
            {
                SendMsg("MessTip/Num", UICtlMsg.CM_SET_TEXT, "99+", 0);
            }else
            {
                SendMsg("MessTip/Num", UICtlMsg.CM_SET_TEXT, num.ToString(), 0);
            }
                
                btn.Visibled = true;
        }
        else
        {
            btn.Visibled = false;
        }
    }

    /// <summary>
    /// Opens the benefit dialog without waiting for it to load.
    /// </summary>
    private void OnBenefitBtn(object param, object paramEx)
    {
        LoadUtil.TryOpenDlg("BenefitDlg", string.Empty);
    }

    private CtlMsgObject OnAddConBtn(object param, object paramEx)
    {
        // These button handlers only forward the click to a manager and return null.
        MeMgr.Instance.ResetConPoint();

        return null;
    }
    
    public CtlMsgObject OnAddCashBtn(object param, object paramEx)
    {
        MeMgr.Instance.AddCash();
        return null;
    }

    private CtlMsgObject OnGmBtn(object param, object paramEx)
    {
        GmCmdMgr.Instance.TryToOpenGmDlg();
        return null;
    }

    private IEnumerator OnActivityBtn(object param, object paramEx)
    {
        // The guide is told about the click before the activity dialog opens, and the handler
        // waits for that open to finish.
        GuideLhlsMgr.Instance.GLCsClkHd();

        yield return StartCoroutine(MainDlg.CoroutineOpenDlg("ActivityTipsDlg"));
    }

    private CtlMsgObject OnDailyTaskBtn(object param, object paramEx)
    {
        DailyTaskMgr.Instance.RequestOpenDlg();
        return null;
    }

    public void OnHookPlayerInfo(int msgNo)
    {
        // Guarded by IsInit rather than Visibled, unlike the other hooks.
        if (!IsInit)
        {
            return;
        }

        ShowAttribInfo();
        RefreshBenefitBtn();
    }

    public void HookRefreshMessageNum(int msgNo)
    {
        // Message counts are only refreshed while the screen is visible.
        if (!Visibled)
        {
            return;
        }

        SetMessageNum();
    }

    private void OnHookBeneift(int msgNo)
    {
        if (!Visibled)
        {
            return;
        }

        RefreshBenefitBtn();
    }

    /// <summary>
    /// The starting y and the downward step used by AdjustButton to stack the left-side buttons.
    /// </summary>
    private const float LEFT_BUTTON_Y = 165.0f;
    private const float LEFT_BUTTON_INTERVAL = 100.0f;

    private long updateConAndFightPointTimerId = -1;

    private Vector2 initConPos = Vector2.zero;
}
