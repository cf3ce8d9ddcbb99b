/*
 * 好友对话DLG
 */
using System.Collections.Generic;
using UnityEngine;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;
using U2D.Util;
using U2D.ViewModel.Dlgs.UITween;

/// <summary>
/// The dialog works in two modes, tracked by state. TALK_STATE composes a message to reciverIid and
/// is entered through SetTalkInfo or SetRevengeTalkInfo. READ_STATE shows a stored message and is
/// entered through setMessageInfo. Each entry point rewrites the Name and Content/label texts and
/// sets which buttons are visible, and the click handlers check state before they act.
/// </summary>
public class FriendTalkDlg : ModalDlg
{

    /// <summary>
    /// state starts at 0, which matches neither constant. Until a setter runs, the reply, delete
    /// and confirm handlers do nothing, and OnCloseBtn takes its non-talk branch.
    /// </summary>
    const int TALK_STATE = 1;//对话状态
    const int READ_STATE = 2;//阅读状态
    /// <summary>
    /// Each setter nulls whichever of friendinfo and messageinfo it does not fill, so at most one
    /// of them is set at a time.
    /// </summary>
    FriendInfo friendinfo;//好友信息
    MessageInfo messageinfo;//邮件信息
    int state = 0;
    /// <summary>
    /// A click on the Content area is routed to OnChangeText, which clears the placeholder text the
    /// first time the user taps to write.
    /// </summary>
    public FriendTalkDlg(string name, CmdTarget parent) : base(name, parent)
    {
        this.AddMsg(UICtlMsg.BN_CLICKED, "SmallCloseBtn", OnCloseBtn);
        this.AddMsg(UICtlMsg.BN_CLICKED, "SendBtn", OnFriendTalk);
        this.AddMsg(UICtlMsg.BN_CLICKED, "ConfirmBtn", OnConfirmBtn);
        this.AddMsg(UICtlMsg.BN_CLICKED, "ReplyBtn", OnReplyBtn);
        this.AddMsg(UICtlMsg.BN_CLICKED, "Content", OnChangeText);
        this.AddMsg(UICtlMsg.BN_CLICKED, "DeleteBtn", OnDeleteBtn);
    }

    /// <summary>
    /// Recipient used by OnFriendTalk. It comes from the friend record in SetTalkInfo and from the
    /// raw iid in SetRevengeTalkInfo. Cleanup resets it so a later send cannot reach an old
    /// recipient.
    /// </summary>
    string reciverIid = string.Empty;

    /// <summary>
    /// Adds the GameObjects of the same six controls that RemoveAcceptInputs takes away. The
    /// GetCmdTarget results are used without null checks here, so all six controls must exist when
    /// this runs.
    /// </summary>
    public override void AddAcceptInputs()
    {
        if (UICamera.acceptInputs != null)
        {
            CmdTarget SmallCloseBtn = GetCmdTarget("SmallCloseBtn");
            CmdTarget SendBtn = GetCmdTarget("SendBtn");
            CmdTarget ConfirmBtn = GetCmdTarget("ConfirmBtn");
            CmdTarget ReplyBtn = GetCmdTarget("ReplyBtn");
            CmdTarget DeleteBtn = GetCmdTarget("DeleteBtn");
            CmdTarget Content = GetCmdTarget("Content");
            UICamera.acceptInputs.Add(SmallCloseBtn.GetComponent<Transform>().gameObject);
            UICamera.acceptInputs.Add(SendBtn.GetComponent<Transform>().gameObject);
            UICamera.acceptInputs.Add(ConfirmBtn.GetComponent<Transform>().gameObject);
            UICamera.acceptInputs.Add(ReplyBtn.GetComponent<Transform>().gameObject);
            UICamera.acceptInputs.Add(DeleteBtn.GetComponent<Transform>().gameObject);
            UICamera.acceptInputs.Add(Content.GetComponent<Transform>().gameObject);
        }
    }

