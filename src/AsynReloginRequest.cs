/*
 * Re-establishes a game-server session over a single connection. Start connects to the stored GS
 * address and arms a 60000 ms timeout. ReplyGsConnect retries failed connects with growing delays
 * and, once connected, sends the previous server token and both client tokens. MsgReloginResult
 * acts only on failures, while MsgStartGame completes the request with a fresh gid and server
 * token. Handlers drop replies once reloginResult is no longer PROCESSING or curState is not the
 * state they expect. EndRequestWhenFail and EndRequestWhenSucc set the result and invoke the
 * optional callback.
 */
using System;

using U2D.Communication;
using U2D.DesignPattern;
using U2D.Util;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;

public class AsynReloginRequest
{
	/// <summary>
	/// Starts false. It is written only by ReloginTimeout, by the retry limit in ReplyGsConnect and
	/// by SetCanReconnect; a server rejection in MsgReloginResult leaves it as it was.
	/// </summary>
	private bool canReconnect;

	// Login status.
	private int reloginResult;
	private string errorCode;

	// Login process request state.
	private int curState;

	public const int PROCESSING = 1;
	public const int FAILED = 2;
	public const int SUCCESSFULLY = 3;
	public const int CANCELED = 4;
	public const int WAIT_STARTUP = 0;
	public const int WAIT_CONNECT_GS = 1;
	public const int WAIT_GS_AUTH_RESULT = 2;

	// Login request info.
	private string account;
	private string gid;
	private string preServerToken;
	// Relogin is supported only for one channel during one 
	// game, so no need to store channelID.

	private string curServerToken;

	//for heart beat relogin
	private string preClientToken;
	private string curClientToken;

	// Game Server Info.
	private string GSIP;
	private int GSPort;

	private Channel GSChannel;

	/// <summary>
	/// Counts failed connect attempts and is reset by Start. With MAX_TRY_TIMES 2 and MIN_DELAY
	/// 2500, the first failure retries after 2500, the second after 5000, and the third ends the
	/// request, so at most three connects are made.
	/// </summary>
	int tryTimes;
	private const int MAX_TRY_TIMES = 2;
	private const int MIN_DELAY = 2500;

	public delegate void EndAsynReloginRequest(AsynReloginRequest request);
	private EndAsynReloginRequest callback;

	public long reloginTimer = -1;

	public AsynReloginRequest(string account, string gid, string GSIP, int GSPort, string preServerToken, string preClientToken, string curClientToken, EndAsynReloginRequest callback)
	{
		this.account = account;
		this.gid = gid;

		this.GSIP = GSIP;
		this.GSPort = GSPort;

		this.preServerToken = preServerToken;

		this.preClientToken = preClientToken;
		this.curClientToken = curClientToken;

		reloginResult = PROCESSING;
		curState = WAIT_STARTUP;

		this.callback = callback;
	}

	/// <summary>
	/// Same as the other constructor, but with no callback.
	/// </summary>
	public AsynReloginRequest(string account, string gid, string GSIP, int GSPort, string preServerToken, string preClientToken, string curClientToken)
	{
		this.account = account;
		this.gid = gid;

		this.GSIP = GSIP;
		this.GSPort = GSPort;

		this.preServerToken = preServerToken;

		this.preClientToken = preClientToken;
		this.curClientToken = curClientToken;

		reloginResult = PROCESSING;
		curState = WAIT_STARTUP;

		callback = null;
	}

	public string GetAccount()
	{
		return account;
	}

	public string GetGid()
	{
		return gid;
	}

	public string GetPreServerToken()
	{
		return preServerToken;
	}

	public string GetCurServerToken()
	{
		return curServerToken;
	}

	public string GetPreClientToken()
	{
		return preClientToken;
	}

	public string GetCurClientToken()
	{
		return curClientToken;
	}

	public string GetGSIP()
	{
		return GSIP;
	}

	public int GetGSPort()
	{
		return GSPort;
	}

	//查询登录状态

	public int GetReloginResult()
	{
		return reloginResult;
	}

	public string getErrorCode()
	{
		return errorCode;
	}

	public int GetCurState()
	{
		return curState;
	}

	public Channel GetGSChannel()
	{
		return GSChannel;
	}

	//状态推进函数

	public void Start()
	{
		if (curState != WAIT_STARTUP)
		{
			return;
		}

		// Start only runs from WAIT_STARTUP, so a second call is ignored.
		curState = WAIT_CONNECT_GS;

		//for retry 
		tryTimes = 0;

		// connect to GS
		CommunicateMgr.Instance.PostToConnect(GSIP, GSPort, (ReplyGsConnect), null);

		// Set relogin process timeout timer.
		reloginTimer = TimerUtil.SetTimer(60000, 0, ReloginTimeout, null);
	}

	public void Cancel()
	{
		// Neither deletes reloginTimer nor invokes the callback. When the timer fires,
		// ReloginTimeout only clears the id, and ReplyGsConnect closes any channel that connects
		// afterwards.
		reloginResult = CANCELED;

		if (GSChannel != null)
		{
			GSChannel.Close();
			GSChannel = null;
		}
	}

