/*
 * Drives a Unity dialog that previews one dungeon level before a fight and can switch to that
 * level's score leaderboard. SetDungeonLevel is the entry point after Create: it reads the level's
 * config and the player's score, fills the drop text, stars and stamina and auto-fight counters,
 * then requests card atlases whose load callback draws the two portraits. Button handlers start a
 * normal or auto combat through CombatRoomMgr, open side dialogs or request rankings. ShowRankInfo
 * swaps the preview for a rank list, which a ListView pages four rows at a time into two
 * alternating containers. Hooks kept for the object's lifetime and a repeating timer started in
 * Create keep the stamina figures current, and Cleanup undoes the per-open state: timer, child
 * dialogs, atlases and rank rows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;

// 入战界面
public class EnterCombatDlg : EmbedDlg
{
    /// <summary>
    /// Label text placed before the required stamina value; ShowConAni rebuilds the label from it
    /// on every flash, so both paths must use the same prefix.
    /// </summary>
    private const string needConPrefix = "此战役所需体力：";
    /// <summary>
    /// Level id set by SetDungeonLevel; every multiple of five is treated as a boss level by the
    /// drop text, the card layout and the QuanBtn handler.
    /// </summary>
    private int dungeonLevel;
    // 当前自动战斗剩余次数
    private int curAutoFightTimes;
    // 当前行动力
    private int curCon;
    // 所需行动力
    private int needCon;
    // 更新时间计时器
    private long updateTimerId = -1;

    /// <summary>
    /// Names of the two dynamic atlases, "&lt;portrait&gt;_c", held between LoadCard and Cleanup;
    /// Cleanup returns them and sets them to null, which makes a late SetGeneralInfo callback
    /// return early.
    /// </summary>
    private string meAtlasName;
    private string monsterAtlasName;

    /// <summary>
    /// Binds click handlers once per object; viewBtn and QuanBtn run as coroutines. The two hooks
    /// are registered here and removed only in Dispose, so they outlive Create/Cleanup cycles and
    /// check Visibled themselves.
    /// </summary>
    public EnterCombatDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "AutoFightBtn", OnAutoBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "FightBtn", OnFightBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "Group1/AutoBtn", OnAddAutoFightTimes);
        AddMsg(UICtlMsg.BN_CLICKED, "Group1/ConBtn", OnAddCon);
        AddMsg(UICtlMsg.BN_CLICKED, "RankBtn", OnRankInfoBtn);
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "viewBtn", OnViewBtn);
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "QuanBtn", OnQuanBtn);
        MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookMsgUpdatePlayerInfo);
        MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_DAILY_INFO_CODE, HookMsgUpdateAutoFight);
    }

    /// <summary>
    /// Removes the hooks added in the constructor before base disposal, so the dispatcher no longer
    /// holds delegates to this dialog.
    /// </summary>
    public override void Dispose()
    {
        MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, HookMsgUpdatePlayerInfo);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_DAILY_INFO_CODE, HookMsgUpdateAutoFight);
        base.Dispose();
    }

    /// <summary>
    /// Per-open setup: sounds, button tweens, cover image, the stamina countdown timer and fresh
    /// rank containers, with Group1 (the level preview) shown and the rank view hidden. Returns
    /// false before any of this if the base creation fails.
    /// </summary>
    public override bool Create()
    {
        if (!base.Create())
            return false;

        AddUISound("CloseBtn");
        AddUISound("AutoFightBtn");
        AddUISound("FightBtn");
        AddUISound("viewBtn");
        AddUISound("AutoBtn");
        AddUISound("QuanBtn");
        AddUISound("ConBtn");
        AddUISound("RankBtn");

        AddBtnTween(GetCmdTarget("CloseBtn"));
        AddBtnTween(GetCmdTarget("AutoFightBtn"));
        AddBtnTween(GetCmdTarget("Group1/AutoBtn"));
        AddBtnTween(GetCmdTarget("Group1/ConBtn"));
        AddBtnTween(GetCmdTarget("FightBtn"));
        AddBtnTween(GetCmdTarget("viewBtn"));
        AddBtnTween(GetCmdTarget("QuanBtn"));
        AddBtnTween(GetCmdTarget("RankBtn"));

        curAutoFightTimes = 0;
        curCon = 0;

        GlobalFunction.CreateCommonCoverImg(this, "Back4 ( Sprite )");
        
        // 启动定时器
        InitUpdatePointTimer();

        HideRankInfoCtls(false);

        // New containers on each Create; Cleanup only clears their contents, so OnShowRank and
        // ShowRankInfo can rely on them being non-null after Create.
        obList = new Dictionary<int, List<CmdTarget>>();
        rankInfoList = new List<RankInfoImpl>(10);

        // Cleared until SetGeneralInfo writes the player's name once the card atlases are ready.
        SendMsg("Group1/PlayerName", UICtlMsg.CM_SET_TEXT, string.Empty, 0);

        // The ListView calls OnShowRank with a page number whenever a page must be drawn.
        listView = GetCmdTarget("Panel").GetComponent<ListView>();
        listView.onShowGoods = OnShowRank;

        Singleton<GuideEnterCombatMgr>.Instance.GECTryClkEnterBtn();

        return true;
    }

    /// <summary>
    /// Adds a unit-sized BoxCollider centred on the named control, doing nothing when the control
    /// is not found.
    /// </summary>
    private void AddBoxCollider(string ctrlname)
    {
        CmdTarget target = GetCmdTarget(ctrlname);
        if (target == null)
            return;
        target.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0f);
        target.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Switches between the two views: true shows Panel and Group2 (the rank list) and hides Group1
    /// (the level preview); false, as Create passes, does the opposite.
    /// </summary>
    private void HideRankInfoCtls(bool show)
    {
        SendMsg("Panel", UICtlMsg.CM_SET_VISIBLED, show, 0);
        SendMsg("Group1", UICtlMsg.CM_SET_VISIBLED, !show, 0);
        SendMsg("Group2", UICtlMsg.CM_SET_VISIBLED, show, 0);
    }

    /// <summary>
    /// Each listed control plays the shared button_click clip, registered under this dialog's name.
    /// </summary>
    private void AddUISound(string ctlName)
    {
        AudioClipUtil.AddUISound("EnterCombatDlg", ctlName, "button_click");
    }

    private void AddBtnTween(CmdTarget ctl)
    {
        UITweenUtil.AddButtonTween(ctl);
    }

    /// <summary>
    /// Disposes every cached rank row control, empties the page cache and the rank data, and drops
    /// the highlighted row so OnSelectRankItem does not send to a disposed row.
    /// </summary>
    private void CleanCtlOb()
    {
        //清理ctl
        if (obList != null && obList.Count > 0)
        {
            foreach (List<CmdTarget> list in obList.Values)
            {
                foreach (CmdTarget ct in list)
                    ct.Dispose();
            }
            obList.Clear();
        }
        selectOb = null;
        if (rankInfoList != null && rankInfoList.Count > 0)
            rankInfoList.Clear();
    }

    /// <summary>
    /// Deletes the countdown timer and resets the id so a second Cleanup skips it, closes the
    /// boss-info and add-stamina dialogs if they are showing, returns the card atlases and clears
    /// the rank rows before the base cleanup.
    /// </summary>
    public override void Cleanup(CtlContext ctx)
    {
        if (updateTimerId != -1)
        {
            TimerUtil.DeleteTimer(updateTimerId);
            updateTimerId = -1;
        }

        // 关闭自动战斗信息窗口
        if (this.IsInit && DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CLOSE, 0, 0);

        // 关闭增加体力对话框
        if (this.IsInit && DlgMgr.SendMsg("AddConDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
            DlgMgr.SendMsg("AddConDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
        
        // The owner tag must match the one passed to ApplyFor in LoadCard.
        Singleton<DynamicAtlasMgr>.Instance.Back(meAtlasName, "EnterCombatDlg");
        Singleton<DynamicAtlasMgr>.Instance.Back(monsterAtlasName, "EnterCombatDlg");
        // Nulling the names makes a SetGeneralInfo callback that arrives after closing return
        // without touching controls.
        meAtlasName = null;
        monsterAtlasName = null;

        curAutoFightTimes = 0;
        curCon = 0;

        CleanCtlOb();
        
        base.Cleanup(ctx);
    }

    /// <summary>
    /// 设置副本关卡id并刷新界面
    /// </summary>
    /// <param name="level"></param>
    public void SetDungeonLevel(int level)
    {
        // Fills Group1 for one level. The config key is "2" followed by the level, so level 15
        // reads entry "215". The drop text lists the boss general on every fifth level, then any
        // evolution item, experience book level and cash, all inside one colour tag.
        dungeonLevel = level;
        int score = Singleton<MeMgr>.Instance.GetMe().GetFAttrib().GetDjwsScoreByLevel(dungeonLevel);
        ShowScore(score);
        Hashtable ht = Singleton<DugeonConfigMgr>.Instance.readCongfigInfo("2" + dungeonLevel);
        StringBuilder sb = new StringBuilder();
        sb.Append("关卡掉落：[F1C011]");
        // On a boss level such as 10 or 15, the config's monster id is mapped to the quality-1
        // general class before its name is looked up.
        if (level % 5 == 0)
        {
            int monsterId = (int)ht["monster"];
            monsterId = Singleton<GeneralMgr>.Instance.GetGeneralClassIdByQualityAndClassId(1, monsterId);
            GeneralData gd = LoadObjectMgr.Instance.GetObjectData<GeneralData>(monsterId);
            sb.Append(gd.Name);
            sb.Append("、");
        }

        if (ht.Contains("bonusEvolutionItem"))
        {
            int itemId = (int)ht["bonusEvolutionItem"];
            ItemData dd = LoadObjectMgr.Instance.GetObjectData<ItemData>(itemId);
            sb.Append(dd.Name);
            sb.Append("、");
        }

        if (ht.Contains("bonusBookLevel"))
            sb.Append(string.Format("{0}级经验书、", int.Parse(ht["bonusBookLevel"].ToString())));

        if (ht.Contains("bonusCash"))
            sb.Append("粮草");

        sb.Append("[-]");
        string dropString = sb.ToString();
        SendMsg("Group1/Desc", UICtlMsg.CM_SET_TEXT, dropString, 0);

        // needCon must be set before SetOtherInfo, which compares it with current stamina.
        needCon = int.Parse(ht["needCon"].ToString());
        int starNum = Singleton<ScoreMgr>.Instance.GetStarNum(score);
        // Shows stars 1 to starNum and hides the rest up to 3; with starNum 2, Star1 and Star2
        // show and Star3 hides. sn carries over from the first loop into the second.
        int sn = 1;
        for (; sn <= starNum; sn++)
            SendMsg(string.Format("Group1/Star{0} ( Sprite )", sn), UICtlMsg.CM_SET_VISIBLED, true, 0);
        for (; sn <= 3; sn++)
            SendMsg(string.Format("Group1/Star{0} ( Sprite )", sn), UICtlMsg.CM_SET_VISIBLED, false, 0);

        SetOtherInfo();
        
        LoadCard();
    }

    /// <summary>
    /// Splits the score into three digits drawn as number sprites: 347 gives 3, 4 and 7 for Score3,
    /// Score2 and Score1.
    /// </summary>
    private void ShowScore(int score)
    {
        // 显示百位
        int bai = score / 100;
        int shi = (score - 100 * bai) / 10;
        int ge = score - 100 * bai - 10 * shi;
        SendMsg("Group1/Score3 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, GetRankImg(bai), 0);
        SendMsg("Group1/Score2 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, GetRankImg(shi), 0);
        SendMsg("Group1/Score1 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, GetRankImg(ge), 0);
    }

    /// <summary>
    /// Refreshes the stamina, auto-fight and required-stamina labels from live player data; the
    /// hooks call it again on updates. It stores curCon, which HookMsgUpdatePlayerInfo compares
    /// against to skip refreshes.
    /// </summary>
    private void SetOtherInfo()
    {
        // 设置行动力
        SgmrzPlayer player = MeMgr.Instance.GetMe();
        curCon = player.GetFCon().Con;
        StringBuilder conSB = new StringBuilder();
        conSB.Append(curCon).Append("/").Append(player.GetFCon().getMaxCon());
        SendMsg("Group1/Con", UICtlMsg.CM_SET_TEXT, conSB.ToString(), 0);
        SendMsg("Group1/ConTime", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        // 设置自动战斗次数
        conSB = new StringBuilder();
        // A maximum of -1 means unlimited auto fights. Otherwise daily info type 4 is the count
        // already used, so a maximum of 20 with 5 used shows 15/20.
        int maxTimes = MeMgr.Instance.GetMaxAutoFightTimes();
        if (maxTimes == -1)
            SendMsg("Group1/Auto", UICtlMsg.CM_SET_TEXT, "无限制", 0);
        else
        {
            curAutoFightTimes = maxTimes - DailyInfoMgr.Instance.GetDailyInfoByType(4);
            conSB.Append(curAutoFightTimes).Append("/").Append(maxTimes);
            SendMsg("Group1/Auto", UICtlMsg.CM_SET_TEXT, conSB.ToString(), 0);
        }
        string tmpCon = needCon.ToString();
        // When stamina is short the value turns red and ShowConAni starts flashing it.
        if (needCon > curCon)
        {
            tmpCon = string.Format("[FF0000]{0}[-]", tmpCon);
            StartCoroutine(ShowConAni());
        }
        else
            StopCoroutine("ShowConAni");
        SendMsg("Group1/NeedCon", UICtlMsg.CM_SET_TEXT, needConPrefix + tmpCon, 0);
    }

    /// <summary>
    /// Flashes the required stamina between plain and red three times, 0.05 s per half so about 0.3
    /// s in all, then waits 10 s and checks again. It ends once stamina covers the need, or when
    /// the dialog is hidden at the start of a round; each round leaves the label red.
    /// </summary>
    public IEnumerator ShowConAni()
    {
        while (needCon > MeMgr.Instance.GetMe().GetFCon().Con)
        {
            if (!this.Visibled)
                yield break;
            string witheCon = needCon.ToString();
            string redCon = "[FF0000]" + witheCon + "[-]";
            for (int i = 0; i < 3; i++)
            {
                SendMsg("Group1/NeedCon", UICtlMsg.CM_SET_TEXT, needConPrefix + witheCon, 0);
                yield return new WaitForSeconds(0.05f);
                SendMsg("Group1/NeedCon", UICtlMsg.CM_SET_TEXT, needConPrefix + redCon, 0);
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(10f);
        }
    }

    /// <summary>
    /// Hides both card sprites, then asks DynamicAtlasMgr for the player's and the level general's
    /// atlases; SetGeneralInfo runs from the success callback, while a failure only logs an error
    /// and leaves the cards hidden.
    /// </summary>
    private void LoadCard()
    {
        GeneralData data = GetGeneralDataByDungeonId(dungeonLevel);
        meAtlasName = string.Format("{0}_c", MeMgr.Instance.GetMe().GetPortrait());
        monsterAtlasName = string.Format("{0}_c", data.Portrait);
        SendMsg("Group1/PlayerInfo1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("Group1/PlayerInfo2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        Singleton<DynamicAtlasMgr>.Instance.ApplyFor(new string[] { meAtlasName, monsterAtlasName } , "EnterCombatDlg", delegate(bool isDirect) {
            SetGeneralInfo();
        }, delegate() {
            Singleton<LogManager>.Instance.LogError("无法加载卡片资源");
        });
    }

    /// <summary>
    /// Draws the two cards once the atlases are loaded. Returns early if Cleanup has already nulled
    /// the names, if either atlas cannot be taken, or if there is no player.
    /// </summary>
    private void SetGeneralInfo()
    {
        if (meAtlasName == null || monsterAtlasName == null)
            return;

        GameObject e1 = Singleton<DynamicAtlasMgr>.Instance.Take(meAtlasName);
        GameObject e2 = Singleton<DynamicAtlasMgr>.Instance.Take(monsterAtlasName);
        if (e1 == null || e2 == null)
            return;

        SgmrzPlayer player = MeMgr.Instance.GetMe();
        if (player == null)
            return;

        GeneralData data = GetGeneralDataByDungeonId(dungeonLevel);
        string rightIconSp = string.Format("{0}_c", player.GetPortrait());
        string leftIconSp = GeneralMgr.Instance.GetGeneralImgName(data.ClassId, data.Star, 4);
        // Boss levels show viewBtn and hide AutoFightBtn; other levels do the reverse. QuanBtn is
        // hidden in both layouts.
        if (dungeonLevel % 5 == 0)
        {
            SendMsg("Group1/PlayerInfo1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg("Group1/PlayerInfo1 ( Sprite )", UICtlMsg.STM_SET_UIATLAS, (e1.GetComponent("UIAtlas") as UIAtlas), 0);
            SendMsg("Group1/PlayerInfo1 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, rightIconSp, 0);
            SendMsg("Group1/VsImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);

            SendMsg("Group1/PlayerInfo2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg("Group1/PlayerInfo2 ( Sprite )", UICtlMsg.STM_SET_UIATLAS, (e2.GetComponent("UIAtlas") as UIAtlas), 0);
            SendMsg("Group1/PlayerInfo2 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, leftIconSp, 0);
            SendMsg("QuanBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
            SendMsg("Group1/PlayerName", UICtlMsg.CM_SET_TEXT, player.Name, 0);
            SendMsg("AutoFightBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
            SendMsg("viewBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }
        else
        {
            SendMsg("Group1/VsImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg("Group1/PlayerInfo1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg("Group1/PlayerInfo1 ( Sprite )", UICtlMsg.STM_SET_UIATLAS, (e1.GetComponent("UIAtlas") as UIAtlas), 0);
            SendMsg("Group1/PlayerInfo1 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, rightIconSp, 0);
            SendMsg("Group1/PlayerInfo2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg("Group1/PlayerInfo2 ( Sprite )", UICtlMsg.STM_SET_UIATLAS, (e2.GetComponent("UIAtlas") as UIAtlas), 0);
            SendMsg("Group1/PlayerInfo2 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, leftIconSp, 0);
            SendMsg("Group1/PlayerName", UICtlMsg.CM_SET_TEXT, player.Name, 0);
            SendMsg("QuanBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
            SendMsg("viewBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
            SendMsg("AutoFightBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }
    }

    /// <summary>
    /// 获取品质对应的图片名
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    private string GetQualityImgSprite(int quality)
    {
        // Qualities 1 to 5 map to link_1 to link_5; any other value falls back to link_1.
        switch (quality)
        {
            case 1:
                return "link_1";

            case 4:
                return "link_4";

            case 2:
                return "link_2";

            case 3:
                return "link_3";
            case 5:
                return "link_5";
            default:
                return "link_1";
        }
    }

    #region 增加自动战斗次数、增加体力
    /// <summary>
    /// 初始化行动力剩余时间刷新定时器
    /// </summary>
    private void InitUpdatePointTimer()
    {
        // Starts the repeating timer that calls UpdateAutoFightCount; the id is stored so Cleanup
        // can delete it.
        SendMsg("Group1/ConTime", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        updateTimerId = TimerUtil.SetTimer(500, 500, UpdateAutoFightCount, null);
    }

    /// <summary>
    /// 是否需要显示并计时自动战斗次数的剩余时间
    /// </summary>
    /// <returns></returns>
    private bool IsShowAutoFightLeftTime()
    {
        // Unlimited (-1) always counts as needing the countdown; otherwise it is false once
        // AutoFightCount reaches the maximum.
        int maxTimes = MeMgr.Instance.GetMaxAutoFightTimes();
        if (maxTimes == -1)
            return true;
        // 自动战斗次数达到最大值时不显示剩余时间
        if (MeMgr.Instance.GetMe().GetFAttrib().AutoFightCount >= maxTimes)
            return false;
        return true;
    }

    /// <summary>
    /// 是否需要显示并计时行动力的剩余时间
    /// </summary>
    /// <returns></returns>
    private bool IsShowConLeftTime()
    {
        // True while stamina is below its maximum, the only time a recovery countdown applies.
        return MeMgr.Instance.GetMe().GetFCon().Con < MeMgr.Instance.GetMe().GetFCon().getMaxCon();
    }

    /// <summary>
    /// Timer callback: shows the time left to the next stamina point, or clears the label when
    /// stamina is at its maximum.
    /// </summary>
    private void UpdateAutoFightCount(object state)
    {
        SgmrzPlayer player = MeMgr.Instance.GetMe();
        if (player == null)
            return;
        // 刷新行动力恢复剩余时间
        long conLeftTime = player.GetFCon().GetNextTimeUpdateCon();
        if (player.GetFCon().Con == player.GetFCon().getMaxCon())
            SendMsg("Group1/ConTime", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        else
        {
            string str = GlobalFunction.UpdateLeftTime(conLeftTime, string.Empty);
            SendMsg("Group1/ConTime", UICtlMsg.CM_SET_TEXT, str, 0);
        }
    }
#endregion

    #region 消息响应
    /// <summary>
    /// Refuses when auto fights are unlimited or none have been used today (daily type 4 is 0);
    /// otherwise asks to spend one order for five more, and CfmAddAutoFightCount runs on
    /// confirmation.
    /// </summary>
    public CtlMsgObject OnAddAutoFightTimes(object param, object paramEx)
    {
        int maxAutoTimes = MeMgr.Instance.GetMaxAutoFightTimes();
        if (maxAutoTimes == -1)
        {
            GlobalFunction.Prompt("自动战斗次数不受限制，不需要增加。", 1);
            return null;
        }
        int autoTimes = DailyInfoMgr.Instance.GetDailyInfoByType(4);
        if (autoTimes == 0)
        {
            GlobalFunction.Prompt("自动战斗次数已经达到最大值，不需要增加。", 1);
            return null;
        }
        GlobalFunction.ShowCfmDlg(string.Format("是否消耗1军令补充5次自动战斗次数（最多补充到{0}次）？", maxAutoTimes),
            new ConfirmDlg.CfmDlgCallback(CfmAddAutoFightCount), new Hashtable());
        return null; 
    }

    public CtlMsgObject OnAddCon(object param, object paramEx)
    {
        // The add-stamina button hands off entirely to MeMgr.ResetConPoint; no label is changed
        // here.
        Singleton<MeMgr>.Instance.ResetConPoint();
        return null;
    }

    public GeneralData GetGeneralDataByDungeonId(int dungeonId)
    {
        return GlobalFunction.GetGeneralDataByDungeonId(dungeonId);
    }

    /// <summary>
    /// 挑战按钮响应，开始战斗
    /// </summary>
    /// <param name="param"></param>
    /// <param name="paramEx"></param>
    /// <returns></returns>
    public CtlMsgObject OnFightBtn(object param, object paramEx)
    {
        // Records CheckpointDlg as the dialog to return to and notifies the guide before any
        // check, so both happen even when the fight is refused. Combat type 2 with this level must
        // pass CanStartDjwsCombat; only after TryToStartCombat does the dialog close through the
        // base parameterless Cleanup.
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat("CheckpointDlg");
        Singleton<GuideEnterCombatMgr>.Instance.GECCsClkEnterBtn();
        if (!Singleton<CombatRoomMgr>.Instance.IsNeedToAddMaterialCapacity())
            return null;

        CombatParaImpl combatPara = new CombatParaImpl();
        combatPara.combatType = 2;
        combatPara.dungeonId = dungeonLevel;
        SgmrzPlayer player = MeMgr.Instance.GetMe();

        if (!Singleton<CombatRoomMgr>.Instance.CanStartDjwsCombat(player, combatPara))
            return null;

        Singleton<CombatRoomMgr>.Instance.TryToStartCombat(combatPara);
        base.Cleanup();
        return null;
    }

    /// <summary>
    /// 自动战斗按钮响应
    /// </summary>
    /// <param name="param"></param>
    /// <param name="paramEx"></param>
    /// <returns></returns>
    public CtlMsgObject OnAutoBtn(object param, object paramEx)
    {
        // Same checks as OnFightBtn but through CanStartAutoCombat, plus the daily limit: with a
        // maximum set and the used count at or above it, the refill confirmation is offered
        // instead of a fight. The dialog stays open after TryToStartCombat with the auto flag.
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat("CheckpointDlg");
        if (!Singleton<CombatRoomMgr>.Instance.IsNeedToAddMaterialCapacity())
            return null;

        CombatParaImpl combatPara = new CombatParaImpl();
        combatPara.combatType = 2;
        combatPara.dungeonId = dungeonLevel;
        SgmrzPlayer player = MeMgr.Instance.GetMe();

        if (!Singleton<CombatRoomMgr>.Instance.CanStartAutoCombat(player, combatPara))
            return null;

        int maxTimes = MeMgr.Instance.GetMaxAutoFightTimes();
        if (maxTimes != -1 && (DailyInfoMgr.Instance.GetDailyInfoByType(4) >= maxTimes))
        {
            GlobalFunction.ShowCfmDlg("你的自动战斗次数不足，是否消耗1军令补充5次自动战斗次数？", new ConfirmDlg.CfmDlgCallback(CfmAddAutoFightCount), new Hashtable());
            return null;
        }

        Singleton<CombatRoomMgr>.Instance.TryToStartCombat(combatPara, true);

        return null;
    }

    public void CfmAddAutoFightCount(Hashtable table)
    {
        // A GoldCoin balance of zero or less opens the recharge prompt instead of sending the
        // request.
        if (MeMgr.Instance.GetMe().GetFEconomy().GoldCoin <= 0)
        {
            GlobalFunction.ShowChongZhiCfmDlg("EnterCombatDlg");
            return;
        }
        MeMgr.Instance.AddAuotFightCount();
    }

    public IEnumerator OnViewBtn(object param, object paramEx)
    {
        // Waits for CombatGeneralInfoDlg to open, then passes it this level and operatorId false
        // through SetBossInfo; Cleanup closes that dialog if it is still visible.
        yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatGeneralInfoDlg",string.Empty));
        Hashtable table = new Hashtable();
        table["level"] = dungeonLevel;
        table["operatorId"] = false;
        DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "SetBossInfo", table);
    }

    /// <summary>
    /// Skipped while hidden; refreshes only when stamina differs from the value SetOtherInfo last
    /// stored.
    /// </summary>
    public void HookMsgUpdatePlayerInfo(int msgNo)
    {
        if (!Visibled)
            return;

        SgmrzPlayer player = Singleton<MeMgr>.Instance.GetMe();
        // 更新行动力
        if (curCon != player.GetFCon().Con)
            SetOtherInfo();
    }

    /// <summary>
    /// SetOtherInfo reads the used auto-fight count from daily info, so this refreshes
    /// unconditionally while visible.
    /// </summary>
    public void HookMsgUpdateAutoFight(int msgNo)
    {
        if (!Visibled)
            return;

        SetOtherInfo();
    }

    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        base.Cleanup();
        return null;
    }
    
    /// <summary>
    /// Acts only on boss levels the player has reached (DungeonId at least the level), and then
    /// only shows the disabled-function tip.
    /// </summary>
    public IEnumerator OnQuanBtn(object param, object paramEx)
    {
        if (dungeonLevel % 5 != 0)
            yield break;
        if (Singleton<MeMgr>.Instance.GetMe().DungeonId < dungeonLevel)
            yield break;
        GlobalFunction.ShowForbiddenFunctionTips();
    }

    public CtlMsgObject OnRankInfoBtn(object param, object paramEx)
    {
        // Requests this level's ranking; the rank view itself is filled by ShowRankInfo from
        // ScoreMgr.
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_GET_DJWS_RANK_CODE, new object[1] { dungeonLevel });
        return null;
    }

    /// <summary>
    /// Clones the RankItemInfo template into a page container under its slot number and stacks
    /// slots 55 units apart from y 200: slot 0 at 200, slot 3 at 35. The press handler is
    /// registered on the container with the slot's path.
    /// </summary>
    private CmdTarget AddRankInfo(RankInfoImpl info, CmdTarget p, int index)
    {
        CmdTarget ob = CreateCmdTarget("" + index, "Group2/RankItemInfo", p);
        ob.Pos = new Vector2(0, 200 - 55 * index);
        CmdTarget selectBtn = ob.GetCmdTarget("NormalImg ( Sprite )");
        selectBtn.AddComponent<ListViewContent>().listView = listView;
        // The press message carries the row's path, which OnSelectRankItem uses to find it.
        p.AddMsg(UICtlMsg.BN_PRESS_DOWN, "" + index + "/NormalImg ( Sprite )", OnSelectRankItem);
        return ob;
    }

    private void SetPreobInfo(RankInfoImpl info, CmdTarget ob, CmdTarget p)
    {
        // Paths run from Panel through the page container to the row, e.g. "Panel/1/21/" for entry
        // 21 on an odd page.
        string path = string.Format("{0}/{1}/{2}/", "Panel",p.name, ob.name);
        SendMsg(path + "Name", UICtlMsg.CM_SET_TEXT, info.name, 0);
        SendMsg(path + "Score", UICtlMsg.CM_SET_TEXT, info.para.ToString(), 0);
        string spriteName = GetRankImg(info.rank);
        SendMsg(path + "Rank ( Sprite )", UICtlMsg.SPM_SET_SPRITE, spriteName, 0);
        CmdTarget rank = GetCmdTarget(path + "Rank ( Sprite )");
        UISprite s1 = rank.GetComponent<UISprite>();
        s1.MakePixelPerfect();

        // Only ranks 1 to 3 get a medal; otherwise it is hidden, which matters when a reused row
        // showed one before.
        if (info.rank <= 3 && info.rank > 0)
        {
            string jiangpaiName = GetJiangPaiImg(info.rank);
            SendMsg(path + "JiangPai ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg(path + "JiangPai ( Sprite )", UICtlMsg.SPM_SET_SPRITE, jiangpaiName, 0);
            CmdTarget jiangpai = GetCmdTarget(path + "JiangPai ( Sprite )");
            UISprite s2 = jiangpai.GetComponent<UISprite>();
            s2.MakePixelPerfect();
        }
        else
        {
            SendMsg(path + "JiangPai ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
        // A reused row drops any selection highlight left from its previous entry.
        SendMsg(path + "SelectImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
    }

    /// <summary>
    /// Draws page curPage into one of two containers, Panel/0 for even pages and Panel/1 for odd,
    /// four entries each: page 5 uses Panel/1 with entries 20 to 23. Rows are cached per container
    /// in obList and reused, and created only when a container has too few. A page starting past
    /// the end is left untouched.
    /// </summary>
    public void OnShowRank(int curPage)
    {
        if (rankInfoList == null)
            return;
        int index = curPage % 2;
        int startIndex = curPage * 4;
        if (startIndex >= rankInfoList.Count)
            return;

        List<CmdTarget> infoList = null;
        if (obList.ContainsKey(index))
            infoList = obList[index];
        else
            infoList = new List<CmdTarget>();

        // Each cached row is first hidden and renamed to its slot; rows that get an entry are then
        // renamed to the entry's overall index, which OnSelectRankItem uses to find the page.
        for (int i = 0; i < infoList.Count; i++)
        {
            CmdTarget ob = infoList[i];
            ob.name = i.ToString();
            ob.Visibled = false;
        }
        CmdTarget p = GetCmdTarget("Panel/" + index);
        int size = 0;
        for (int i = startIndex; i < Mathf.Min(startIndex + 4, rankInfoList.Count); i++)
        {
            RankInfoImpl info = rankInfoList[i];
            CmdTarget ob = null;
            if (infoList.Count > size)
            {
                ob = infoList[size];
                ob.name = i.ToString();
            }
            else
            {
                ob = AddRankInfo(info, p, size);
                ob.name = i.ToString();
                infoList.Add(ob);
            }
            ob.Visibled = true;
            SetPreobInfo(info, ob, p);
            size++;
        }
        // Rows beyond the entries of a short last page stay hidden; with 22 entries, page 5 shows
        // two and hides two.
        for (; size < infoList.Count; size++)
            infoList[size].Visibled = false;

        if (!obList.ContainsKey(index))
            obList.Add(index, infoList);
    }

    /// <summary>
    /// Rank row cache keyed by page container (0 or 1); the row controls are disposed by
    /// CleanCtlOb.
    /// </summary>
    private Dictionary<int, List<CmdTarget>> obList = null;
    private ListView listView;
    /// <summary>
    /// Row whose highlight is shown, so the next press can clear it.
    /// </summary>
    private CmdTarget selectOb;
    /// <summary>
    /// Rank entries with a positive score; OnShowRank indexes it four per page.
    /// </summary>
    private List<RankInfoImpl> rankInfoList;

    /// <summary>
    /// Rebuilds the rank view from ScoreMgr's rank array: clears old rows, swaps Group1 for the
    /// list, keeps only entries whose para is above zero, and resets the list view with four per
    /// page, the page size OnShowRank and OnSelectRankItem also assume.
    /// </summary>
    public void ShowRankInfo()
    {
        CleanCtlOb();
        
        int rank = Singleton<ScoreMgr>.Instance.GetMyRank();
        HideRankInfoCtls(true);

        RankInfoImpl[] tmp = Singleton<ScoreMgr>.Instance.GetRankArr();
        foreach (RankInfoImpl info in tmp)
        {
            if (info.para > 0)
                rankInfoList.Add(info);
        }

        listView.ShowNumInPage = 4;
        listView.Reset(rankInfoList.Count);

        // 设置自己的评分和排名
        if (rank <= 3 && rank > 0)
        {
            SendMsg("Group2/MyRankInfo/MyJiangPai ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg("Group2/MyRankInfo/MyJiangPai ( Sprite )", UICtlMsg.SPM_SET_SPRITE, GetJiangPaiImg(rank), 0);
            CmdTarget jiangpai = GetCmdTarget("Group2/MyRankInfo/MyJiangPai ( Sprite )");
            UISprite s1 = jiangpai.GetComponent<UISprite>();
            s1.MakePixelPerfect();
        }
        else
            SendMsg("Group2/MyRankInfo/MyJiangPai ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        string sprt = string.Empty;
        // Rank 0 means unranked and, like any rank above 10, shows the link_num_11 sprite.
        if (rank == 0)
            sprt = "link_num_11";
        else
            sprt = GetRankImg(rank);
        SendMsg("Group2/MyRankInfo/MyRank ( Sprite )", UICtlMsg.SPM_SET_SPRITE, sprt, 0);
        CmdTarget rr = GetCmdTarget("Group2/MyRankInfo/MyRank ( Sprite )");
        UISprite s2 = rr.GetComponent<UISprite>();
        s2.MakePixelPerfect();
        // The player's own score for this level, the same value SetDungeonLevel draws as digits.
        int score = MeMgr.Instance.GetMe().GetFAttrib().GetDjwsScoreByLevel(dungeonLevel);
        SendMsg("Group2/MyRankInfo/MyScore", UICtlMsg.CM_SET_TEXT, score.ToString(), 0);
        SendMsg("Group2/MyRankInfo/MyName", UICtlMsg.CM_SET_TEXT, MeMgr.Instance.GetMe().Name, 0);
    }

    /// <summary>
    /// Medal sprite for ranks 1 to 3; callers check that range first, and any other value falls
    /// back to the third medal.
    /// </summary>
    public string GetJiangPaiImg(int rank)
    {
        switch (rank)
        {
            case 1:
                return "link_jiangpai1";
            case 2:
                return "link_jiangpai2";
            case 3:
                return "link_jiangpai3";
            default:
                return "link_jiangpai3";
        }
    }

    /// <summary>
    /// Numbers 0 to 10 have their own sprite and every other value uses link_num_11; ShowScore
    /// passes single digits, ranks use the full range.
    /// </summary>
    public string GetRankImg(int rank)
    {
        switch (rank)
        {
            case 0: return "link_num_0";
            case 1: return "link_num_1";
            case 2: return "link_num_2";
            case 3: return "link_num_3";
            case 4: return "link_num_4";
            case 5: return "link_num_5";
            case 6: return "link_num_6";
            case 7: return "link_num_7";
            case 8: return "link_num_8";
            case 9: return "link_num_9";
            case 10: return "link_num_10";
            default: return "link_num_11";
        }
    }

    /// <summary>
    /// Clears the previous highlight, then highlights the pressed row. Entry 21 resolves to page 21
    /// / 4 = 5 and container 5 % 2 = 1, so path Panel/1/21; a non-numeric name or a missing row
    /// leaves nothing highlighted.
    /// </summary>
    public CtlMsgObject OnSelectRankItem(object param, object paramEx)
    {
        if (selectOb != null)
            selectOb.SendMsg("SelectImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        // The press names the row's control path, "<row>/NormalImg ( Sprite )"; rows sit under
        // the container of their page, four to a page, as OnShowRank places them.
        string name = param.ToString().Split('/')[0];
        int row;
        if (!int.TryParse(name, out row))
            return null;
        string path = string.Format("Panel/{0}/{1}", row / 4 % 2, name);
        CmdTarget ob = GetCmdTarget(path);
        if (ob == null)
            return null;
        selectOb = ob;
        ob.SendMsg("SelectImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
        return null;
    }
    #endregion
}
