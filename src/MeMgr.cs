/*
 * Owns the local player object and keeps it in step with server updates. OnMsgPlayerInfo creates
 * the player on the first update and tries to open the main login dialog, replaces the player when
 * the id changes, and otherwise copies each field the message marks as present, passing the
 * lottery fields on to LotteryMgr. The other methods handle player actions: restoring con or cash
 * with owned items or, when none are owned, through confirmation dialogs that spend GoldCoin;
 * renaming, with a retry whenever validation fails; and answering the server's device id request.
 * Most methods read me without a null check, so they rely on a player update having arrived first.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;
using U2D;
using U2D.Mgrs;
using U2D.Util;
using U2D.Communication;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;

public class MeMgr : BaseMgrSingleton<MeMgr>
{
    /// <summary>
    /// Stays null until the first player update and again after Dispose.
    /// </summary>
    private SgmrzPlayer me;
    /// <summary>
    /// Set when the level rises during combat, so the level-up dialog is not opened then. It is
    /// read through GetIsLevelUp and reset through ClearIsLevelUp.
    /// </summary>
    private bool isLevelUp;
    /// <summary>
    /// Only stored and returned through LastMaxEnterDungeonId; nothing else in this class reads it.
    /// </summary>
    private int lastMaxEnterDungeonId = 0;
    /// <summary>
    /// Holds "xx" until SetLastOpenDlgName is called.
    /// </summary>
    private string lastOpenDlgName = "xx";
    public override void Init()
    {
        base.Init();

        MessageDispatcher.RegisterCallback(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnMsgPlayerInfo);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_DIALOG_OK_CODE, OnMsgDialogOk);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_CLOSE_WAITSERVERDATADLG_CODE, OnMsgCloseWaitDlg);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_REPLACE_NAME_CODE, OnMsgReplaceName);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_REWARD_INFO_CODE, OnMsgRewardInfo);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_GET_PLAYER_MAC_CODE, OnMsgGetPlayerMac);
        // Registers the trap names fired later in this class by UpdatePlayer, OnMsgRewardInfo and
        // the purchase callbacks.
        TrapUtil.RegisterBeobserve("LevelUp");
        TrapUtil.RegisterBeobserve("InitPlayer");
        TrapUtil.RegisterBeobserve("Reward");
        TrapUtil.RegisterBeobserve("OnPurchase");
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnMsgPlayerInfo);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_DIALOG_OK_CODE, OnMsgDialogOk);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_CLOSE_WAITSERVERDATADLG_CODE, OnMsgCloseWaitDlg);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_REPLACE_NAME_CODE, OnMsgReplaceName);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_REWARD_INFO_CODE, OnMsgRewardInfo);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_GET_PLAYER_MAC_CODE, OnMsgGetPlayerMac);
        // Dropping the player means that after a re-init the next update goes through CreatePlayer
        // and the login-dialog attempt again.
        if (me != null)
        {
            me.Dispose();
            me = null;
        }
        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }

    public SgmrzPlayer GetMe()
    {
        return me;
    }

    public int GetRoomId()
    {
        return me.RoomId;
    }

    public void OnMsgPlayerInfo(Channel channel, int msgNo, params object[] args)
    {
        PlayerImpl info = args[0] as PlayerImpl;
        // Three cases: no player yet means create and try the login dialog, a different id means
        // replace the player, and the same id means a field-by-field update.
        if (me == null)
        {
            CreatePlayer(info);
            U2DHelper.Instance.StartCoroutine(TryOpenMainLoginDlg());
        }
        else if (me.Id != info.id)
        {
            // The old player is disposed before its replacement is built, and in this case the
            // login dialog is not attempted.
            me.Dispose();
            CreatePlayer(info);
        }
        else
        {
            UpdatePlayer(info);
        }
    }

    void CreatePlayer(PlayerImpl info)
    {
        // Clones the player template by class id, then fills it from the server message.
        me = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzPlayer>(GlobalConst.CLASS_ID_PLAYER);
        me.InitFromServer(info);
    }

    IEnumerator TryOpenMainLoginDlg()
    {
        // Stops when the Game level is not loaded or the login dialog is already visible.
        // Otherwise it waits for MainDlg to open before opening MainLoginDlg.
        if (!Singleton<LoadLevelMgr>.Instance.IsLevelLoaded("Game")
            || DlgMgr.SendMsg("MainLoginDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            yield break;
        }
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("MainDlg", string.Empty));
        MainDlg.OpenDlg("MainLoginDlg");
    }

    void UpdatePlayer(PlayerImpl info)
    {
        // Each field is optional. Only the fields the message marks as present overwrite the
        // player, and absent fields keep their old values.
        if (info.hasName())
        {
            me.Name = info.name;
        }
        if (info.hasAttack())
        {
            me.Attack = info.attack;
        }
        if (info.hasCon())
        { 
            me.GetFCon().Con = info.con;
        }
        if (info.hasLeftUpdateTime())
        {
            me.GetFCon().LeftUpdateTime = info.leftUpdateTime;
        }
        if (info.hasExp())
        { 
            me.Exp = info.exp;
        }
        if (info.hasExpToNextLevel())
        {
            me.ExpToNextLevel = info.expToNextLevel;
        }
        if (info.hasLevel())
        {
            bool bLevelUp = false;
            // Only a rise counts, for example 9 to 10. An equal or lower level is just assigned.
            // The LevelUp trap fires after Level is set, so its observers see the new value.
            if (me.Level < info.level)
            {
                if (me.IsInCombat())
                {
                    isLevelUp = true;
                }
                else
                {
                    U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("PlayerlevelUpDlg", string.Empty));
                }
                bLevelUp = true;
            }
            me.Level = info.level;
            if (bLevelUp)
            {
                TrapUtil.Trap("LevelUp");
            }
        }
        if (info.hasLife())
        {
            me.Life = info.life;
        }
        if (info.hasMaxLevel())
        {
            me.MaxLevel = info.maxLevel;
        }
        if (info.hasMaxLife())
        {
            me.MaxLife = info.maxLife;
        }
        if (info.hasDungeonId())
        {
            me.DungeonId = info.dungeonId;
        }
        if (info.hasCash())
        {
            me.GetFEconomy().Cash = info.cash;
        }
        if (info.hasGoldCoin())
        {
            me.GetFEconomy().GoldCoin = info.goldCoin;
        }
        if (info.hasFightScore())
        {
            me.GetFAttrib().FightScore = info.fightScore;
        }
        if (info.hasPrestige())
        {
            me.GetFAttrib().Prestige = info.prestige;
        }
        if (info.hasDefense())
        {
            me.GetFMiBao().defense = info.defense;
        }
        if (info.hasCampaignPoint())
        {
            // Prompts only when the value changes to 5, so a repeated 5 does not prompt again.
            if (info.campaignPoint != me.GetFMiBao().campaignPoint && info.campaignPoint == 5)
            {
                GlobalFunction.Prompt("主公，你的征战点已满，尽早去掠夺秘宝资源吧。", 1);
            }
            me.GetFMiBao().campaignPoint = info.campaignPoint;
        }
        if (info.hasLeftUpdateCampaignTime())
        {
            me.GetFMiBao().leftUpdateCampaignTime = info.leftUpdateCampaignTime;
        }
        if (info.hasGmLevel())
        {
            me.GMLevel = info.gmLevel;
        }
        if (info.hasCombatGeneralNum())
        {
            me.CombatGeneralNum = info.combatGeneralNum;
        }
        if (info.hasIcon())
        {
            me.Icon = info.icon;
        }
        if (info.hasMaterialCapacity())
        {
            me.MaterialCapacity = info.materialCapacity;
        }
        if (info.hasAutoFightCount())
        {
            me.GetFAttrib().AutoFightCount = info.autoFightCount;
        }
        if (info.hasLeftUpdateAutoFightTime())
        {
            me.GetFAttrib().LeftUpdateTime = info.leftUpdateAutoFightTime;
        }
        if (info.hasZhanGong())
        {
            me.ZhanGong = info.zhanGong;
        }
        if (info.hasActionPoint())
        {
            me.GetFFarm().ActionPoint = info.actionPoint;
        }
        if (info.hasLeftUpdateActionPoint())
        {
            me.GetFFarm().LeftUpdateTime = info.leftUpdateActionPoint;
        }
        if (info.hasVipExp())
        {
            me.VipExp = info.vipExp;
        }
        if (info.hasVipLevel())
        {
            me.VipLevel = info.vipLevel;
        }
        if (info.hasDjwsScores())
        {
            me.GetFAttrib().UpdateDjwsScore((DjwsScoreInfoImpl[])info.djwsScores);
        }
        // The lottery values are stored on LotteryMgr, not on the player.
        if (info.hasLotteryFreeTimes())
        {
            Singleton<LotteryMgr>.Instance.setFreeTimes(info.LotteryFreeTimes);
        }
        if (info.hasLotteryLeftRefreshTime())
        {
            Singleton<LotteryMgr>.Instance.SetNextRefreshTime(info.LotteryLeftRefreshTime);
        }
    }

    public void OnMsgDialogOk(Channel channel, int msgNo, params object[] args)
    {
        string text = (string)args[0];
        // A null or empty text shows nothing.
        if (text != null && text.Length > 0)
        {
            GlobalFunction.Prompt(text, 3);
        }
    }

    public void ResetConPoint()
    {
        // Passes type 2 to the dialog's ChangeSelectType, where AddCash passes 1.
        U2DHelper.Instance.StartCoroutine(CoroutineOpenAddConDlg(2));
    }

    public void AddCash()
    {
        U2DHelper.Instance.StartCoroutine(CoroutineOpenAddConDlg(1));
    }

    public IEnumerator CoroutineOpenAddConDlg(int type)
    {
        // Waits until the dialog is open so the method call that follows reaches it.
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("AddConDlg", string.Empty));
        DlgMgr.SendMsg("AddConDlg", null, UICtlMsg.CM_CALL_METHOD, "ChangeSelectType", type);
    }

    public int GetMaxCanEnterDungeonId()
    {
        // One past the player's dungeon, capped at 100. For example, 42 gives 43, and 100 gives
        // Min(101, 100) = 100.
        return Mathf.Min(me.DungeonId + 1, 100);
    }

    public int LastMaxEnterDungeonId
    {
        get { return lastMaxEnterDungeonId; }
        set { lastMaxEnterDungeonId = value; }
    }

    public void TryToAddCon(int type)
    {
        SgmrzPlayer player = Singleton<MeMgr>.Instance.GetMe();
        // Con at or above the maximum stops the action with a prompt.
        if (player.GetFCon().Con >= player.GetFCon().getMaxCon())
        {
            GlobalFunction.Prompt("体力已达到最大值，不需要补充。", 2);
            return;
        }

        AddConUseItem(type);
    }

    public void AddConUseItem(int type)
    {
        int classId = 0;
        int addCon = 0;
        // Types 1 to 4 map to an item and the con it restores. Any other type leaves classId and
        // addCon at 0.
        switch (type)
        {
            case 1:
                {
                    classId = (int)ItemDef.ITEM_REST_SCROLL_SMALL;
                    addCon = 12;
                    break;
                }
            case 2:
                {
                    classId = (int)ItemDef.ITEM_REST_SCROLL_MIDDLE;
                    addCon = 36;
                    break;
                }
            case 3:
                {
                    classId = (int)ItemDef.ITEM_REST_SCROLL_BIG;
                    addCon = 60;
                    break;
                }
            case 4:
                {
                    classId = (int)ItemDef.ITEM_REST_SCROLL_FULL;
                    addCon = 96;
                    break;
                }
        }

        SgmrzPlayer player = Singleton<MeMgr>.Instance.GetMe();
        // The amount shown is capped to the room left. For example, a maximum of 120, con of 100
        // and type 3 (60) give Min(60, 20) = 20. This value appears only in the prompt text.
        int max_addCon = player.GetFCon().getMaxCon() - player.GetFCon().Con;
        max_addCon = Mathf.Min(addCon, max_addCon);
        int amount = Singleton<ItemMgr>.Instance.GetItemAmount(classId);
        // Without the item, the confirmation quotes the item's JunLing cost, and the table carries
        // classId and that cost to CfmBuyItem.
        if (amount < 1)
        {
            int needJunLing = Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId).JunLing;
            Hashtable table = new Hashtable();
            table["classId"] = classId;
            table["needJunLing"] = needJunLing;

            string buymsg = string.Format("你没有此道具，是否消耗[FF0000]{0}[-]军令补充[FF0000]{1}[-]体力？", needJunLing, max_addCon);
            GlobalFunction.ShowCfmDlg(buymsg, CfmBuyItem, table);
        }
        else
        {
            // With the item in stock, the type and class id are sent directly.
            Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_ADD_CON_POINT_CODE, type, classId);
        }
    }

    public void CfmBuyItem(Hashtable table)
    {
        int classId = (int)table["classId"];
        int needJunLing = (int)table["needJunLing"];
        SgmrzPlayer player = Singleton<MeMgr>.Instance.GetMe();
        // The JunLing cost is checked against the player's GoldCoin.
        if (needJunLing > player.GetFEconomy().GoldCoin)
        {
            GlobalFunction.Prompt("军令不足。", 2);
            return;
        }

        ItemData item = Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId);
        TrapUtil.Trap("OnPurchase", item.Name, 1, (double)needJunLing);
        // Sends the fixed value 5 where AddConUseItem sends the type.
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_ADD_CON_POINT_CODE, 5, classId);
    }

    public int GetMaxAutoFightTimes()
    {
        // -1 is passed back unchanged. Any other value is raised to at least 10, so 6 gives 10 and
        // 15 gives 15.
        int ret = Singleton<VipMgr>.Instance.GetMaxAutoFightTimes(me.VipLevel);
        if (ret == -1)
        {
            return -1;
        }
        return Mathf.Max(10, ret);
    }

    public void SetLastOpenDlgName(string name)
    {
        lastOpenDlgName = name;
    }

    public string GetLastOpenDlgName()
    {
        return lastOpenDlgName;
    }

    public bool GetIsLevelUp()
    {
        return isLevelUp;
    }

    public void ClearIsLevelUp()
    {
        isLevelUp = false;
    }

    public void OnMsgCloseWaitDlg(Channel channel, int msgNo, params object[] args)
    {
        GlobalFunction.HideLoadingDlg("MeMgr");
    }

    public void CheckNameVaild()
    {
        // The rename prompt appears only when BanWordMgr rejects the current name.
        if (!Singleton<BanWordMgr>.Instance.IsValid(me.Name))
        {
            ReplaceName("主公，你的名字太过敏感，请更换一个姓名");
            return;
        }
    }

    private void ReplaceName(string text)
    {
        // The text the player enters comes back to CfmToReplaceName under the "Text" key.
        GlobalFunction.ShowCfmWithInputDlg(text, CfmToReplaceName, new Hashtable(), false);
    }

    public void CfmToReplaceName(Hashtable table)
    {
        string name = (string)table["Text"];
        // Trims only space characters, not other whitespace.
        name = name.Trim(' ');
        StringBuilder str = new StringBuilder();
        // A valid name is sent and the loading dialog stays up until OnMsgReplaceName hides it. An
        // invalid name reopens the input dialog with the message CheckNameVaild wrote into str.
        if (GlobalFunction.CheckNameVaild(me.GMLevel, name, str))
        {
            Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_REPLACE_NAME_CODE, name);
            GlobalFunction.ShowLoadingDlg("MeMgr");
        }
        else
        {
            ReplaceName(str.ToString());
            return;
        }
    }

    public void OnMsgReplaceName(Channel channel, int msgNo, params object[] args)
    {
        bool success = (bool)args[0];
        string why = (string)args[1];
        // On failure the input dialog reopens with the server's reason, or with the default text
        // when the reason is empty. The loading dialog is hidden in both cases.
        if (!success)
        {
            if (string.IsNullOrEmpty(why))
            {
                why = "主公，你的名字太过敏感，请更换一个姓名";
            }
            ReplaceName(why);
        }
        GlobalFunction.HideLoadingDlg("MeMgr");
    }

    public void OnMsgRewardInfo(Channel channel, int msgNo, params object[] args)
    {
        int type = (int)args[0];
        string buyFin = (string)args[1];
        // Passes the reward type, converted to double, and the string on to the Reward trap.
        TrapUtil.Trap("Reward", (double)type, buyFin);
    }

    public void TryToAddCash(int classId)
    {
        ItemData itemData = Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId);
        int amount = Singleton<ItemMgr>.Instance.GetItemAmount(classId);
        // An owned item is used with the false flag. Otherwise a confirmation quotes the item's
        // JunLing cost and its Value.
        if (amount > 0)
        {
            Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_ADD_CASH_CODE, classId, false);
        }
        else
        {
            Hashtable table = new Hashtable();
            table["classId"] = classId;
            GlobalFunction.ShowCfmDlg(string.Format("你没有此道具，是否消耗{0}军令补充{1}粮草？", itemData.JunLing, itemData.Value), CfmAddCashByJunLing, table);
        }
    }

    public void CfmAddCashByJunLing(Hashtable table)
    {
        int classId = (int)table["classId"];
        ItemData itemData = Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId);
        // Too little GoldCoin opens the recharge dialog. Otherwise the purchase is trapped and
        // sent with the true flag.
        if (itemData.JunLing > Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin)
        {
            GlobalFunction.ShowChongZhiCfmDlg("AddConDlg");
            return;
        }
        TrapUtil.Trap("OnPurchase", itemData.Name, 1, (double)itemData.JunLing);
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_ADD_CASH_CODE, classId, true);
    }

    public void AddAuotFightCount()
    {
        // No currency check happens here before the trap and the command.
        TrapUtil.Trap("OnPurchase", "AddAutoFight", 5, 1d);
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_ADD_AUTO_FIGHT_COUNT_CODE);
    }

    public void OnMsgGetPlayerMac(Channel channel, int msgNo, params object[] args)
    {
        // Sends the server's seed back with the device id, which is an empty string when UDID is
        // not initialized.
        long seed = (long)args[0];
        string mac = string.Empty;
        if (UDID.IsInitialized())
        {
            mac = UDID.Get();
        }
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_SEND_PLAYER_MAC_CODE, mac, seed);
    }
}
