/*
 * Keeps an in-memory inbox of messages, each keyed by an integer id issued here. Messages come
 * from server callbacks, from Hashtable requests such as those MiBaoMgr forwards, and from direct
 * MessageInfo adds. Message types are single bits (1, 2, 4, 8), so every query takes a type mask
 * and matches it with bitwise AND. showType remembers the last mask sent to MessageDlg, and
 * DeleteMessage and DealWithMessage reuse it to re-send a refreshed list. Type 2 messages whose
 * sender FriendMgr does not know yet stay undealt until DealWithMessage retries the lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;

public class MessageMgr : BaseMgrSingleton<MessageMgr>
{
    /// <summary>
    /// Keyed by the id that AddMessage(MessageInfo) assigns, which is also written into each
    /// MessageInfo.id.
    /// </summary>
    private Dictionary<int, MessageInfo> messageMap;
    /// <summary>
    /// Next id to hand out. Init resets it to 0 and it is only ever incremented, so ids are not
    /// reused before re-initialization and deleted ids leave gaps.
    /// </summary>
    private int id;

    /// <summary>
    /// Mask last passed to ShowMessageByType. It is 0 until the first show, so before then
    /// DeleteMessage's overlap test always fails and nothing is refreshed.
    /// </summary>
    private int showType;

    public override void Init()
    {
        base.Init();
        // Replacing the map and restarting the counter is what lets CanReInitialized return true
        // without stale ids colliding.
        messageMap = new Dictionary<int, MessageInfo>();
        id = 0;
        MessageDispatcher.RegisterCallback(10182, OnMsgPrompt);
        MessageDispatcher.RegisterCallback(10262, OnSystemTips);
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(10182, OnMsgPrompt);
        MessageDispatcher.UnregisterCallback(10262, OnSystemTips);
        if (messageMap != null)
        {
            messageMap.Clear();
        }
        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get { return true; }
    }

    /// <summary>
    /// "type" must hold a boxed int. Types 4, 2 and 8 read their own keys and are stored; any other
    /// type is dropped. A missing or wrongly typed entry makes the casts throw.
    /// </summary>
    public void AddMessage(Hashtable table)
    {
        int msgType = (int)table["type"];
        MessageInfo newMessage = new MessageInfo();
        FriendInfo info = null;
        string iid;
        string content;
        switch (msgType)
        {
            case 4:
                info = (FriendInfo)table["info"];
                // branch is declared in this case, but a C# switch body is one scope, so the later
                // cases assign and reuse the same local.
                string branch = (string)table["branch"];
                InitApplyMessage(info, newMessage, branch);
                AddMessage(newMessage);
                break;
            case 2:
                content = (string)table["content"];
                iid = (string)table["iid"];
                branch = (string)table["branch"];
                InitFriendMessage(newMessage, iid, content, branch);
                AddMessage(newMessage);
                break;
            case 8:
                content = (string)table["content"];
                branch = (string)table["branch"];
                InitTalismanMessage(newMessage, content, branch);
                AddMessage(newMessage);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Overwrites any id the caller set, so the map key and info.id always agree.
    /// </summary>
    public void AddMessage(MessageInfo info)
    {
        info.id = id;
        messageMap.Add(id, info);
        id++;
    }

    public List<MessageInfo> GetMessageByType(int type)
    {
        List<MessageInfo> list = new List<MessageInfo>();
        foreach (int iid in messageMap.Keys)
        {
            MessageInfo info = messageMap[iid];
            // Mask match: 6 picks up types 2 and 4, and 15 covers all four types used here.
            if ((info.type & type) != 0)
            {
                list.Add(info);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the position inside the list GetMessageByType builds for the same mask. It returns
    /// -1 when the id is absent or outside the mask.
    /// </summary>
    public int GetMessageIndexById(int type, int id)
    {
        List<MessageInfo> infoList = GetMessageByType(type);
        int index = 0;
        foreach (MessageInfo info in infoList)
        {
            if (info.id == id)
            {
                return index;
            }
            index++;
        }
        return -1;
    }

    public int GetMessageNumByType(int type)
    {
        int count = 0;
        foreach (int iid in messageMap.Keys)
        {
            MessageInfo info = messageMap[iid];
            // Counts only unread messages, while GetMessageByType also returns read ones.
            if ((info.type & type) != 0 && !info.isRead)
            {
                count++;
            }
        }
        return count;
    }

    public void ShowMessageByType(int type)
    {
        showType = type;
        List<MessageInfo> infoList = GetMessageByType(type);
        DlgMgr.SendMsg("MessageDlg", null, 26, "RefreshMessage", infoList);
    }

    public MessageInfo GetMessageInfoById(int id)
    {
        // The id must exist, because the Dictionary indexer throws KeyNotFoundException otherwise.
        // DeleteMessage and SetMessgeRead instead ignore unknown ids.
        return messageMap[id];
    }

    public void DeleteMessage(int id)
    {
        if (!messageMap.ContainsKey(id))
        {
            return;
        }
        MessageInfo info = messageMap[id];
        messageMap.Remove(id);
        // Refreshes only if the removed message could be in the shown list. For example, deleting
        // a type 4 message while showType is 6 triggers a refresh.
        if ((info.type & showType) != 0)
        {
            ShowMessageByType(showType);
        }
    }

    public void SetMessgeRead(int id)
    {
        if (!messageMap.ContainsKey(id))
        {
            return;
        }
        MessageInfo info = messageMap[id];
        // The flag flips once, so the branch notice goes to the server at most once per message,
        // and only when branch is non-empty.
        if (!info.isRead)
        {
            info.isRead = true;
            if (info.branch != null && info.branch.Length > 0)
            {
                Singleton<CommunicateMgr>.Instance.SendMessage(10141, info.branch);
            }
        }
    }

    /// <summary>
    /// Retries every message not yet dealt. The sub-step only edits MessageInfo fields, so the
    /// dictionary is not modified while its keys are enumerated. dealMessage counts newly resolved
    /// messages per type.
    /// </summary>
    public void DealWithMessage()
    {
        Dictionary<int, int> dealMessage = new Dictionary<int, int>();
        foreach (int iid in messageMap.Keys)
        {
            MessageInfo message = messageMap[iid];
            if (message.isDeal)
            {
                continue;
            }
            DealWithSubMessage(message, dealMessage);
        }
        if (dealMessage.Count == 0)
        {
            return;
        }
        // Only key 2 is ever counted, so this continues only when showType is 2 or 15.
        if (showType != 15 && !dealMessage.ContainsKey(showType))
        {
            return;
        }
        // The list is re-sent only when this MessageDlg query returns false.
        if (!DlgMgr.SendMsg("MessageDlg", null, 4, 0, 0).GetValue<bool>())
        {
            ShowMessageByType(showType);
        }
    }

    /// <summary>
    /// 处理单条消息
    /// </summary>
    private void DealWithSubMessage(MessageInfo info, Dictionary<int, int> dealMessage)
    {
        // Only type 2 is handled; other types, such as type 1 system tips, pass through untouched.
        int type = info.type;
        switch (type)
        {
            case 2:
                // Repeats the friend lookup with the message's own fields. If FriendMgr now knows
                // the iid, isDeal turns true and the message is counted.
                InitFriendMessage(info, info.iid, info.content, info.branch);
                if (info.isDeal)
                {
                    if (dealMessage.ContainsKey(2))
                    {
                        dealMessage[2] = dealMessage[2] + 1;
                    }
                    else
                    {
                        dealMessage[2] = 1;
                    }
                }
                break;
        }
    }

    private void InitApplyMessage(FriendInfo info, MessageInfo message, string branch)
    {
        message.type = 4;
        message.sender = info.name;
        message.iid = info.iid;
        message.icon = info.icon;
        message.level = info.level;
        message.isRead = false;
        // Apply messages get their sender data up front, so they are dealt immediately and never
        // retried.
        message.isDeal = true;
        message.branch = branch;
    }

    private void InitFriendMessage(MessageInfo message, string iid, string content, string branch)
    {
        message.type = 2;
        message.iid = iid;
        message.content = content;
        FriendInfo info = Singleton<FriendMgr>.Instance.GetFriendInfoByIid(iid);
        // The sender is unknown, so the message is stored without sender, icon or level and marked
        // not dealt for a later DealWithMessage pass.
        if (info == null)
        {
            message.isDeal = false;
        }
        else
        {
            message.sender = info.name;
            message.icon = info.icon;
            message.isRead = false;
            message.isDeal = true;
            message.level = info.level;
        }
        message.branch = branch;
    }

    private void InitTalismanMessage(MessageInfo message, string content, string branch)
    {
        // Messages forwarded by MiBaoMgr land here with a fixed sender text and icon id and no
        // iid.
        message.type = 8;
        message.iid = string.Empty;
        message.content = content;
        message.sender = "系统";
        message.icon = "00136";
        message.isRead = false;
        message.isDeal = true;
        message.level = 0;
        message.branch = branch;
    }

    public void OnMsgPrompt(Channel channel, int msgNo, params object[] args)
    {
        string msg = (string)args[0];
        int timeToLeave = (int)args[1];
        // Clamps the display time to at least 1, so 0 or -5 becomes 1.
        timeToLeave = Math.Max(1, timeToLeave);
        object room = Singleton<CombatRoomMgr>.Instance.GetRoom();
        // Outside combat the text is shown as a normal prompt. During combat it is queued through
        // CombatMgr.AddRuneAni as a type 17 entry instead.
        if (room == null)
            GlobalFunction.Prompt(msg, timeToLeave);
        else
        {
            Hashtable table = new Hashtable();
            table["type"] = 17;
            table["text"] = msg;
            table["left"] = timeToLeave;
            Singleton<CombatMgr>.Instance.AddRuneAni(table);
        }
    }

    //系统提示
    public void OnSystemTips(Channel channel, int msgNo, params object[] args)
    {
        string p = (string)args[0];
        // Type 1 tips carry only content and go straight into the inbox.
        MessageInfo message = new MessageInfo();
        message.content = p;
        message.type = 1;
        AddMessage(message);
    }
}