    public override bool Create()
    {
        // Sounds and tweens are attached only after the base dialog is built. DeleteBtn gets a
        // tween but no click sound.
        if (!base.Create()) return false;

        U2D.Util.AudioClipUtil.AddUISound("FriendTalkDlg", "SmallCloseBtn", "button_click");
        U2D.Util.AudioClipUtil.AddUISound("FriendTalkDlg", "SendBtn", "button_click");
        U2D.Util.AudioClipUtil.AddUISound("FriendTalkDlg", "ConfirmBtn", "button_click");
        U2D.Util.AudioClipUtil.AddUISound("FriendTalkDlg", "ReplyBtn", "button_click");
        UITweenUtil.AddButtonTween(GetCmdTarget("SmallCloseBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("SendBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ConfirmBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ReplyBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("DeleteBtn"));

        GlobalFunction.CreateCommonCoverImg(this);

        return true;
    }

    public override void  RemoveAcceptInputs()
    {
 	    // Removal is skipped before initialization, and each control is null-checked, so this is
 	    // harmless to call from Cleanup at any point.
 	    if(IsInit && UICamera.acceptInputs != null)
        {
            CmdTarget SmallCloseBtn = GetCmdTarget("SmallCloseBtn");
            if (SmallCloseBtn != null)
            {
                UICamera.acceptInputs.Remove(SmallCloseBtn.GetComponent<Transform>().gameObject);
            }
            CmdTarget SendBtn = GetCmdTarget("SendBtn");
            if (SendBtn != null)
            {
                UICamera.acceptInputs.Remove(SendBtn.GetComponent<Transform>().gameObject);
            }
            CmdTarget ConfirmBtn = GetCmdTarget("ConfirmBtn");
            if (ConfirmBtn != null)
            {
                UICamera.acceptInputs.Remove(ConfirmBtn.GetComponent<Transform>().gameObject);
            }
            CmdTarget ReplyBtn = GetCmdTarget("ReplyBtn");
            if (ReplyBtn != null)
            {
                UICamera.acceptInputs.Remove(ReplyBtn.GetComponent<Transform>().gameObject);
            }
            CmdTarget DeleteBtn = GetCmdTarget("DeleteBtn");
            if (DeleteBtn != null)
            {
                UICamera.acceptInputs.Remove(DeleteBtn.GetComponent<Transform>().gameObject);
            }
            CmdTarget Content = GetCmdTarget("Content");
            if (Content != null)
            {
                UICamera.acceptInputs.Remove(Content.GetComponent<Transform>().gameObject);
            }
        }        
    }

    public override void Cleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        // Inputs are removed before base.Cleanup, while the controls can still be looked up by
        // name.
        RemoveAcceptInputs();
        reciverIid = string.Empty;
        base.Cleanup(ctx);
    }

    /// <summary>
    /// Opens compose mode for a friend found by iid in FriendMgr. An unknown iid closes the dialog
    /// at once. Resetting startWrite and restoring the placeholder means the first tap on Content
    /// clears the placeholder again. Enabling the Content collider lets that tap arrive, and only
    /// SendBtn is shown.
    /// </summary>
    public void SetTalkInfo(string iid)
    {
        state = TALK_STATE;
        messageinfo = null;
        friendinfo = Singleton<FriendMgr>.Instance.GetFriendInfoByIid(iid);
        if(friendinfo == null)
        {
            Cleanup();
            return;
        }
        reciverIid = friendinfo.iid;
        GetCmdTarget<Label>("Name").Text = "收件人：" + friendinfo.name;
        GetCmdTarget<Label>("Content/label").Text = "最多输入132个字";
        startWrite = false;
        CmdTarget contentCt = GetCmdTarget("Content");
        contentCt.GetComponent<BoxCollider>().enabled = true;
        CmdTarget ct = GetCmdTarget("SendBtn");
        ct.Visibled = true;
        ct = GetCmdTarget("ReplyBtn");
        ct.Visibled = false;
        ct = GetCmdTarget("DeleteBtn");
        ct.Visibled = false;
        ct = GetCmdTarget("ConfirmBtn");
        ct.Visibled = false;
    }

