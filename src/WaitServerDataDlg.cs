/*
 * A waiting dialog that starts a close timer on Create. If the timer fires before Cleanup, it
 * shows a failure prompt, runs an optional timeout callback and closes itself. ShowComAni swaps
 * the wait animation for the rotating one.
 */
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using Context = U2D.ViewModel.Dlgs.Ctrls.Context;

public class WaitServerDataDlg : MultiInsDlg
{

    public delegate void VoidDelegate();

    private bool waitComm = false;

    VoidDelegate timeoutCallback;

    //超时关闭的计时器
    long closeTimerId = -1L;

	public WaitServerDataDlg(string name, CmdTarget parent) : base(name, parent) {}

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        InitCloseDlgTimer();
        //初始状态
        SendMsg("ComAni", UICtlMsg.CM_SET_VISIBLED, false);
        return true;
    }

    public override void Cleanup(Context.CtlContext ctx)
    {
        // A pending timer is deleted here so the dialog does not keep one after it closes.
        if (closeTimerId != -1)
        {
            TimerUtil.DeleteTimer(closeTimerId);
            closeTimerId = -1;
        }
        waitComm = false;
        timeoutCallback = null;
        base.Cleanup(ctx);
    }


    /// <summary>
    /// 初始化超时关闭对话框超时
    /// </summary>
    private void InitCloseDlgTimer()
    {
        closeTimerId = TimerUtil.SetTimer(25000, 0, TimerCloseDlg, null);
    }

    /// <summary>
    /// 超时出现连接失败提示
    /// </summary>
    /// <param name="state"></param>
    private void TimerCloseDlg(object state)
    {
        //关闭计时器
        TimerUtil.DeleteTimer(closeTimerId);
        // The id is reset before Cleanup so Cleanup does not try to delete the same timer again.
        closeTimerId = -1;
        //提示失败
        GlobalFunction.Prompt("加载数据失败，请确认网络是否已经断开。", 2);
        //超时回调
        if (timeoutCallback != null)
        {
            // The callback must run before Cleanup, because Cleanup sets timeoutCallback to null.
            timeoutCallback();
        }
        Cleanup();
    }

    /// <summary>
    /// 显示有转动的动画
    /// </summary>
    public void ShowComAni()
    {
        waitComm = true;
        SendMsg("WaitAni", UICtlMsg.CM_SET_VISIBLED, !waitComm);
        SendMsg("ComAni", UICtlMsg.CM_SET_VISIBLED, waitComm);
    }


    public void SetTimeoutCallback(VoidDelegate callback)
    {
        // Only one callback is kept: a later call replaces it, and Cleanup clears it.
        timeoutCallback = callback;
    }


}
