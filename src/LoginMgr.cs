/*
 * Drives login and reconnection by holding at most one in-flight request object, an
 * AsynLoginRequest or an AsynReloginRequest, and forwarding the matching server messages to it.
 * When a request ends, its completion callback first checks that it is still the current request.
 * It then either stops, sends the player back to the Login scene with a prompt, or keeps the
 * tokens and game server channel the request produced and makes that channel the main active one.
 * ReLogin reuses the saved values to start a reconnection. A disconnect hook chooses between
 * leaving newbie guidance, notifying a pending request and offering to reconnect.
 */
using System;
using UnityEngine;
using U2D.Mgrs;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.ViewModel.ViewMgrs;

/*
 * 登录管理器主要处理客户端与服务端登录的相应和逻辑
 */


/// <summary>
/// 登录系统管理器
/// </summary>
public class LoginMgr:BaseMgrSingleton<LoginMgr>
{
	/// <summary>
	/// Set by a successful login and reused by ReLogin; a successful relogin also refreshes the two
	/// tokens.
	/// </summary>
	private string		account;
	private string		gid;
	private string		serverToken;
	private string		clientToken;
	
	private string      GSIP;
	private int		    GSPort;
	/// <summary>
	/// Taken from the finished request and set as the main active channel; it is cleared from that
	/// role before it is closed.
	/// </summary>
	private Channel     GSChannel;
	
	/// <summary>
	/// StartLogin and ReLogin both refuse to start while either field is set, so at most one of the
	/// two is non-null.
	/// </summary>
	private AsynLoginRequest asynLoginRequest;//异步登录请求对象
	private AsynReloginRequest asynReloginRequest;//异步重连异步请求对象
	

    public override void Init()
    {
        base.Init();
        
        //注册callback函数
		MessageDispatcher.RegisterCallback(9, MsgLoginAAA);
		MessageDispatcher.RegisterCallback(11, MsgGetServerList);
		MessageDispatcher.RegisterCallback(13, MsgSelectServer);
		MessageDispatcher.RegisterCallback(15, MsgPlayList);
		MessageDispatcher.RegisterCallback(17, MsgStartGame);
		MessageDispatcher.RegisterCallback(20, MsgReloginResult);
		// Registered as a hook rather than a callback, and its handler receives only the message
		// number.
		MessageDispatcher.RegisterHook(65535, OnHookMsgSocketDisconnect);
		MessageDispatcher.RegisterCallback(25, OnServerClosePeerCode);
        MessageDispatcher.RegisterCallback(24, OnMsgLoginFail);//登录失败消息
        MessageDispatcher.RegisterCallback(26, OnMsgCreatePlayer);//请求创建角色返回
    }
    
	/// <summary>
	/// Reloggin时是否要重新初始化
	/// </summary>
    public override bool CanReInitialized
    {
    	get {return true;}
    }

    public override void Dispose()
    {
        // Pending requests are cancelled first; then the channel is removed as main active channel
        // and closed.
        if (asynReloginRequest != null)
        {
            asynReloginRequest.Cancel();
            asynReloginRequest = null;
        }
        if (asynLoginRequest != null)
        {
            asynLoginRequest.Cancel();
            asynLoginRequest = null;
        }
        
		if (GSChannel != null)
		{
			CommunicateMgr.Instance.ClearMainActiveChannel(GSChannel);
			GSChannel.Close();
    		GSChannel = null;
		}
	
		//反注册callback函数
		MessageDispatcher.UnregisterCallback(9, MsgLoginAAA);
		MessageDispatcher.UnregisterCallback(11, MsgGetServerList);
		MessageDispatcher.UnregisterCallback(13, MsgSelectServer);
		MessageDispatcher.UnregisterCallback(15, MsgPlayList);
		MessageDispatcher.UnregisterCallback(17, MsgStartGame);
		MessageDispatcher.UnregisterCallback(20, MsgReloginResult);
		MessageDispatcher.UnregisterHook(65535, OnHookMsgSocketDisconnect);
		MessageDispatcher.UnregisterCallback(25, OnServerClosePeerCode);
        MessageDispatcher.UnregisterCallback(24, OnMsgLoginFail);//登录失败消息
        MessageDispatcher.UnregisterCallback(26, OnMsgCreatePlayer);//请求创建角色返回
        base.Dispose();
    }