    /// <summary>
    /// Compose mode for an enemy from ShadowCombatMgr. reciverIid is stored before the lookup. If
    /// no enemy is found, the method returns with the labels, collider and buttons left as they
    /// were.
    /// </summary>
    public void SetRevengeTalkInfo(string iid)
    {
        state = TALK_STATE;
        messageinfo = null;
        friendinfo = null;
        reciverIid = iid;
        ShadowInfo info = Singleton<ShadowCombatMgr>.Instance.GetEnemyInfoByIid(reciverIid);
        if(info == null)
        {
            return;
        }
        GetCmdTarget<Label>("Name").Text = "收件人：" + info.name;
        GetCmdTarget<Label>("Content/label").Text = "最多输入132个字";
        startWrite = false;
        CmdTarget contentCt = GetCmdTarget("Content");
        contentCt.GetComponent<BoxCollider>().enabled = true;
        CmdTarget ct = GetCmdTarget("SendBtn");
        ct.Visibled = true;
        ct = GetCmdTarget("ReplyBtn");
        ct.Visibled = false;
        ct = GetCmdTarget("DeleteBtn");
        ct.Visibled = false;
        ct = GetCmdTarget("ConfirmBtn");
        ct.Visibled = false;
    }

    /// <summary>
    /// This flag is false while the placeholder is shown. The first Content click clears the label
    /// and sets it to true. Later clicks return early, so text the user has typed is not wiped.
    /// </summary>
    bool startWrite = false;
    CtlMsgObject OnChangeText(object param, object paramEx)
    {
        if (startWrite)
            return null;
        GetCmdTarget<Label>("Content/label").Text = string.Empty;
        startWrite = true;
        return null;
    }

    CtlMsgObject OnFriendTalk(object param, object paramEx)
    {
        // Sends whatever is in the label. Nothing is sent while the placeholder is still shown.
        if (!startWrite) return null;
        string content = GetCmdTarget<Label>("Content/label").Text;
        // After the placeholder has been cleared, an empty label sends nothing.
        if(content.Length == 0) return null;
        Singleton<FriendMgr>.Instance.SendMessage(reciverIid, content);
        // The label is cleared after sending, but startWrite stays true, so the next message is
        // sent from typed text with no placeholder step.
        GetCmdTarget<Label>("Content/label").Text = string.Empty;
        return null;
    }

    /// <summary>
    /// Shows message id in read mode. An unknown id closes the dialog. The Content collider is
    /// disabled so tapping cannot clear the shown text.
    /// </summary>
    public void setMessageInfo(int id)
    {
        state = READ_STATE;
        friendinfo = null;
        messageinfo = Singleton<MessageMgr>.Instance.GetMessageInfoById(id);
        if(messageinfo == null)
        {
            Cleanup();
            return;
        }
        GetCmdTarget<Label>("Name").Text = messageinfo.sender;

        CmdTarget contentCt = GetCmdTarget("Content");
        contentCt.GetComponent<BoxCollider>().enabled = false;
        // Buttons per type: 4 shows Delete and Confirm with a generated request text; 2 shows
        // Reply and Delete; 8 and 1 show only Delete. Any other type updates only Name and the
        // collider, leaving the previous label and buttons in place.
        if (messageinfo.type == 4)//加好友
        {
            GetCmdTarget<Label>("Content/label").Text = messageinfo.sender + "请求加你为好友";
            CmdTarget ct = GetCmdTarget("SendBtn");
            ct.Visibled = false;
            ct = GetCmdTarget("ReplyBtn");
            ct.Visibled = false;
            ct = GetCmdTarget("DeleteBtn");
            ct.Visibled = true;
            ct = GetCmdTarget("ConfirmBtn");
            ct.Visibled = true;
        }
        else if(messageinfo.type == 2)//好友短信
        {
            GetCmdTarget<Label>("Content/label").Text = messageinfo.content;
            CmdTarget ct = GetCmdTarget("SendBtn");
            ct.Visibled = false;
            ct = GetCmdTarget("ReplyBtn");
            ct.Visibled = true;
            ct = GetCmdTarget("DeleteBtn");
            ct.Visibled = true;
            ct = GetCmdTarget("ConfirmBtn");
            ct.Visibled = false;
        }
        else if (messageinfo.type == 8)//复仇失败
        {
            GetCmdTarget<Label>("Content/label").Text = messageinfo.content;
            CmdTarget ct = GetCmdTarget("SendBtn");
            ct.Visibled = false;
            ct = GetCmdTarget("ReplyBtn");
            ct.Visibled = false;
            ct = GetCmdTarget("DeleteBtn");
            ct.Visibled = true;
            ct = GetCmdTarget("ConfirmBtn");
            ct.Visibled = false;
        }
        if (messageinfo.type == 1)//系统短信
        {
            GetCmdTarget<Label>("Content/label").Text = messageinfo.content;
            CmdTarget ct = GetCmdTarget("SendBtn");
            ct.Visibled = false;
            ct = GetCmdTarget("ReplyBtn");
            ct.Visibled = false;
            ct = GetCmdTarget("DeleteBtn");
            ct.Visibled = true;
            ct = GetCmdTarget("ConfirmBtn");
            ct.Visibled = false;

        }
    }

