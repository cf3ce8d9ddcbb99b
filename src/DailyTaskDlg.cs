/*
 * Lists daily tasks from the DailyTaskMgr singleton. Each row shows a task's name, up to five star
 * sprites and a done flag, and the checked group-box tab picks the task shown in detail, beside a
 * finish counter out of 15. Hooks registered in the constructor redraw everything, only the
 * selected task, or only the counter; they do nothing while the dialog is hidden, and Dispose
 * unregisters them. Create starts a timer whose RefreshTime callback shows the countdown to the
 * manager's next refresh time, and Cleanup deletes it. The finish and refresh buttons only send
 * requests to the manager.
 */
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Util;
using U2D.DesignPattern;
using System.Collections.Generic;
using U2D.Communication;

public class DailyTaskDlg : Dialog
{
	private int curIndex = 0;
	private long refreshTimerId = -1;
	
	public DailyTaskDlg(string name, CmdTarget parent) : base(name, parent)
	{
		AddMsg(UICtlMsg.GBN_CHECKED, "groupBox", OnShowTaskBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "FinishBtn", OnFastFinishBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "RefreshBtn", OnRefreshBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "ReturnBtn", OnReturnBtn);
		
		MessageDispatcher.RegisterHook(MessageCode.MSG_DAILY_TASK_REFRESH_ALL_CODE, HookMsgRefreshTask);
		MessageDispatcher.RegisterHook(MessageCode.MSG_DAILY_TASK_REFRESH_OTHER_CODE, HookMsgRefreshOther);
		MessageDispatcher.RegisterHook(MessageCode.MSG_DAILY_TASK_REFRESH_CODE, HookMsgRefreshSingleTask);
	}
	
	public override void Dispose()
	{
		MessageDispatcher.UnregisterHook(MessageCode.MSG_DAILY_TASK_REFRESH_ALL_CODE, HookMsgRefreshTask);
		MessageDispatcher.UnregisterHook(MessageCode.MSG_DAILY_TASK_REFRESH_OTHER_CODE, HookMsgRefreshOther);
		MessageDispatcher.UnregisterHook(MessageCode.MSG_DAILY_TASK_REFRESH_CODE, HookMsgRefreshSingleTask);
		base.Dispose();
	}

