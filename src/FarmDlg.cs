/*
 * Drives the farm screen: it shows the current farm's grounds, the player's action points and
 * money, and three side panels (shop or bag, friends, log) that share one state field and one
 * paging offset. The constructor wires button and message hooks, Create wires the per-ground and
 * per-panel buttons and starts a polling timer, and Cleanup and Dispose undo them in turn.
 * InitFarmInfo sets up a full redraw through SetFarmInfo, which fills the header, every ground and
 * the sentry button. Clicks on grounds or panel buttons pass requests to FarmMgr, and later calls
 * such as ShowCash, ShowFriendFramInfo, LevelUpAni and the two hooks update the view when results
 * arrive.
 */
using UnityEngine;
using System;
using U2D.Util;
using U2D.Communication;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.Dlgs;
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;


public class FarmDlg : Dialog
{

    /// <summary>
    /// Seconds per half cycle of ShowPointCoroutine: the action point label shows the count for
    /// this long, then the countdown for this long.
    /// </summary>
    const float delayShowPoint =5f;

    /// <summary>
    /// Ground slot (1 to 30) that now carries the selection sprite, or -1 when no ground is
    /// selected; SetChooseGround is the only writer.
    /// </summary>
    private int chooseGroundIndex = -1;

    /// <summary>
    /// The values of SHOWBAG to SHOWGROUND are kept in state; OnGroundClick, the Last, Next and
    /// Close buttons and the hooks branch on them, and the group box passes them in as its checked
    /// index.
    /// </summary>
    private int SHOWBAG = 2;                    //显示背包里道具
    private int SHOWCROP = 1;                   //显示所有能种植的作物
    private int SHOWFRIEND = 3;                 //显示好友信息
    private int SHOWLOG = 4;                    //显示日志信息
    private int SHOWGROUND = 5;                 //显示地块信息

    /// <summary>
    /// Slots per page: the shop panel has two item slots and the friend panel has seven rows,
    /// matching the names built in ShowShopInfo and ShowFriendFramInfos.
    /// </summary>
    private int SHOPSHOWNUM = 2;
    private int FRIENDSHOWNUM = 7;


    /// <summary>
    /// Maps the slot number (1 or 2) on the shop page now shown to its entry; ShowShopInfo rebuilds
    /// it and OnPlantBtn and OnUseBtn read it to turn a button into a class id.
    /// </summary>
    private Dictionary<int,FarmShowInfo> indexToShopInfo;
    private List<FarmShowInfo> shopInfoList;

    /// <summary>
    /// Maps the friend row number (1 to 7) on the page now shown to its entry; rebuilt by
    /// ShowFriendFramInfos and read by OnFriendFarmBtn.
    /// </summary>
    private Dictionary<int,FriendFarmInfo> indexToFriendFarmInfo;
    private List<FriendFarmInfo> friendFarmInfoList;
    
    /// <summary>
    /// Log entries from FarmMgr; the log panel shows one entry at a time, chosen by logIndex.
    /// </summary>
    private List<string> logList;

    /// <summary>
    /// Index of the first entry on the current page, shared by the shop and friend panels since
    /// only one of them is open at a time; reset to 0 when a panel opens or closes.
    /// </summary>
    private int showPos = 0;
    private int logIndex = 0;
    private int state;

    /// <summary>
    /// Handle of the polling timer from InitUpdatePlant; -1 means no timer is running, which lets
    /// Cleanup delete it just once.
    /// </summary>
    private long updateLeftPlantTimer = -1;


    /// <summary>
    /// Object holding the item atlas; every shop slot takes its UIAtlas and sprite sizes from here.
    /// </summary>
    private GameObject itemImgs = null;

    /// <summary>
    /// showPoint is flipped by ShowPointCoroutine and read by UpdatePlant; isShowCoroutineStart
    /// stops UpdatePlant from starting a second copy of the coroutine.
    /// </summary>
    private bool showPoint = false;
    private bool isShowCoroutineStart = false;


