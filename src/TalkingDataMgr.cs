/*
 * Forwards game events to the JaldelioTalkingData wrapper. Init subscribes one shared
 * ObserveCallback to nine named events through TrapUtil and activates the wrapper; Dispose and
 * pausing deactivate it, and resuming activates it again. ObserveCallback picks the wrapper call
 * by event key, unpacks the positional args for that event, and tags every report with the current
 * player's Gid. VipMgr traps the ApplyCharge and ChargeRet events when charge messages arrive.
 */
using System;
using UnityEngine;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Communication;

public class TalkingDataMgr : U2D.Mgrs.BaseMgrSingleton<TalkingDataMgr>
{
    public override void Init()
    {
        // The same string is passed for both names, and every registration points at one callback,
        // which tells events apart by key alone.
        U2D.Util.TrapUtil.Registerobserve("LevelUp", "LevelUp", new U2D.DesignPattern.BasicBeobserve.ObserveCallback(ObserveCallback));
        U2D.Util.TrapUtil.Registerobserve("InitPlayer", "InitPlayer", new U2D.DesignPattern.BasicBeobserve.ObserveCallback(ObserveCallback));
        U2D.Util.TrapUtil.Registerobserve("ApplyCharge", "ApplyCharge", new U2D.DesignPattern.BasicBeobserve.ObserveCallback(ObserveCallback));
        U2D.Util.TrapUtil.Registerobserve("ChargeRet", "ChargeRet", new U2D.DesignPattern.BasicBeobserve.ObserveCallback(ObserveCallback));
        U2D.Util.TrapUtil.Registerobserve("Reward", "Reward", new U2D.DesignPattern.BasicBeobserve.ObserveCallback(ObserveCallback));
        U2D.Util.TrapUtil.Registerobserve("OnBegin", "OnBegin", new U2D.DesignPattern.BasicBeobserve.ObserveCallback(ObserveCallback));
        U2D.Util.TrapUtil.Registerobserve("OnCompleted", "OnCompleted", new U2D.DesignPattern.BasicBeobserve.ObserveCallback(ObserveCallback));
        U2D.Util.TrapUtil.Registerobserve("OnFailed", "OnFailed", new U2D.DesignPattern.BasicBeobserve.ObserveCallback(ObserveCallback));
        U2D.Util.TrapUtil.Registerobserve("OnPurchase", "OnPurchase", new U2D.DesignPattern.BasicBeobserve.ObserveCallback(ObserveCallback));

        JaldelioTalkingData.Active();
    }
    
    public override void Dispose()
    {
        JaldelioTalkingData.Deactive();
        base.Dispose();
    }

	public override void Pause(bool pause)
	{
		if ( pause )
		{
			JaldelioTalkingData.Deactive();
		}
		else
		{
			JaldelioTalkingData.Active();
		}
	}

    public static void SetGameServer(string accountID, string gameServer)
    {
        JaldelioTalkingData.SetGameServer(accountID, gameServer);
    }

    private string GetAccountID()
    {
        // The account id sent with every event is the current player's Gid from MeMgr.
        return Singleton<MeMgr>.Instance.GetMe().Gid;
    }

    private void ObserveCallback(U2D.DesignPattern.BasicBeobserve beObserve, string key, params object[] args)
    {
        if ( key.Equals("LevelUp") )
        {
            JaldelioTalkingData.SetLevel(GetAccountID(), Singleton<MeMgr>.Instance.GetMe().Level);
        }
        else if (key.Equals("InitPlayer"))
        {
            JaldelioTalkingData.SetLevel(GetAccountID(), Singleton<MeMgr>.Instance.GetMe().Level);
            JaldelioTalkingData.SetAccountName(GetAccountID(), Singleton<MeMgr>.Instance.GetMe().Name);
        }
        else if (key.Equals("ApplyCharge"))
        {
            // Expects args[0] to be a string order id and args[1] a boxed int; any other type
            // throws InvalidCastException.
            string orderID = (string)args[0];
            int num = (int)args[1];
            // num is passed twice: once halved by integer division (7 gives 3) and once unchanged.
            // It goes alongside the fixed currency code CNY and the channel id from SdkHelper.
            JaldelioTalkingData.OnChargeRequest(GetAccountID(), orderID, "军令", num/2, "CNY", num, SdkHelper.GetChannelID());
        }
        else if (key.Equals("ChargeRet"))
        {
            string orderID = (string)args[0];
            JaldelioTalkingData.OnChargeSuccess(GetAccountID(), orderID);
        }
        else if (key.Equals("Reward"))
        {
            // Reward expects a boxed double amount followed by a string.
            double amount = (double)args[0];
            string num = (string)args[1];
            JaldelioTalkingData.OnReward(GetAccountID(), amount, num);
        }
        // These checks are separate ifs rather than part of the else-if chain, but the keys
        // differ, so at most one branch runs per event.
        if (key.Equals("OnBegin"))
        {
            string missionId = (string)args[0];
           JaldelioTalkingData.OnBegin(GetAccountID(), missionId);
        }
        if (key.Equals("OnCompleted"))
        {
            string missionId = (string)args[0];
            JaldelioTalkingData.OnCompleted(GetAccountID(), missionId);
        }
        if (key.Equals("OnFailed"))
        {
            string missionId = (string)args[0];
            string cause = (string)args[1];
            JaldelioTalkingData.OnFailed(GetAccountID(), missionId, cause);
        }
        if (key.Equals("OnPurchase"))
        {
            string item = (string)args[0];
            int count = (int)args[1];
            double unitPrice = (double)args[2];
            JaldelioTalkingData.OnPurchase(GetAccountID(), item, count, unitPrice);
        }
    }
}
