/*
 * Mirrors the server's daily task list and turns player actions into refresh or quick-finish
 * requests. Server messages clear the list, refill it, patch single tasks, update the finish count
 * and refresh cooldown, or ask for the dialog to open. When a patch flips a task's finished flag,
 * the dialog opens at that task. If the player is fighting, the list position is stored in
 * finishIndex instead and read back through GetFinishIndex and ClearFinishIndex. The request
 * methods check the limit, the cooldown and the gold coins locally, show confirmation dialogs and
 * send commands through CommunicateMgr.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using U2D.Communication;
using U2D.Mgrs;
using com.jaldelio.U2D.share.comm.message;
using U2D.ViewModel.ViewMgrs;
/// <summary>
/// 文件名：DailyTaskMgr.cs
/// 功能：每日任务
/// 创建日期：2013-02-05
/// 
/// </summary>
public class DailyTaskMgr : BaseMgrSingleton<DailyTaskMgr>
{
    List<DailyTask> taskList = new List<DailyTask>();
    int finishTimes = 0;
    /// <summary>
    /// RequestRefreshDailyTask compares this value with GlobalFunction.GetTime().
    /// </summary>
    long nextRefreshTime = 0; //下次刷新时间，服务器过来的时间是毫秒为单位
    /// <summary>
    /// -1 means no finished task is waiting to be shown; any other value is a position in taskList.
    /// </summary>
    int finishIndex = -1;

    public DailyTaskMgr()
    {
    }

    public override void Init()
    {
        base.Init();

        MessageDispatcher.RegisterCallback(MessageCode.MSG_DAILY_TASK_REFRESH_ALL_CODE, MsgRefreshAllTask);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_DAILY_TASK_CLEAR_ALL_TASK_CODE, MsgClearAllTask);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_DAILY_TASK_REFRESH_CODE, MsgRefreshTask);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_DAILY_TASK_REFRESH_OTHER_CODE, MsgRefreshOther);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_DAILY_TASK_OPEN_DLG_CODE, MsgOpenDlg);
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_DAILY_TASK_REFRESH_ALL_CODE, MsgRefreshAllTask);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_DAILY_TASK_CLEAR_ALL_TASK_CODE, MsgClearAllTask);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_DAILY_TASK_REFRESH_CODE, MsgRefreshTask);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_DAILY_TASK_REFRESH_OTHER_CODE, MsgRefreshOther);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_DAILY_TASK_OPEN_DLG_CODE, MsgOpenDlg);
        taskList.Clear();
        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }

    void MsgClearAllTask(Channel channel, int msgNo, params object[] args)
    {
        taskList.Clear();
    }

    /// <summary>
    /// Looks tasks up by their server TaskIndex, not by list position, and returns null when none
    /// matches.
    /// </summary>
    private DailyTask GetTask(int taskIndex)
    {
        foreach (DailyTask ta in taskList)
        {
            if (ta.TaskIndex == taskIndex)
            {
                return ta;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the list position; an index past the end returns null.
    /// </summary>
    public DailyTask GetTaskByIndex(int index)
    {
        if (index >= taskList.Count)
        {
            return null;
        }

        return taskList[index];
    }

    void MsgRefreshAllTask(Channel channel, int msgNo, params object[] args)
    {
        finishTimes = (int)args[0];
        int refreshTime = (int)args[1];
        // The refresh delay is integer-divided by 1000 before it is added to the current time:
        // 90500 adds 90.
        nextRefreshTime = GlobalFunction.GetTime() + refreshTime / 1000;

        FullDailyTaskImpl[] taskArr = (FullDailyTaskImpl[])args[2];
        // Tasks are appended without clearing the list first; existing entries are removed only by
        // the separate clear-all message.
        foreach (FullDailyTaskImpl ta in taskArr)
        {
            DailyTask task = new DailyTask();
            task.TaskName = ta.taskName;
            task.CurTimes = ta.curTimes;
            task.MaxTimes = ta.maxTimes;
            // Any nonzero isEnd counts as finished.
            task.IsEnd = ta.isEnd == 0 ? false : true;
            task.JunLing = ta.junLing;
            task.TaskBonus = ta.taskBonus;
            task.TaskDesc = ta.taskDesc;
            task.TaskIndex = ta.taskIndex;
            task.TaskStar = ta.taskStar;
            taskList.Add(task);
        }
    }

    void MsgRefreshTask(Channel channel, int msgNo, params object[] args)
    {
        finishTimes = (int)args[0];
        int refreshTime = (int)args[1];
        nextRefreshTime = GlobalFunction.GetTime() + refreshTime / 1000;
        // This is a partial update: only fields whose has-flag is set are copied, and the rest
        // keep their values. An unknown task index is ignored.
        PartialDailyTaskImpl taskobj = (PartialDailyTaskImpl)args[2];
        int taskIndex = taskobj.taskIndex;
        DailyTask task = GetTask(taskIndex);
        if (task == null)
        {
            return;
        }

        if (taskobj.hasCurTimes())
        {
            task.CurTimes = taskobj.curTimes;
        }
        if (taskobj.hasMaxTimes())
        {
            task.MaxTimes = taskobj.maxTimes;
        }
        if (taskobj.hasIsEnd())
        {
            var isend = taskobj.isEnd == 0 ? false : true;
            // The comparison has to run before IsEnd is assigned below; otherwise the change could
            // not be detected.
            if (task.IsEnd != isend)
            {
                // The list position, not TaskIndex, is what the dialog and finishIndex use.
                var i = taskList.IndexOf(task);
                // During combat or auto fight the dialog is not opened. Only the latest such
                // position is kept, replacing any earlier one.
                if (MeMgr.Instance.GetMe().IsInCombat() || CombatRoomMgr.Instance.GetIsInAutoFight())
                {
                    finishIndex = i;
                }
                else
                {
                    OpenDailyTaskDlg(i);
                }
            }
            task.IsEnd = isend;
        }
        if (taskobj.hasJunLing())
        {
            task.JunLing = taskobj.junLing;
        }
        if (taskobj.hasTaskBonus())
        {
            task.TaskBonus = taskobj.taskBonus;
        }
        if (taskobj.hasTaskDesc())
        {
            task.TaskDesc = taskobj.taskDesc;
        }
        if (taskobj.hasTaskStar())
        {
            task.TaskStar = taskobj.taskStar;
        }
    }

    /// <summary>
    /// Updates only the finish count and the cooldown; the tasks are left untouched.
    /// </summary>
    void MsgRefreshOther(Channel channel, int msgNo, params object[] args)
    {
        finishTimes = (int)args[0];
        int refreshTime = (int)args[1];
        nextRefreshTime = GlobalFunction.GetTime() + refreshTime / 1000;
    }

    public void OpenDailyTaskDlg(int index)
    {
        U2DHelper.Instance.StartCoroutine(CoroutineOpenDailyTaskDlg(index));
    }

    /// <summary>
    /// When the dialog is not visible, waits for it to load, so SetAllTaskInfo is called only once
    /// the dialog exists.
    /// </summary>
    IEnumerator CoroutineOpenDailyTaskDlg(int index)
    {
        bool isOpen = DlgMgr.SendMsg("DailyTaskDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>();
        if (!isOpen)
        {
            yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("DailyTaskDlg", string.Empty));
        }

        DlgMgr.SendMsg("DailyTaskDlg", null, UICtlMsg.CM_CALL_METHOD, "SetAllTaskInfo", index);
    }

    void MsgOpenDlg(Channel channel, int msgNo, params object[] args)
    {
        OpenDailyTaskDlg(0);
    }

    /// <summary>
    /// Returns the list itself, so callers see later server updates, and anything they change
    /// affects this manager.
    /// </summary>
    public List<DailyTask> GetAllTask()
    {
        return taskList;
    }

    public long GetNextRefreshTime()
    {
        return nextRefreshTime;
    }

    public int GetFinishTimes()
    {
        return finishTimes;
    }

    public void RequestOpenDlg()
    {
        // With no cached tasks the server is asked; otherwise the dialog opens at the first task.
        if (taskList.Count == 0)
        {
            CommunicateMgr.Instance.SendMessage(MessageCode.CMD_OPEN_DAILY_DLG_CODE);
        }
        else
        {
            OpenDailyTaskDlg(0);
        }
    }

    public void RequestRefreshDailyTask()
    {
        // The checks run in this order: 15 or more finished tasks blocks refreshing; an active
        // cooldown offers a paid refresh; any unfinished task asks to confirm the reset; otherwise
        // the refresh is sent at once with argument 0.
        if (finishTimes >= 15)
        {
            GlobalFunction.Prompt("完成任务数已达刷新最大限制，无法刷新", 3);
            return;
        }

        if (GlobalFunction.GetTime() < nextRefreshTime)
        {
            //需要军令刷新
            GlobalFunction.ShowCfmDlg("刷新功能还在冷却中，是否花费1军令强制刷新？", RequestQuickRefreshDailyTask, new Hashtable());
            return;
        }
        foreach (DailyTask t in taskList)
        {
            if (t.IsEnd == false)
            {
                GlobalFunction.ShowCfmDlg("刷新后，任务将会重置，确定要操作吗？", RequestFroceRefreshDailyTask, new Hashtable());
                return;
            }
        }
        CommunicateMgr.Instance.SendMessage(MessageCode.CMD_REFRESH_DAILY_TASK_CODE, 0);
    }

    public void RequestFroceRefreshDailyTask(Hashtable table)
    {
        CommunicateMgr.Instance.SendMessage(MessageCode.CMD_REFRESH_DAILY_TASK_CODE, 0);
    }

    public void RequestQuickRefreshDailyTask(Hashtable table)
    {
        // A paid refresh sends argument 1; with zero gold coins or fewer, the recharge dialog is
        // shown instead.
        if (MeMgr.Instance.GetMe().GetFEconomy().GoldCoin <= 0)
        {
            GlobalFunction.ShowChongZhiCfmDlg("DailyTaskDlg");
            return;
        }
        CommunicateMgr.Instance.SendMessage(MessageCode.CMD_REFRESH_DAILY_TASK_CODE, 1);
    }

    public void RequestEndTask(int taskIndex)
    {
        DailyTask task = GetTask(taskIndex);
        if (task == null)
        {
            return;
        }
        if (task.IsEnd)
        {
            GlobalFunction.Prompt("任务已经完成", 3);
            return;
        }
        // JunLing is the cost shown in the confirmation; the task index reaches
        // RequestQuickEndTask under the "index" key.
        int junling = task.JunLing;
        Hashtable table = new Hashtable();
        table["index"] = taskIndex;
        GlobalFunction.ShowCfmDlg(string.Format("是否花费{0}军令直接完成任务？", junling), RequestQuickEndTask, table);
    }

    /// <summary>
    /// Looks the task up again and rechecks IsEnd, because server messages can change the list
    /// while the confirmation is open.
    /// </summary>
    public void RequestQuickEndTask(Hashtable table)
    {
        int taskIndex = (int)table["index"];
        DailyTask task = GetTask(taskIndex);
        if (task == null)
        {
            return;
        }
        if (task.IsEnd)
        {
            GlobalFunction.Prompt("任务已经完成", 3);
            return;
        }
        int junling = task.JunLing;
        // For example, a cost of 3 with 2 gold coins shows the recharge dialog; with 3 or more the
        // request is sent.
        if (MeMgr.Instance.GetMe().GetFEconomy().GoldCoin < junling)
        {
            GlobalFunction.ShowChongZhiCfmDlg("DailyTaskDlg");
            return;
        }
        CommunicateMgr.Instance.SendMessage(MessageCode.CMD_QUICK_END_DAILY_TASK_CODE, taskIndex);
    }

    /// <summary>
    /// Returns true for an empty list.
    /// </summary>
    public bool IsAllTaskEnd()
    {
        foreach (DailyTask d in taskList)
        {
            if (d.IsEnd == false)
            {
                return false;
            }
        }
        return true;
    }

    public int GetFinishIndex()
    {
        return finishIndex;
    }

    public void ClearFinishIndex()
    {
        finishIndex = -1;
    }
}
