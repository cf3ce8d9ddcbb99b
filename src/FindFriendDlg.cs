/*
 * A modal dialog that shows the player's own id and sends a friend search for the id typed into
 * OtherIid. Create plays a 0.5 second fade-and-grow open tween that reveals the cover image when
 * it ends, and it registers the three controls in UICamera.acceptInputs. Cleanup removes those
 * controls, then runs either the reverse tween, whose callback calls FinalCleanup for the real
 * base cleanup, or base cleanup directly when immediate cleanup is requested. The find and close
 * buttons both call base.Cleanup().
 */
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.Util;
using U2D.DesignPattern;
using U2D.Communication;
using UnityEngine;

public class FindFriendDlg : ModalDlg
{
	public FindFriendDlg(string name, CmdTarget parent) : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "FindBtn", new UIMsgTransDelegate.MsgFunc(OnFindFriend));
        AddMsg(UICtlMsg.BN_CLICKED, "SmallCloseBtn", new UIMsgTransDelegate.MsgFunc(OnCloseBtn));
    }

    /// <summary>
    /// Adds the find button, close button and id input to UICamera.acceptInputs so they receive
    /// input; Create calls this after the controls exist.
    /// </summary>
    public override void AddAcceptInputs()
    {
        // 隐藏掉的对象不能添加
        if (UICamera.acceptInputs != null)
        {
            CmdTarget FindBtn = GetCmdTarget("FindBtn");
            CmdTarget SmallCloseBtn = GetCmdTarget("SmallCloseBtn");
            CmdTarget OtherIid = GetCmdTarget("OtherIid");

            UICamera.acceptInputs.Add(FindBtn.GetComponent<Transform>().gameObject);
            UICamera.acceptInputs.Add(SmallCloseBtn.GetComponent<Transform>().gameObject);
            UICamera.acceptInputs.Add(OtherIid.GetComponent<Transform>().gameObject);
        }
    }

    // 创建好了调用
    public override bool Create()
    {
        if (!base.Create())
            return false;

        // 添加背景音效
        AudioClipUtil.AddUISound("FindFriendDlg", "FindBtn", "button_click");
        AudioClipUtil.AddUISound("FindFriendDlg", "SmallCloseBtn", "button_click");
        UITweenUtil.AddButtonTween(GetCmdTarget("FindBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("SmallCloseBtn"));

        GlobalFunction.CreateCommonCoverImg(this);

        // 打开动画
        TweenOpenDlg();

        // acceptInputs
        AddAcceptInputs();

        return true;
    }

    /// <summary>
    /// Reverses AddAcceptInputs, null-checking each control because cleanup can run while the
    /// dialog is being torn down.
    /// </summary>
    public override void RemoveAcceptInputs()
    {
        // initialized
        if (IsInit && UICamera.acceptInputs != null)
        {
            CmdTarget FindBtn = GetCmdTarget("FindBtn");
            if (FindBtn != null)
                UICamera.acceptInputs.Remove(FindBtn.GetComponent<Transform>().gameObject);

            CmdTarget SmallCloseBtn = GetCmdTarget("SmallCloseBtn");
            if (SmallCloseBtn != null)
                UICamera.acceptInputs.Remove(SmallCloseBtn.GetComponent<Transform>().gameObject);

            CmdTarget OtherIid = GetCmdTarget("OtherIid");
            if (OtherIid != null)
                UICamera.acceptInputs.Remove(OtherIid.GetComponent<Transform>().gameObject);
        }
    }

    // 最终的清理方法
    public void FinalCleanup(CtlContext ctx)
    {
        // Reached from the close tween's callback, so base cleanup happens only after the
        // animation finishes.
        base.Cleanup(ctx);
    }

    public override void Cleanup(CtlContext ctx)
    {
        // Inputs are removed before either cleanup path, so the controls leave acceptInputs even
        // while the close animation is still playing.
        RemoveAcceptInputs();

        // 有 CtlCleanupContext.CleanupImmediately 说明是退到主城的行为，这个时候不应该有界面主动关闭的动画
        if (IsInit && !ctx.GetValue<CtlCleanupContext>().CleanupImmediately)
        {
            // Base cleanup is deferred to the end of the tween through FinalCleanup.
            TweenCloseDlg(ctx);
        }
        else
        {
            base.Cleanup(ctx);
        }
    }
	
    // 打开界面动画
    private void TweenOpenDlg()
    {
        // The cover stays hidden during the open animation and ShowCoverImg reveals it when the
        // scale tween completes; the panel refresh applies the change before the tween starts.
        GetCmdTarget("CoverImg").Visibled = false;
        GetComponent<UIPanel>().Refresh();

        // 渐显
        UITweenUtil.TweenUIAlpha(this, new TweenParam<float>(0f, 1f, 0.5f));
        // Both tweens last 0.5 seconds, and the scale goes from SCALE_ZERO to one.
        UITweenUtil.TweenUIScale(this, new TweenParam<Vector3>(UITweenUtil.SCALE_ZERO, Vector3.one, 0.5f, 0f, delegate
                                                                                                                               {
                                                                                                                                   // 开始动画完成之后，打开显示底部的princess封面图层
                                                                                                                                   ShowCoverImg();
                                                                                                                               }));
    }

    // 关闭界面动画
    private void TweenCloseDlg(CtlContext ctx)
    {
        // The cover is hidden first so it does not stay on screen while the dialog shrinks.
        GetCmdTarget("CoverImg").Visibled = false;
        // 渐隐
        UITweenUtil.TweenUIAlpha(this, new TweenParam<float>(1f, 0f, 0.5f));
        UITweenUtil.TweenUIScale(this, new TweenParam<Vector3>(Vector3.one, UITweenUtil.SCALE_ZERO, 0.5f, 0f, delegate
            {
                // 关闭动画完成之后真正关闭界面
                FinalCleanup(ctx);
            }));
    }

    // 打开底部的princess封面图层
    private void ShowCoverImg()
    {
        CmdTarget Cover = GetCmdTarget("CoverImg");
        Cover.Visibled = true;
    }

    public void SetInfo()
    {
        // Create does not call this; it writes the current player's Iid into MyIid.
        GetCmdTarget<Label>("MyIid").Text = MeMgr.Instance.GetMe().Iid;
    }

    // 查找好友
    private CtlMsgObject OnFindFriend(object param, object paramEx)
    {
        // The typed text is passed to FriendMgr unchanged, and the dialog then closes.
        string iid = GetCmdTarget<Label>("OtherIid/label").Text;

        FriendMgr.Instance.FindFriend(iid);
        base.Cleanup();
        return null;
    }

    // 关闭界面
    private CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        base.Cleanup();
        return null;
    }
}
