/*
 * Keeps one main network channel and sends outgoing messages over it. Init authenticates against
 * the address in the "aaa_ip" and "aaa_port" properties, starts the message serializers and
 * subscribes to the server's close-channel message. PostToConnect opens a connection through
 * ClientImpl, and the result comes back through OnConnect and the caller's ReplyConnect; callers
 * then pass the channel to SetMainActiveChannel. SendMessage serializes by message number and
 * writes to the main channel or a given one. MsgSocketDisconnect clears the main channel when the
 * server closes it, which IsDisconnect then reports.
 */
using System;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Communication;
using com.jaldelio.U2D.share.comm.message;
using U2D.Kernel;

/// <summary>
/// 通讯管理类 
/// </summary>
public class CommunicateMgr : BaseMgrSingleton<CommunicateMgr>
{
    #region 常量和变量
    
    /// <summary>
    /// The channel SendMessage uses when no channel is given; null means there is no main
    /// connection.
    /// </summary>
    Channel mainActiveChannel;

    public delegate void ReplyConnect(bool connected, object state, Channel channel);

    /// <summary>
    /// Bundles the caller's reply delegate with its state so both can pass through ClientImpl's
    /// single state argument and be unpacked in OnConnect.
    /// </summary>
    private class ConnectCallbackInfo
    {
        public ConnectCallbackInfo(ReplyConnect callback, object state)
        {
            this.callback = callback;
            this.state = state;
        }

        public ReplyConnect callback;
        public object state;
    }

    #endregion

    public CommunicateMgr()
    {

    }

    
    public override void Init()
    {
        base.Init();

        // Int32.Parse throws if the port property is not numeric, and Init then stops before the
        // serializers start or the callback is registered.
        AuthPolicy.Auth(Global.Properties.GetProperty("aaa_ip"),
                        Int32.Parse(Global.Properties.GetProperty("aaa_port")));

        LoadMessageSerializer.Startup();
        com.jaldelio.U2D.share.comm.message.LoadMessageSerializer.Startup();
        MessageDispatcher.RegisterCallback((int)MobileMessages.kCloseChannel, MsgSocketDisconnect);
    }

    public override void Dispose()
    {
        // Mirrors the registration in Init, so a disposed manager no longer receives close-channel
        // callbacks.
        MessageDispatcher.UnregisterCallback((int)MobileMessages.kCloseChannel, MsgSocketDisconnect);
        base.Dispose();
    }

    /// <summary>
    /// 清空主通道的连接
    /// </summary>
    /// <param name="mainActiveChannel"></param>
    public void ClearMainActiveChannel(Channel mainActiveChannel)
    {
        // Clears only when the given channel is still the main one, so closing an older channel
        // does not drop a newer main connection.
        if (this.mainActiveChannel == mainActiveChannel)
        {
            this.mainActiveChannel = null;
        }
    }

    /// <summary>
    /// 设置主要通讯渠道
    /// </summary>
    /// <param name="mainActiveChannel"></param>
    public void SetMainActiveChannel(Channel mainActiveChannel)
    {
        this.mainActiveChannel = mainActiveChannel;
    }

    /// <summary>
    /// 获取主通道
    /// </summary>
    /// <returns>主通道</returns>
    public Channel GetMainActiveChannel()
    {
        return this.mainActiveChannel;
    }

    #region 逻辑消息接口

    public void SendMessage(int msgNo, params object[] args)
    {
        SendMessage(this.mainActiveChannel, msgNo, args);
    }

    public void SendMessage(Channel channel, int msgNo, params object[] args)
    {
        // A null or dead channel drops the message after logging; nothing is queued or retried.
        if (null == channel || false == channel.IsAlive())
        {
            LogManager.Instance.Log("Connection Error");
            return;
        }
        PackOutstream os = PackOutstream.GetInstance();
        MessageSerializeMgr.Get(msgNo).Serialize(os, args);
        byte[] buffer = os.ToArray();
        channel.Write(buffer, 0, buffer.Length);

        // The send time is recorded per channel, and only for messages that reached Write.
        EchoMgr.Instance.SetSentMessageTime(channel);
    }

    public void PostToConnect(string ip, int port, ReplyConnect reply, object state)
    {
        string a = "Create new Connect IP: " + ip.ToString();
        a += "port : " + port.ToString();
        LogManager.Instance.Log(a);
        new ClientImpl(ip, port, OnConnect, new ConnectCallbackInfo(reply, state));
    }
    private void OnConnect(Channel channel, object state, Exception e)
    {
        // The state here is the ConnectCallbackInfo built in PostToConnect.
        ConnectCallbackInfo connectInfo = (ConnectCallbackInfo)state;
        // A null channel means the connection failed: the reply gets false and a null channel, and
        // a null reply is skipped.
        if (channel == null)
        {
            string a = "Connect to server Failed";
            LogManager.Instance.Log(a);
            if (connectInfo.callback != null)
            {
                connectInfo.callback(false, connectInfo.state, null);
            }

            return;
        }

        string b = "Connect to server OK";
        LogManager.Instance.Log(b);

        LogManager.Instance.Log("callback" + connectInfo.callback);
        if (connectInfo.callback != null)
        {
            connectInfo.callback(true, connectInfo.state, channel);
        }
    }

    #endregion

    #region 服务器下发消息定义
    public void MsgDialogOk(Channel channel, int msgNo, params object[] args)
    {
        String message = (String)args[0];
        GlobalFunction.Prompt(message, 3);
    }

    public void MsgSocketDisconnect(Channel channel, int msgNo, params object[] args)
    {
        // Only the main channel resets mainActiveChannel; any other channel the server closes is
        // just closed.
        if (channel == mainActiveChannel)
        {
            mainActiveChannel = null;
        }
        
        channel.Close();

        LogManager.Instance.Log("channel has been closed by server");
    }

    public bool IsDisconnect()
    {
        // Also returns true before any channel has been set as the main one.
        return mainActiveChannel == null;
    }
    #endregion
}