	public override bool Create()
	{
		if (!base.Create())
			return false;

		UITweenUtil.AddButtonTween(GetCmdTarget("FinishBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("RefreshBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("ReturnBtn"));
		// -1 means no task is shown, so the first OnShowTaskBtn after opening always draws.
		curIndex = -1;
		InitRefreshTimer();

		GlobalFunction.CreateCommonCoverImg(this);

		return true;
	}
	
	public override void Cleanup(CtlContext ctx)
	{
		if(refreshTimerId != -1)
		{
			TimerUtil.DeleteTimer(refreshTimerId);
		}
		base.Cleanup(ctx);
	}
	
	private void InitRefreshTimer()
	{
		refreshTimerId = TimerUtil.SetTimer(500, 500, RefreshTime, null);
	}
	
	private void RefreshTime(object state)
	{
		// Once the current time passes the next refresh time, the countdown label is hidden;
		// before that it shows the remaining time formatted by UpdateLeftTime.
		if(GlobalFunction.GetTime() > Singleton<DailyTaskMgr>.Instance.GetNextRefreshTime())
		{
			SendMsg("RefreshTime", UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
		else
		{
			SendMsg("RefreshTime", UICtlMsg.CM_SET_VISIBLED, true, 0);
			string strLeftTime = GlobalFunction.UpdateLeftTime(Singleton<DailyTaskMgr>.Instance.GetNextRefreshTime(), string.Empty);
			SendMsg("RefreshTime", UICtlMsg.CM_SET_TEXT, strLeftTime, 0);
		}
	}
	
	public void SetAllTaskInfo(int showIndex)
	{
		List<DailyTask> taskArray = Singleton<DailyTaskMgr>.Instance.GetAllTask();
		// With no tasks, the dialog closes itself instead of drawing empty rows.
		if(taskArray == null || taskArray.Count == 0)
		{
			Cleanup();
			return;
		}
		
		// Row controls are found by name from the task's position in the list, e.g. index 2 uses
		// "TaskName2" and "Flag2 ( Sprite )".
		int index = 0;
		foreach(DailyTask task in taskArray)
		{
			SendMsg("TaskName" + index, UICtlMsg.CM_SET_TEXT, task.TaskName, 0);
			int star = task.TaskStar;
			int i = 0;
			// Shows the first TaskStar of the five star sprites and hides the rest, e.g. TaskStar
			// 3 on row 1 shows x10 to x12 and hides x13 and x14.
			for(i = 0; i < star; i++)
			{
				SendMsg(string.Format("x{0}{1} ( Sprite )", index, i), UICtlMsg.CM_SET_VISIBLED, true, 0);
			}
			for(; i < 5; i++)
			{
				SendMsg(string.Format("x{0}{1} ( Sprite )", index, i), UICtlMsg.CM_SET_VISIBLED, false, 0);
			}
			if(task.IsEnd)
			{
				SendMsg(string.Format("Flag{0} ( Sprite )", index), UICtlMsg.CM_SET_VISIBLED, true, 0);
			}
			else
			{
				SendMsg(string.Format("Flag{0} ( Sprite )", index), UICtlMsg.CM_SET_VISIBLED, false, 0);
			}
			index ++;
		}
		
		SendMsg("FinishNum", UICtlMsg.CM_SET_TEXT, Singleton<DailyTaskMgr>.Instance.GetFinishTimes().ToString() + "/" + 15, 0);
		// Draws the detail pane directly, then checks the matching tab. Callers that need a forced
		// redraw reset curIndex to -1 first, as the hooks do.
		OnShowTaskBtn("groupBox", showIndex);
		SendMsg("groupBox", UICtlMsg.GBM_SETCHECK, showIndex, 0);
	}
	
	public CtlMsgObject OnShowTaskBtn(object param, object paramEx)
	{
		// paramEx carries the tab index, read through ToString and int.Parse, which throws on
		// non-integer text. An index equal to curIndex returns without redrawing.
		int index = int.Parse(paramEx.ToString());
		if(curIndex == index)
			return null;
		
		curIndex = index;
		DailyTask task = Singleton<DailyTaskMgr>.Instance.GetTaskByIndex(index);
		ShowTaskInfo(task);
		return null;
	}
	
	private void ShowTaskInfo(DailyTask task)
	{
		int curTimes = task.CurTimes;
		string strDesc = task.TaskDesc;
		// Every "%d" in the description becomes CurTimes, e.g. "Win %d battles" with CurTimes 2
		// shows "Win 2 battles".
		strDesc = strDesc.Replace("%d", curTimes.ToString());
		SendMsg("Desc", UICtlMsg.CM_SET_TEXT, strDesc, null);
		string strBonus = DealWithBouns(task);
		SendMsg("BonusTxt", UICtlMsg.CM_SET_TEXT, strBonus, null);
		if(task.IsEnd)
		{
			SendMsg("wanc ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg("FinishBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
			SendMsg(string.Format("Flag{0} ( Sprite )", curIndex), UICtlMsg.CM_SET_VISIBLED, true, 0);
		}
		else
		{
			SendMsg("wanc ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
			SendMsg("FinishBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg(string.Format("Flag{0} ( Sprite )", curIndex), UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
	}
	
	/// <summary>
	/// Puts each ';'-separated bonus entry on its own line, e.g. "gold;gem" shows as two lines;
	/// text with no ';' is returned unchanged.
	/// </summary>
	private string DealWithBouns(DailyTask task)
	{
		string[] strBonus = task.TaskBonus.Split(';');
		string strResult = string.Empty;
		for(int i = 0; i < strBonus.Length; i++)
		{
			if(i != 0)
			{
				strResult += "\n";
			}
			strResult += strBonus[i];
		}
		return strResult;
	}
	
	public CtlMsgObject OnFastFinishBtn(object param, object paramEx)
	{
		//Finish Task
		DailyTask task = Singleton<DailyTaskMgr>.Instance.GetTaskByIndex(curIndex);
		if(task == null)
			return null;
		
		// Sends the task's own TaskIndex, not curIndex, to the manager; nothing here updates the
		// display.
		Singleton<DailyTaskMgr>.Instance.RequestEndTask(task.TaskIndex);
		return null;
	}
	
	public CtlMsgObject OnRefreshBtn(object param, object paramEx)
	{
		Singleton<DailyTaskMgr>.Instance.RequestRefreshDailyTask();
		return null;
	}
	
	public CtlMsgObject OnReturnBtn(object param, object paramEx)
	{
		Cleanup();
		return null;
	}
	
	#region MSG HOOK
	public void HookMsgRefreshTask(int msgNo)
	{
		if(!Visibled)
			return;
		
		// Keeps the checked tab across the full redraw, and resets curIndex so SetAllTaskInfo's
		// call to OnShowTaskBtn is not skipped.
		int curButton = SendMsg("groupBox", UICtlMsg.GBM_GETCHECK, 0, 0).GetValue<int>();
		curIndex = -1;
		SetAllTaskInfo(curButton);
	}

	public void HookMsgRefreshSingleTask(int msgNo)
	{
		if(!Visibled)
			return;
		
		int curButton = SendMsg("groupBox", UICtlMsg.GBM_GETCHECK, 0, 0).GetValue<int>();
		// The same reset makes the checked task's details redraw even though its index has not
		// changed.
		curIndex = -1;
		OnShowTaskBtn("groupBox", curButton);
		SendMsg("FinishNum", UICtlMsg.CM_SET_TEXT, Singleton<DailyTaskMgr>.Instance.GetFinishTimes().ToString() + "/" + 15, 0);
	}
	
	public void HookMsgRefreshOther(int msgNo)
	{
		if(!Visibled)
			return;
		
		SendMsg("FinishNum", UICtlMsg.CM_SET_TEXT, Singleton<DailyTaskMgr>.Instance.GetFinishTimes().ToString() + "/" + 15, 0);
	}
	#endregion
}