    /// <summary>
    /// Registers the top-bar button handlers and three global message hooks; the hooks live as long
    /// as the object, so Dispose must unregister the same three pairs.
    /// </summary>
    public FarmDlg(string name,CmdTarget parent):base(name,parent)
    {
        //按钮注册点击事件
        AddMsg(UICtlMsg.BN_CLICKED, "GetBtn", OnGetBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "ShopBtn", OnShopBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "FriendBtn", OnFriendBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "HomeBtn", OnHomeBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "LogBtn", OnLogBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "SentryBtn", OnShowSentryInfo);
        // ReturnBtn is registered as a coroutine handler because OnReturnBtn has to wait for
        // another dialog to open.
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "ReturnBtn", OnReturnBtn);
        MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookUpdatePlayerInfo);
        MessageDispatcher.RegisterHook(MessageCode.MSG_ITEM_LIST_CODE, HookRefreshItemInfo);
        MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_ITEM_INFO_CODE, HookRefreshItemInfo);

    }
    /// <summary>
    /// Unhooks what the constructor registered before the base dispose, so no hook can call into a
    /// disposed dialog.
    /// </summary>
    public override void Dispose()
    {
        MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookUpdatePlayerInfo);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_ITEM_LIST_CODE, HookRefreshItemInfo);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_ITEM_INFO_CODE, HookRefreshItemInfo);

        base.Dispose();
    }
    /// <summary>
    /// Builds the parts of the dialog that need its controls to exist, so it returns early if the
    /// base creation fails; the dictionaries made here must exist before any Show method runs.
    /// </summary>
    public override bool Create()
    {
        if (!base.Create())
            return false;


        this.indexToShopInfo = new Dictionary<int, FarmShowInfo>();
        this.indexToFriendFarmInfo = new Dictionary<int, FriendFarmInfo>();


        UITweenUtil.AddButtonTween(this.GetCmdTarget("GetBtn"));
        UITweenUtil.AddButtonTween(this.GetCmdTarget("ShopBtn"));
        UITweenUtil.AddButtonTween(this.GetCmdTarget("FriendBtn"));
        UITweenUtil.AddButtonTween(this.GetCmdTarget("HomeBtn"));
        UITweenUtil.AddButtonTween(this.GetCmdTarget("LogBtn"));        
        UITweenUtil.AddButtonTween(this.GetCmdTarget("ReturnBtn"));
        UITweenUtil.AddButtonTween(this.GetCmdTarget("SentryBtn"));


        // The level-up sprite starts hidden and is shown only while ShowLevelUpAni plays.
        CmdTarget targetUpgrade = GetCmdTarget("LevelUpSprite");
        if (targetUpgrade != null)
            targetUpgrade.Visibled = false;

        // The layout must hold exactly thirty children named Ground1 to Ground30, each with a
        // GroundBtn of the same number; the result of GetCmdTarget is used without a null check.
        for (int i = 1; i <= 30; i++)
        {
            CmdTarget tmpTarget = GetCmdTarget("Ground" + i);
            tmpTarget.AddMsg(UICtlMsg.BN_CLICKED,"GroundBtn"+i, OnGroundClick);
        }

        // The shop panel's two Plant and two Use buttons share one handler per kind, which tells
        // the slots apart by parsing the button name; the group box switches between bag and crop
        // lists.
        CmdTarget shopInfoOb = GetCmdTarget("ShopInfo");
        shopInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "LastBtn", OnLastBtn);
        shopInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "NextBtn", OnNextBtn);
        shopInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
        shopInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "Plant1Btn", OnPlantBtn);
        shopInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "Plant2Btn", OnPlantBtn);
        shopInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "Use1Btn", OnUseBtn);
        shopInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "Use2Btn", OnUseBtn);
        shopInfoOb.AddMsg(UICtlMsg.GBN_CHECKED, "groundBox", OnShowTypeBtn);

        UITweenUtil.AddButtonTween(GetCmdTarget("ShopInfo/LastBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ShopInfo/NextBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ShopInfo/CloseBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ShopInfo/Plant1Btn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ShopInfo/Plant2Btn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ShopInfo/Use1Btn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ShopInfo/Use2Btn"));



        // The friend panel reuses the shared Last, Next and Close handlers, which pick the list to
        // page by the current state.
        CmdTarget friendInfoOb = GetCmdTarget("FriendInfo");
        friendInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "LastBtn", OnLastBtn);
        friendInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "NextBtn", OnNextBtn);
        friendInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);

        UITweenUtil.AddButtonTween(GetCmdTarget("FriendInfo/LastBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("FriendInfo/NextBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("FriendInfo/CloseBtn"));

        // Seven rows, matching FRIENDSHOWNUM; each row button goes to OnFriendFarmBtn, which reads
        // the row number back out of the name.
        for (int i = 1; i <= 7; i++)
        {
            CmdTarget tmpTarget = friendInfoOb.GetCmdTarget("Friend" + i);
            tmpTarget.AddMsg(UICtlMsg.BN_CLICKED, "Friend" + i + "Btn", OnFriendFarmBtn);

            // The format uses the row number twice, once for the row and once for its button, for
            // example FriendInfo/Friend3/Friend3Btn.
            UITweenUtil.AddButtonTween(GetCmdTarget(string.Format("FriendInfo/Friend{0}/Friend{0}Btn", i, i)));
        }


        CmdTarget logInfoOb = GetCmdTarget("LogInfo");
        logInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "LastBtn", OnLastBtn);
        logInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "NextBtn", OnNextBtn);
        logInfoOb.AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);

        UITweenUtil.AddButtonTween(GetCmdTarget("LogInfo/LastBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("LogInfo/NextBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("LogInfo/CloseBtn"));


        // Taken once here so ShowShopInfo can reach the atlas without looking it up for each slot.
        this.itemImgs = ProjectObjectMgr.Instance.Take("itemAtlas");

        // Started last, once all controls are wired, because UpdatePlant sends messages to ground
        // labels and the action point label.
        InitUpdatePlant();
        return true;
    }

    /// <summary>
    /// Skips everything if the dialog was never set up; otherwise it stops the polling timer before
    /// the base cleanup so UpdatePlant cannot fire on a torn-down dialog.
    /// </summary>
    public override void Cleanup(CtlContext ctx)
    {
        if (!IsInit)
            return;

        if(updateLeftPlantTimer != -1)
        {
            TimerUtil.DeleteTimer(updateLeftPlantTimer);
            updateLeftPlantTimer = -1;
        }
        base.Cleanup(ctx);
    }
    #region 地块定时轮询
    /// <summary>
    /// Arguments 500 and 500 go to TimerUtil with UpdatePlant as the callback and no state; the
    /// handle is kept for Cleanup.
    /// </summary>
    private void InitUpdatePlant()
    {
        updateLeftPlantTimer = TimerUtil.SetTimer(500, 500, UpdatePlant, null);
    }

    /// <summary>
    /// 更新地块上的作物信息
    /// </summary>
    private void UpdatePlant(object state)
    {

        // The action point label has two modes: when points are full, or while showPoint is on, it
        // shows "current/max"; otherwise it shows the time left to the next refill. Each time the
        // countdown branch runs, the blinking coroutine is started if it is not already running.
        SgmrzPlayer player = MeMgr.Instance.GetMe();
        long actionPointTime = player.GetFFarm().GetNextTimeUpdate();
        string labelStr = player.GetFFarm().ActionPoint.ToString() + "/" + player.GetFFarm().getMaxActionPoint().ToString();
        // For example with 3 of 10 points, the label shows "3/10" for five seconds, then the
        // refill countdown for five, and so on; at 10 of 10 it always shows "10/10".
        if (player.GetFFarm().ActionPoint == player.GetFFarm().getMaxActionPoint() || showPoint)
        {
            SendMsg("ActionPoint", UICtlMsg.CM_SET_TEXT, labelStr,0);
        }
        else
        {
            labelStr = GlobalFunction.UpdateLeftTime(actionPointTime, string.Empty);
            SendMsg("ActionPoint", UICtlMsg.CM_SET_TEXT, labelStr, 0);
            if (!isShowCoroutineStart)
            {
                // StopCoroutine comes first so that only one blinking loop is running when the new
                // one starts.
                CmdTarget.StopCoroutine("ShowPointCoroutine");
                CmdTarget.StartCoroutine(ShowPointCoroutine());
            }


        }
        // The ground countdowns are skipped when no farm is loaded, as during a switch between
        // farms.
        Farm curFarm = FarmMgr.Instance.GetFarmByGid(FarmMgr.Instance.GetCurFarmGid());
        if (curFarm == null)
            return;

        Dictionary<int, Ground> groundDict = curFarm.GroundDict;

        foreach (int index in groundDict.Keys)
        {
            // Checked inside the loop so that a dialog hidden mid-update stops sending label text.
            if (!Visibled)
                return;

            Ground ground = groundDict[index];

            if (ground == null)
                continue;

            string  timeStr = string.Empty;
            // Only growing grounds get a countdown; ripe grounds keep the cash label that
            // SetSignalGroundInfo wrote.
            if (!ground.IsPlanting)
                continue;

            if (ground.IsPlanting)
            {
                long endTime = ground.PlantEndTime;
                timeStr = GlobalFunction.UpdateLeftTime(endTime, string.Empty);
            }

            // Message codes 3 and 7 go to the ground's label, the same pair that
            // SetSignalGroundInfo and ShowCash use for their labels.
            SendMsg(string.Format("Ground{0}/GroundLabel{1}", index, index), 3, true,0);
            SendMsg(string.Format("Ground{0}/GroundLabel{1}", index, index), 7, timeStr,0);
        }
    }

    /// <summary>
    /// 看着动感点
    /// </summary>
    /// <returns>The point coroutine.</returns>
    private IEnumerator ShowPointCoroutine()
    {
        // The flag is set first so UpdatePlant, which runs again while this coroutine waits, does
        // not restart it; it is cleared on exit so the next countdown tick can start a new loop.
        isShowCoroutineStart = true;
        // Runs only while the dialog is visible; hiding the dialog ends the loop at the next
        // check, at most one half cycle later.
        while (Visibled && isShowCoroutineStart)
        {
            showPoint = true;

            yield return new WaitForSeconds(delayShowPoint);

            showPoint = false;

            yield return new WaitForSeconds(delayShowPoint);
        }
        isShowCoroutineStart = false;
    }
    #endregion

    #region 点击事件
    /// <summary>
    /// Asks FarmMgr to harvest every ground; the view updates when results come back through the
    /// other callbacks.
    /// </summary>
    public CtlMsgObject OnGetBtn(System.Object param, System.Object paramEx)
    {
        FarmMgr.Instance.TryToGetAllFruit();

        return null;
    }
    /// <summary>
    /// 初始化农场地块的显示
    /// </summary>
    /// <param name="curFarmGid"></param>
    public void InitFarmInfo(string curFarmGid)
    {

        //隐藏子面板
        state = SHOWGROUND;
        // Returns to the plain ground view: state goes to SHOWGROUND and all three side panels are
        // hidden before the redraw starts.
        CmdTarget sf = this.GetCmdTarget("ShopInfo");
        sf.Visibled = false;

        sf = this.GetCmdTarget("FriendInfo");
        sf.Visibled = false;

        sf = this.GetCmdTarget("LogInfo");
        sf.Visibled = false;

        // The farm is drawn in a coroutine so the work waits until the end of the frame.
        CmdTarget.StartCoroutine(SetFarmInfo());
    }
    /// <summary>
    /// 设置农场面板及地块显示
    /// </summary>
    public IEnumerator SetFarmInfo()
    {
        // Waits a frame end, then gives up if the dialog was hidden in the meantime, so nothing is
        // drawn into a closed dialog.
        yield return new WaitForEndOfFrame();        
        if (!Visibled)
            yield break;

        SetFarmSimpleInfo();
        ShowGroundInfo();
        SetSentryInfo();
    }
    public void SetFarmSimpleInfo()
    {
        // Fills the header from two sources: action points and money from the player, experience,
        // level and owner from the current farm; the farm is used without a null check.
        Farm curFarm = FarmMgr.Instance.GetFarmByGid(FarmMgr.Instance.GetCurFarmGid());


        SgmrzPlayer player = MeMgr.Instance.GetMe();
        SendMsg("ActionPoint", UICtlMsg.CM_SET_TEXT, player.GetFFarm().ActionPoint.ToString() + "/" + player.GetFFarm().getMaxActionPoint(),0);
        // Bars get a 0 to 1 ratio, for example 3 action points of 10 gives 0.3; the float casts
        // keep it from rounding to 0 as integer division would.
        SendMsg("ActionPointPro", UICtlMsg.SLM_SET_VALUE, (float)player.GetFFarm().ActionPoint / (float)player.GetFFarm().getMaxActionPoint(),0);
        SendMsg("Cash", UICtlMsg.CM_SET_TEXT, player.GetFEconomy().Cash.ToString(),0);

        SendMsg("Exp", UICtlMsg.CM_SET_TEXT, curFarm.Exp.ToString() + "/" + curFarm.ExpToNextLevel,0);
        SendMsg("ExpPro", UICtlMsg.SLM_SET_VALUE, (float)curFarm.Exp / (float)curFarm.ExpToNextLevel,0);
        // Levels below 100 are shown as numbers, and 100 or above as the text MAX.
        if (curFarm.Level < 100)
            SendMsg("FarmLevel", UICtlMsg.CM_SET_TEXT, curFarm.Level.ToString(),0);
        else
            SendMsg("FarmLevel", UICtlMsg.CM_SET_TEXT, "MAX",0);

        SendMsg("FarmName", UICtlMsg.CM_SET_TEXT, curFarm.OwnerName + "的农场",0);

        SendMsg("GoldCoin", UICtlMsg.CM_SET_TEXT, player.GetFEconomy().GoldCoin.ToString(),0);
        // The home button is shown only while visiting another player's farm, where OnHomeBtn
        // takes the player back.
        if (FarmMgr.Instance.IsMyFarm())
        {
            SendMsg("HomeBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
        else
        {
            SendMsg("HomeBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }
    }
  
    /// <summary>
    /// Removes every state sprite that SetSignalGroundInfo, SetKuodiFlag and ShowCash may have
    /// added to one ground, so the next draw starts from a bare ground; the selection sprite is not
    /// touched here.
    /// </summary>
    private void ClearFalgInGround(int index)
    {
        CmdTarget ground = GetCmdTarget("Ground" + index);

        if (ground.GetCmdTarget("Chengzhang ( Sprite )") != null)
            ground.GetCmdTarget("Chengzhang ( Sprite )").Dispose();

        if (ground.GetCmdTarget("Chengshu ( Sprite )") != null)
            ground.GetCmdTarget("Chengshu ( Sprite )").Dispose();

        if (ground.GetCmdTarget("Chengshu1 ( Sprite )") != null)
            ground.GetCmdTarget("Chengshu1 ( Sprite )").Dispose();

        if (ground.GetCmdTarget("Kuodi ( Sprite )") != null)
            ground.GetCmdTarget("Kuodi ( Sprite )").Dispose();

        if (ground.GetCmdTarget("2 ( Sprite )") != null)
            ground.GetCmdTarget("2 ( Sprite )").Dispose();

        if (ground.GetCmdTarget("1 ( Sprite )") != null)
            ground.GetCmdTarget("1 ( Sprite )").Dispose();
    }
    /// <summary>
    /// 显示农场地块信息
    /// </summary>
    public void ShowGroundInfo()
    {
        // Resets all thirty grounds to the idle button art with hidden labels and no flags, then
        // redraws only the grounds the farm owns, so slots past the farm's ground count stay bare
        // apart from the Kuodi flag.
        Farm curFarm = FarmMgr.Instance.GetFarmByGid(FarmMgr.Instance.GetCurFarmGid());


        for (int i = 1; i <= 30; i++)
        {
            // The same sprite name is sent with message codes 122, 123 and 124;
            // SetSignalGroundInfo sends the same three codes with its own sprite names.
            SendMsg(string.Format("Ground{0}/GroundBtn{1}", i, i), 122, "ibtn_GroundBtn9_idle", 0);
            SendMsg(string.Format("Ground{0}/GroundBtn{1}", i, i), 123, "ibtn_GroundBtn9_idle", 0);
            SendMsg(string.Format("Ground{0}/GroundBtn{1}", i, i), 124, "ibtn_GroundBtn9_idle", 0);

            SendMsg(string.Format("Ground{0}/GroundLabel{1}", i, i), 3, false, 0);

            ClearFalgInGround(i);
        }
        Dictionary<int, Ground> groundDict = curFarm.GroundDict;

        foreach (int index in groundDict.Keys)
        {         
            SetSignalGroundInfo(index);
        }
        // Must run after the reset loop, since ClearFalgInGround removes any Kuodi sprite that was
        // there.
        SetKuodiFlag();
    }

    /// <summary>
    /// Puts the Kuodi sprite on the first slot past the owned grounds, which assumes the grounds
    /// are numbered 1 to Count with no gaps; for example 12 grounds puts it on Ground13, and a full
    /// set of 30 puts it nowhere.
    /// </summary>
    public void SetKuodiFlag()
    {
        Farm curFarm = FarmMgr.Instance.GetFarmByGid(FarmMgr.Instance.GetCurFarmGid());

        Dictionary<int, Ground> groundDict = curFarm.GroundDict;
        if (groundDict.Count < 30)
        {
            int index = groundDict.Count + 1;
            CmdTarget groundOb = GetCmdTarget("Ground" + index);
            if (groundOb.GetCmdTarget("Kuodi ( Sprite )") == null)
            {
                CmdTarget ob = CreateCmdTarget("Kuodi ( Sprite )", groundOb);
                ob.Pos = new Vector2(0, 30);
                ob.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// Redraws one ground from its data: clears its flags and hides its label, adds the sprite that
    /// matches its stage, then picks the button art by damage type. OnMoveFinish also calls it
    /// after a harvest animation ends.
    /// </summary>
    public void SetSignalGroundInfo(int index)
    {
        string curFarmGid = FarmMgr.Instance.GetCurFarmGid();
        string orgGid = MeMgr.Instance.GetMe().Gid;

        Farm curFarm = FarmMgr.Instance.GetFarmByGid(curFarmGid);
        Ground ground = curFarm.GetGroundByIndex(index);

        // Slots with no ground data are left as they are.
        if (ground == null)
        {
            return;
        }

        CmdTarget groundOb = GetCmdTarget("Ground" + index);
        ClearFalgInGround(index);
        SendMsg(string.Format("Ground{0}/GroundLabel{1}", index, index), 3, false, 0);


        // The stages are checked in order, so a ground that is growing never gets the ripe sprites
        // even if both flags were set.
        if (ground.IsPlanting)
        {
            if (groundOb.GetCmdTarget("Chengzhang ( Sprite )") == null)
            {
                CmdTarget ob = CreateCmdTarget("Chengzhang ( Sprite )", groundOb);
                ob.Pos = new Vector2(0, 30);
                ob.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        else if (ground.IsWaitGet)
        {
            if (groundOb.GetCmdTarget("Chengshu ( Sprite )") == null)
            {
                CmdTarget ob = CreateCmdTarget("Chengshu ( Sprite )", groundOb);
                ob.Pos = new Vector2(0, 30);
                ob.GetComponent<UISprite>().MakePixelPerfect();
            }

            // The bobbing ripe marker shows on the owner's own farm always, and on another farm
            // only while the ground has not been stolen from.
            if (curFarmGid.Equals(orgGid) || !ground.IsBeSteal)
            {
                if (groundOb.GetCmdTarget("2 ( Sprite )") == null)
                {
                    CmdTarget ob = CreateCmdTarget("2 ( Sprite )", groundOb);
                    ob.Pos = new Vector2(0, 0);
                    ob.GetComponent<UISprite>().MakePixelPerfect();

                    // PingPong moves the marker between y 0 and y 20 and back, one second per leg,
                    // for as long as the sprite exists.
                    TweenPosition tp = ob.AddComponent<TweenPosition>();
                    tp.style = UITweener.Style.PingPong;
                    tp.from = new Vector2(0, 0);
                    tp.to = new Vector2(0, 20);
                    tp.duration = 1.0f;
                    tp.Reset();
                    tp.Play(true);
                }
            }

            SendMsg(string.Format("Ground{0}/GroundLabel{1}", index, index), 3, true,0);
            // The label shows current and maximum fruit cash as "current/max", for example
            // "40/60".
            SendMsg(string.Format("Ground{0}/GroundLabel{1}", index, index), 7, ground.GetCurFruitCash() + "/" + ground.GetMaxFruitCash(),0);
        }

        // The bobbing "1" marker shows only on another player's farm, and only when the ground is
        // not waiting to be picked or has been stolen from already, which matches the order of
        // checks in OnGroundClick for others' grounds.
        if (ground.DamageType == GlobalConst.GROUND_DAMAGE_TYPE_GANHAN)
        {
            if (!FarmMgr.Instance.GetCurFarmGid().Equals(MeMgr.Instance.GetMe().Gid))
            {
                if (!ground.IsWaitGet || ground.IsBeSteal)
                {
                    if (groundOb.GetCmdTarget("1 ( Sprite )") == null)
                    {
                        CmdTarget ob = CreateCmdTarget("1 ( Sprite )", groundOb);
                        ob.Pos = new Vector2(0, 0);
                        ob.GetComponent<UISprite>().MakePixelPerfect();

                        TweenPosition tp = ob.AddComponent<TweenPosition>();
                        tp.style = UITweener.Style.PingPong;
                        tp.from = new Vector2(0, 0);
                        tp.to = new Vector2(0, 20);
                        tp.duration = 1.0f;
                        tp.Reset();
                        tp.Play(true);
                    }
                }
            }

            SendMsg(string.Format("Ground{0}/GroundBtn{1}", index, index), 122, "ibtn_GroundBtn1_idle", 0);
            SendMsg(string.Format("Ground{0}/GroundBtn{1}", index, index), 123, "ibtn_GroundBtn1_idle", 0);
            SendMsg(string.Format("Ground{0}/GroundBtn{1}", index, index), 124, "ibtn_GroundBtn1_idle", 0);
        }
        else
        {
            SendMsg(string.Format("Ground{0}/GroundBtn{1}", index, index), 122, "ibtn_GroundBtn15_idle", 0);
            SendMsg(string.Format("Ground{0}/GroundBtn{1}", index, index), 123, "ibtn_GroundBtn15_idle", 0);
            SendMsg(string.Format("Ground{0}/GroundBtn{1}", index, index), 124, "ibtn_GroundBtn15_idle", 0);
        }
    }

    /// <summary>
    /// The sentry button is shown only when the current farm has a sentry; the farm is used without
    /// a null check.
    /// </summary>
    public void SetSentryInfo()
    {
        Farm curFarm = FarmMgr.Instance.GetFarmByGid(FarmMgr.Instance.GetCurFarmGid());

        if (curFarm.sentry != null)
        {
            SendMsg("SentryBtn", UICtlMsg.CM_SET_VISIBLED, true,0);
        }
        else
        {
            SendMsg("SentryBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
    }

    /// <summary>
    /// 显示商店信息
    /// </summary>
    private void ShowShopInfo()
    {
        // Draws the page of shopInfoList that starts at showPos into the two slots, rebuilds
        // indexToShopInfo, hides unused slots and writes the page counter. Nothing happens until a
        // list has been loaded.
        if (shopInfoList == null)
            return;

        Farm curFarm = FarmMgr.Instance.GetFarmByGid(FarmMgr.Instance.GetCurFarmGid());
        if (curFarm == null)
            return;

        // Last is shown only past the first page; Next only while entries remain after this page,
        // for example 5 entries and showPos 2 gives 2 + 2 < 5, so Next shows.
        if (showPos > 0)
        {
            SendMsg("ShopInfo/LastBtn", UICtlMsg.CM_SET_VISIBLED, true,0);
        }
        else
            SendMsg("ShopInfo/LastBtn", UICtlMsg.CM_SET_VISIBLED, false,0);

        if (showPos + SHOPSHOWNUM < shopInfoList.Count)
        {
            SendMsg("ShopInfo/NextBtn", UICtlMsg.CM_SET_VISIBLED, true,0);
        }
        else
            SendMsg("ShopInfo/NextBtn", UICtlMsg.CM_SET_VISIBLED, false,0);


        int i = 0;
        indexToShopInfo.Clear();
        // The bound stops at the last entry, for example 5 entries and showPos 4 fills only slot
        // 1.
        for (i = 0; i < System.Math.Min(SHOPSHOWNUM, shopInfoList.Count - showPos); i++)
        {
            FarmShowInfo showInfo = shopInfoList[i + showPos];

            // Three kinds of entry: ITEM and SENTRY show a Use button, and anything else is loaded
            // as crop data with a Plant button.
            if (showInfo.type == (int)DataType.ITEM)
            {
                ItemData itemData = LoadObjectMgr.Instance.GetObjectData<ItemData>(showInfo.classId);
                int itemNum = ItemMgr.Instance.GetItemAmount(showInfo.classId);
                        
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 3, true,0);
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 1091, itemImgs.GetComponent<UIAtlas>(),0);
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 90, itemData.Icon,0);
                IAtlas.Sprite sprite = itemImgs.GetComponent<UIAtlas>().GetSprite(itemData.Icon);
                // Codes 1091 and 90 set the atlas and icon name; code 1092 gets the sprite's outer
                // size scaled by 0.6, for example 100 by 50 becomes 60 by 30.
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 1092, (float)(sprite.outer.width * 0.6f), (float)(sprite.outer.height * 0.6f));

                SendMsg(string.Format("ShopInfo/Use{0}Btn", i + 1), 3, true,0);
                SendMsg(string.Format("ShopInfo/Plant{0}Btn", i + 1), 3, false,0);
                SendMsg(string.Format("ShopInfo/LevelLimit{0} ( Sprite )", i + 1), 3, false, 0);

                string text = string.Empty;
                text = "名字:" + itemData.Name + "\n\n";
                text += "军令:" + itemData.JunLing + "\n\n";
                text += "说明:" + itemData.Desc;
                SendMsg(string.Format("ShopInfo/ItemLabel{0}", i + 1), 3, true,0);
                SendMsg(string.Format("ShopInfo/ItemLabel{0}", i + 1), 7, text,0);
                
                // The stock label names end in ItemLabe, not ItemLabel, and are numbered 3 and 4,
                // so slot i + 1 uses ItemLabe{i + 3}.
                SendMsg(string.Format("ShopInfo/ItemLabe{0}", i + 3), 3, true,0);
                SendMsg(string.Format("ShopInfo/ItemLabe{0}", i + 3), 7, "已有:" + itemNum.ToString(),0);

                        //如果是种子且数量为0，启用“去商场购买按钮”
                if ((itemData.ClassId == (int)ItemDef.ITEM_FERTILIZER_COMMON) && 0 == itemNum)
                {
                    SendMsg(string.Format("ShopInfo/Use{0}Btn", i + 1), 120, true,0);
                }
                else
                {
                    SendMsg(string.Format("ShopInfo/Use{0}Btn", i + 1), 120, false,0);
                }
            }
            else if (showInfo.type == (int)DataType.SENTRY)
            {
                SentryData sentryData = LoadObjectMgr.Instance.GetObjectData<SentryData>(showInfo.classId);

                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 3, true,0);
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 1091, itemImgs.GetComponent<UIAtlas>(),0);
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 90, sentryData.Icon,0);
                IAtlas.Sprite sprite = itemImgs.GetComponent<UIAtlas>().GetSprite(sentryData.Icon);
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 1092, (float)(sprite.outer.width * 0.6f), (float)(sprite.outer.height * 0.6f));

                SendMsg(string.Format("ShopInfo/Use{0}Btn", i + 1), 3, true,0);
                SendMsg(string.Format("ShopInfo/Plant{0}Btn", i + 1), 3, false,0);
                SendMsg(string.Format("ShopInfo/LevelLimit{0} ( Sprite )", i + 1), 3, false,0);

                string text = string.Empty;
                text = "名字:" + sentryData.Name + "\n\n";
                text += "军令:" + sentryData.JunLing + "\n\n";
                text += "说明:" + sentryData.Desc;
                SendMsg(string.Format("ShopInfo/ItemLabel{0}", i + 1), 3, true,0);
                SendMsg(string.Format("ShopInfo/ItemLabel{0}", i + 1), 7, text,0);

                // Sentries have no stock count, so the stock label is hidden.
                SendMsg(string.Format("ShopInfo/ItemLabe{0}", i + 3), 3, false,0);
                
            }
            else
            {
                CropData cropData = LoadObjectMgr.Instance.GetObjectData<CropData>(showInfo.classId);

                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 3, true,0);
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 1091, itemImgs.GetComponent<UIAtlas>(),0);
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 90, cropData.Icon,0);
                IAtlas.Sprite sprite = itemImgs.GetComponent<UIAtlas>().GetSprite(cropData.Icon);
                SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 1092, (float)(sprite.outer.width * 0.6f), (float)(sprite.outer.height * 0.6f));

                SendMsg(string.Format("ShopInfo/Use{0}Btn", i + 1), 3, false,0);
                SendMsg(string.Format("ShopInfo/Plant{0}Btn", i + 1), 3, true,0);

                string text = string.Empty;

                text = "名字:" + cropData.Name + "\n\n";
                // The harvest line is fruit count times sell price, for example 10 fruits at 5
                // gives 50.
                text += "收获:" + cropData.FruitNumber * cropData.SellCash + "\n\n";

                string timeLabel = string.Empty;
                // PlantNeedTime is split into hour and minute parts: 150 gives 2 and 30, 120 gives
                // 2 alone, and 45 stays in minutes.
                if (cropData.PlantNeedTime / 60 > 0)
                {
                    int hur = cropData.PlantNeedTime / 60;
                    int min = cropData.PlantNeedTime % 60;

                    if (min > 0)
                        timeLabel = string.Format("种植时间：{0}小时{1}分钟", hur, min);
                    else
                        timeLabel = string.Format("种植时间：{0}小时", hur);
                }
                else
                {
                    timeLabel = string.Format("种植时间：{0}分钟", cropData.PlantNeedTime);
                }
                text += timeLabel;

                SendMsg(string.Format("ShopInfo/ItemLabel{0}", i + 1), 3, true,0);
                SendMsg(string.Format("ShopInfo/ItemLabel{0}", i + 1), 7, text,0);

                SendMsg(string.Format("ShopInfo/ItemLabe{0}", i + 3), 3, false,0);

                int vipLevel = MeMgr.Instance.GetMe().VipLevel;

                // A crop is open if the farm is high enough, or if the crop has a VIP bar above 0
                // and the player meets it; for example a crop at farm level 10 and VIP 3 is open
                // at farm level 8 with VIP 3, but a crop with VIP 0 needs level 10.
                if (curFarm.Level >= cropData.FarmLevel || (cropData.VipLevel > 0 && vipLevel >= cropData.VipLevel))
                {
                    SendMsg(string.Format("ShopInfo/LevelLimit{0} ( Sprite )", i + 1), 3, false,0);
                    SendMsg(string.Format("ShopInfo/Plant{0}Btn", i + 1), 120, false,0);
                    
                }
                else
                {
                    SendMsg(string.Format("ShopInfo/LevelLimit{0} ( Sprite )", i + 1), 3, true,0);
                    SendMsg(string.Format("ShopInfo/Plant{0}Btn", i + 1), 120, true,0);
                }
                
            }

            // Keyed by slot number, the same number OnPlantBtn and OnUseBtn parse from their
            // button names.
            indexToShopInfo.Add(i + 1, showInfo);
        }
        //清楚一下确保仅仅显示正确的项目
        for (; i < SHOPSHOWNUM; i++)
        {
            // Hides every control of each unused slot, so stale text or buttons from the previous
            // page do not stay on screen.
            SendMsg(string.Format("ShopInfo/Item{0} ( Sprite )", i + 1), 3, false,0);
            SendMsg(string.Format("ShopInfo/Use{0}Btn", i + 1), 3, false,0);
            SendMsg(string.Format("ShopInfo/Plant{0}Btn", i + 1), 3, false,0);
            SendMsg(string.Format("ShopInfo/ItemLabel{0}", i + 1), 3, false, 0);
           
            SendMsg(string.Format("ShopInfo/ItemLabe{0}", i + 3), 3, false, 0);

            SendMsg(string.Format("ShopInfo/LevelLimit{0} ( Sprite )", i + 1), 3, false, 0);
        }

        // Ceiling division gives the page count: 5 entries at 2 per page gives 3 pages, and
        // showPos 4 is page 3. An empty list gives 0 pages and a counter of 1/0.
        int maxIndex = (shopInfoList.Count + SHOPSHOWNUM - 1) / SHOPSHOWNUM;
        int curIndex = (showPos / SHOPSHOWNUM) + 1;

        SendMsg("ShopInfo/ItemNum", UICtlMsg.CM_SET_TEXT, curIndex.ToString() + "/" + maxIndex.ToString(),0);
    }

    /// <summary>
    /// Pages back through whichever list the state says is open: shop and friend lists move showPos
    /// by one page size and never go below 0, while the log moves one entry at a time.
    /// </summary>
    public CtlMsgObject OnLastBtn(System.Object param, System.Object paramEx)
    {
        if (state == SHOWBAG || state == SHOWCROP)
        {
            if (showPos <= 0)
            {
                return null;
            }

            showPos = System.Math.Max(0, showPos - SHOPSHOWNUM);
            ShowShopInfo();
        }
        else if (state == SHOWFRIEND)
        {
            if (showPos <= 0)
            {
                return null;
            }
            showPos = System.Math.Max(0, showPos - FRIENDSHOWNUM);
            ShowFriendFramInfos();
        }
        else if (state == SHOWLOG)
        {
            if (logIndex <= 0)
            {
                return null;
            }
            logIndex = logIndex - 1;
            ShowLogList();
        }

        return null;
    }
    /// <summary>
    /// Pages forward: shop and friend lists move showPos by one page when the check passes, and the
    /// log moves one entry until it reaches the last.
    /// </summary>
    public CtlMsgObject OnNextBtn(System.Object param, System.Object paramEx)
    {
        if (state == SHOWBAG || state == SHOWCROP)
        {
            if (showPos + SHOPSHOWNUM > shopInfoList.Count)
            {
                return null;
            }
            showPos = showPos + SHOPSHOWNUM;
            ShowShopInfo();
        }
        else if (state == SHOWFRIEND)
        {
            if (showPos + FRIENDSHOWNUM > friendFarmInfoList.Count)
            {
                return null;
            }
            showPos = showPos + FRIENDSHOWNUM;
            ShowFriendFramInfos();
        }
        else if (state == SHOWLOG)
        {
            if (logIndex >= logList.Count - 1)
            {
                return null;
            }
            logIndex = logIndex + 1;
            ShowLogList();
        }

        return null;
    }
    /// <summary>
    /// The group box passes the checked index in paramEx, and that index is used as the new state,
    /// so the box must be numbered with the SHOWBAG and SHOWCROP values.
    /// </summary>
    public CtlMsgObject OnShowTypeBtn(System.Object param, System.Object paramEx)
    {
        int index = int.Parse(paramEx.ToString());
        TryToChangeShopInfoByType(index);
        return null;
    }
    /// <summary>
    /// 尝试改变商场的显示
    /// </summary>
    /// <param name="_state"></param>
    public void TryToChangeShopInfoByType(int _state)
    {
        // Picking the type that is already shown does nothing, so the list and the page are kept.
        if (state == _state)
            return;

        state = _state;

        ChangeShopInfoByType();
    }
    /// <summary>
    /// Loads the list for the bag or crop state, checks the matching box, shows the shop panel,
    /// hides the others and draws from page 0. Other states return before anything on screen
    /// changes.
    /// </summary>
    public void ChangeShopInfoByType()
    {
        if (state == SHOWBAG)
        {
            shopInfoList = FarmMgr.Instance.GetAllItemShowInShop();
        }
        else if (state == SHOWCROP)
        {
            shopInfoList = FarmMgr.Instance.GetCropCanUse();
        }
        else
        {
            return;
        }
        SendMsg("ShopInfo/groundBox", UICtlMsg.GBM_SETCHECK, state, 0);
        
        CmdTarget shopOb = GetCmdTarget("ShopInfo");
        shopOb.Visibled = true;

        //隐藏子面板
        CmdTarget sf = this.GetCmdTarget("FriendInfo");
        sf.Visibled = false;

        sf = this.GetCmdTarget("LogInfo");
        sf.Visibled = false;

        showPos = 0;
        ShowShopInfo();
    }
    /// <summary>
    /// 点击菜单
    /// </summary>
    /// 
    public CtlMsgObject OnShopBtn(System.Object param, System.Object paramEx)
    {
        // A real button click passes a non-null param and toggles the panel closed when the shop
        // is already open; inner calls pass null and always open the bag, as OnGroundClick needs
        // for a growing ground.
        if (param != null)
        {
            if (state == SHOWBAG || state == SHOWCROP)
            {
                OnCloseBtn(null, null);
                return null;
            }
        }
        state = SHOWBAG;
        ChangeShopInfoByType();
        return null;
    }
    public CtlMsgObject OnHomeBtn(System.Object param, System.Object paramEx)
    {
        // Opens the player's own farm by the player's gid.
        FarmMgr.Instance.TryToOpenFarm(MeMgr.Instance.GetMe().Gid);

        return null;
    }
    public CtlMsgObject OnFriendBtn(System.Object param, System.Object paramEx)
    {
        // A second click closes the friend panel; otherwise only a request is sent, and the panel
        // opens later through ShowFriendFramInfo.
        if (state == SHOWFRIEND)
        {
            OnCloseBtn(null,null);
            return null;
        }

        FarmMgr.Instance.TryToGetFriendFarmInfo();
        return null;
    }
    /// <summary>
    /// Switches to the friend state, takes the friend list from FarmMgr, shows the friend panel
    /// alone and draws the first page.
    /// </summary>
    public void ShowFriendFramInfo()
    {
        state = SHOWFRIEND;

        friendFarmInfoList =  FarmMgr.Instance.GetFriendFarmInfoDict();

        CmdTarget frinedOb = GetCmdTarget("FriendInfo");
        frinedOb.Visibled = true;

        //隐藏子面板
        CmdTarget sf = this.GetCmdTarget("ShopInfo");
        sf.Visibled = false;

        sf = this.GetCmdTarget("LogInfo");
        sf.Visibled = false;

        showPos = 0;
        ShowFriendFramInfos();
    }
    public void ShowFriendFramInfos()
    {
        // Draws the seven-row page of friendFarmInfoList at showPos, adding or removing the Get
        // and Water sprites per row to match the flags, and keeps indexToFriendFarmInfo in step.
        if (friendFarmInfoList == null)
            return;

        if (showPos > 0)
        {
            SendMsg("FriendInfo/LastBtn", UICtlMsg.CM_SET_VISIBLED, true,0);
        }
        else
            SendMsg("FriendInfo/LastBtn", UICtlMsg.CM_SET_VISIBLED, false,0);

        if (showPos + FRIENDSHOWNUM < friendFarmInfoList.Count)
        {
            SendMsg("FriendInfo/NextBtn", UICtlMsg.CM_SET_VISIBLED, true,0);
        }
        else
            SendMsg("FriendInfo/NextBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);

        int i = 0;

        indexToFriendFarmInfo.Clear();
        for (i = 0; i < System.Math.Min(FRIENDSHOWNUM, friendFarmInfoList.Count - showPos); i++)
        {
            FriendFarmInfo shopFarmInfo = friendFarmInfoList[showPos + i];

            SendMsg(string.Format("FriendInfo/Friend{0}", i + 1), 3, true,0);

            SendMsg(string.Format("FriendInfo/Friend{0}/FriendLevel", i + 1), 7, shopFarmInfo.farmLevel.ToString(),0);
            SendMsg(string.Format("FriendInfo/Friend{0}/FriendName", i + 1), 7, shopFarmInfo.name,0);

                
            CmdTarget friendTarget = GetCmdTarget("FriendInfo/Friend" + (i + 1));
            // Icons are placed from x 60: Get at 60, and Water at 95 when Get is also shown or at
            // 60 when it is not.
            float js = 60;
            if (shopFarmInfo.canGet) 
            {
                if (friendTarget.GetCmdTarget("Get ( Sprite )") == null) 
                {
                    CmdTarget ob = CreateCmdTarget("Get ( Sprite )", friendTarget);
                    ob.Pos = new Vector2(js,0);
                    ob.GetComponent<UISprite>().MakePixelPerfect();
                }
                
                js = js+35;
            }
            else
            {
                // Sprites left over from a friend who used to be in this row are removed, because
                // rows are reused between pages.
                CmdTarget ob = friendTarget.GetCmdTarget("Get ( Sprite )");
                if (ob != null)
                    ob.Dispose();
            }

            if (shopFarmInfo.canWater)
            {
                if (friendTarget.GetCmdTarget("Water ( Sprite )") == null)
                {
                    CmdTarget ob = CreateCmdTarget("Water ( Sprite )", friendTarget);
                    ob.Pos = new Vector2(js, 0);
                    ob.GetComponent<UISprite>().MakePixelPerfect();
                }
            }
            else
            {
                CmdTarget ob = friendTarget.GetCmdTarget("Water ( Sprite )");
                if (ob != null)
                    ob.Dispose();
            }

            indexToFriendFarmInfo.Add(i + 1, shopFarmInfo);
        }
        //清楚一下确保仅仅显示准确的项目
        for (; i < FRIENDSHOWNUM; i++)
        {
            SendMsg(string.Format("FriendInfo/Friend{0}", i  + 1), 3, false,0);            
        }

        // Same ceiling division as the shop counter, for example 15 friends at 7 per row page
        // gives 3 pages.
        int maxIndex = (friendFarmInfoList.Count + FRIENDSHOWNUM - 1) / FRIENDSHOWNUM;
        int curIndex = (showPos / FRIENDSHOWNUM) + 1;

        SendMsg("FriendInfo/FriendNum", UICtlMsg.CM_SET_TEXT, curIndex.ToString() + "/" + maxIndex.ToString(),0);

    }
    /// <summary>
    /// A second click closes the log; if FarmMgr returns no list, the state and panels stay as they
    /// were.
    /// </summary>
    public CtlMsgObject OnLogBtn(System.Object param, System.Object paramEx)
    {
        if (state == SHOWLOG)
        {
            OnCloseBtn(null, null);
            return null;
        }
        logList =  FarmMgr.Instance.TryToGetOperLog();
        if(logList == null)
        {
            return null;
        }

        state = SHOWLOG;

        CmdTarget logOb = GetCmdTarget("LogInfo");
        logOb.Visibled = true;

        //隐藏子面板
        CmdTarget sf = this.GetCmdTarget("ShopInfo");
        sf.Visibled = false;

        sf = this.GetCmdTarget("FriendInfo");
        sf.Visibled = false;

        // This resets showPos; logIndex is set back to 0 by OnCloseBtn when the log panel closes.
        showPos = 0;
        ShowLogList();
        return null;
    }

    /// <summary>
    /// Shows the single entry at logIndex and sets Last and Next for its place in the list; an
    /// empty list leaves the panel untouched.
    /// </summary>
    public void ShowLogList()
    {
        if (logList == null || logList.Count == 0)
        {
            return;
        }

        if (logIndex > 0)
        {
            SendMsg("LogInfo/LastBtn", UICtlMsg.CM_SET_VISIBLED, true,0);
        }
        else
            SendMsg("LogInfo/LastBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);

        if (logIndex < logList.Count - 1)
        {
            SendMsg("LogInfo/NextBtn", UICtlMsg.CM_SET_VISIBLED, true,0);
        }
        else
            SendMsg("LogInfo/NextBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);

        SendMsg("LogInfo/LogTxt", UICtlMsg.CM_SET_TEXT, logList[logIndex],0);
    }
   
    /// <summary>
    /// Hides the panel that matches the state, resets its paging and goes back to SHOWGROUND; inner
    /// calls pass nulls to close a panel as a toggle.
    /// </summary>
    public CtlMsgObject OnCloseBtn(System.Object param, System.Object paramEx)
    {
        if (state == SHOWBAG || state == SHOWCROP)
        {
            CmdTarget farmInfo = this.GetCmdTarget("ShopInfo");
            farmInfo.Visibled = false;
            showPos = 0;
        }

        if (state == SHOWFRIEND)
        {
            CmdTarget frinedInfo = this.GetCmdTarget("FriendInfo");
            frinedInfo.Visibled = false;
            showPos = 0;
        }
        if (state == SHOWLOG)
        {
            CmdTarget logInfo = this.GetCmdTarget("LogInfo");
            logInfo.Visibled = false;
            logIndex = 0;
        }

        state = SHOWGROUND;
        return null;
    }
    /// <summary>
    /// 点击地块
    /// </summary>
    /// <param name="param"></param>
    public CtlMsgObject OnGroundClick(System.Object param, System.Object paramEx)
    {
        // Grounds do not react while the friend or log panel is open; with the shop open, a click
        // goes through and may change the shop list.
        if (state == SHOWLOG || state == SHOWFRIEND)
            return null;

        //清掉之前的选中
        SetChooseGround(-1);

        // The ground number is read from the button name after its first nine characters, for
        // example "GroundBtn12" gives 12.
        string btnName = param.ToString();
        int index = int.Parse(btnName.Substring(9, btnName.Length - 9));

        Farm curFarm = FarmMgr.Instance.GetFarmByGid(FarmMgr.Instance.GetCurFarmGid());
        Ground clickedGround = curFarm.GetGroundByIndex(index);

        //新地块
        if (clickedGround == null && index <= 30 && FarmMgr.Instance.GetCurFarmGid().Equals(MeMgr.Instance.GetMe().Gid))
        {
            FarmMgr.Instance.TryToAddGround(index);
        }
        else if (clickedGround != null)
        {
            //自家的地块
            if (FarmMgr.Instance.GetCurFarmGid().Equals(MeMgr.Instance.GetMe().Gid))
            {
                // On the player's own farm the ground's flags choose the action: an empty ground
                // is selected and the crop list opens, a growing ground is selected and the bag
                // opens, and a ripe ground is harvested.
                if (clickedGround.CanPlant)
                {
                    SetChooseGround(index);
                    if (state != SHOWCROP)
                    {
                        ShowCropInfo();
                    }
                }
                else if (clickedGround.IsPlanting)
                {
                    SetChooseGround(index);
                    if (state != SHOWBAG)
                    {
                        OnShopBtn(null, null);
                    }
                }
                else if (clickedGround.IsWaitGet)
                {
                    FarmMgr.Instance.TryToGetFruit(index);
                }
            }
            else
            {
                //别人的地块
                if (clickedGround.IsWaitGet && !clickedGround.IsBeSteal)
                {
                    FarmMgr.Instance.TryToGetFruit(index);
                }
                else if (clickedGround.DamageType == GlobalConst.GROUND_DAMAGE_TYPE_GANHAN)
                {
                    FarmMgr.Instance.TryToWaterGround(index);
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Moves the selection sprite from the old ground to the new one; -1 only clears it. The old
    /// sprite is removed before chooseGroundIndex changes so a ground never keeps a stale marker.
    /// </summary>
    private void SetChooseGround(int index)
    {
        if (chooseGroundIndex != -1)
        {
            CmdTarget chooseGround = this.GetCmdTarget("Ground" + chooseGroundIndex);
            if (chooseGround != null)
            {
                if (chooseGround.GetCmdTarget("0 ( Sprite )") != null)
                    chooseGround.GetCmdTarget("0 ( Sprite )").Dispose();
            }
        }

        chooseGroundIndex = index;

        if (chooseGroundIndex != -1)
        {
            CmdTarget newGround = this.GetCmdTarget("Ground" + chooseGroundIndex);

            if (newGround != null)
            {
                if (newGround.GetCmdTarget("0 ( Sprite )") == null)
                {
                    CmdTarget ob = CreateCmdTarget("0 ( Sprite )", newGround);
                    ob.Pos = new Vector2(0, 0);
                    ob.GetComponent<UISprite>().MakePixelPerfect();
                }
            }
        }

    }
    /// <summary>
    /// Plants the crop in the chosen slot on the selected ground, then moves the selection on. It
    /// works only with the crop list open and a ground selected.
    /// </summary>
    public CtlMsgObject OnPlantBtn(System.Object param, System.Object paramEx)
    {
        if (state != SHOWCROP)
            return null;

        if (chooseGroundIndex == -1)
        {
            return null;
        }

        string btnName = param.ToString();
        // The slot is the one character after "Plant", for example "Plant2Btn" gives 2.
        int index = int.Parse(btnName.Substring(5, 1));
        if (!indexToShopInfo.ContainsKey(index))
            return null;

        FarmShowInfo showInfo = indexToShopInfo[index];
        
        FarmMgr.Instance.TryToPlantCrop(chooseGroundIndex, showInfo.classId);

        Farm curFarm = FarmMgr.Instance.GetFarmByGid(FarmMgr.Instance.GetCurFarmGid());
        // Searches grounds 1 to the ground count for the first other ground that can be planted,
        // skipping the one just planted; if none is found, index stays -1 and the selection is
        // cleared.
        index = -1;
        for (int i = 1; i <= curFarm.GroundDict.Count; i++)
        {
            if (i == chooseGroundIndex)
                continue;

            Ground ground = curFarm.GetGroundByIndex(i);
            if(ground != null && ground.CanPlant)
            {
                index = i;
                break;
            }
        }

        SetChooseGround(index);

        return null;
    }

    public CtlMsgObject OnUseBtn(System.Object param, System.Object paramEx)
    {
        if (state != SHOWBAG)
            return null;

        string btnName = param.ToString();
        // The slot is the one character after "Use", for example "Use1Btn" gives 1; the item goes
        // to chooseGroundIndex, which may be -1 when no ground is selected.
        int index = int.Parse(btnName.Substring(3, 1));
        if (!indexToShopInfo.ContainsKey(index))
            return null;

        FarmShowInfo showInfo = indexToShopInfo[index];

        FarmMgr.Instance.TryToUseItem(chooseGroundIndex, showInfo.classId);


        return null;
    }

    public CtlMsgObject OnFriendFarmBtn(System.Object param, System.Object paramEx)
    {

        if (state != SHOWFRIEND)
            return null;

        string btnName = param.ToString();
        // The row is the one character after "Friend", for example "Friend3Btn" gives 3; this
        // takes one digit, which is enough for seven rows.
        int index = int.Parse(btnName.Substring(6, 1));
        if (!indexToFriendFarmInfo.ContainsKey(index))
            return null;

        FriendFarmInfo friendInfo = indexToFriendFarmInfo[index];


        FarmMgr.Instance.TryToOpenFarm(friendInfo.gid);
        return null;
    }

    /// <summary>
    /// Leaves the farm in FarmMgr first, then waits until the main dialog has finished opening.
    /// </summary>
    private IEnumerator OnReturnBtn(System.Object param, System.Object paramEx)
    {
        FarmMgr.Instance.LeaveFarm();
        yield return CmdTarget.StartCoroutine(MainDlg.CoroutineOpenDlg("MainLoginDlg"));
    }

    /// <summary>
    /// 显示选购作物的窗口
    /// </summary>
    private void ShowCropInfo()
    {
        // Sets the crop state directly instead of going through TryToChangeShopInfoByType, so the
        // list is reloaded even if the state already matched.
        state = SHOWCROP;
        ChangeShopInfoByType();
    }

    /// <summary>
    /// 用于处理背包道具变化
    /// </summary>
    public void HookRefreshItemInfo(int msgNo)
    {
        // Redraws the shop only when it is open on the bag, since stock counts are shown only
        // there.
        if (!Visibled)
            return;

        if (state != SHOWBAG)
            return;

        ShowShopInfo();
    }

    /// <summary>
    /// 用于处理玩家信息的变化
    /// </summary>
    public void HookUpdatePlayerInfo(int msgNo)
    {
        // Any player info change redraws the whole header, but only while the dialog is visible.
        if (!Visibled)
            return;

        SetFarmSimpleInfo();
    }
    #endregion
    #region 哨兵相关
    /// <summary>
    /// 显示哨兵信息
    /// </summary>
    /// <returns>The sentry info.</returns>
    /// <param name="param">Parameter.</param>
    /// <param name="paramEx">Parameter ex.</param>
    public CtlMsgObject OnShowSentryInfo(System.Object param, System.Object paramEx)
    {
        // Shows a prompt with the sentry's time left and catch rate; nothing happens if there is
        // no farm or no sentry.
        Farm curFarm = FarmMgr.Instance.GetFarmByGid(FarmMgr.Instance.GetCurFarmGid());
        if (curFarm == null)
            return null;

        Sentry sentry = curFarm.sentry;
        if (sentry == null)
            return null;
        // The time left is split into days, hours and minutes, for example 90061 seconds gives 1,
        // 1 and 1, which the format pads to two digits as "1天01小时01分钟".
        int secs = (int)(sentry.DisableTime - GlobalFunction.GetTime());

        int day = secs / (24 * 60 * 60);
        int hours = (secs % (24 * 60 * 60)) / (60 * 60);
        int mins = (secs % (60 * 60)) / 60;
        string str = string.Format("有效时间：{0}天{1,2:00}小时{2,2:00}分钟\n", day, hours, mins);
        str += string.Format("{0}%概率捉住小偷", sentry.CatchRate);
        GlobalFunction.Prompt(str,10);
        return null;
    }
    #endregion
    #region 收获相关
    /// <summary>
    /// 收获一个地块 数据参数map["cash"]=cash,map["index"]=index
    /// </summary>
    /// <param name="table"></param>
    public void ShowCash(System.Collections.Hashtable table)
    {
        // The table must hold boxed ints under "cash" and "index"; the unboxing casts throw if the
        // values are of any other type or missing.
        int cash = (int)table["cash"];
        int index = (int)table["index"];

        CmdTarget ground = GetCmdTarget("Ground" + index);
        if (ground == null)
            return;

        // On the player's own farm the ripe sprite is removed at once; when visiting, it stays
        // until OnMoveFinish redraws the ground.
        if (MeMgr.Instance.GetMe().Gid.Equals(FarmMgr.Instance.GetCurFarmGid()))
        {
            if (ground.GetCmdTarget("Chengshu ( Sprite )") != null)
                ground.GetCmdTarget("Chengshu ( Sprite )").Dispose();
        }

        if (ground.GetCmdTarget("2 ( Sprite )") != null)
            ground.GetCmdTarget("2 ( Sprite )").Dispose();

        // A new Chengshu1 sprite is added each time; OnMoveFinish removes it when the animation
        // ends.
        CmdTarget ob = CreateCmdTarget("Chengshu1 ( Sprite )", ground);
        ob.Pos = new Vector2(0, 30);
        ob.GetComponent<UISprite>().MakePixelPerfect();

        // The label holds the cash amount while it floats up; if the ground has no label, no
        // animation plays.
        CmdTarget label = ground.GetCmdTarget("GroundLabel" + index);
        if (ob == null || label == null)
        {
            return;
        }

        SendMsg(string.Format("Ground{0}/GroundLabel{1}", index, index), 3, true,0);
        SendMsg(string.Format("Ground{0}/GroundLabel{1}", index, index), 7, cash.ToString(),0);

        TweenPosition tp1 = ob.GetComponent<TweenPosition>();

        if (tp1 == null)
            tp1 = ob.AddComponent<TweenPosition>();

        // Both tweens run once for one second, the sprite from y 30 to 100 and the label from y
        // -12 to 58; only the label's tween has a finish callback, so cleanup runs once.
        tp1.style = UITweener.Style.Once;
        tp1.from = new Vector2(0, 30);
        tp1.to = new Vector2(0, 100);
        tp1.duration = 1.0f;

        TweenPosition tp2 = label.GetComponent<TweenPosition>();

        if (tp2 == null)
            tp2 = label.AddComponent<TweenPosition>();

        tp2.style = UITweener.Style.Once;

        tp2.onFinished = OnMoveFinish;

        //最初的状态
        tp2.from = new Vector2(0, -12);
        tp2.to = new Vector2(0, 58);
        tp2.duration = 1.0f;
        // Both tweens are reset before playing, so tweens reused from an earlier harvest start
        // again from their from positions.
        tp1.Reset();
        tp2.Reset();
        tp1.Play(true);
        tp2.Play(true);
    }
    /// <summary>
    /// Runs when the cash label's tween ends: the label's parent is the ground, so its name gives
    /// the slot, for example "Ground7" gives 7. It puts the label back at its start, clears its
    /// text, removes the Chengshu1 sprite and redraws the ground from current data.
    /// </summary>
    private void OnMoveFinish(UITweener t)
    {
        string strParent = t.gameObject.transform.parent.name;

        int index = int.Parse(strParent.Substring(6, strParent.Length - 6));

        CmdTarget ground = GetCmdTarget(strParent);
        if (ground == null)
            return;

        if (ground.GetCmdTarget("GroundLabel" + index) != null)
        {
            CmdTarget label = ground.GetCmdTarget("GroundLabel" + index);
            label.Pos = new UnityEngine.Vector2(0, -12);

            SendMsg(label.name, 7, string.Empty,0);
        }

        if (ground.GetCmdTarget("Chengshu1 ( Sprite )") != null)
            ground.GetCmdTarget("Chengshu1 ( Sprite )").Dispose();

        SetSignalGroundInfo(index);
    }
    /// <summary>
    /// 升级动画
    /// </summary>
    public void LevelUpAni()
    {
        // Runs the animation as a coroutine so the caller returns at once.
        CmdTarget.StartCoroutine(ShowLevelUpAni());
    }
    public IEnumerator ShowLevelUpAni()
    {
        CmdTarget spriteOb = GetCmdTarget("LevelUpSprite");
        if (spriteOb == null)
            yield break;

        UISpriteAnimation ani = spriteOb.GetComponent<UISpriteAnimation>();
        // The animation component is enabled and reset before each play so it starts from its
        // first frame, and it is disabled again at the end.
        ani.enabled = true;

        spriteOb.Visibled = true;

        ani.Reset();

        // Waits one frame at a time until the sprite animation ends.
        while (ani.isPlaying)
            yield return 0;

        // If the dialog was hidden while playing, the sprite is left as it is.
        if (!Visibled)
            yield break;

        if (spriteOb == null)
            yield break;

        spriteOb.Visibled = false;

        ani.enabled = false;
    }
    #endregion

}
