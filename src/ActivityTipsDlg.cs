/*
 * Activity selection menu. It slides in from off-screen left, overshoots slightly and settles at
 * its position, and when the slide finishes it gives the tutorial guide a chance to highlight an
 * activity. The Lhls button records activity type 2 and opens ActivityDlg, which uses that type to
 * choose the combat type. The Jdzh button only shows a not-open prompt, and the info button opens
 * ActivityInfoDlg. The countdown label and its back image start hidden.
 */
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;
using U2D.Model.DataObjects;
using U2D.Util;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs.UITween;

public class ActivityTipsDlg : Dialog
{
	public ActivityTipsDlg(string name, CmdTarget parent)
		: base(name, parent)
	{
        AddMsg(UICtlMsg.BN_CLICKED, "InfoBtn", OnInfoBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "JdzhBtn", OnJdzhBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "LhlsBtn",OnLhlsBtn);
	}

    public override bool Create()
    {
        if (!base.Create())
            return false;

        AddUISound();
        AddBtnTween();
        CreateCmdTarget("Back", "BackImg1Dlg/Back1", GetCmdTarget("CommonBack"));
        GetCmdTarget("CommonBack/Back/2 ( Sprite )").Visibled = false;
        TweenOpenDlg();
        SendMsg("LeftTime", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("LeftTimeBack ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);

        return true;
    }

    private void AddUISound()
    {
        AudioClipUtil.AddUISound("ActivityTipsDlg", "CloseBtn", "button_click");
        AudioClipUtil.AddUISound("ActivityTipsDlg", "InfoBtn", "button_click");
        AudioClipUtil.AddUISound("ActivityTipsDlg", "JdzhBtn", "button_click");
        AudioClipUtil.AddUISound("ActivityTipsDlg", "LhlsBtn", "button_click");
    }

    private void AddBtnTween()
    {
        UITweenUtil.AddButtonTween(GetCmdTarget("InfoBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("LhlsBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("JdzhBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("CloseBtn"));
    }

    private void TweenOpenDlg()
    {
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(GetComponent<Transform>());
        // Three positions: start at x = -480 minus half the width, overshoot past Pos.x by
        // width/20, then settle at Pos; a width of 400 gives -680, then Pos.x+20.
        UITweenUtil.TweenUIPosition(this,
                                    new TweenParam3<Vector2>(new Vector2(-480 - bounds.size.x /2, Pos.y), new Vector2(Pos.x + bounds.size.x / 20, Pos.y), new Vector2(Pos.x, Pos.y), 0.6f, 0.2f, OnTriggerGuide));
    }

    private void OnTriggerGuide(CmdTarget t)
    {
        Singleton<GuideLhlsMgr>.Instance.GLTrySelectLs();
    }

    public override void Cleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        base.Cleanup(ctx);
    }

    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        this.Cleanup();
        return null;
    }

    // 活动说明
    public CtlMsgObject OnInfoBtn(object param, object paramEx)
    {
        CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("ActivityInfoDlg"));
        return null;
    }

    //军团战活动
    public CtlMsgObject OnJdzhBtn(object param, object paramEx)
    {
        GlobalFunction.Prompt("活动暂未开放。", 2);
        return null;
    }

    //洛河来吞-活动副本
    public CtlMsgObject OnLhlsBtn(object param, object paramEx)
    {
        Singleton<GuideLhlsMgr>.Instance.GLCsSelectLs();
        // ActivityDlg and ActivityInfoDlg read this type back from ActivityMgr.
        ActivityMgr.Instance.SetCurActivityType(2);
        MainDlg.OpenDlg("ActivityDlg");
        return null;
    }
}
