/*
 * Runs a seven-slot lottery wheel dialog: a flag points at the current slot, a centred image shows
 * that slot's general, and buttons start a free or paid draw or refresh the slots. Server events
 * arrive through MessageDispatcher hooks that are registered in the constructor and removed in
 * Dispose. A refresh flies all slots into the draw button and back while the icon atlases reload;
 * a draw spins the flag step by step, each tween's completion callback starting the next step,
 * until it lands on the target and a bonus box animation plays. isInLotteryAni holds back
 * refreshes that arrive during a spin, and Cleanup releases timers and atlases when the dialog
 * closes.
 */
using U2D.Communication;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.UITween;
using U2D.DesignPattern;
using System.Collections.Generic;
using U2D.Util;
using U2D.Mgrs;
using System;
using System.Collections;
using U2D.Mgrs.Log;
using UnityEngine;
using Sprite = U2D.ViewModel.Dlgs.Ctrls.Sprite;

public class LotteryDlg : EmbedDlg {
    /// <summary>
    /// Stage0 exists only as the starting lastStageState, so the first spin step always counts as a
    /// stage change and plays its sound; Stage1 to Stage3 pick the step speed and the sound.
    /// </summary>
    private enum StageState {
        Stage0,
        Stage1,
        Stage2,
        Stage3
    }

    /// <summary>
    /// Portrait atlas object from ProjectObjectMgr; the slot portraits and the bonus box portrait
    /// take their sprites and sizes from it.
    /// </summary>
    private GameObject imgs;

    /// <summary>
    /// Icon atlas names currently applied for under the owner "LotteryDlg"; LoadGeneralAtlas keeps
    /// it in step with the slots and Cleanup hands each one back.
    /// </summary>
    private List<string> generalAtlas;
    /// <summary>
    /// Timer ids; -1 means no timer was started, and Cleanup deletes a timer only when its id is
    /// not -1.
    /// </summary>
    private long refreshTimerId = -1;
    private long aniTimerId = -1;

    /// <summary>
    /// Slot 0 to 6 that the flag points at; each spin step advances it by one, wrapping from 6 to
    /// 0.
    /// </summary>
    private int curIndex;
    /// <summary>
    /// Flag angle in degrees for each slot, 50 degrees apart; indexToPosDict keeps each slot's home
    /// position.
    /// </summary>
    private Dictionary<int, int> indexToRotationDict;
    private Dictionary<int, Vector2> indexToPosDict;
    
    /// <summary>
    /// One flag per slot, set when that slot's tween finishes; the fly-out and fly-back phases each
    /// continue only once all seven are true.
    /// </summary>
    private bool[] endMove = new bool[7];
    
    /// <summary>
    /// Slot data in the same order as Lottery1..Lottery7, so list entry i belongs to control
    /// Lottery(i+1).
    /// </summary>
    private List<LotteryInfo> lotteryInfoList;

    /// <summary>
    /// True from the start of LoadGeneralAtlas until InitRotationGeneralImg runs; while it is set,
    /// tryToEndMove leaves the buttons grey.
    /// </summary>
    private bool isLoadingAtlas = false;

    /// <summary>
    /// The two rotation images swap roles on every spin step: showImg slides out downwards while
    /// hideImg slides in from above.
    /// </summary>
    private Sprite hideImg;
    private Sprite showImg;

    /// <summary>
    /// Set when a refresh arrives during a spin; DoBonusMagic replays the refresh once the bonus
    /// animation ends.
    /// </summary>
    private bool isNeedRefresh = false;

    /// <summary>
    /// Target slot and reward id read from LotteryMgr at the start of a draw; bonusId 0 means no
    /// reward to show.
    /// </summary>
    private int selectIndex;
    private int bonusId;

    /// <summary>
    /// PlayAudioClip compares these two values to decide whether a step starts a new stage.
    /// </summary>
    StageState curStageState;
    StageState lastStageState;

    bool isInLotteryAni = false;    //标志是否在抽奖动画中

    /// <summary>
    /// Wires button clicks and image presses to handlers, then hooks four server messages for the
    /// lifetime of the dialog.
    /// </summary>
    public LotteryDlg(string name, CmdTarget parent)
        : base(name, parent) {
        AddMsg(UICtlMsg.BN_CLICKED, "YaoJiangBtn", OnYaoJiangBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "RefreshBtn", OnRefreshBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "JunLingBtn", OnJunLingBtn);
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "TjBtn", OnTjBtn);
		// Both rotation images share one handler, so pressing either one shows the last reward.
		AddCoroutineMsg(UICtlMsg.STN_PRESS, "Panel/GeneralImg0 ( Sprite )", OnShowBonsuGeneralInfo);
        AddCoroutineMsg(UICtlMsg.STN_PRESS, "Panel/GeneralImg1 ( Sprite )", OnShowBonsuGeneralInfo);

        // Lets other code ask through LD_GET_LOTTERY_FLAG whether a spin is running; see
        // OnGetLotteryFlag.
        AddMsg(UICtlMsg.LD_GET_LOTTERY_FLAG, OnGetLotteryFlag);