    /// <summary>
    /// Does the same teardown as Dispose but leaves the message handlers registered, so a new login
    /// can start afterwards.
    /// </summary>
    public void DisconnectAll()
    {
        if (asynReloginRequest != null)
        {
            asynReloginRequest.Cancel();
            asynReloginRequest = null;
        }
        if (asynLoginRequest != null)
        {
            asynLoginRequest.Cancel();
            asynLoginRequest = null;
        }
        
		if (GSChannel != null)
		{
			CommunicateMgr.Instance.ClearMainActiveChannel(GSChannel);
			GSChannel.Close();
    		GSChannel = null;
		}
    }
	
	
	private void OnHookMsgSocketDisconnect(int msgNo)
	{

        // During newbie guidance, a disconnect sends the player back to login before any pending
        // request is told.
        if (GuideMgr.Instance.IsInNewbieGuide())
        {
            BackToLoginScene("新手引导过程中断开网络，请重新登录。", 3);
            return;
        }

		// Otherwise the pending login or relogin request handles the disconnect. The reconnect
		// dialog appears only when neither request is pending and the game channel is no longer
		// alive.
		if (asynLoginRequest != null)
		{
			asynLoginRequest.OnChannelDisconnect();
		}
		else if (asynReloginRequest != null)
		{
			asynReloginRequest.OnChannelDisconnect();
		}
        else if (GSChannel != null && !GSChannel.IsAlive())
        {
            GlobalFunction.ShowReConnectDlg();
        }
    }
	
