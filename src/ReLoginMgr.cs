/*
 * Keeps a fixed table of up to 65536 messages that must be sent again after a new login, and
 * DoLogin replays each stored code with its args through CommunicateMgr. RegisterRefreshMsg
 * returns the slot index as a handle, and UnReginsterRefreshMsg takes that handle to free the
 * slot. Free slots are found by a cursor that scans forward and wraps around. refreshMsgCount
 * tracks filled slots, so a full table is caught without scanning.
 */
using System;
using UnityEngine;
using U2D;
using U2D.Mgrs;
using U2D.Communication;
using U2D.DesignPattern;

public sealed class ReLoginMgr : BaseMgrSingleton<ReLoginMgr>
{
    private class RefreshMsgItem
    {
        public int messageCode;
        public object[] args;
    }

    private const int MAX_REFRESH_ITEM = 65536;
    private const int MAX_TRY_TIMES = 3;

    /// <summary>
    /// 上次存储的位置
    /// </summary>
    int curPos = 0;

    private int refreshMsgCount = 0;
    private RefreshMsgItem[] refreshMsg = new RefreshMsgItem[MAX_REFRESH_ITEM];

    public ReLoginMgr()
    { }

    public override void Init()
    {
        base.Init();
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// 在重新登录以后，有的消息必须重新刷新
    /// 比如获取当前格
    /// </summary>
    /// <param name="messageCode"></param>
    /// <param name="args"></param>
    public int RegisterRefreshMsg(int messageCode,params object[] args)
    {
        int store = GetNextStorePos();
        if (store == -1)
        {
            throw new Exception("位置已满！");
        }
        else
        {
            RefreshMsgItem item = new RefreshMsgItem();
            item.messageCode = messageCode;
            item.args = args;

            refreshMsg[store] = item;
            refreshMsgCount++;
        }
        return store;
    }
    /// <summary>
    /// Out-of-range handles are ignored. The null check stops a second call on the same slot from
    /// lowering the count again.
    /// </summary>
    public void UnReginsterRefreshMsg(int pos)
    {
        if (pos < 0 || pos >= MAX_REFRESH_ITEM)
        {
            return;
        }
        if (refreshMsg[pos] != null)
        {
            refreshMsg[pos] = null;
            refreshMsgCount--;
        }
    }

    public void DoLogin()
    {
        RefreshMessage();
    }

    /// <summary>
    /// 获取能够存储的位置
    /// </summary>
    /// <returns></returns>
    private int GetNextStorePos()
    {
        // This check must come first. On a full table the scan below would otherwise loop forever.
        // When the cursor sits on an occupied slot 65535, it wraps to 0 and keeps looking.
        if (refreshMsgCount == MAX_REFRESH_ITEM)
        {
            return -1;
        }
        while (refreshMsg[curPos] != null)
        {
            if (++curPos >= MAX_REFRESH_ITEM)
            {
                curPos = 0;
            }
        }
        return curPos;
    }

    /// <summary>
    /// 重新发送已登记的消息
    /// </summary>
    private void RefreshMessage()
    {
        if (refreshMsgCount == 0)
        {
            return;
        }

        // Messages are replayed in slot order, which differs from registration order once the
        // cursor has wrapped.
        foreach (RefreshMsgItem item in refreshMsg)
        {
            if (item != null)
            {
                CommunicateMgr.Instance.SendMessage(item.messageCode, item.args);
            }
        }
    }
}
