/*
 * Runs the activity dungeon screen. A paged ListView holds 15 levels, 3 per page. Each level id is
 * (page*3+slot)*10, and each row shows whether the level is unlocked, its grain yield and its
 * stamina cost. The stamina bar is refreshed by a player-info hook, and a repeating timer updates
 * the recovery countdown. Clicking an unlocked combat button opens a confirm dialog, whose
 * callback CfmEnterCombat starts the fight with a combat type taken from the current activity
 * type. Create sets listView, which the paging and click handlers depend on; Cleanup deletes the
 * timer, closes AddConDlg and drops listView.
 */
using UnityEngine;
using System.Collections;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;
using U2D.Util;
using System;
using U2D.Mgrs;
using U2D.Communication;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Model.DataObjects;
using System.Collections.Generic;

public class ActivityDlg : Dialog 
{
    private const int DUNGEON_COUNT = 5;
	private const int LEVEL_PER_DUNGEON = 3;              //每个副本3个关卡
	private ListView listView;
    /// <summary>
    /// -1 means no timer is running; Cleanup checks for it before deleting and resets it
    /// afterwards.
    /// </summary>
    private long updateConTimerId = -1;

	public ActivityDlg(string name, CmdTarget parent) : base(name, parent)
	{
		AddMsg(UICtlMsg.BN_CLICKED,"CloseBtn", OnCloseBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "ConBtn", OnAddCon);
        AddVoidMsg(UICtlMsg.BN_CLICKED, "PrevBtn", OnPrevBtn);
        AddVoidMsg(UICtlMsg.BN_CLICKED, "NextBtn", OnNextBtn);
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "ViewBonus", OnViewBonus);
        AddMsg(UICtlMsg.BN_CLICKED, "Info", OnInfo);
        // The hook is registered here and removed only in Dispose, so it outlives Create/Cleanup
        // cycles; OnHookRefreshCon skips work while the dialog is hidden.
        MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHookRefreshCon);
	}

    public override void Dispose()
    {
        MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHookRefreshCon);
        base.Dispose();
    }

	public override bool Create()
	{
		if (!base.Create())
			return true;
        CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));
        GetCmdTarget("CommonBack/Back/2 ( Sprite )").Visibled = false;

        SendMsg("Info", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("ViewBonus", UICtlMsg.CM_SET_VISIBLED, false, 0);
        
        AddUiSound();
        AddBtnTween();
    	
		listView = GetCmdTarget("Panel").GetComponent<ListView>();
		// ShowGoods is the callback that fills a page, and it must be set before ShowInfo picks
		// the starting page.
		listView.onShowGoods = ShowGoods;
		// 15 items at 3 per page gives pages 0 to 4, which matches VisbleBtn's last-page check of
		// CurPage < 4.
		listView.PreobTotalNum = 15;
		listView.ShowNumInPage = 3;
        ShowInfo();
        InitUpdatePointTimer();
		return true;
	}

    private void AddUiSound()
    {
        AudioClipUtil.AddUISound("ActivityDlg", "CloseBtn", "button_click");
        AudioClipUtil.AddUISound("ActivityDlg", "ConBtn", "button_click");
        AudioClipUtil.AddUISound("ActivityDlg", "ViewBonus", "button_click");
        AudioClipUtil.AddUISound("ActivityDlg", "Info", "button_click");
        AudioClipUtil.AddUISound("ActivityDlg", "PrevBtn", "button_click");
        AudioClipUtil.AddUISound("ActivityDlg", "NextBtn", "button_click");
       
    }

    private void AddBtnTween()
    {
        UITweenUtil.AddButtonTween(GetCmdTarget("CloseBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ConBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ViewBonus"));
        UITweenUtil.AddButtonTween(GetCmdTarget("Info"));
        UITweenUtil.AddButtonTween(GetCmdTarget("PrevBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("NextBtn"));
    }

    public override void Cleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        if (updateConTimerId != -1)
        {
            U2D.Util.TimerUtil.DeleteTimer(updateConTimerId);
            updateConTimerId = -1;
        }

        if (IsInit && (DlgMgr.SendMsg("AddConDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>()))
        {
            DlgMgr.SendMsg("AddConDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
        }
        listView = null;
        base.Cleanup(ctx);
    }

    //显示提升体力信息
    private void ShowConInfo()
    {
        var curPlayer = Singleton<MeMgr>.Instance.GetMe();

        int curCon = curPlayer.GetFCon().Con;
        int maxCon = curPlayer.GetFCon().getMaxCon();

        var sb = new System.Text.StringBuilder();
        sb.Append(curCon).Append("/").Append(maxCon);
        SendMsg("Con", UICtlMsg.CM_SET_TEXT, sb.ToString(), 0);
        // The float cast forces real division, so 30/60 gives 0.5 and not the integer result 0.
        SendMsg("Con_pgsb", UICtlMsg.SLM_SET_VALUE, (float)curCon / maxCon, 0);
    }

    private void InitUpdatePointTimer()
    {
        // The returned id is kept so Cleanup can delete this timer.
        updateConTimerId = TimerUtil.SetTimer(0, 500, UpdateCon, null);
    }

    private void UpdateCon(System.Object state)
    {
        SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();

        if (me == null)
        {
            return;
        }

        long leftTime = me.GetFCon().GetNextTimeUpdateCon();

        // With no time left the label is not updated and keeps its last text.
        if (leftTime <= 0)
        {
            return;
        }
        string timestr = GlobalFunction.UpdateLeftTime(leftTime, string.Empty);
        SendMsg("time", UICtlMsg.CM_SET_TEXT, timestr,0);
    }

	// 进入某个关卡
	public void CfmEnterCombat(System.Collections.Hashtable table)
	{
		// 记录触发战斗时所在的界面
		Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat(this.name);

		// The table comes from OnCombatBtn and holds the boxed level id under "level".
		int dungeonId = (int)table["level"];
		CombatParaImpl combatPara = new CombatParaImpl();
        combatPara.dungeonId = dungeonId;
        int curActivityType = ActivityMgr.Instance.GetCurActivityType();
        // The activity type is set before this dialog opens, for example to 2 by ActivityTipsDlg's
        // Lhls button.
        int combatType = ActivityMgr.Instance.GetCTypeByAcType(curActivityType);
        combatPara.combatType = combatType;
		Singleton<CombatRoomMgr>.Instance.TryToStartCombat(combatPara);
	}

    public CtlMsgObject OnCloseBtn(System.Object param, System.Object paramEx)
    {
        this.Cleanup();
        return null;
    }

    public CtlMsgObject OnAddCon(System.Object param, System.Object paramEx)
    {
        // This only asks MeMgr to reset stamina; the label changes later through the player-info
        // hook.
        MeMgr.Instance.ResetConPoint();
        return null;
    }

    public void OnHookRefreshCon(int msgNo)
    {
        if (!Visibled)
            return;

        this.ShowConInfo();
    }

    //活动说明
    public CtlMsgObject OnInfo(object param, object paramEx)
    {
        CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("ActivityInfoDlg"));
        return null;
    }

    //查看奖励
    public System.Collections.IEnumerator OnViewBonus(object param, object paramEx)
    {
        var bonusList = SettingMgr.Instance.GetListByType("taishici");
        if (bonusList == null || bonusList.Count == 0)
            yield break;

        ShowGeneral general = bonusList[0];
        System.Collections.Hashtable table = new System.Collections.Hashtable();
        table["general"] = general;
        table["generalList"] = bonusList;
        table["returnDlg"] = "ActivityDlg";
        table["operatorId"] = false;

        System.Collections.Hashtable exeMethodInfo = new System.Collections.Hashtable();
        exeMethodInfo["methodName"] = "SetInfo";
        exeMethodInfo["param"] = table;
        yield return StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralInfoDlg", exeMethodInfo));
    }

	private void ShowInfo()
	{
        // Opens on the page holding the highest unlocked level: max id 70 gives 70/10-1=6, then
        // 6/3=2, and page 2 shows ids 70, 80 and 90. Max id 10 or less clamps to page 0.
        int page = Mathf.Max(Singleton<MeMgr>.Instance.GetMaxCanEnterDungeonId() / 10 - 1, 0) / 3;
		listView.CurPage = page;
        // After a drag the page may have changed, so the prev/next buttons are re-evaluated.
        listView.onDragFinished = () =>
                                   {
                                       VisbleBtn();
                                   };

        VisbleBtn();
        ShowConInfo();
	}
    // 指定 listview 显示某页的数据 
    private void ShowGoods(int page)
	{
        // Two page containers alternate by parity, so neighbouring pages never share one; page 3
        // uses Panel/1.
        int index = page % 2;
		int maxCanEnterDungeonId = Singleton<MeMgr>.Instance.GetMaxCanEnterDungeonId();

		var goodpage = GetCmdTarget(string.Format("Panel/{0}", index));
        if (goodpage == null)
            return;
		var preeb = goodpage.GetCmdTarget(index.ToString());
        if (preeb == null)
        {
            // The row object is created once per container, and its click handlers are attached
            // only here, so reused pages do not register them twice.
            preeb = CreateCmdTarget(index.ToString(), "PreOb", goodpage);
            for (int i = 1; i <= LEVEL_PER_DUNGEON; i++)
            {
                preeb.AddVoidMsg(UICtlMsg.BN_CLICKED, string.Format("CombatBtn{0}", i), OnCombatBtn);
            }
        }

		for (int i=1;i<=LEVEL_PER_DUNGEON;i++)
		{
            // Page 1, slot 2 gives (3+2)*10 = 50.
            var curId = (page * 3 + i) * 10;

			// 第一关是不需要条件可进入的。 
            bool canCombat = curId == 10 || curId <= maxCanEnterDungeonId;

			// 副本间隔ID
            string key = string.Format("NeedDungeon{0}", i);
            // The lock label shows the level's own id and is visible only while the level is
            // locked.
            preeb.SendMsg(key, UICtlMsg.CM_SET_TEXT, curId.ToString(),0);
            preeb.SendMsg(key, UICtlMsg.CM_SET_VISIBLED, !canCombat, 0);

            key = string.Format("NeedDungeonBack{0} ( Sprite )", i);
            preeb.SendMsg(key, UICtlMsg.CM_SET_VISIBLED, !canCombat, 0);

            //活动收益说明
            key = string.Format("BonusDesc{0}", i);
            // Attributes are looked up by the 1-based level index (page*3+i), not by the id
            // multiplied by 10.
            int cash = ActivityMgr.Instance.GetLhlsAttrib(page * 3 + i, "cash");
            preeb.SendMsg(key, UICtlMsg.CM_SET_TEXT, string.Format("收益{0}粮草/次", cash), 0);

            // 进入副本按钮
			string bt = string.Format("CombatBtn{0}", i);
            var combatBtn = preeb.GetCmdTarget(bt);
            // Only unlocked buttons get an active press tween.
            TweenBtn(combatBtn,canCombat);

            key = string.Format("CombatBtn{0}/NeedCon{1}", i, i);
            int needCon = ActivityMgr.Instance.GetLhlsAttrib(page * 3 + i, "con");
            preeb.SendMsg(key, UICtlMsg.CM_SET_TEXT, needCon.ToString(), 0);
		}
        // Lets the tutorial react after every page fill.
        Singleton<GuideLhlsMgr>.Instance.GLTryClkCombatBtn();

	}

    private void TweenBtn(CmdTarget button, bool tween)
    {
        if (tween)
        {
            UITweenUtil.AddButtonTween(button);
            button.GetComponent<ButtonTweener>().enabled = true;
        }
        else
        {
            UITweenUtil.DisabledUITween(button, typeof(ButtonTweener));
        }
    }


    private void OnCombatBtn(object param, object paramEx)
    {
        // param is the control name, such as "CombatBtn2"; cutting off the prefix leaves "2".
        string str = (string)param;
        int posIndex;
        if (!int.TryParse(str.Substring("CombatBtn".Length), out posIndex))
            posIndex = 0;

        // A non-numeric suffix becomes 0 and is ignored here.
        if (posIndex <= 0)
            return;

        Singleton<GuideLhlsMgr>.Instance.GLCsClkCombatBtn();

        int page = listView.CurPage;
        // Uses the same id formula as ShowGoods, and the unlock check is repeated below so a
        // locked level can never start.
        int levelId = (page * 3 + posIndex) * 10;

        int maxCanEnterDungeonId = Singleton<MeMgr>.Instance.GetMaxCanEnterDungeonId();
        if (levelId != 10 && levelId > maxCanEnterDungeonId)
            return;

        System.Collections.Hashtable table = new System.Collections.Hashtable();
        table.Add("level", levelId);
        // Confirming calls CfmEnterCombat with this table.
        GlobalFunction.ShowCfmDlg("你确定要开启此战斗吗？", CfmEnterCombat, table);
    }

    //上一页-翻左页
    private void OnPrevBtn(object param, object paramEx)
    {
        listView.MovePrev();
    }

    //下一页-翻右页
    private void OnNextBtn(object param, object paramEx)
    {
        listView.MoveNext();
    }

    private void VisbleBtn()
    {
        // Page 0 hides the previous button.
        if (listView.CurPage <= 0)
        {
            SendMsg("PrevBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
        else
        {
            SendMsg("PrevBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }

        // Pages 0 to 3 show the next button; page 4, the last, hides it.
        if (listView.CurPage >= 0 && listView.CurPage < 4)
        {
            SendMsg("NextBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }
        else
        {
            SendMsg("NextBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
    }
}
