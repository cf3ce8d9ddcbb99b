/*
 * Shows the description of one VIP level from 1 to 9 and pages between levels with buttons or a
 * horizontal drag. Two labels take turns: the hidden one gets the new text and slides to the
 * centre while the shown one slides out. When the slide ends, their references swap. isMoving
 * blocks further paging until that swap. lastLevel holds the level on display and drives the
 * button visibility and the level text. Closing fades the dialog out before the base cleanup runs.
 */
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using UnityEngine;
using U2D.DesignPattern;
using System;
using U2D.Util;

/**
 * Vip描述说明界面
 * */
public class VipDescDlg : Dialog
{
    /// <summary>
    /// The level on display, kept within 1 to 9.
    /// </summary>
    private int lastLevel;
    /// <summary>
    /// True from the start of a slide until OnFinishMove runs.
    /// </summary>
    private bool isMoving;
    private Label showLabelInfo;
    private Label hideLabelInfo;

    public VipDescDlg(string name, CmdTarget parent) : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
        AddMsg(UICtlMsg.IBN_DRAG, "BackImg ( Sprite )", OnDrag);
        AddMsg(UICtlMsg.BN_CLICKED, "LastBtn", OnLastBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "NextBtn", OnNextBtn);
    }

    /**
     * 创建回调
     * @return
     * **/
    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }

        TweenOpenDlg();
        UITweenUtil.AddButtonTween(GetCmdTarget("CloseBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("LastBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("NextBtn"));

        AudioClipUtil.AddUISound(GetCmdTarget("CloseBtn"), "button_click");
        AudioClipUtil.AddUISound(GetCmdTarget("LastBtn"), "button_click");
        AudioClipUtil.AddUISound(GetCmdTarget("NextBtn"), "button_click");

        GlobalFunction.CreateCommonCoverImg(this);
        showLabelInfo = GetCmdTarget<Label>("Panel/Info1");
        hideLabelInfo = GetCmdTarget<Label>("Panel/Info2");
        isMoving = false;
        return true;
    }

    /**
     * 清除界面
     * @param ctx
     * **/
    public override void Cleanup(CtlContext ctx)
    {
        // Non-immediate cleanup of an initialised dialog fades out over 0.5 and calls FinalCleanup
        // from the tween's finish callback. Otherwise the base cleanup runs at once.
        if (IsInit && !ctx.GetValue<CtlCleanupContext>().CleanupImmediately)
        {
            TweenCloseDlg(ctx);
        }
        else
        {
            base.Cleanup(ctx);
        }
    }

    /**
     * 最后清除界面
     * @param ctx
     * **/
    public void FinalCleanup(CtlContext ctx)
    {
        base.Cleanup(ctx);
    }

    /**
	 * 打开界面
	 * **/
    private void TweenOpenDlg()
    {
        UITweenUtil.TweenUIAlpha(this, new TweenParam<float>(0f, 1f, 0.5f));
    }

    /**
	 * 关闭界面
	 * **/
    private void TweenCloseDlg(CtlContext ctx)
    {
        UITweenUtil.TweenUIAlpha(this, new TweenParam<float>(1, 0, 0.5f, 0, (cmdTarget) =>
        {
            FinalCleanup(ctx);
        }));
    }

    /**
	 * 显示vip等级信息
	 * @param level vip等级
	 * **/
    public void ShowInfo(int level)
    {
        // Clamps the level to 1 to 9, so 0 becomes 1 and 12 becomes 9. The text goes straight into
        // the shown label without a slide.
        level = Math.Min(Math.Max(level, 1), 9);
        string str = Singleton<VipMgr>.Instance.GetVipDesc(level);
        showLabelInfo.Text = str;
        lastLevel = level;
        ShowPageBtn();
    }

    /**
     * 按下关闭按钮
     * @param param
     * @param paramEx
     * **/
    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        Cleanup();

        return null;
    }
    
    /**
     * 拖放操作
     * @param param
     * @param paramEx
     * **/
    public CtlMsgObject OnDrag(object param, object paramEx)
    {
        if (isMoving)
            return null;

        // Uses the touch's total horizontal movement. Drags shorter than 100 either way are
        // ignored; a rightward drag goes to the previous level and a leftward drag to the next.
        Vector2 delta = UICamera.currentTouch.totalDelta;
        float deltaValue = delta.x;

        if (Mathf.Abs(deltaValue) < 100)
            return null;

        if (deltaValue > 0)
        {
            OnLastLevel();
        }
        else
        {
            OnNextLevel();
        }

        return null;
    }

    private void OnLastLevel()
    {
        if (lastLevel <= 1 || isMoving)
            return;

        lastLevel--;
        string str = Singleton<VipMgr>.Instance.GetVipDesc(lastLevel);
        hideLabelInfo.Text = str;
        // The previous level enters from x = -850 to the centre at -270 while the current text
        // leaves to 310. OnFinishMove is attached only to the incoming label's tween, so it runs
        // once per slide.
        hideLabelInfo.Pos = new Vector2(-850, 120);

        isMoving = true;
        UITweenUtil.TweenUIPosition(hideLabelInfo, new TweenParam<Vector2>(new Vector2(-850, 120), new Vector2(-270, 120), 0.3f, 0, OnFinishMove));
        UITweenUtil.TweenUIPosition(showLabelInfo, new TweenParam<Vector2>(new Vector2(-270, 120), new Vector2(310, 120), 0.3f));

        ShowPageBtn();
    }

    /// <summary>
    /// Swaps the references so showLabelInfo again names the centred label and the other is free
    /// for the next slide.
    /// </summary>
    private void OnFinishMove(CmdTarget t)
    {
        Label lbl = showLabelInfo;
        showLabelInfo = hideLabelInfo;
        hideLabelInfo = lbl;
        isMoving = false;
    }

    private void OnNextLevel()
    {
        if (lastLevel >= 9 || isMoving)
            return;

        lastLevel++;
        string str = Singleton<VipMgr>.Instance.GetVipDesc(lastLevel);
        hideLabelInfo.Text = str;
        // Mirrors OnLastLevel: the next level enters from 310 and the current text leaves to -850.
        hideLabelInfo.Pos = new Vector2(310, 120);

        isMoving = true;
        UITweenUtil.TweenUIPosition(hideLabelInfo, new TweenParam<Vector2>(new Vector2(310, 120), new Vector2(-270, 120), 0.3f, 0, OnFinishMove));
        UITweenUtil.TweenUIPosition(showLabelInfo, new TweenParam<Vector2>(new Vector2(-270, 120), new Vector2(-850, 120), 0.3f));

        ShowPageBtn();
    }

    /// <summary>
    /// Called as soon as a slide starts, so the buttons and level text change before the motion
    /// ends. LastBtn hides at level 1 and NextBtn at level 9.
    /// </summary>
    private void ShowPageBtn()
    {
        SendMsg("LastBtn", UICtlMsg.CM_SET_VISIBLED, lastLevel > 1, 0);
        SendMsg("NextBtn", UICtlMsg.CM_SET_VISIBLED, lastLevel < 9, 0);

        SendMsg("CurLevel", UICtlMsg.CM_SET_TEXT, lastLevel.ToString(), 0);
    }

    public CtlMsgObject OnLastBtn(object param, object paramEx)
    {
        OnLastLevel();
        return null;
    }

    public CtlMsgObject OnNextBtn(object param, object paramEx)
    {
        OnNextLevel();
        return null;
    }
}