	//  超时和登陆过程出错时，都放弃之前的连接，两者的主要区别在于netLogin的状态和loader循环。

	private void ReloginTimeout(System.Object state)
	{
		if (reloginTimer != -1)
		{
			TimerUtil.DeleteTimer(reloginTimer);
			reloginTimer = -1;
		}

		//进度已经取消或者失败了
		if (GetReloginResult() != PROCESSING)
		{
			return;
		}

		// Set before failing, so the callback already sees a timeout marked as retryable.
		canReconnect = true;

		EndRequestWhenFail("重连超时，请稍候再试。");
	}

	private void EndRequestWhenFail(string _errorCode)
	{
		if (GSChannel != null)
		{
			GSChannel.Close();
			GSChannel = null;
		}

		reloginResult = FAILED;
		errorCode = _errorCode;

		if (reloginTimer != -1)
		{
			TimerUtil.DeleteTimer(reloginTimer);
			reloginTimer = -1;
		}

		//4.1 加入回调,为了简化框架中.loginresult 的处理
		if (callback != null)
		{
			// The callback runs after the channel is closed and the result is recorded.
			callback(this);
		}
	}

	private void EndRequestWhenSucc()
	{
		// The channel stays open and the timeout timer stays armed; when it fires, ReloginTimeout
		// returns because the result is no longer PROCESSING.
		reloginResult = SUCCESSFULLY;
		errorCode = null;

		//4.1 加入回调,为了简化框架中.loginresult 的处理
		if (callback != null)
		{
			callback(this);
		}
	}

	private void RetryConnectGS(System.Object state)
	{
		// Posts a new connect without checking state. ReplyGsConnect does those checks when the
		// reply arrives.
		CommunicateMgr.Instance.PostToConnect(GSIP, GSPort, (ReplyGsConnect), null);
	}

	private void ReplyGsConnect(bool connected, System.Object state, Channel channel)
	{
		// Like the other handlers, this returns once the request is no longer processing, and
		// closes a channel that connects after that.
		if (GetReloginResult() != PROCESSING)
		{
			if (connected && channel != null)
			{
				channel.Close();
			}
			return;
		}

		if (curState != WAIT_CONNECT_GS)
		{
			return;
		}

		if (!connected)
		{
			++tryTimes;


			if (tryTimes > MAX_TRY_TIMES)
			{
				//do not retry
				canReconnect = true;

				EndRequestWhenFail(string.Format("网络异常，无法建立与服务器的连接。（错误码：{0}）", 34004));

				return;
			}

			// The delay grows with each failure: 2500 × 1 after the first failure, then 2500 × 2.
			// The timer id is not kept, so Cancel cannot stop a pending retry.
			TimerUtil.SetTimer(MIN_DELAY * tryTimes, 0, RetryConnectGS, null);

			return;
		}
		else
		{
			curState = WAIT_GS_AUTH_RESULT;

			GSChannel = channel;

			// Sends account, preServerToken, gid and both client tokens as message 19, then waits
			// in WAIT_GS_AUTH_RESULT.
			CommunicateMgr.Instance.SendMessage(GSChannel, 19, new object[] { account, preServerToken, gid, preClientToken, curClientToken });
		}
	}

	//Relogin GS Communication
	public void MsgReloginResult(Channel channel, int msgNo, params System.Object[] args)
	{
		//已取消
		if (GetReloginResult() != PROCESSING)
		{
			return;
		}

		if (curState != WAIT_GS_AUTH_RESULT)
		{
			return;
		}

		// -3 and every other nonzero value both fail and differ only in message text. Zero does
		// nothing here and leaves the request waiting for MsgStartGame.
		int errorNo = (int)args[0];

		if (errorNo != 0)
		{
			if (errorNo == -3)
			{
				//do not retry
				EndRequestWhenFail("由于长时间与服务器连接断开，重连失败。");
			}
			else
			{
				EndRequestWhenFail("连接失败。");
			}

			return;
		}
	}

	public void MsgStartGame(Channel channel, int msgNo, params System.Object[] args)
	{
		//已取消
		if (GetReloginResult() != PROCESSING)
		{
			return;
		}

		if (curState != WAIT_GS_AUTH_RESULT)
		{
			return;
		}

		//10.8 增加告知GID
		gid = args[0].ToString();

		curServerToken = args[1].ToString();

		EndRequestWhenSucc();
	}

	//For HeartBeat
	public void OnChannelDisconnect()
	{
		// Fails the request when the GS channel exists but is no longer alive.
		if (GSChannel != null && !GSChannel.IsAlive())
		{
			EndRequestWhenFail("网络异常，请重新登录。");
		}
	}

	//106.6 : for BUG : 621675
	public void SetCanReconnect(bool flag)
	{
		this.canReconnect = flag;
	}

	public bool GetCanReconnect()
	{
		return this.canReconnect;
	}
}
