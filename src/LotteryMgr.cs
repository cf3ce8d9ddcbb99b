/*
 * Keeps the client-side state of the lottery wheel: the cached slot list, the free-spin count, the
 * next refresh time and the last spin result. Init subscribes handlers for server messages that
 * replace the list, record a spin, shield a slot or report a failure. The Try* methods start
 * player actions by showing confirmation dialogs, and their Cfm* callbacks check the player's
 * currency before sending commands to the server. Opening the dialog depends on the cache: with
 * seven cached entries it opens at once, otherwise the list is requested and the reply handler
 * opens the dialog when its flag asks for it. MeMgr supplies the free count and refresh time
 * through setFreeTimes and SetNextRefreshTime.
 */
using System.Collections;
using System.Collections.Generic;
using U2D;
using U2D.Mgrs;
using U2D.Communication;
using U2D.Util;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;

public class LotteryMgr : BaseMgrSingleton<LotteryMgr>
{
    public override void Init()
    {
        base.Init();
        MessageDispatcher.RegisterCallback(MessageCode.MSG_DO_LOTTERY_CODE, MsgDoLottery);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_REFRESH_LOTTERY_CODE, MsgRefreshLottery);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_GET_LOTTERY_LIST_CODE, MsgGetLotteryList);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_SHIELD_LOTTERY_CODE, MsgShieldLottery);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_LOTTERY_FAIL_CODE, MsgLotteryFail);
        // Registers the trap name that CfmDoLottery and CfmShieldLottery later fire with Trap.
        TrapUtil.RegisterBeobserve("OnPurchase");
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_DO_LOTTERY_CODE, MsgDoLottery);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_REFRESH_LOTTERY_CODE, MsgRefreshLottery);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_GET_LOTTERY_LIST_CODE, MsgGetLotteryList);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_SHIELD_LOTTERY_CODE, MsgShieldLottery);
        // Emptying the cache means that after a re-init, which CanReInitialized allows,
        // TryToOpenDlg requests the list from the server again.
        lotteryList.Clear();
        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }

    List<LotteryInfo> lotteryList = new List<LotteryInfo>();
    private long nextRefreshTime;
    private int freeTimes;
    private int curIndex;
    private int curBonusId;

    public int GetCurIndex()
    {
        return curIndex;
    }

    public int GetCurBonusId()
    {
        return curBonusId;
    }

    public void TryToOpenDlg()
    {
        // The dialog counts as loaded only with exactly seven cached entries. Any other count,
        // including zero, shows the loading dialog and sends a list request, and the loading
        // dialog is later hidden by CoroutineOpenLotteryDlg or MsgLotteryFail.
        if (lotteryList.Count == 7)
        {
            U2DHelper.Instance.StartCoroutine(CoroutineOpenLotteryDlg());
        }
        else
        {
            GlobalFunction.ShowLoadingDlg("LotteryDlg");
            Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_GET_LOTTERY_LIST_CODE);
        }
     }

    private IEnumerator CoroutineOpenLotteryDlg()
    {
        GlobalFunction.HideLoadingDlg("LotteryDlg");
        // Opens the dialog only if it is not already visible, so repeated calls do not stack a
        // second open.
        if (!DlgMgr.SendMsg("LotteryDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
             yield return U2DHelper.Instance.StartCoroutine(MainDlg.CoroutineOpenDlg("LotteryDlg"));
        }
    }

    private void MsgGetLotteryList(Channel channel, int msgNo, params object[] args)
    {
        // args[0] is not read here. args[1] holds the slot array and args[2] holds the flag that
        // says whether to open the dialog, and the list is rebuilt from scratch on each reply.
        LotteryInfoImpl[] lotteryArray = args[1] as LotteryInfoImpl[];
        bool open = (bool)args[2];
        lotteryList.Clear();
        foreach (LotteryInfoImpl lottery in lotteryArray)
        {
            LotteryInfo eachInfo = new LotteryInfo(lottery.classId, lottery.canSelect);
            lotteryList.Add(eachInfo);
        }

        if (open)
        {
            TryToOpenDlg();
        }
        else if (DlgMgr.SendMsg("LotteryDlg", string.Empty, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            // When the reply does not ask to open the dialog but it is already showing, SetInfo is
            // called so the dialog redraws from the rebuilt list.
            DlgMgr.SendMsg("LotteryDlg", string.Empty, UICtlMsg.CM_CALL_METHOD, "SetInfo", null);
        }
    }

    private void MsgRefreshLottery(Channel channel, int msgNo, params object[] args)
    {
        LotteryInfoImpl[] lotteryArray = args[1] as LotteryInfoImpl[];
        lotteryList.Clear();
        foreach (LotteryInfoImpl lottery in lotteryArray)
        {
            LotteryInfo eachInfo = new LotteryInfo(lottery.classId, lottery.canSelect);
            lotteryList.Add(eachInfo);
        }
        // A refreshed wheel drops the last result, and 0 is the same value MsgDoLottery treats as
        // no result.
        curBonusId = 0;
    }

    public void MsgDoLottery(Channel channel, int msgNo, params object[] args)
    {
        int index = (int)args[0];
        int bonusId = (int)args[1];
        // An index of -1 or a bonus of 0 means no result, so the previous index and bonus are
        // kept.
        if (index == -1 || bonusId == 0)
        {
            return;
        }

        curBonusId = bonusId;
        curIndex = index;
    }

    public void MsgShieldLottery(Channel channel, int msgNo, params object[] args)
    {
        int index = (int)args[0];
        // The server's index is used directly on the cached list. Clearing canSelect is what
        // TryToShieldLottery reads as a slot already shielded.
        LotteryInfo lotteryInfo = lotteryList[index] as LotteryInfo;
        lotteryInfo.canSelect = false;
    }

    public void MsgLotteryFail(Channel channel, int msgNo, params object[] args)
    {
        GlobalFunction.HideLoadingDlg("LotteryDlg");
    }

    public List<LotteryInfo> getAllLotteryList()
    {
        // Returns the live list rather than a copy, and because refreshes clear and refill this
        // same object, a held reference sees later changes.
        return lotteryList;
    }

    public void TryToRefreshLottery()
    {
        // The 3000 quoted here must match the Cash check in CfmRefreshLottery.
        string text = string.Format("是否消耗{0}粮草刷新转盘？", 3000);
        GlobalFunction.ShowCfmDlg(text, CfmRefreshLottery, new Hashtable());
    }

    public void CfmRefreshLottery(Hashtable table)
    {
        if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash < 3000)
        {
            GlobalFunction.ShowAddCash();
            return;
        }

        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_REFRESH_LOTTERY_CODE, true);
    }

    public void TryToDoLottery(bool free)
    {
        // A spin is free only when the caller asks for it and at least one free spin remains. It
        // sends false, while the paid path sends true. For example, free=true with freeTimes 0
        // falls through to the paid confirmation.
        if (freeTimes >= 1 && free)
        {
            Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_DO_LOTTERY_CODE, false);
        }
        else
        {
            string text = string.Format("是否要花费{0}军令进行摇奖？", 6);
            GlobalFunction.ShowCfmDlg(text, CfmDoLottery, new Hashtable());
        }
    }

    public void CfmDoLottery(Hashtable table)
    {
        if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin < 6)
        {
            GlobalFunction.ShowChongZhiCfmDlg(string.Empty);
            return;
        }

        TrapUtil.Trap("OnPurchase", "doLottery", 1, 6d);
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_DO_LOTTERY_CODE, true);
    }

    public void TryToShieldLottery(int index)
    {
        // A single slot with canSelect false blocks any further shield.
        foreach (LotteryInfo info in lotteryList)
        {
            if (!info.canSelect)
            {
                GlobalFunction.Prompt("你已经屏蔽过一个武将，无法再屏蔽了", 2);
                return;
            }
        }

        CtlMsgObject ret = DlgMgr.SendMsg("LotteryDlg", null, UICtlMsg.LD_GET_LOTTERY_FLAG);
        // A true flag from the dialog means a spin is in progress, and shielding is refused during
        // that time.
        bool canSelect = ret.GetValue<bool>();
        if (canSelect)
        {
            GlobalFunction.Prompt("摇奖过程中，不能屏蔽。", 2);
            return;
        }
        string text = string.Format("是否消耗{0}军令屏蔽此格？", 1);
        Hashtable table = new Hashtable();
        // The index travels in the hashtable to CfmShieldLottery.
        table["index"] = index;
        GlobalFunction.ShowCfmDlg(text, CfmShieldLottery, table);
    }

    public void CfmShieldLottery(Hashtable table)
    {
        if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin < 1)
        {
            GlobalFunction.ShowChongZhiCfmDlg(string.Empty);
            return;
        }
        int index = (int)table["index"];
        TrapUtil.Trap("OnPurchase", "shieldLottery", 1, 1d);
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_SHIELD_LOTTERY_CODE, index);
    }

    public int GetFreeTimes()
    {
        return freeTimes;
    }

    public long GetNextRefreshTime()
    {
        return nextRefreshTime;
    }

    public void setFreeTimes(int var)
    {
        freeTimes = var;
    }

    public void SetNextRefreshTime(int leftTime)
    {
        // leftTime is divided by 1000 with integer truncation. For example, 90500 adds 90 to
        // GlobalFunction.GetTime().
        nextRefreshTime = GlobalFunction.GetTime() + leftTime / 1000;
    }
}