	private void OnEndAysnLoginRequest(AsynLoginRequest _asynLoginRequest)
	{
		// A callback from a request that is no longer the current one, such as one that was
		// cancelled, is ignored.
		if (asynLoginRequest != _asynLoginRequest)
			return;

		GlobalFunction.HideLoadingDlg("RuneLoginDlg");
		asynLoginRequest = null;
		int result = _asynLoginRequest.GetLoginResult();
		// Result 4 ends here with no further action. Result 2 re-enables the colliders of the
		// enter and exit buttons and returns to login with the request's error code. Any other
		// result is handled as success.
		if (result == 4)
		{
			return;
		}
		else if (result == 2)
		{
            //隐藏选角与进入按钮，弹出错误提示
            DlgMgr.SendMsg("LoginDlg", "ShowEnter/EnterBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true, 0);
			DlgMgr.SendMsg("LoginDlg", "ShowEnter/ExitBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true, 0);
			string errorCode = _asynLoginRequest.getErrorCode();
			BackToLoginScene(errorCode, 3);
			return;
		}
		
		account = _asynLoginRequest.GetAccount();
		gid = _asynLoginRequest.GetGid();
		serverToken = _asynLoginRequest.GetServerToken();
		clientToken = _asynLoginRequest.GetClientToken();
		
		GSIP = _asynLoginRequest.GetGSIP();
		GSPort = _asynLoginRequest.GetGSPort();
		GSChannel = _asynLoginRequest.GetGSChannel();
        CommunicateMgr.Instance.SetMainActiveChannel(GSChannel);
        // The state change is skipped when the loaded level is already Game.
        if (!Application.loadedLevelName.Equals("Game"))
        {
            GameMgr.Instance.ChangeState(GameMgr.ScenesState.SS_NORMAL_STATE);
        }
	}


	/// <summary>
	/// 处理登陆
	/// </summary>
	/// <param name="account"></param>
	/// <param name="password"></param>
	/// <param name="nick"></param>
	/// <param name="ip"></param>
	/// <param name="port"></param>
	public bool StartLogin(string account, string password, string nick, string ip, int port)
	{
		// Returns false without starting anything while a login or a relogin is in flight.
		if (asynLoginRequest != null || asynReloginRequest != null)
		{
			return false;
		}

		asynLoginRequest = new AsynLoginRequest(account, password, nick, ip, port, GlobalFunction.newLoginToken(), OnEndAysnLoginRequest);
        asynLoginRequest.Start();

		return true;
	}
	
	
	

	
	//------------------------------------------------------
	//接收消息的处理接口
	//------------------------------------------------------
	
	private void MsgLoginAAA(Channel channel, int msgNo, params object[] args)
	{
		// Each of these forwarders acts only while a login request exists, so messages that arrive
		// at other times are dropped.
		if (asynLoginRequest != null)
			asynLoginRequest.MsgLoginAAA(channel, msgNo, args);
	}
	
	
	private void MsgGetServerList(Channel channel, int msgNo, params object[] args)
	{
		if (asynLoginRequest != null)
			asynLoginRequest.MsgGetServerList(channel, msgNo, args);
	}
	
	
	private void MsgSelectServer(Channel channel, int msgNo, params object[] args)
	{
		if (asynLoginRequest != null)
			asynLoginRequest.MsgSelectServer(channel, msgNo, args);
	}
	
	
	private void MsgPlayList(Channel channel, int msgNo, params object[] args)
	{
		if (asynLoginRequest != null)
		{
			// The loading dialog is hidden when the player list arrives, before the request
			// handles it.
			GlobalFunction.HideLoadingDlg("RuneLoginDlg");
			asynLoginRequest.MsgPlayList(channel, msgNo, args);
		}
	}
	
	
	private void MsgStartGame(Channel channel, int msgNo, params object[] args)
	{
		// Both flows use the start-game message: a pending login gets it first, otherwise a
		// pending relogin.
		if (asynLoginRequest != null)
		{
        	asynLoginRequest.MsgStartGame(channel, msgNo, args);
        }
        else if (asynReloginRequest != null)
        {
        	asynReloginRequest.MsgStartGame(channel, msgNo, args);
        }
	}




	
	private void MsgReloginResult(Channel channel, int msgNo, params object[] args)
	{
		if (asynReloginRequest != null)
			asynReloginRequest.MsgReloginResult(channel, msgNo, args);
	}


	

	
	private void OnEndAysnReloginRequest(AsynReloginRequest _asynReloginRequest)
	{
		if (asynReloginRequest != _asynReloginRequest)
			return;
                
	    asynReloginRequest = null;
		int result = _asynReloginRequest.GetReloginResult();
		if (result == 4)
		{
			return;
		}
		else if (result == 2)
		{

            // On result 2 the request reports whether reconnecting is still possible. If it is,
            // the reconnect dialog is offered again; if not, the player returns to login with the
            // error code.
            if (_asynReloginRequest.GetCanReconnect())//可以重连
            {
                GlobalFunction.ShowReConnectDlg();
                
            }
            else
            {
                string errorCode = _asynReloginRequest.getErrorCode();
                BackToLoginScene(errorCode, 3);
            }

			return;
		}

        // Success keeps the account, gid and address, replaces only the tokens and channel, and
        // then hands over to ReLoginMgr.
        serverToken = _asynReloginRequest.GetCurServerToken();
        clientToken = _asynReloginRequest.GetCurClientToken();
        GSChannel = _asynReloginRequest.GetGSChannel();
        CommunicateMgr.Instance.SetMainActiveChannel(GSChannel);
        ReLoginMgr.Instance.DoLogin();
	}


	/// <summary>
	/// 重新登陆
	/// </summary>
	public void ReLogin()
	{
		if (asynReloginRequest != null || asynLoginRequest != null)
		{
			return;
		}

		// Uses the account, gid, address and tokens saved by the last successful login or relogin.
		asynReloginRequest = new AsynReloginRequest(account, gid, GSIP, GSPort, serverToken, clientToken, GlobalFunction.newLoginToken(), OnEndAysnReloginRequest);
        asynReloginRequest.Start();
    }

	public void Logout()
	{
		if (GSChannel != null)
		{
			// Message 18 is sent only when a game channel exists; the scene change happens either
			// way.
			CommunicateMgr.Instance.SendMessage(GSChannel, 18);
		}
		BackToLoginScene();
	}

	public void BackToLoginScene()
	{
        GameMgr.Instance.ChangeState(GameMgr.ScenesState.SS_LOGIN_STATE, true);
	}

    /// <summary>
    /// Holds the prompt until the Login level has finished loading.
    /// </summary>
    string showTips = string.Empty;
    int tipDelay = 0;
	/// <summary>
	/// 回登陆界面
	/// </summary>
	/// <param name="tips">提示信息：空格则不提示</param>
	/// <param name="delay">显示时间，&lt;=0永久存在</param>
    public void BackToLoginScene(string tips, int delay)
    {
		BackToLoginScene();
        showTips = tips;
        tipDelay = delay;
        // The prompt can only be shown once the Login level is loaded, so this waits for
        // LoadLevelMgr's onLevelLoaded event.
        LoadLevelMgr.Instance.onLevelLoaded += OnLoginLevelLoaded;
    }

    void OnLoginLevelLoaded(string levelName)
    {
        // Loads of other levels keep the handler subscribed, so it still runs when Login loads.
        if ("Login" != levelName)
        {
            return;
        }

        if (!string.IsNullOrEmpty(showTips))
        {
            // The stored tip is cleared once it is shown. An empty tip shows nothing, but the
            // handler still unsubscribes.
            GlobalFunction.Prompt(showTips, tipDelay);
            showTips = string.Empty;
            tipDelay = 0;
        }

        LoadLevelMgr.Instance.onLevelLoaded -= OnLoginLevelLoaded;
    }


    public void OnServerClosePeerCode(Channel channel, int msgNo, params object[] args) 
    {
        // The text in args[0] is shown after the return to login, with delay 2.
        BackToLoginScene((string)args[0], 2);
    }

    public void OnMsgLoginFail(Channel channel, int msgNo, params object[] args)
    {
        if (asynLoginRequest != null)
        {
            asynLoginRequest.MsgLoginFail(channel, msgNo, args);
        }
        
    }

    public void OnMsgCreatePlayer(Channel channel, int msgNo, params object[] args)
    {
        if (asynLoginRequest != null)
        {
            // The error text is prompted only while a login request is pending.
            string errorCode = (string)args[0];
            GlobalFunction.Prompt(errorCode, 2);
        }
    }

}
