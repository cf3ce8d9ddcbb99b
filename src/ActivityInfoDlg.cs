/*
 * Pop-up that shows the description of the current activity type. It opens by scaling from zero to
 * full size over 0.6 s, and shows the cover image only after that tween ends. Closing is deferred:
 * when initialized and not asked to clean up immediately, Cleanup runs the reverse scale tween,
 * and base cleanup happens only in that tween's callback through FinalCleanup. The Enter button
 * opens ActivityDlg.
 */
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;
using U2D.Util;
using U2D.Mgrs;

/// <summary>
/// 活动说明
/// </summary>
public class ActivityInfoDlg : Dialog {

    public ActivityInfoDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "Enter", OnEnterBtn);
    }

    public override bool Create()
    {
        if (!base.Create())
            return false;

        AddUISound();
        AddBtnTween();
        TweenOpenDlg();

        ShowTips();
        // A flat 1x1 collider centred on the back image makes it receive input.
        AddBoxCollider("BackImg ( Sprite )");
        GlobalFunction.CreateCommonCoverImg(this);
        return true;
    }

    private void AddBoxCollider(string ctrlname)
    {
        CmdTarget tcmd = GetCmdTarget(ctrlname);
        if (tcmd == null)
            return;

        tcmd.AddComponent<BoxCollider>().size = new Vector3(1.0f, 1.0f, 0.0f);
        tcmd.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
    }

    private void TweenOpenDlg()
    {
        // The cover stays hidden while the dialog is scaling.
        GetCmdTarget("CoverImg").Visibled = false;
        GetComponent<UIPanel>().Refresh();
        U2D.ViewModel.Dlgs.UITween.UITweenUtil.TweenUIScale(this,
                             new U2D.ViewModel.Dlgs.UITween.TweenParam<Vector3>(U2D.ViewModel.Dlgs.UITween.UITweenUtil.SCALE_ZERO, Vector3.one, 0.6f, 0,
                             delegate(CmdTarget cmdTarget)
                             {
                                 ShowCoverImg();
                             }));
    }

    private void TweenCloseDlg( U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        GetCmdTarget("CoverImg").Visibled = false;
        U2D.ViewModel.Dlgs.UITween.UITweenUtil.TweenUIScale(this,
           new U2D.ViewModel.Dlgs.UITween.TweenParam<Vector3>(Vector3.one, U2D.ViewModel.Dlgs.UITween.UITweenUtil.SCALE_ZERO, 0.6f, 0,
           delegate(CmdTarget cmdTarget)
           {
               // FinalCleanup goes straight to base.Cleanup, so the overridden Cleanup, and with
               // it another close tween, is not triggered again.
               FinalCleanup(ctx);
           }));
    }

    private void ShowCoverImg()
    {
        GetCmdTarget("CoverImg").Visibled = true;
    }


    private void AddUISound()
    {
        AudioClipUtil.AddUISound("ActivityInfoDlg", "CloseBtn", "button_click");
    }

    private void AddBtnTween()
    {
        U2D.ViewModel.Dlgs.UITween.UITweenUtil.AddButtonTween(GetCmdTarget("CloseBtn"));
    }

    public void FinalCleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        base.Cleanup(ctx);
    }

    public override void Cleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {                
        // Cleanup is immediate if the dialog never initialized or the context demands it;
        // otherwise it animates first.
        if (IsInit && !ctx.GetValue<U2D.ViewModel.Dlgs.Ctrls.Context.CtlCleanupContext>().CleanupImmediately)
        {
            TweenCloseDlg(ctx);
        }
        else
        {
            base.Cleanup(ctx);
        }
    }
    private void ShowTips()
    {
        int type = Singleton<ActivityMgr>.Instance.GetCurActivityType();
        // The text depends on the activity type stored in ActivityMgr, such as the one set by
        // ActivityTipsDlg.
        string desc = Singleton<ActivityMgr>.Instance.GetActivityDesc(type);
        SendMsg("Info", UICtlMsg.CM_SET_TEXT, desc, 0);
    }

    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        this.Cleanup();
        return null;
    }

    public CtlMsgObject OnEnterBtn(object param, object paramEx)
    {
        MainDlg.OpenDlg("ActivityDlg");
        return null;
    }
}
