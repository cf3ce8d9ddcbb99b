/*
 * Clears the phone's pending notifications through NotificationHelper.CancelAll at Init and
 * whenever the app resumes from pause; on pause it calls InsertPushMsg instead.
 */
using UnityEngine;
using U2D;
using U2D.Mgrs;

public class PushMgr : BaseMgrSingleton<PushMgr>
{
    public	override	void	Init ()
    {
        ClearPushMsg();
        base.Init();
    }
	public	override	void	Dispose ()
    {
        base.Dispose();
    }

    public override void Pause(bool pause)
    {
        if (pause)
        {
            //程序最小化了才把推送消息加进去
            InsertPushMsg();
        }
        else
        {
            ClearPushMsg();
        }
    }
    

    private void InsertPushMsg()
    {
    }

    /// <summary>
    ///  清空手机上的推送列表
    /// </summary>
    private void ClearPushMsg()
    {
        NotificationHelper.CancelAll();
    }
}
