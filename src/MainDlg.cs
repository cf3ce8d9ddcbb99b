/*
 * Drives a main menu of grid buttons that swap one embedded content dialog at a time, tracked by
 * the static curShowDlg and serialized by the static isDlgOpening flag shared by all three
 * CoroutineOpenDlg variants. The constructor binds each button path to a handler and registers
 * message hooks, which Dispose unregisters. Create adds tweens and sounds, sorts the grid, applies
 * dungeon-based visibility and starts a notify ticker. Button handlers guard themselves with the
 * instance isOpening flag, call guide managers, then await an open coroutine and switch the
 * background with ChangeBack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Util;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

public class MainDlg : Dialog
{
	/// <summary>
	/// Set while one of this dialog's button coroutines is awaiting an open; any other button
	/// coroutine that checks it quits at once instead of queuing.
	/// </summary>
	private bool isOpening;

	public MainDlg(string name, CmdTarget parent)
		: base(name, parent)
	{
		// Handlers added with AddCoroutineMsg return IEnumerator and can wait on CoroutineOpenDlg;
		// AddMsg handlers return a CtlMsgObject synchronously.
		AddMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/LeiTaiBtn", OnChallengeBtn);
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/JunYingBtn", OnEnterCampDlg);
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/ZhanYiBtn", OnEnterWarDlg);
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/JiaoChengBtn", OnJiaoChengBtn);
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/ChongZhiBtn", OnShoppingBtn);
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/ZhaoMuBtn", OnRecruitBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/ChouJiangBtn", OnLotteryBtn);
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/HaoYouBtn", onEnterFriendDlg);
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/MiBaoBtn", OnTreasureBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/LingDiBtn", OnLingDiBtn);
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/QiTaBtn", OnSettingBtn);
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "Panel/Grid/ShouYeBtn", OnShouYeBtn);
		// Each hook registered here is unregistered in Dispose with the same number and delegate;
		// keep the two lists in step.
		MessageDispatcher.RegisterHook(10188, HookRefreshMessageNum);
		MessageDispatcher.RegisterHook(10262, HookRefreshMessageNum);
		MessageDispatcher.RegisterHook(10202, HookRefreshMessageNum);
		MessageDispatcher.RegisterHook(10252, HookRefreshMessageNum);
		MessageDispatcher.RegisterHook(10166, HookRefreshLotteryNum);
	}

	/// <summary>
	/// Button names in grid order; SortButtons' comparison ranks children by their index in this
	/// array.
	/// </summary>
	private static readonly string[] buttonOrder = new string[8] { "ShouYeBtn", "JiaoChengBtn", "ZhanYiBtn", "JunYingBtn", "LeiTaiBtn", "ChouJiangBtn", "ChongZhiBtn", "QiTaBtn" };

	/// <summary>
	/// Static, so it is shared by every caller of the open coroutines; empty means no content
	/// dialog is recorded as shown.
	/// </summary>
	public static string curShowDlg = string.Empty;

	/// <summary>
	/// Static lock that makes every CoroutineOpenDlg variant wait its turn, so only one open runs
	/// at a time.
	/// </summary>
	private static bool isDlgOpening = false;

	private long showTipsTimerId = -1L;

	private long hideTipsTimerId = -1L;

	/// <summary>
	/// Resting position of the notify label, captured in Create before any tween moves it, and
	/// restored at the start of each ShowTips.
	/// </summary>
	private Vector2 oldNotifyPos = Vector2.zero;

	/// <summary>
	/// Last dungeon id whose button visibility was applied; -1 forces RefreshBtnVisible to apply
	/// again, and Cleanup resets it.
	/// </summary>
	private int curDungeonId = -1;

	public override void Dispose()
	{
		MessageDispatcher.UnregisterHook(10188, HookRefreshMessageNum);
		MessageDispatcher.UnregisterHook(10262, HookRefreshMessageNum);
		MessageDispatcher.UnregisterHook(10202, HookRefreshMessageNum);
		MessageDispatcher.UnregisterHook(10252, HookRefreshMessageNum);
		MessageDispatcher.UnregisterHook(10166, HookRefreshLotteryNum);
		base.Dispose();
	}

	public override bool Create()
	{
		// Called before base.Create so it runs even when creation fails and returns false.
		MDShowBtnDlg.CheckDungeonIdChange(false);
		if (!base.Create())
		{
			return false;
		}
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/LeiTaiBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/JunYingBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/ZhanYiBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/JiaoChengBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/ChongZhiBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/ZhaoMuBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/HaoYouBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/MiBaoBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/LingDiBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/ShouYeBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/QiTaBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/Grid/ChouJiangBtn"));
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/LeiTaiBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/JunYingBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/ZhanYiBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/JiaoChengBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/ChongZhiBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/ZhaoMuBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/HaoYouBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/MiBaoBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/LingDiBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/ShouYeBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/QiTaBtn", "button_click");
		AudioClipUtil.AddUISound("MainDlg", "Panel/Grid/ChouJiangBtn", "button_click");
		AudioClipUtil.LoadAudioClip("swith-ui", AudioType.WAV);
		SendMsg("LeftSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);
		SendMsg("RightSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);
		// ChangeBack later looks these up as "CommonBack/Back1" and "CommonBack/Back2", so it
		// needs them created here.
		CreateCmdTarget("Back1", "BackImg1Dlg/Back1", GetCmdTarget("CommonBack"));
		CreateCmdTarget("Back2", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));
		SendMsg("Scroll Bar", UICtlMsg.CM_SET_VISIBLED, false, 0);
		// Sorting comes before RefreshBtnVisible, whose Reposition then lays out the grid in
		// buttonOrder with only the visible buttons.
		SortButtons();
		RefreshBtnVisible();
		CmdTarget cmdTarget = GetCmdTarget("Panel");
		if (cmdTarget != null)
		{
			UIDraggablePanel uIDraggablePanel = cmdTarget.GetComponent<UIDraggablePanel>();
			// Delegate.Combine keeps any handlers already attached to onDragFinished and adds
			// OnDragFinished after them.
			uIDraggablePanel.onDragFinished = (UIDraggablePanel.OnDragFinished)Delegate.Combine(uIDraggablePanel.onDragFinished, new UIDraggablePanel.OnDragFinished(OnDragFinished));
		}
		CmdTarget cmdTarget2 = GetCmdTarget("NotifyPanel/Notify");
		oldNotifyPos = cmdTarget2.Pos;
		SendMsg("NotifyPanel/Notify", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
		// Starts the show/hide cycle: ShowTips schedules HideTips, which schedules ShowTips again,
		// until Cleanup deletes the timers.
		InitShowTipsTimer();
		RefreshLotteryNum();
		return true;
	}

	protected override bool visibled
	{
		set
		{
			// The refresh below runs only on an actual change to visible after initialization, not
			// when the same value is set twice.
			if (visibled != value)
			{
				base.visibled = value;
				if (IsInit && visibled)
				{
					MDShowBtnDlg.CheckDungeonIdChange();
					RefreshLotteryNum();
					Singleton<GuideMgr>.Instance.tryClickShouYeBtn();
				}
			}
		}
	}

	private void InitShowTipsTimer()
	{
		// Fires ShowTips after 2000 ms; the id is kept so Cleanup can delete it.
		showTipsTimerId = TimerUtil.SetTimer(2000, 0, ShowTips, null);
	}

	private void ShowTips(object state)
	{
		// Snaps back to oldNotifyPos first, because HideTips left the label shifted up by twice
		// its height.
		SendMsg("NotifyPanel/Notify", UICtlMsg.CM_SET_POS, oldNotifyPos.x, oldNotifyPos.y);
		string msg = Singleton<TipsMessageMgr>.Instance.RandomGetString();
		SendMsg("NotifyPanel/Notify", UICtlMsg.CM_SET_TEXT, msg, 0);
		CmdTarget cmdTarget = GetCmdTarget("NotifyPanel/Notify");
		// Slides in from below: with Pos.y 100 and Height 20 it tweens from y 60 to y 100.
		UITweenUtil.TweenUIPosition(cmdTarget, new TweenParam<Vector2>(new Vector2(cmdTarget.Pos.x, cmdTarget.Pos.y - cmdTarget.Height * 2f), cmdTarget.Pos, 1f));
		InitHideTipsTimer();
	}

	private void InitHideTipsTimer()
	{
		// The tip stays for 6000 ms before HideTips slides it out.
		hideTipsTimerId = TimerUtil.SetTimer(6000, 0, HideTips, null);
	}

	private void HideTips(object state)
	{
		CmdTarget cmdTarget = GetCmdTarget("NotifyPanel/Notify");
		// Slides out upward: with Pos.y 100 and Height 20 it tweens from y 100 to y 140.
		UITweenUtil.TweenUIPosition(cmdTarget, new TweenParam<Vector2>(cmdTarget.Pos, new Vector2(cmdTarget.Pos.x, cmdTarget.Pos.y + cmdTarget.Height * 2f), 1f));
		InitShowTipsTimer();
	}

	public override void Cleanup(CtlContext ctx)
	{
		// The shown content dialog gets message 2 only when cleanup isn't immediate; either way
		// curShowDlg is cleared below.
		if (!string.IsNullOrEmpty(curShowDlg) && !ctx.GetValue<CtlCleanupContext>().CleanupImmediately)
		{
			DlgMgr.SendMsg(curShowDlg, null, 2, null, 0);
			curShowDlg = string.Empty;
		}
		if (showTipsTimerId != -1)
		{
			TimerUtil.DeleteTimer(showTipsTimerId);
			showTipsTimerId = -1L;
		}
		if (hideTipsTimerId != -1)
		{
			TimerUtil.DeleteTimer(hideTipsTimerId);
			hideTipsTimerId = -1L;
		}
		// Resetting curDungeonId and the static open lock means the next Create reapplies button
		// visibility and no open stays blocked.
		curDungeonId = -1;
		isDlgOpening = false;
		curShowDlg = string.Empty;
		base.Cleanup(ctx);
	}

	/// <summary>
	/// Returns Vector3.zero when the button doesn't exist, so callers can't tell that apart from a
	/// real origin position.
	/// </summary>
	public Vector3 CalcBtnWorldPos(string buttonName)
	{
		CmdTarget cmdTarget = GetCmdTarget(buttonName);
		if (cmdTarget == null)
		{
			return Vector3.zero;
		}
		bool visibled = cmdTarget.Visibled;
		if (!visibled)
		{
			cmdTarget.Visibled = true;
			UIGrid component = GetCmdTarget("Panel/Grid").GetComponent<UIGrid>();
			component.Reposition();
		}
		Vector3 position = cmdTarget.GetComponent<Transform>().position;
		cmdTarget.Visibled = visibled;
		return position;
	}

	public void ChangeBack(int index)
	{
		// Index 1 shows Back1, index 2 shows Back2, and the other is hidden; any other index hides
		// both.
		for (int i = 0; i < 2; i++)
		{
			string name = $"CommonBack/Back{i + 1}";
			if (index == i + 1)
			{
				GetCmdTarget(name).Visibled = true;
			}
			else
			{
				GetCmdTarget(name).Visibled = false;
			}
		}
	}

	private void NotifyMsg(string msg)
	{
		SendMsg("Notify", UICtlMsg.CM_SET_TEXT, msg, 0);
	}

	private void SortButtons()
	{
		UIGrid component = GetCmdTarget("Panel/Grid").GetComponent<UIGrid>();
		// Returns the difference of the two names' indices in buttonOrder: ZhanYiBtn (2) against
		// LeiTaiBtn (4) gives -2, so ZhanYiBtn comes first. A name absent from buttonOrder keeps
		// -1 and sorts ahead of every listed button.
		component.comparison = delegate (Transform x, Transform y)
		{
			int num = -1;
			int num2 = -1;
			for (int i = 0; i < buttonOrder.Length; i++)
			{
				if (buttonOrder[i] == x.name)
				{
					num = i;
				}
				else if (buttonOrder[i] == y.name)
				{
					num2 = i;
				}
				// Stops scanning once both indices are found.
				if (num != -1 && num2 != -1)
				{
					break;
				}
			}
			return num - num2;
		};
		component.sorted = true;
		component.Reposition();
	}

	private CtlMsgObject OnChallengeBtn(object param, object paramEx)
	{
		Singleton<ShadowCombatMgr>.Instance.OpenShadowCombatDlg();
		return null;
	}

	private IEnumerator OnEnterCampDlg(object param, object paramEx)
	{
		// Clicking while GeneralListDlg is already current returns before the guide calls run.
		if (curShowDlg == "GeneralListDlg")
		{
			yield break;
		}
		if (isOpening)
		{
			yield break;
		}
		isOpening = true;
		Singleton<GuideMgr>.Instance.CSWhenClickJunYing();
		Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsClkJunYing();
		// ChangeBack(2) and clearing isOpening run only after the open coroutine has finished,
		// including its wait for an embedded dialog.
		yield return StartCoroutine(CoroutineOpenDlg("GeneralListDlg"));
		ChangeBack(2);
		isOpening = false;
	}

	private IEnumerator OnEnterWarDlg(object param, object paramEx)
	{
		if (isOpening)
		{
			yield break;
		}
		isOpening = true;
		Singleton<GuideEnterCombatMgr>.Instance.GECCsClkZhanYi();
		Singleton<GuideMgr>.Instance.CSWhenClickBenefitZhanYiBtn();
		yield return StartCoroutine(CoroutineOpenDlg("CheckpointDlg"));
		isOpening = false;
	}

	private IEnumerator OnJiaoChengBtn(object param, object paramEx)
	{
		if (isOpening)
		{
			yield break;
		}
		isOpening = true;
		Singleton<GuideEnterCombat1Mgr>.Instance.GEC1CsClkZhanYiBtn();
		Singleton<GuideEnterCombat2Mgr>.Instance.GEC2CsClkZhanYiBtn();
		Singleton<GuideEnterCombat3Mgr>.Instance.GEC3CsClkZhanYiBtn();
		yield return StartCoroutine(CoroutineOpenDlg("GuideCheckpointDlg"));
		isOpening = false;
	}

	private IEnumerator OnShoppingBtn(object param, object paramEx)
	{
		if (isOpening)
		{
			yield break;
		}
		isOpening = true;
		yield return StartCoroutine(CoroutineOpenDlg("VipMainDlg"));
		ChangeBack(2);
		isOpening = false;
	}

	private IEnumerator OnSettingBtn(object param, object paramEx)
	{
		if (isOpening)
		{
			yield break;
		}
		isOpening = true;
		// Uses the Ex variant, which loads through LoadUtil.OpenDlg rather than
		// CoroutineTryOpenDlg.
		yield return StartCoroutine(CoroutineOpenDlgEx("SettingDlg"));
		isOpening = false;
	}

	public CtlMsgObject OnLotteryBtn(object param, object paramEx)
	{
		// Same threshold as in SetBtnVisible, which shows ChouJiangBtn only from dungeon id 7.
		if (Singleton<MeMgr>.Instance.GetMe().DungeonId < 7)
		{
			GlobalFunction.Prompt("副本通过第7关以后才能抽奖。", 3);
			return null;
		}
		Singleton<GuideMgr>.Instance.CSWhenClickChouJiang();
		Singleton<LotteryMgr>.Instance.TryToOpenDlg();
		return null;
	}

	private IEnumerator OnRecruitBtn(object param, object paramEx)
	{
		if (isOpening)
		{
			yield break;
		}
		isOpening = true;
		yield return StartCoroutine(CoroutineOpenDlg("RecruitDlg"));
		ChangeBack(2);
		isOpening = false;
	}

	private IEnumerator onEnterFriendDlg(object param, object paramEx)
	{
		GlobalFunction.ShowForbiddenFunctionTips();
		yield break;
	}

	private IEnumerator OnTreasureBtn(object param, object paramEx)
	{
		GlobalFunction.ShowForbiddenFunctionTips();
		yield break;
	}

	private IEnumerator OnShouYeBtn(object param, object paramEx)
	{
		if (isOpening)
		{
			yield break;
		}
		isOpening = true;
		Singleton<GuideLhlsMgr>.Instance.GLCsClkSy();
		yield return StartCoroutine(CoroutineOpenDlg("MainLoginDlg"));
		ChangeBack(1);
		isOpening = false;
	}

	private CtlMsgObject OnLingDiBtn(object param, object paramEx)
	{
		GlobalFunction.ShowForbiddenFunctionTips();
		return null;
	}

	private CtlMsgObject OnHelpBtn(object param, object paramEx)
	{
		GlobalFunction.ShowForbiddenFunctionTips();
		return null;
	}

	public void SetMessageNum()
	{
		SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
		CmdTarget cmdTarget = GetCmdTarget("Panel/Grid/HaoYouBtn/MessTip");
		// The badge stays hidden with no player or below dungeon id 12; otherwise it shows the
		// count of type 15 messages, capped as text: 5 shows "5", 150 shows "99+", 0 hides it.
		if (me == null)
		{
			cmdTarget.Visibled = false;
			return;
		}
		if (me.DungeonId < 12)
		{
			cmdTarget.Visibled = false;
			return;
		}
		int num = 0;
		if ((num = Singleton<MessageMgr>.Instance.GetMessageNumByType(15)) > 0)
		{
			if (num > 99)
			{
				SendMsg("Panel/Grid/HaoYouBtn/MessTip/Num", UICtlMsg.CM_SET_TEXT, "99+", 0);
			}
			else
			{
				SendMsg("Panel/Grid/HaoYouBtn/MessTip/Num", UICtlMsg.CM_SET_TEXT, num.ToString(), 0);
			}
			cmdTarget.Visibled = true;
		}
		else
		{
			cmdTarget.Visibled = false;
		}
	}

	private void RefreshBtnVisible()
	{
		SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
		if (me == null)
		{
			return;
		}
		int dungeonId = me.DungeonId;
		// Applies only when the dungeon id changed and the dialog is visible; otherwise
		// curDungeonId is kept so a later call applies it.
		if (curDungeonId != dungeonId && Visibled)
		{
			SetBtnVisible(dungeonId);
			curDungeonId = dungeonId;
		}
	}

	private void SetBtnVisible(int dungeonId)
	{
		// ChouJiangBtn appears from dungeon id 7 and LeiTaiBtn from 11; ChongZhiBtn, HaoYouBtn,
		// MiBaoBtn, LingDiBtn and ZhaoMuBtn are hidden regardless of id.
		SendMsg("Panel/Grid/ChouJiangBtn", UICtlMsg.CM_SET_VISIBLED, dungeonId >= 7, 0);
		SendMsg("Panel/Grid/LeiTaiBtn", UICtlMsg.CM_SET_VISIBLED, dungeonId >= 11, 0);
		SendMsg("Panel/Grid/ChongZhiBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
		SendMsg("Panel/Grid/ZhanYiBtn", UICtlMsg.CM_SET_VISIBLED, ShowZhanYiBtn(), 0);
		SendMsg("Panel/Grid/JiaoChengBtn", UICtlMsg.CM_SET_VISIBLED, ShowJiaoChengBtn(), 0);
		SendMsg("Panel/Grid/HaoYouBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
		SendMsg("Panel/Grid/MiBaoBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
		SendMsg("Panel/Grid/LingDiBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
		SendMsg("Panel/Grid/ZhaoMuBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
		Reposition();
	}

	private bool ShowZhanYiBtn()
	{
		SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
		// Shown once the dungeon id passes 1 or the "enterCombat" guide is finished.
		if (me.DungeonId > 1)
		{
			return true;
		}

		if (Singleton<GuideMgr>.Instance.IsFinishGuideByType("enterCombat"))
        {
            return true;
        }

        return false;
    }

    private bool ShowJiaoChengBtn()
    {
        // Hidden only when all six listed guide types are finished; if any one is unfinished the
        // button shows.
        if (Singleton<GuideMgr>.Instance.IsFinishGuideByType("guideComabt3") && Singleton<GuideMgr>.Instance.IsFinishGuideByType("guideCombat2") && Singleton<GuideMgr>.Instance.IsFinishGuideByType("guideCombat1") && Singleton<GuideMgr>.Instance.IsFinishGuideByType("guideEnterCombat1") && Singleton<GuideMgr>.Instance.IsFinishGuideByType("guideEnterCombat2") && Singleton<GuideMgr>.Instance.IsFinishGuideByType("guideEnterCombat3"))
        {
            return false;
        }

        return true;
    }

    public void SetBtnVisible(string btnName)
    {
        // Sends message 3 with true to the named control, then relays out the grid so the button
        // takes a slot.
        SendMsg(btnName, 3, true, 0);
        Reposition();
    }

    public void HideBtn(string btnName)
    {
        SendMsg(btnName, 3, false, 0);
        Reposition();
    }

    public void Reposition()
	{
		UIGrid component = GetCmdTarget("Panel/Grid").GetComponent<UIGrid>();
		// Updates the scroll arrows before the grid is repositioned.
		SetImgTwinkle();
		component.Reposition();
	}

	public void OnDragFinished()
	{
		SetImgTwinkle();
	}

	public void SetImgTwinkle()
	{
		float value = SendMsg("Scroll Bar", UICtlMsg.SBM_GET_VALUE, 0, 0).GetValue<float>();
		UIGrid component = GetCmdTarget("Panel/Grid").GetComponent<UIGrid>();
		Transform transform = component.transform;
		int num = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (NGUITools.GetActive(child.gameObject))
			{
				num++;
			}
		}
		// With 9 or fewer active buttons the arrows are left as they were; Create starts them
		// hidden.
		if (num <= 9)
		{
			return;
		}
		// Scroll value 0 hides the left arrow, 1 hides the right one, and any value between shows
		// both, such as 0.5.
		if (value == 0f)
		{
			SendMsg("LeftSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
		if (value > 0f)
		{
			SendMsg("LeftSprite", UICtlMsg.CM_SET_VISIBLED, true, 0);
		}
		if (value == 1f)
		{
			SendMsg("RightSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
		if (value < 1f)
		{
			SendMsg("RightSprite", UICtlMsg.CM_SET_VISIBLED, true, 0);
		}
	}

	public static IEnumerator CoroutineOpenDlg(string name, Hashtable table)
	{
		// Waits frame by frame until any other open, from any variant, releases isDlgOpening.
		while (isDlgOpening)
		{
			yield return 0;
		}
		// Unlike the one-argument overload, a dialog that is already current is left untouched
		// here.
		if (curShowDlg == name || "Game" != Application.loadedLevelName)
		{
			yield break;
		}
		isDlgOpening = true;
		yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg(name, string.Empty));
		AudioClipUtil.PlaySound("switch-ui");
		if (name.Equals("MainLoginDlg"))
		{
			DlgMgr.SendMsg("MainDlg", null, 26, "ChangeBack", 1);
		}
		// Forwards table["methodName"] and table["param"] to the new dialog with message 26; a
		// null or empty table skips this.
		if (table != null && table.Count != 0)
		{
			string mathodName = (string)table["methodName"];
			object obj = table["param"];
			DlgMgr.SendMsg(name, null, 26, mathodName, obj);
		}
		// Embedded dialogs are waited on each frame until IsFinish, so the previous dialog is
		// cleaned up only after the new one is ready.
		IEmbedDlg dlg2 = DlgMgr.GetCmdTarget(name) as IEmbedDlg;
		if (dlg2 != null)
		{
			while (!dlg2.IsFinish)
			{
				yield return 0;
			}
		}
		CmdTarget cmdTarget = DlgMgr.GetCmdTarget(curShowDlg);
		if (cmdTarget != null)
		{
			cmdTarget.Cleanup();
		}
		// curShowDlg changes only after the old dialog's Cleanup, so the lookup above still finds
		// the previous dialog.
		curShowDlg = name;
		isDlgOpening = false;
	}

	public static IEnumerator CoroutineOpenDlg(string name)
	{
		while (isDlgOpening)
		{
			yield return 0;
		}
		if ("Game" != Application.loadedLevelName)
		{
			yield break;
		}
		// Reopening the current dialog asks it with message 4; if that returns false it gets
		// message 3 with true, and no load happens.
		if (curShowDlg == name)
		{
			if (!DlgMgr.SendMsg(curShowDlg, null, 4, 0, 0).GetValue<bool>())
			{
				DlgMgr.SendMsg(curShowDlg, null, 3, true, 0);
			}
			yield break;
		}
		isDlgOpening = true;
		yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg(name, string.Empty));
		AudioClipUtil.PlaySound("switch-ui");
		if (name.Equals("MainLoginDlg"))
		{
			// Sends MainDlg message 26 with "ChangeBack" and 1, the same background index
			// OnShouYeBtn passes to ChangeBack.
			DlgMgr.SendMsg("MainDlg", null, 26, "ChangeBack", 1);
		}
		IEmbedDlg dlg2 = DlgMgr.GetCmdTarget(name) as IEmbedDlg;
		if (dlg2 != null)
		{
			while (!dlg2.IsFinish)
			{
				yield return 0;
			}
		}
		CmdTarget cmdTarget = DlgMgr.GetCmdTarget(curShowDlg);
		if (cmdTarget != null)
		{
			cmdTarget.Cleanup();
		}
		curShowDlg = name;
		isDlgOpening = false;
	}

	public static IEnumerator CoroutineOpenDlgEx(string name)
	{
		while (isDlgOpening)
		{
			yield return 0;
		}
		if (curShowDlg == name || "Game" != Application.loadedLevelName)
		{
			yield break;
		}
		isDlgOpening = true;
		// The only difference from CoroutineOpenDlg(name, table) without a table: loading goes
		// through LoadUtil.OpenDlg.
		yield return StartCoroutine(LoadUtil.OpenDlg(name, string.Empty));
		AudioClipUtil.PlaySound("switch-ui");
		if (name.Equals("MainLoginDlg"))
		{
			DlgMgr.SendMsg("MainDlg", null, 26, "ChangeBack", 1);
		}
		IEmbedDlg dlg2 = DlgMgr.GetCmdTarget(name) as IEmbedDlg;
		if (dlg2 != null)
		{
			while (!dlg2.IsFinish)
			{
				yield return 0;
			}
		}
		CmdTarget cmdTarget = DlgMgr.GetCmdTarget(curShowDlg);
		if (cmdTarget != null)
		{
			cmdTarget.Cleanup();
		}
		curShowDlg = name;
		isDlgOpening = false;
	}

	public static void ClearCurShowDlg()
	{
		curShowDlg = string.Empty;
	}

	/// <summary>
	/// Fire-and-forget wrapper; callers can't wait for the open to finish.
	/// </summary>
	public static void OpenDlg(string name)
	{
		StartCoroutine(CoroutineOpenDlg(name));
	}

	public static void openDlgEx(string name)
	{
		StartCoroutine(CoroutineOpenDlgEx(name));
	}

	public void HookRefreshMessageNum(int msgNo)
	{
		if (!Visibled)
		{
			return;
		}
	}

	public static CmdTarget GetCurModalDlg()
	{
		return Dialog.modalDlg;
	}

	public void HookRefreshLotteryNum(int msgNo)
	{
		// Refreshes the badge only while visible; the visibled setter refreshes it again when the
		// dialog is shown.
		if (Visibled)
		{
			RefreshLotteryNum();
		}
	}

	private void RefreshLotteryNum()
	{
		// A positive free count shows the badge with that number, such as 3 showing "3"; zero or
		// less hides it.
		int freeTimes = Singleton<LotteryMgr>.Instance.GetFreeTimes();
		if (freeTimes > 0)
		{
			SendMsg("Panel/Grid/ChouJiangBtn/MessTip", UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg("Panel/Grid/ChouJiangBtn/MessTip/Num", UICtlMsg.CM_SET_TEXT, freeTimes.ToString(), 0);
		}
		else
		{
			SendMsg("Panel/Grid/ChouJiangBtn/MessTip", UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
	}

	/// <summary>
	/// Values 1 and 2 match the indices ChangeBack turns into Back1 and Back2.
	/// </summary>
	public enum BackIndex
	{
		DARK = 1,
		NORMAL = 2,
		COUNT = 2
	}
}
