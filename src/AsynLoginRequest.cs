/*
 * Drives one asynchronous account login as a state machine over two connections. It connects to
 * the AAA server and authenticates, requests the server list and selects the first listed server.
 * It then closes the AAA channel and logs in to the game server that the selection reply named,
 * and either opens the name dialog for player creation or receives the start-game reply. Most
 * handlers first check that loginResult is still PROCESSING and that curState is the state they
 * expect, so a late or out-of-order reply is dropped. Start must be called to begin and also arms
 * the timeout; EndRequestWhenFail and EndRequestWhenSucc set the result and invoke the optional
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using U2D.Util;
using U2D.Communication;
using U2D.Mgrs;

using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;

public class AsynLoginRequest
{
	private string account;
	private string password;

	private string AAAIP;
	private int AAAPort;
	private Channel AAAChannel;
	private string authKey;
	private string seed;
	private int privilege;
	private int serverId;

	private string GSIP;
	private int GSPort;

	private Channel GSChannel;


	private string gid;
	private string serverToken;

	//for re login
	private string clientToken;

	private int loginResult;
	private string errorCode;

	// AAA状态转换图
	private int curState;

	/// <summary>
	/// Values of loginResult. Once Start has run, only PROCESSING lets the handlers act; the other
	/// three end the request.
	/// </summary>
	public const int PROCESSING = 1;
	public const int FAILED = 2;
	public const int SUCCESSFULLY = 3;
	public const int CANCELED = 4;


	/// <summary>
	/// Values of curState, in the order the login moves through them. WAIT_CREATE_PLAYER and
	/// WAIT_ENTER_WORLD are skipped when MsgStartGame arrives directly in WAIT_LOGIN_GS_RESULT.
	/// </summary>
	public const int WAIT_STARTUP = 0;
	public const int WAIT_CONNECT_AAA = 1;
	public const int WAIT_AAA_AUTH_RESULT = 2;
	public const int WAIT_GET_SERVER_LIST = 3;
	public const int WAIT_SELECT_SERVER = 4;
	public const int WAIT_CONNECT_GS = 5;
	public const int WAIT_LOGIN_GS_RESULT = 6;
	public const int WAIT_CREATE_PLAYER = 7;
	public const int WAIT_ENTER_WORLD = 8;

	private string nick = string.Empty;

	public delegate void EndAsynLoginRequest(AsynLoginRequest request);

	private EndAsynLoginRequest callback;

	/// <summary>
	/// -1 means no timeout timer is armed. Start sets it, and it is reset to -1 each time the timer
	/// is deleted, so the timer is never deleted twice.
	/// </summary>
	public long loginTimerId = -1;

	/// <summary>
	/// Only stores the credentials and the AAA address; nothing is sent until Start. The callback
	/// may be null, and then the end of the request is visible only through GetLoginResult.
	/// </summary>
	public AsynLoginRequest(string account, string password, string nick, string AAAIP, int AAAPort, string clientToken, EndAsynLoginRequest callback)
	{
		this.account = account;
		this.password = password;
		this.nick = nick;
		this.AAAIP = AAAIP;
		this.AAAPort = AAAPort;

		this.loginResult = PROCESSING;
		this.curState = WAIT_STARTUP;

		this.clientToken = clientToken;

		this.callback = callback;
	}

	/// <summary>
	/// Same as the other constructor, but with no callback.
	/// </summary>
	public AsynLoginRequest(string account, string password, string nick, string AAAIP, int AAAPort, string clientToken)
	{
		this.account = account;
		this.password = password;
		this.nick = nick;
		this.AAAIP = AAAIP;
		this.AAAPort = AAAPort;

		loginResult = PROCESSING;
		curState = WAIT_STARTUP;

		this.clientToken = clientToken;

		callback = null;
	}

	//状态以外的 getter

	public string GetAccount()
	{
		return account;
	}

	public string GetPassword()
	{
		return password;
	}

	public string GetNick()
	{
		return nick; 
	}

	public string GetAAAIP()
	{
		return AAAIP;
	}

	public int GetAAAPort()
	{
		return AAAPort;
	}

	public Channel GetAAAChannel()
	{
		return AAAChannel;
	}

	public string GetAuthKey()
	{
		return authKey;
	}

	public string GetSeed()
	{
		return seed;
	}

	public int GetPrivilege()
	{
		return privilege;
	}

	public int GetServerId()
	{
		return serverId;
	}

	public string GetGSIP()
	{
		return GSIP;
	}

	public int GetGSPort()
	{
		return GSPort;
	}

	public Channel GetGSChannel()
	{
		return GSChannel;
	}

	//查询登录状态

	public string GetGid()
	{
		return gid;
	}

	public string GetServerToken()
	{
		return serverToken;
	}

	//for re login
	public string GetClientToken()
	{
		return clientToken;
	}

	public int GetLoginResult()
	{
		return loginResult;
	}

	public string getErrorCode()
	{
		return errorCode;
	}

	public int GetCurState()
	{
		return curState;
	}

	//  超时和登陆过程出错时，都放弃之前的连接，两者的主要区别在于netLogin的状态和loader循环。

	private void LoginTimeout(System.Object state)
	{
		// The timer id is cleared first, so EndRequestWhenFail finds it at -1 and does not delete
		// it again. After that the method returns if the request has already ended or been
		// cancelled.
		if (loginTimerId != -1)
		{
			TimerUtil.DeleteTimer(loginTimerId);
			loginTimerId = -1;
		}

		//进度已经取消或者失败了
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		EndRequestWhenFail("登录超时，请稍候再试。");
	}

	//Create work flow fail report different error code.
	private void EndRequestWhenFail(string _errorCode)
	{
		//close the connection
		if (AAAChannel != null)
		{
			// Closes whichever channels are open and stops the timeout. Then it records FAILED
			// with the given text as errorCode. The callback runs last, so it sees the final
			// result and message.
			AAAChannel.Close();
			AAAChannel = null;
		}

		if (GSChannel != null)
		{
			GSChannel.Close();
			GSChannel = null;
		}

		if (loginTimerId != -1)
		{
			TimerUtil.DeleteTimer(loginTimerId);
			loginTimerId = -1;
		}

		loginResult = FAILED;
		errorCode = _errorCode;

		//4.1 加入回调,为了简化框架中.loginresult 的处理
		if (callback != null)
		{
			callback(this);
		}
	}

	private void EndRequestWhenSucc()
	{
		// Channels and the timeout timer are left as they are. The GS channel stays reachable
		// through GetGSChannel, and when the timer later fires, LoginTimeout returns because the
		// result is no longer PROCESSING.
		loginResult = SUCCESSFULLY;
		errorCode = null;

		//4.1 加入回调,为了简化框架中.loginresult 的处理
		if (callback != null)
		{
			callback(this);
		}
	}

	private void ChangeState(int nextState)
	{
		curState = nextState;
	}

	public void Start()
	{
		// Runs only from WAIT_STARTUP, so a second call is ignored. The connect result arrives
		// later in ReplyAAAConnect.
		if (curState != WAIT_STARTUP)
		{
			return;
		}

		CommunicateMgr.Instance.PostToConnect(AAAIP, AAAPort, new CommunicateMgr.ReplyConnect(this.ReplyAAAConnect), null);

		//init login result
		loginResult = PROCESSING;
		curState = WAIT_CONNECT_AAA;

		// Set login process timer, max 5 mins 
		loginTimerId = TimerUtil.SetTimer(300000, 0, LoginTimeout, null);
	}

	public void Cancel()
	{
		// Closes both channels, but neither deletes the timeout timer nor invokes the callback.
		// Every handler then returns early, and when the timer fires it only clears its id.
		loginResult = CANCELED;

		if (AAAChannel != null)
		{
			AAAChannel.Close();
			AAAChannel = null;
		}

		if (GSChannel != null)
		{
			GSChannel.Close();
			GSChannel = null;
		}
	}

	public void ReplyAAAConnect(bool connected, System.Object state, Channel channel)
	{
		//已取消
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		// ReplyAAAConnect does not check curState. On success it stores the channel and sends the
		// account, password, nick and SdkHelper.GetChannelID() as message 8, then waits in
		// WAIT_AAA_AUTH_RESULT for MsgLoginAAA.
		if (!connected)
		{
			EndRequestWhenFail(string.Format("网络异常，无法建立与服务器的连接。（错误码：{0}）", 34002));
			return;
		}

		ChangeState(WAIT_AAA_AUTH_RESULT);

		AAAChannel = channel;

		string str = SdkHelper.GetChannelID();

		//Send auth request message to AAA.
		CommunicateMgr.Instance.SendMessage(AAAChannel, 8, new Object[] { account, password, nick ,str});
	}

	public void MsgLoginAAA(Channel channel, int msgNo, params System.Object[] args)
	{
		//已取消
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		if (curState != WAIT_AAA_AUTH_RESULT)
		{
			return;
		}

		// args hold, in order, the result code, the auth key and the error text. authKey is stored
		// even when the result is a failure.
		int ret = (int)args[0];
		authKey = (string)args[1];
		string errMsg = (string)args[2];

		// Only 0 and -1 are acted on. 0 requests the server list with the key as message 10, and
		// -1 fails with the server's text. Any other code leaves the request in
		// WAIT_AAA_AUTH_RESULT until the timeout or another message.
		switch (ret)
		{
			case 0:
			    ChangeState(WAIT_GET_SERVER_LIST);

				//Send list server request message to AAA.
				CommunicateMgr.Instance.SendMessage(AAAChannel, 10, new object[] { authKey });
				break;
			case -1:
				EndRequestWhenFail(errMsg);
				break;
			default:
				break;
		}
	}

	public void MsgGetServerList(Channel channel, int msgNo, params System.Object[] args)
	{
		//已取消
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		if (curState != WAIT_GET_SERVER_LIST)
		{
			return;
		}

		int[] serverIds = (int[])args[0];

		//106.10 bug760627 防止服务器未开放引起的崩溃
		if (serverIds.Length < 1 || (serverIds.Length == 1 && serverIds[0] == 0))
		{
			EndRequestWhenFail(string.Format("无法提供游戏服务，请联系GM。（错误码:{0}）", 34000));

			return;
		}
		else
		{
			ChangeState(WAIT_SELECT_SERVER);

			// The first id is always the one selected; for example, a list of [5, 9] selects 5. It
			// is sent with authKey as message 12.
			serverId = serverIds[0];

			CommunicateMgr.Instance.SendMessage(AAAChannel, 12, new object[] { authKey, serverId });
		}
	}

	public void MsgSelectServer(Channel channel, int msgNo, params System.Object[] args)
	{
		//已取消
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		if (curState != WAIT_SELECT_SERVER)
		{
			return;
		}

		// args must hold, in order, the result code, privilege, GS address, GS port, seed integer
		// and error text. The fields are stored before ret is checked, so they keep these values
		// even when the selection fails.
		int ret = (int)args[0];
		privilege = (int)args[1];

		GSIP = (string)args[2];
		GSPort = (int)args[3];

		int seedInt = (int)args[4];
		string errMsg = (string)args[5];

		if (ret != 0)
		{
			EndRequestWhenFail(errMsg);
			return;
		}

		ChangeState(WAIT_CONNECT_GS);

		// AAAChannel is not used after this point, so it is closed as soon as the GS address is
		// known rather than at the end of the request.
		AAAChannel.Close();
		AAAChannel = null;

		// The addition wraps in the default unchecked context. The result is formatted as eight
		// uppercase hex digits, and a negative value prints in its 32-bit two's-complement form.
		// The same seed string is sent in the GS login and in CreatePlayer.
		seed = string.Format("{0:X8}", (seedInt + 783) ^ 2143272415);

		CommunicateMgr.Instance.PostToConnect(GSIP, GSPort, new CommunicateMgr.ReplyConnect(this.ReplyGSConnect), null);
	}

	private void ReplyGSConnect(bool connected, System.Object state, Channel channel)
	{
		//已取消
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		if (curState != WAIT_CONNECT_GS)
		{
			return;
		}

		if (!connected)
		{
			EndRequestWhenFail(string.Format("网络异常，无法建立与服务器的连接。（错误码：{0}）", 34003));
			return;
		}

		ChangeState(WAIT_LOGIN_GS_RESULT);

		GSChannel = channel;

		//echo "0.10.1011.patch\t201314" 匹配其它的url判断反外挂
		string resStr = "0.10.1011.patch" + "\t201314";
		// Sends account, authKey, seed, clientToken and the Md5 of the fixed string as message 2.
		// Changing that string changes the hash the server receives.
		CommunicateMgr.Instance.SendMessage(GSChannel, 2, new object[] { account, authKey, seed, clientToken, SecurityMgr.Md5(resStr) });
	}

	public void MsgPlayList(Channel channel, int msgNO, params System.Object[] args)
	{
		//已取消
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		if (curState != WAIT_LOGIN_GS_RESULT)
		{
			return;
		}

		// A nonzero result fails with code 34001. Zero moves on to WAIT_CREATE_PLAYER and opens
		// the name dialog in a coroutine run on U2DHelper.
		int result = (int)args[0];

		if (result != 0)
		{
			EndRequestWhenFail(string.Format("系统异常，请联系GM解决（错误码：{0}）。", 34001));
			return;
		}

		//警告！服务器必然返回playlist，客户端不应尝试用curPlayer判断玩家是否存在！
		ChangeState(WAIT_CREATE_PLAYER);

		//警告！CreatePlayer会引起viewMgr.switchView，此view需要订阅ocs， 否则ocs处理不到
		//这里无法订阅界面的OC，因为挂起线程中切换界面…… 现在使用U2DHelper挂起线程来做

		U2DHelper.Instance.StartCoroutine(CoroutineOpenDialog());
	}

	/// <summary>
	/// Waits for the coroutine that loads SetNameDlg before handing it this request, so the bind
	/// message is sent only after the load finishes. It then sends message 2 with two zeros to
	/// LoginDlg.
	/// </summary>
	IEnumerator CoroutineOpenDialog()
	{
		//载入setname界面
		yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("SetNameDlg", LoadUtil.GetResourcePath("/Dlgs/" + "SetNameDlg" + ".unity3d")));

		//将私有request传入界面
		DlgMgr.SendMsg("SetNameDlg", null, 26, "BindAsynLoginRequest", this);

		DlgMgr.SendMsg("LoginDlg", null, 2, 0, 0);
	}

	public void CreatePlayer(string name, int gender, string icon)
	{
		//已取消
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		// CreatePlayer does not check curState, so any state passes while PROCESSING. It sends the
		// account, chosen name, gender, icon and seed as message 16 and waits in WAIT_ENTER_WORLD
		// for MsgStartGame.
		ChangeState(WAIT_ENTER_WORLD);

		CommunicateMgr.Instance.SendMessage(GSChannel, 16, new Object[] { account, name, gender, icon, seed });
	}

	public void MsgStartGame(Channel channel, int msgNo, params System.Object[] args)
	{
		//已取消
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		//12.4 修正(登录中返回招募角色的故事后 退回名字界面，此时角色创建完毕，)
		if (curState != WAIT_LOGIN_GS_RESULT && curState != WAIT_ENTER_WORLD)
		{
			return;
		}

		//10.8 增加告知GID
		gid = args[0].ToString();

		serverToken = args[1].ToString();

		EndRequestWhenSucc();
	}


	public void MsgLoginFail(Channel channel, int msgNo, params System.Object[] args)
	{
		//已取消
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		// Fails from any state while PROCESSING, using the server's text in args[0] as the error.
		EndRequestWhenFail((string)args[0]);
	}

	//For HeartBeat
	public void OnChannelDisconnect()
	{
		if (GetLoginResult() != PROCESSING)
		{
			return;
		}

		// && binds tighter than ||, so either channel that is set but no longer alive fails the
		// request.
		if (AAAChannel != null && !AAAChannel.IsAlive() || GSChannel != null && !GSChannel.IsAlive())
		{
			EndRequestWhenFail("网络异常，请重新登录。");
		}
	}
}