    /// <summary>
    /// Reply works only on a type 2 message in read mode. It switches to compose mode for the
    /// sender through SetTalkInfo, which closes the dialog if the sender is not in the friend list.
    /// </summary>
    CtlMsgObject OnReplyBtn(object param, object paramEx)
    {
        if (state != READ_STATE) return null;
        if (messageinfo == null || messageinfo.type != 2) 
        {
            return null;
        }
        GetCmdTarget<Label>("Content/label").Text = string.Empty;
        SetTalkInfo(messageinfo.iid);
        return null;
    }

    CtlMsgObject OnDeleteBtn(object param, object paramEx)
    {
        if (state != READ_STATE) return null;
        if (messageinfo == null)
        {
            return null;
        }
        // For a friend request, deleting goes through OnCloseBtn, which declines the request and
        // then deletes the message.
        if (messageinfo.type == 4)
        {
            OnCloseBtn(param, paramEx);
            return null;
        }
        // For other types, the message is removed through MessageMgr and the dialog closes.
        Singleton<MessageMgr>.Instance.DeleteMessage(messageinfo.id);
        Cleanup();
        return null;
    }

    /// <summary>
    /// Accepts a type 4 friend request in read mode. It replies true to FriendMgr, deletes the
    /// request message and closes.
    /// </summary>
    CtlMsgObject OnConfirmBtn(object param, object paramEx) //接受
    {
        CtlMsgObject obj = DlgMgr.SendMsg("MessageDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0);
        bool bMap = obj.GetValue<bool>();
        if (state != READ_STATE)
        {
            return null;
        }
        if (messageinfo == null || messageinfo.type != 4) 
        {
            return null;
        }
        Singleton<FriendMgr>.Instance.ReplyAddFriend(messageinfo.iid, true);
        Singleton<MessageMgr>.Instance.DeleteMessage(messageinfo.id);
        Cleanup();
        return null;
    }

    CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        GetCmdTarget<Label>("Content/label").Text = string.Empty;
        // In compose mode, closing just discards the draft.
        if (state == TALK_STATE)
        {
            Cleanup();
        }
        else
        {
            // Closing a pending friend request counts as refusing it: the reply is false and the
            // message is deleted, so the request does not stay pending.
            if (messageinfo != null && messageinfo.type == 4)
            {
                Singleton<FriendMgr>.Instance.ReplyAddFriend(messageinfo.iid, false);
                Singleton<MessageMgr>.Instance.DeleteMessage(messageinfo.id);
            }
            Cleanup();
        }
        return null;
    }
}
