/*
 * Decides whether the player may recruit generals for free, for gold coin or for fight score, then
 * sends the request and hands the server's reply to the recruit dialog. tryToRecruit sends nothing
 * unless CanRecruitByType passes, and each failed check shows the player a prompt. The reply
 * handler is registered in Init and removed in Dispose, and it passes the returned ids to the
 * dialog only while the dialog is visible.
 */
using U2D;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;
using U2D.Communication;

public class RecruitMgr : BaseMgrSingleton<RecruitMgr>
{
    private const int MSG_RECRUIT_GENERAL_REQ = 10149;
    private const int MSG_RECRUIT_GENERAL_RSP = 10220;
    private const int MAX_GENERAL_NUM = 100;
    private const int RECRUIT_GOLDCOIN_COST = 10;
    private const int RECRUIT_FIGHTSCORE_COST = 200;
    private const string RECRUIT_DLG = "RecruitDlg";

    public     override    void    Init ()
    {
        base.Init();
        MessageDispatcher.RegisterCallback(MSG_RECRUIT_GENERAL_RSP, OnRecruitGenearl);
    }
    public     override    void    Dispose ()
    {
        MessageDispatcher.UnregisterCallback(MSG_RECRUIT_GENERAL_RSP, OnRecruitGenearl);
        base.Dispose();
    }

    public bool CanRecruitByType(int type, int num)
    {
        if (num <= 0)
        {
            return false;
        }
        // Caps the request by the free room in the barracks. Holding 97 of 100 generals allows at
        // most 3.
        if (num > MAX_GENERAL_NUM 
            - Singleton<GeneralMgr>.Instance.GetGeneralNum())
        {
            GlobalFunction.Prompt("你军营中武将空间不足");
            return false;
        }
        // An unknown type returns false without any prompt.
        switch(type)
        {
            case GlobalConst.FREE_RECRUIT:
                return CanRecruitByFree(num);
            case GlobalConst.GOLDCOIN_RECRUIT:
                return CanRecruitByGoldCoin(num);
            case GlobalConst.FIGHTSCORE_RECRUIT:
                return CanRecruitByFightScore(num);
        }
        return false;
    }

    public bool CanRecruitByFree(int num)
    {
        int curRecruitNum = Singleton<DailyInfoMgr>.Instance.GetDailyInfoByType(GlobalConst.DAILY_FREE_RECRUIT);
        int maxRecruitNum = Singleton<VipMgr>.Instance.GetFreeRecruitTimes(Singleton<MeMgr>.Instance.GetMe().VipLevel);
        if (curRecruitNum >= maxRecruitNum)
        {
            GlobalFunction.Prompt("你今天已经没有免费招募的次数");
            return false;
        }
        // With 5 free recruits a day and 3 already used, a request for 3 fails here.
        if (maxRecruitNum - curRecruitNum < num)
        {
            GlobalFunction.Prompt("输入的招募次数过多");
            return false;
        }
        return true;
    }

    public bool CanRecruitByGoldCoin(int num)
    {
        // Each recruit costs 10 coins, so 25 coins allow 2.
        int cost = num * RECRUIT_GOLDCOIN_COST;
        if (cost > Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin)
        {
            GlobalFunction.Prompt("你的军令不够");
            return false;
        }
        return true;
    }

    public bool CanRecruitByFightScore(int num)
    {
        int cost = num * RECRUIT_FIGHTSCORE_COST;
        if (cost > Singleton<MeMgr>.Instance.GetMe().GetFAttrib().FightScore)
        {
            GlobalFunction.Prompt("你的战绩不够");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Integer division rounds down, so a FightScore of 450 gives 2. This does not apply the
    /// barracks cap, so the value can be larger than what CanRecruitByType accepts.
    /// </summary>
    public int GetRecruitMaxNumByType(int type)
    {
        switch (type)
        {
            case GlobalConst.FREE_RECRUIT:
                return Singleton<VipMgr>.Instance.GetFreeRecruitTimes(Singleton<MeMgr>.Instance.GetMe().VipLevel)
                     - Singleton<DailyInfoMgr>.Instance.GetDailyInfoByType(GlobalConst.DAILY_FREE_RECRUIT);
            case GlobalConst.GOLDCOIN_RECRUIT:
                return Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin / RECRUIT_GOLDCOIN_COST;
            case GlobalConst.FIGHTSCORE_RECRUIT:
                return Singleton<MeMgr>.Instance.GetMe().GetFAttrib().FightScore / RECRUIT_FIGHTSCORE_COST;
        }
        return 0;
    }

    public void tryToRecruit(int type, int num)
    {
        if (!CanRecruitByType(type, num))
        {
            return;
        }
        CommunicateMgr.Instance.SendMessage(MSG_RECRUIT_GENERAL_REQ, type, num);
    }

    public void OnRecruitGenearl(Channel channel, int msgNo, params object[] args)
    {
        // The id array is read from args[1]. A null or empty array shows nothing.
        int[] generalTids = (int[])args[1];
        if (generalTids == null || generalTids.Length == 0)
        {
            return;
        }

        // The dialog's visibility is queried first, so results are sent only to an open dialog.
        if (DlgMgr.SendMsg(RECRUIT_DLG, null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg(RECRUIT_DLG, null, UICtlMsg.CM_CALL_METHOD, "ShowRecruitResult", generalTids);
        }
    }
}