        MessageDispatcher.RegisterHook(MessageCode.MSG_REFRESH_LOTTERY_CODE, HookRefreshLotteryList);
        MessageDispatcher.RegisterHook(MessageCode.MSG_SHIELD_LOTTERY_CODE, HookShieldLottery);
        MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookPlayerInfo);
        MessageDispatcher.RegisterHook(MessageCode.MSG_DO_LOTTERY_CODE, MsgDoLottery);
    }

    public override void Dispose() {
        MessageDispatcher.UnregisterHook(MessageCode.MSG_REFRESH_LOTTERY_CODE, HookRefreshLotteryList);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_SHIELD_LOTTERY_CODE, HookShieldLottery);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookPlayerInfo);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_DO_LOTTERY_CODE, MsgDoLottery);
        
        base.Dispose();
    }

    /// <summary>
    /// Builds the dialog in a fixed order: curIndex and the two dictionaries must be ready before
    /// SetGeneralImg and the flag rotation use them.
    /// </summary>
    public override bool Create() {
        if (false == base.Create())
            return false;
        
        // Read before SetGeneralImg, which may move it past a slot that cannot be selected.
        curIndex = Singleton<LotteryMgr>.Instance.GetCurIndex();

        AudioClipUtil.LoadAudioClip("get-bonus", AudioType.WAV);
        AudioClipUtil.LoadAudioClip("lotty-hold1", AudioType.WAV);
        AudioClipUtil.LoadAudioClip("lotty-hold2", AudioType.WAV);
        AudioClipUtil.LoadAudioClip("lotty-hold3", AudioType.WAV);
        AudioClipUtil.LoadAudioClip("level-up", AudioType.WAV);

        imgs = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
        
        //加入按钮动效        
        UITweenUtil.AddButtonTween(GetCmdTarget("YaoJiangBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("JunLingBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("RefreshBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("TjBtn"));
        
        generalAtlas = new List<string>();
        // Slot home positions are captured here, before any fly animation can move the slots.
        InitIndexToRotationDict();

        CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));
        ShowJunLing();
        ShowBtn();
        InitRefreshTimer();

        // Each slot portrait gets a collider so it can be pressed, and is renamed to its 1-based
        // number; OnClickGeneral parses its param as that number and subtracts one to index
        // lotteryInfoList.
        for (int i = 1; i <= 7; ++i) {
            CmdTarget sub = GetCmdTarget("Lottery" + i);
            CmdTarget img = sub.GetCmdTarget("gImg ( Sprite )");
            img.name = i.ToString();
            img.AddComponent<BoxCollider>().size = new Vector3(1.0F, 1.0F, 0.0F);
            img.GetComponent<BoxCollider>().center = new Vector3(0.0F, 0.0F, -0.05F);
            sub.AddCoroutineMsg(UICtlMsg.STN_PRESS, img.name, OnClickGeneral);
        }

        SetFreeTimesInfo();        
        
        CmdTarget yaojiangFlag = GetCmdTarget("YaoJiangFlag");
        // Runs before the flag rotation below, so the flag uses curIndex after any skip over a
        // slot that cannot be selected.
        SetGeneralImg();
        // Rotate adds the slot's angle to the flag's current rotation instead of setting it
        // absolutely.
        yaojiangFlag.GetComponent<Transform>().Rotate(new Vector3(0.0F, 0.0F, indexToRotationDict[curIndex]));

        // The icon atlases are requested only after the opening tween completes, in its callback.
        GlobalFunction.TweenOpenDlg(this,
            () => { 
                    LoadGeneralAtlas();
                    Singleton<GuideMgr>.Instance.TryGuideLotteryTip(); 
                  });

        // The dialog's Magic sprite stays hidden until ShowRotationMagic shows it after a reward.
        SendMsg("Magic ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        return true;
    }
    
    /// <summary>
    /// Slot 0 sits at 330 degrees and each later slot 50 degrees less, for example slot 3 at 180
    /// and slot 6 at 30.
    /// </summary>
    private void InitIndexToRotationDict() {
        indexToRotationDict = new Dictionary<int, int>();
        indexToRotationDict.Add(6, 30);
        indexToRotationDict.Add(5, 80);
        indexToRotationDict.Add(4, 130);
        indexToRotationDict.Add(3, 180);
        indexToRotationDict.Add(2, 230);
        indexToRotationDict.Add(1, 280);
        indexToRotationDict.Add(0, 330);

        indexToPosDict = new Dictionary<int, Vector2>();
        indexToPosDict.Add(0, GetCmdTarget("Lottery1").Pos);
        indexToPosDict.Add(1, GetCmdTarget("Lottery2").Pos);
        indexToPosDict.Add(2, GetCmdTarget("Lottery3").Pos);
        indexToPosDict.Add(3, GetCmdTarget("Lottery4").Pos);
        indexToPosDict.Add(4, GetCmdTarget("Lottery5").Pos);
        indexToPosDict.Add(5, GetCmdTarget("Lottery6").Pos);
        indexToPosDict.Add(6, GetCmdTarget("Lottery7").Pos);
    }

    /// <summary>
    /// Hides the general info dialog if it is open, resets the spin state so a reopened dialog does
    /// not hold back refreshes, deletes both timers and returns the atlases held under
    /// "LotteryDlg".
    /// </summary>
    public override void Cleanup(CtlContext ctx) {
        if (DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_SET_VISIBLED, false);

        bonusId = 0;
        isInLotteryAni = false;     //关闭界面的时候重设该状态

        if (refreshTimerId != -1) {
            TimerUtil.DeleteTimer(refreshTimerId);
        }

        Singleton<DynamicAtlasMgr>.Instance.Back("yingzizhan_box", "LotteryDlg");
        if (generalAtlas != null) {
            foreach (string str in generalAtlas) {
                Singleton<DynamicAtlasMgr>.Instance.Back(str, "LotteryDlg");
            }
            generalAtlas.Clear();
        }

        if (aniTimerId != -1) {
            TimerUtil.DeleteTimer(aniTimerId);
        }
        base.Cleanup(ctx);
    }

    /// <summary>
    /// Exactly one draw button is shown: the free one when free draws remain, the paid one when the
    /// count is zero or below.
    /// </summary>
    public void ShowBtn() {
        int freeTimes = Singleton<LotteryMgr>.Instance.GetFreeTimes();
        SendMsg("YaoJiangBtn", UICtlMsg.CM_SET_VISIBLED, freeTimes > 0);
        SendMsg("JunLingBtn", UICtlMsg.CM_SET_VISIBLED, freeTimes <= 0);
    }

    public void ShowJunLing() {
        SendMsg("JunLing", UICtlMsg.CM_SET_TEXT, Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin.ToString());
    }

    /// <summary>
    /// The returned id is kept so Cleanup can delete this timer.
    /// </summary>
    private void InitRefreshTimer() {
        refreshTimerId = TimerUtil.SetTimer(0, 500, UpdateRefreshTimer, null);
    }

    /// <summary>
    /// When no time is left the label keeps its last text.
    /// </summary>
    private void UpdateRefreshTimer(object state) {
        long leftTime = Singleton<LotteryMgr>.Instance.GetNextRefreshTime();
        if (leftTime <= 0) 
            return;
        string result = GlobalFunction.UpdateLeftTime(leftTime, string.Empty);
        SendMsg("RefreshTime", UICtlMsg.CM_SET_TEXT, result);
    }

    /// <summary>
    /// Passes true to TryToDoLottery, where OnJunLingBtn passes false; the dialog only reacts to
    /// the result when MSG_DO_LOTTERY_CODE reaches MsgDoLottery.
    /// </summary>
    public CtlMsgObject OnYaoJiangBtn(object param, object paramEx) {
        Singleton<GuideMgr>.Instance.CSWhenClickYaoJiang();

        Singleton<LotteryMgr>.Instance.TryToDoLottery(true);
        return null;
    }

    public CtlMsgObject OnJunLingBtn(object param, object paramEx) {
        Singleton<GuideMgr>.Instance.CSWhenClickYaoJiang();

        Singleton<LotteryMgr>.Instance.TryToDoLottery(false);
        return null;
    }

    public CtlMsgObject OnRefreshBtn(object param, object paramEx) {
        Singleton<LotteryMgr>.Instance.TryToRefreshLottery();
        return null;
    }

    public IEnumerator OnTjBtn(object param, object paramEx) {
        MainDlg.OpenDlg("TuJianDlg");
        yield break;
    }

    /// <summary>
    /// The cost label reads "无" while free draws remain, otherwise the gold-coin price with "军令".
    /// </summary>
    private void SetFreeTimesInfo() {
        int freeTimes = Singleton<LotteryMgr>.Instance.GetFreeTimes();
        SendMsg("FreeTime", UICtlMsg.CM_SET_TEXT, freeTimes.ToString());

        if (freeTimes > 0) {
            SendMsg("YaoJiang", UICtlMsg.CM_SET_TEXT, "无");
        } else {
            SendMsg("YaoJiang", UICtlMsg.CM_SET_TEXT, GlobalConst.LOTTERY_DO_GOLDCOIN  + "军令");
        }
    }

    /// <summary>
    /// Copies the manager's list, then fills each slot with its portrait at 0.75 of the sprite's
    /// size, its name and a frame that depends on canSelect. If the slot under the flag cannot be
    /// selected, curIndex moves on by one. The loop reaches that next slot later, so unselectable
    /// runs are skipped in turn: with curIndex 2 and slots 2 and 3 blocked, it moves to 3 and then
    /// to 4. Blocked slot 6 wraps to 0, which the loop has already passed.
    /// </summary>
    private void SetGeneralImg() {
        lotteryInfoList = new List<LotteryInfo>(Singleton<LotteryMgr>.Instance.getAllLotteryList());

        for (int i = 0; i < lotteryInfoList.Count; i++) {
            LotteryInfo info = lotteryInfoList[i];
            GeneralData generalData = Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<GeneralData>(info.classId);

            SendMsg(string.Format("Lottery{0}/{1}", i + 1, i + 1), UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>());
            
            string iconName = generalData.Portrait;
            SendMsg(string.Format("Lottery{0}/{1}",i + 1,i + 1), UICtlMsg.SPM_SET_SPRITE, iconName);
            IAtlas.Sprite sp = imgs.GetComponent<UIAtlas>().GetSprite(iconName);

            SendMsg(string.Format("Lottery{0}/{1}", i + 1, i + 1), UICtlMsg.STM_SET_SCALE, sp.outer.width * 0.75F, sp.outer.height * 0.75F);
            SendMsg(string.Format("Lottery{0}/Name", i + 1), UICtlMsg.CM_SET_TEXT, generalData.Name);
            if (info.canSelect) {
                SendMsg(string.Format("Lottery{0}/Img ( Sprite )", i + 1), UICtlMsg.SPM_SET_SPRITE, "Lottery7_slc_gImg");
            } else {
                SendMsg(string.Format("Lottery{0}/Img ( Sprite )", i + 1), UICtlMsg.SPM_SET_SPRITE, "Lottery2_slc_Img");
            }

            if (curIndex == i) {
                if (!info.canSelect) {
                    curIndex = (curIndex + 1) % 7;

                    CmdTarget t1 = GetCmdTarget("YaoJiangFlag");
                    // Sets the rotation absolutely, unlike the relative Rotate in Create.
                    t1.GetComponent<Transform>().localRotation = Quaternion.Euler(new Vector3(0.0F, 0.0F, indexToRotationDict[curIndex]));
                    SendMsg(string.Format("Lottery{0}/Press ( Sprite )", i + 1), UICtlMsg.CM_SET_VISIBLED, false);

                    // showImg is null until the icon atlases have loaded once; before that only
                    // the flag moves.
                    if (null != showImg) {
                        SetRotationImgInfo(showImg, curIndex);    
                    }
                } else {
                    SendMsg(string.Format("Lottery{0}/Press ( Sprite )", i + 1), UICtlMsg.CM_SET_VISIBLED, true);

                    string name = generalData.Name;
                    string quality = "随机";
                    // The value from GetCurBonusId is held in goldCoinPrice; when it is non-zero
                    // and a ShowGeneral exists, the name and quality labels show that reward
                    // coloured by quality, otherwise the slot's general and "随机".
                    int goldCoinPrice = Singleton<LotteryMgr>.Instance.GetCurBonusId();
                    if (goldCoinPrice != 0) {
                        ShowGeneral genaral = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(goldCoinPrice);
                        if (genaral != null) {
                            name = GlobalFunction.GetGeneralNameDescByColor(genaral.quality, genaral.name);
                            quality = GlobalFunction.GetGeneralNameDescByColor(genaral.quality, GlobalFunction.GetDescByQuality(genaral.quality) + genaral.star + "星");
                        }
                    }
                    SendMsg("Name", UICtlMsg.CM_SET_TEXT, name);
                    SendMsg("Quality", UICtlMsg.CM_SET_TEXT, quality);
                }
            } else {
                SendMsg(string.Format("Lottery{0}/Press ( Sprite )", i + 1), UICtlMsg.CM_SET_VISIBLED, false);
            }
        }
    }

    /// <summary>
    /// Computes which icon atlases to keep, add and release. removeList starts as everything held
    /// and loses each icon that is still needed. Example: held {A, B}, slots need {B, C};
    /// generalAtlas becomes {A, B, C} and is applied for, then A is removed and handed back,
    /// leaving {B, C}. The Contains check keeps an icon shared by two slots from being added twice.
    /// </summary>
    private void LoadGeneralAtlas() {
        if (null == lotteryInfoList)
            return;

        isLoadingAtlas = true;

        // Both rotation images stay hidden until InitRotationGeneralImg shows them once the
        // atlases load.
        SendMsg("Panel/GeneralImg0 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("Panel/GeneralImg1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);

        List<string> removeList = new List<string>(generalAtlas);

        foreach (LotteryInfo info in lotteryInfoList) {
            GeneralData generalData = Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<GeneralData>(info.classId);
            string iconName = generalData.Icon;
            if (generalAtlas.Contains(iconName)) {
                removeList.Remove(iconName);
            } else {
                generalAtlas.Add(iconName);
            }
        }

        Singleton<DynamicAtlasMgr>.Instance.ApplyFor(generalAtlas, "LotteryDlg", (bool isDirect) => {
            InitRotationGeneralImg();
        }, () => {
            Singleton<U2D.Mgrs.Log.LogManager>.Instance.LogError("无法加载武将资源");
        });

        if (removeList.Count > 0) {
            foreach (string str in removeList) {
                generalAtlas.Remove(str);
                Singleton<DynamicAtlasMgr>.Instance.Back(str, "LotteryDlg");
            }
            removeList.Clear();
        }
    }

    /// <summary>
    /// Skipped if the dialog closed during the load. Resets both images to the centre with only
    /// showImg visible, which is the layout the spin steps start from.
    /// </summary>
    private void InitRotationGeneralImg() {
        if (!Visibled)
            return;

        showImg = GetCmdTarget<Sprite>("Panel/GeneralImg0 ( Sprite )");
        hideImg = GetCmdTarget<Sprite>("Panel/GeneralImg1 ( Sprite )");

        showImg.Pos = new Vector2(0.0F, 0.0F);
        showImg.Visibled = true;
        hideImg.Pos = new Vector2(0.0F, 0.0F);
        hideImg.Visibled = false;

        SetRotationImgInfo(showImg, curIndex);

        isLoadingAtlas = false;
        // The slots' fly-back may have ended during the load; tryToEndMove then left the buttons
        // grey for this method to switch back.
        if (Array.TrueForAll(endMove, moved => moved)) {
            SendMsg("YaoJiangBtn", UICtlMsg.BM_SET_GRAY, false);
            SendMsg("JunLingBtn", UICtlMsg.BM_SET_GRAY, false);
            SendMsg("RefreshBtn", UICtlMsg.BM_SET_GRAY, false);
        }
    }

    /// <summary>
    /// Sets sprite t to the general of slot index, taken from that general's icon atlas and scaled
    /// to 0.55 of the sprite's size. If the atlas is not loaded, Take returns null and t keeps its
    /// old image.
    /// </summary>
    private void SetRotationImgInfo(Sprite t, int index) {
        LotteryInfo info = lotteryInfoList[index];
        GeneralData generalData = Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<GeneralData>(info.classId);

        string iconName = Singleton<GeneralMgr>.Instance.GetGeneralImgName(info.classId, 1, 1);

        GameObject go = Singleton<DynamicAtlasMgr>.Instance.Take(generalData.Icon);
        if (null == go) {
            return;
        }
        t.OnSetUIAtlas(go.GetComponent<UIAtlas>());
        t.OnSetSprite(iconName);
        IAtlas.Sprite sp = go.GetComponent<UIAtlas>().GetSprite(iconName);
        t.OnSetScale(sp.outer.width * 0.55F, sp.outer.height * 0.55F);
    }

    /// <summary>
    /// Ignored while hidden and held back while a spin runs. Otherwise it greys all three buttons,
    /// reloads the atlases and starts the fly animation. The buttons come back from whichever
    /// finishes last: tryToEndMove, or InitRotationGeneralImg after the atlases load.
    /// </summary>
    public void HookRefreshLotteryList(int msgNo) {
        if (!Visibled)
            return;

        if (isInLotteryAni) {
            isNeedRefresh = true;
            return;
        }
        isNeedRefresh = false;

        SetFreeTimesInfo();
        ShowBtn();

        SendMsg("YaoJiangBtn", UICtlMsg.BM_SET_GRAY, true);
        SendMsg("JunLingBtn", UICtlMsg.BM_SET_GRAY, true);
        SendMsg("RefreshBtn", UICtlMsg.BM_SET_GRAY, true);

        // The new slot data is applied by SetGeneralImg only after all slots have flown out, so
        // the change is not visible mid-flight.
        lotteryInfoList = Singleton<LotteryMgr>.Instance.getAllLotteryList();

        LoadGeneralAtlas();

        StarMoveAni();
    }

    /// <summary>
    /// Each slot shrinks to zero, moves to the draw button and fades out over 0.6 seconds; the
    /// fade's callback reports each slot to tryToStartNextMove.
    /// </summary>
    public void StarMoveAni() {
        Vector2 toPos = GetCmdTarget("YaoJiangBtn").Pos;
        for (int i = 1; i <= 7; i++) {
            endMove[i - 1] = false;
            CmdTarget subT = GetCmdTarget("Lottery" + i);

            UITweenUtil.TweenUIScale(subT, new TweenParam<Vector3>(new Vector3(1.0F, 1.0F, 1.0F), UITweenUtil.SCALE_ZERO, 0.6F));
            UITweenUtil.TweenUIPosition(subT, new TweenParam<Vector2>(subT.Pos, toPos, 0.6F));
            UITweenUtil.TweenUIAlpha(subT, new TweenParam<float>(1, 0, 0.6F, 0, tryToStartNextMove));
        }
        AudioClipUtil.PlaySound("get-bonus");
    }

    public void tryToStartNextMove(CmdTarget t) {
        // The slot number comes from the last character of the control name, for example
        // "Lottery4" gives 4, so this works only for single-digit slots.
        int indexEnd = int.Parse(t.name.Substring(t.name.Length - 1, 1));
        endMove[indexEnd - 1] = true;   //在cocos里面模拟table包含某个key的时候，value为true才算是包含，这里采用该方式
        for (int i = 0; i < 7; i++) {
            if (false == endMove[i])
                return;
        }

        // All seven slots are now invisible, so the new data is filled in before they fly back to
        // their home positions after a 0.2 second delay.
        SetGeneralImg();

        for (int i = 0; i < 7; i++) {
            endMove[i] = false;
            CmdTarget subT = GetCmdTarget("Lottery" + (i + 1));
            UITweenUtil.TweenUIScale(subT, new TweenParam<Vector3>(UITweenUtil.SCALE_ZERO, new Vector3(1.0F, 1.0F, 1.0F), 0.6F, 0.2F));
            UITweenUtil.TweenUIPosition(subT, new TweenParam<Vector2>(subT.Pos, indexToPosDict[i], 0.6F, 0.2F));
            UITweenUtil.TweenUIAlpha(subT, new TweenParam<float>(0, 1, 0.6F, 0.2F, tryToEndMove));
        }
    }

    /// <summary>
    /// Counts the fly-back completions the same way; when all seven are back, the buttons are
    /// enabled unless the atlases are still loading.
    /// </summary>
    public void tryToEndMove(CmdTarget t) {
        int indexEnd = int.Parse(t.name.Substring(t.name.Length - 1, 1));
        endMove[indexEnd - 1] = true;
        for (int i = 0; i < 7; i++) {
            if (false == endMove[i])
                return;
        }

        if (false == isLoadingAtlas) {
            SendMsg("YaoJiangBtn", UICtlMsg.BM_SET_GRAY, false);
            SendMsg("JunLingBtn", UICtlMsg.BM_SET_GRAY, false);
            SendMsg("RefreshBtn", UICtlMsg.BM_SET_GRAY, false);
        }
    }

    /// <summary>
    /// Starts a spin from the server's result. Only the cost label is updated here; the draw
    /// buttons swap in DoBonusMagic once the reward has been shown.
    /// </summary>
    private void DoLottery() {
        isInLotteryAni = true;

        selectIndex = Singleton<LotteryMgr>.Instance.GetCurIndex();
        bonusId = Singleton<LotteryMgr>.Instance.GetCurBonusId();

        SetFreeTimesInfo();

        SendMsg("YaoJiangBtn", UICtlMsg.BM_SET_GRAY, true);
        SendMsg("JunLingBtn", UICtlMsg.BM_SET_GRAY, true);
        SendMsg("RefreshBtn", UICtlMsg.BM_SET_GRAY, true);

        int leftUnit = 0;
        // When the target equals the current slot, leftUnit is 7 instead of 0, adding a lap:
        // curIndex 3 and selectIndex 3 give times 56, while curIndex 5 and selectIndex 2 give 4.
        if (selectIndex > curIndex) {
            leftUnit = selectIndex - curIndex;
        } else {
            leftUnit = 7 + selectIndex - curIndex;
        }

        // A full spin is seven laps of seven slots plus the distance to the target. Example:
        // curIndex 2, selectIndex 5 gives leftUnit 3 and times 52.
        int times = 49 + leftUnit;
        int stage1Times = 7;
        int stage2Times = 7;
        int stage3Times = times - stage1Times - stage2Times;

        curStageState = StageState.Stage1;
        lastStageState = StageState.Stage0;
        // The last two arguments go in as stage2Times=stage3Times and stage3Times=stage2Times,
        // so the spin runs 7 fast, then the remainder (38 of 52) steady, then 7 slowing steps.
        StartDoLotteryAni(0.25F, 0, stage1Times, stage3Times, stage2Times);
    }

    /// <summary>
    /// The hold sound plays on entering Stage1 or Stage3, but on every step while in Stage2.
    /// </summary>
    private void PlayAudioClip() {
        if ( (curStageState != lastStageState) || curStageState == StageState.Stage2) {
            switch (curStageState) {
                case StageState.Stage1:
                    AudioClipUtil.PlaySound("lotty-hold1");
                    break;
                case StageState.Stage2:
                    AudioClipUtil.PlaySound("lotty-hold2");
                    break;
                case StageState.Stage3:
                    AudioClipUtil.PlaySound("lotty-hold3");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Runs one step: highlights slot curIndex, clears the previous slot's highlight, swaps the two
    /// images, then tweens the flag to the next slot while the images slide. The flag tween's
    /// callback advances curIndex and times and calls this method again. In Stage1 each step is
    /// 0.033 s shorter, so 0.25 falls to 0.052 by step 6; Stage2 keeps that speed; Stage3 adds 0.06
    /// s each step.
    /// </summary>
    public void StartDoLotteryAni(float duration, int times, int stage1Times, int stage2Times, int stage3Times) {
        PlayAudioClip();

        LotteryInfo lastInfo = lotteryInfoList[curIndex];
        // Previous slot, wrapping: curIndex 0 gives 6.
        int lastIndex = (curIndex + 6) % 7;

        SendMsg(string.Format("Lottery{0}/Press ( Sprite )", lastIndex + 1), UICtlMsg.CM_SET_VISIBLED, false);
        if (lastInfo.canSelect) {
            SendMsg(string.Format("Lottery{0}/Press ( Sprite )", curIndex + 1), UICtlMsg.CM_SET_VISIBLED, true);
        }
        
        SendMsg("Name", UICtlMsg.CM_SET_TEXT, Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<GeneralData>(lastInfo.classId).Name);
        SendMsg("Quality", UICtlMsg.CM_SET_TEXT, "随机");

        Sprite tmpImg = showImg;
        showImg = hideImg;
        hideImg = tmpImg;

        // Because times counts 49 + leftUnit steps, times reaches the total exactly when curIndex
        // reaches selectIndex, and the spin stops there.
        if (times >= stage1Times + stage2Times + stage3Times && curIndex == selectIndex) {
            StartBonusAni();
        } else {
            SetRotationImgInfo(showImg, curIndex);

            int nextIndex = (curIndex + 1) % 7;
            // The incoming image starts 196 above the centre and the outgoing one leaves to 200
            // below, both over the step's duration.
            hideImg.Pos = new Vector2(0, 196);
            hideImg.Visibled = true;
            SetRotationImgInfo(hideImg, nextIndex);

            CmdTarget yaojiangFlag = GetCmdTarget("YaoJiangFlag");

            UITweenUtil.TweenUIRotation(yaojiangFlag, new TweenParam<Vector3>(new Vector3(0.0F, 0.0F, indexToRotationDict[curIndex]),
                new Vector3(0.0F, 0.0F, indexToRotationDict[nextIndex]),
                duration, 0, (CmdTarget sender) => {
                    curIndex = (curIndex + 1) % 7;
                    times++;
                    if (times < stage1Times) {
                        curStageState = StageState.Stage1;
                        StartDoLotteryAni(duration - 0.033f, times, stage1Times, stage2Times, stage3Times);
                    } else if (times < stage2Times + stage1Times){
                        curStageState = StageState.Stage2;
                        StartDoLotteryAni(duration, times, stage1Times, stage2Times, stage3Times);
                    } else {
                        curStageState = StageState.Stage3;
                        StartDoLotteryAni(duration + 0.06F, times, stage1Times, stage2Times, stage3Times);
                    }
                    // Set after the recursive call, so PlayAudioClip inside that call still
                    // compares against the previous step's stage.
                    lastStageState = curStageState;
                }));
            UITweenUtil.TweenUIPosition(showImg, new TweenParam<Vector2>(showImg.Pos, new Vector2(0.0F, (float)-200), duration));
            UITweenUtil.TweenUIPosition(hideImg, new TweenParam<Vector2>(hideImg.Pos, new Vector2(0.0F, 0.0F), duration));
        }
    }

    /// <summary>
    /// Shows the reward's name and quality, then builds a Bonus control on the winning slot's home
    /// position with the reward portrait at 0.75 scale. The box animation waits for the
    /// "yingzizhan_box" atlas.
    /// </summary>
    public void StartBonusAni() {
        hideImg.Visibled = false;
        ShowGeneral genaral = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(bonusId);
        SendMsg("Name", UICtlMsg.CM_SET_TEXT, GlobalFunction.GetGeneralNameDescByColor(genaral.quality, genaral.name));
        SendMsg("Quality", UICtlMsg.CM_SET_TEXT, GlobalFunction.GetGeneralNameDescByColor(genaral.quality, GlobalFunction.GetDescByQuality(genaral.quality) + genaral.star + "星"));

        // Cleared before the box animation, so refreshes arriving from here on are handled at once
        // instead of being held back.
        isInLotteryAni = false;

        int[] generals = new int[1];
        generals[0] = bonusId;
        
        CmdTarget button = CreateCmdTarget("Bonus", "Lottery", this);
        button.Pos = indexToPosDict[curIndex];
        button.GetCmdTarget("Magic ( Sprite )").Visibled = false;
        button.SendMsg("gImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>());
        button.SendMsg("gImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, genaral.portrait);
        IAtlas.Sprite sp = imgs.GetComponent<UIAtlas>().GetSprite(genaral.portrait);
        button.SendMsg("gImg ( Sprite )", UICtlMsg.STM_SET_SCALE, sp.outer.width * 0.75F, sp.outer.height * 0.75F);

        Singleton<DynamicAtlasMgr>.Instance.ApplyFor("yingzizhan_box", "LotteryDlg", (bool isDirect) => {
            StartCoroutine(CoroutineBonusAni(generals));
        }, () => {
            Singleton<U2D.Mgrs.Log.LogManager>.Instance.LogWarning("LotteryDlg 加载宝箱图集失败");
        });
    }

    /// <summary>
    /// Stops if Bonus no longer exists. Otherwise it grows the box from 0.1 to 1.5 times its size
    /// while moving it to the centre over 0.4 seconds, then starts DoBonusMagic.
    /// </summary>
    public IEnumerator CoroutineBonusAni(object generals) {
        CmdTarget bonus = GetCmdTarget("Bonus");
        if (null == bonus) {
            yield break;
        }

        GameObject atlasOb = Singleton<DynamicAtlasMgr>.Instance.Take("yingzizhan_box");
        if (null != atlasOb) {
            Vector3 fromSize = new Vector3(bonus.Size.x * 0.1F, bonus.Size.y * 0.1F, 1.0F);
            Vector3 toSize =  new Vector3(bonus.Size.x * 1.5F, bonus.Size.y * 1.5F, 1.0F) ;

            UITweenUtil.TweenUIScale(bonus, new TweenParam<Vector3>(fromSize, toSize, 0.4F));
            UITweenUtil.TweenUIPosition(bonus, new TweenParam<Vector2>(bonus.Pos, new Vector2(0.0F, 0.0F), 0.4F, 0.0F, (CmdTarget sender1) => {
                    DoBonusMagic(atlasOb, generals, bonus);
                }));

            AudioClipUtil.PlaySound("level-up");
        }
    }

    /// <summary>
    /// Plays the box atlas as a 10 fps frame animation on the Bonus control's Magic sprite. It then
    /// shrinks the box back to normal size over 1 second and moves it to the Kuan sprite over 0.4
    /// seconds. Only then are the buttons restored and Bonus disposed, and any refresh held back
    /// during the spin is run.
    /// </summary>
    public void DoBonusMagic(GameObject atlasOb, object generals, CmdTarget bonus) {
        Sprite sp = bonus.GetCmdTarget<Sprite>("Magic ( Sprite )");
        sp.GetComponent<UISprite>().atlas = atlasOb.GetComponent<UIAtlas>();
        UISpriteAnimation sa = sp.AddComponent<UISpriteAnimation>();
        sa.framesPerSecond = 10;
        sp.Visibled = true;
        sp.GetComponent<UISprite>().MakePixelPerfect();

        CmdTarget kuang = GetCmdTarget("Kuan ( Sprite )");
        Vector2 toPos = kuang.Pos;
        Vector3 fromSize = new Vector3(bonus.Size.x * 1.5F, bonus.Size.y * 1.5F, 1.0F);
        Vector3 toSize = new Vector3(bonus.Size.x * 1.0F, bonus.Size.y * 1.0F, 1.0F);
        UITweenUtil.TweenUIScale(bonus, new TweenParam<Vector3>(fromSize, toSize, 1.0F, 0.0F, 
            (CmdTarget sender) => {
                UITweenUtil.TweenUIPosition(bonus, new TweenParam<Vector2>(bonus.Pos, new Vector2(toPos.x, toPos.y), 0.4F, 0.0F,
                    (CmdTarget sender1) => {
                        ShowBtn();
                        SendMsg("YaoJiangBtn", UICtlMsg.BM_SET_GRAY, false);
                        SendMsg("JunLingBtn", UICtlMsg.BM_SET_GRAY, false);
                        SendMsg("RefreshBtn", UICtlMsg.BM_SET_GRAY, false);

                        bonus.Dispose();
                        ShowRotationMagic();

                        if (isNeedRefresh) {
                            HookRefreshLotteryList(0);
                        }
                    }));
            }));
    }

    public void ShowRotationMagic() {
        Singleton<DynamicAtlasMgr>.Instance.ApplyFor("RotationAtlas", "LotteryDlg", (bool isDirect) => {
            StartCoroutine(ShowBonusRotation());
        }, () => {
            Singleton<U2D.Mgrs.Log.LogManager>.Instance.LogWarning("LotteryDlg加载图集失败。");
        });
    }

    /// <summary>
    /// This Magic sprite is looked up on the dialog, after Bonus has been disposed.
    /// </summary>
    private IEnumerator ShowBonusRotation() {
        CmdTarget magic = GetCmdTarget("Magic ( Sprite )");
        if (null == magic) {
            yield break;
        }

        GameObject atlasOb = Singleton<DynamicAtlasMgr>.Instance.Take("RotationAtlas");
        if (null != atlasOb) {
            DoRotationMagic(atlasOb, magic);
        }
    }

    /// <summary>
    /// Reuses an existing animation component, so a second reward does not add another one; the
    /// effect plays at 8 fps and HideRotationAni hides it after the timer fires.
    /// </summary>
    private void DoRotationMagic(GameObject atlasOb, CmdTarget magic) {
        magic.GetComponent<UISprite>().atlas = atlasOb.GetComponent<UIAtlas>();
        UISpriteAnimation sa = magic.GetComponent<UISpriteAnimation>();
        if (null == sa) {
            sa = magic.AddComponent<UISpriteAnimation>();
        }
        sa.framesPerSecond = 8;
        magic.Visibled = true;

        aniTimerId = TimerUtil.SetTimer(1000, 0, HideRotationAni, null);
    }

    /// <summary>
    /// Deletes its own timer by id when it fires, so the hide runs once.
    /// </summary>
    public void HideRotationAni(object state) {
        if (aniTimerId != -1) {
            TimerUtil.DeleteTimer(aniTimerId);
        }
        SendMsg("Magic ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
    }

    /// <summary>
    /// Redraws the slots in place, with no fly animation and no atlas reload.
    /// </summary>
    public void HookShieldLottery(int msgNo) {
        if (!Visibled)
            return;

        SetGeneralImg();
    }

    /// <summary>
    /// param is the pressed slot's 1-based number. Once the info dialog is open, it shows a clone
    /// of that slot's general; shieldIndex passes the 0-based slot.
    /// </summary>
    private IEnumerator OnClickGeneral(object param, object paramEx) {
        int index = int.Parse(param.ToString());
        LotteryInfo info = lotteryInfoList[index - 1];

        yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatGeneralInfoDlg", string.Empty));

        SgmrzGeneral g = Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.CloneObject<SgmrzGeneral>(info.classId);
        g.InitDummyGeneral(1, 1);

        ShowGeneral showG = new ShowGeneral(g);
        g.Dispose();

        Hashtable table = new Hashtable();
        table["general"] = showG;
        table["isDestroyAtlas"] = false;
        table["castVisible"] = false;
        table["heroGeneral"] = false;
        table["shieldVisible"] = true;
        table["shieldIndex"] = index - 1;
        DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "ShowGeneralInfo", table);
    }

    /// <summary>
    /// Does nothing until a reward has been drawn, or while a spin is running; otherwise it shows
    /// the reward's general without the shield options.
    /// </summary>
    private IEnumerator OnShowBonsuGeneralInfo(object param, object paramEx) {
        if (bonusId == 0) {
            yield break;
        }
        if (isInLotteryAni) {
            yield break;
        }
        ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(bonusId);
        if (general == null) {
            yield break;
        }
        yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatGeneralInfoDlg", string.Empty));
        Hashtable table = new Hashtable();
        table["general"] = general;
        table["isDestroyAtlas"] = false;
        table["castVisible"] = false;
        table["heroGeneral"] = false;
        DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "ShowGeneralInfo", table);
    }

    public CtlMsgObject OnGetLotteryFlag(object param, object paramEx) {
        return CtlMsgObject.Create(isInLotteryAni);
    }
    
    /// <summary>
    /// 军令增加时调用
    /// </summary>
    /// <param name="msgNo">Message number.</param>
    public void HookPlayerInfo(int msgNo) {
        // Only the gold-coin label is updated, and only while the dialog is visible.
        if (!Visibled)
            return;

        ShowJunLing();
    }

    /// <summary>
    /// 抽奖
    /// </summary>
    /// <param name="msgNo">Message no.</param>
    public void MsgDoLottery(int msgNo) {
        // A draw result that arrives while the dialog is hidden is dropped: no spin runs and
        // bonusId is not recorded.
        if (!Visibled)
            return;

        DoLottery();
    }
}
