/*
 * Inbox dialog embedded in a parent CmdTarget: Create builds it through EmbedDlg and plays the
 * opening tween only after the base creation succeeds, otherwise returning false untouched.
 */
using System.Collections.Generic;
using U2D.ViewModel.Dlgs.Ctrls;

/// <summary>
/// 收件箱：显示 MessageMgr 按类型筛出的消息（系统提示、聊天、好友请求、秘宝）。
/// </summary>
public class MessageDlg : EmbedDlg
{
    public MessageDlg(string name, CmdTarget parent) : base(name, parent)
    {
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        GlobalFunction.TweenOpenDlg(this);
        return true;
    }

    /// <summary>
    /// MessageMgr.ShowMessageByType 送来的消息列表。
    /// </summary>
    public void RefreshMessage(List<MessageInfo> list)
    {
    }
}
