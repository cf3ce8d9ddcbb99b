/*
 * Caches daily counters by type as the server sends them. An update message inserts or overwrites
 * type-to-amount pairs, a clear message empties the cache, and GetDailyInfoByType reads from it.
 */
using System.Collections.Generic;
using U2D.Communication;
using U2D.Mgrs;
/// <summary>
/// 文件名：DailyInfoMgr.cs
/// 功能：每日数据
/// 创建日期：2013-02-28
/// 
/// </summary>
public class DailyInfoMgr : BaseMgrSingleton<DailyInfoMgr>
{
    private Dictionary<int, int> dailyInfo;

    public DailyInfoMgr()
    {
    }

    public override void Init()
    {
        base.Init();

        // The dictionary is created again on each Init, which CanReInitialized allows to run more
        // than once.
        dailyInfo = new Dictionary<int, int>();

        MessageDispatcher.RegisterCallback(MessageCode.MSG_UPDATE_DAILY_INFO_CODE, OnUpdateDailyInfo);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_CLEAR_DAILY_INFO_CODE, OnClearDailyInfo);
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_UPDATE_DAILY_INFO_CODE, OnUpdateDailyInfo);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_CLEAR_DAILY_INFO_CODE, OnClearDailyInfo);
        base.Dispose();
    }


    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }

    //更新每日的数据
    public void OnUpdateDailyInfo(Channel channel, int msgNo, params object[] args)
    {
        // The entries come from args[1]. A later entry with the same type overwrites an earlier
        // one: type 3 set to 5 and then to 7 leaves 7.
        DailyInfoImpl[] infos = (DailyInfoImpl[])args[1];
        if (infos.Length == 0)
        {
            return;
        }

        for (int i = 0; i < infos.Length; i++)
        {
            DailyInfoImpl d = infos[i];
            if (dailyInfo.ContainsKey(d.type))
            {
                dailyInfo[d.type] = d.amount;
            }
            else
            {
                dailyInfo.Add(d.type, d.amount);
            }
        }
    }

    //清空每日的数据
    public void OnClearDailyInfo(Channel channel, int msgNo, params object[] args)
    {
        // After a clear, every type reads as 0 until the next update.
        dailyInfo.Clear();
    }

    /// <summary>
    /// 根据类型获取每日的结果
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetDailyInfoByType(int type)
    {
        if (dailyInfo.ContainsKey(type))
        {
            return dailyInfo[type];
        }

        // A type that is not present reads as 0.
        return 0;
    }
}
