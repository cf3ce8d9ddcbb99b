// Stand-in for the TalkingData game analytics SDK (TalkingDataGA, TDGAAccount, TDGAVirtualCurrency,
// TDGAItem, TDGAMission): each event is written to the player log instead of being sent.
using System;
using UnityEngine;

public static class TalkingDataGA
{
	public static void OnStart(string appId, string channelId)
	{
		Debug.Log("TalkingData start " + appId + " " + channelId);
	}

	public static void OnEnd()
	{
		Debug.Log("TalkingData end");
	}
}

public class TDGAAccount
{
	private readonly string accountId;

	private TDGAAccount(string accountId)
	{
		this.accountId = accountId;
	}

	public static TDGAAccount SetAccount(string accountId)
	{
		return new TDGAAccount(accountId);
	}

	private void Log(string what, object value)
	{
		Debug.Log("TalkingData account " + accountId + " " + what + " " + value);
	}

	public void SetGameServer(string gameServer) { Log("server", gameServer); }

	public void SetLevel(int level) { Log("level", level); }

	public void SetAge(int age) { Log("age", age); }

	public void SetAccountType(Enum type) { Log("type", type); }

	public void SetGender(Enum gender) { Log("gender", gender); }

	public void SetAccountName(string name) { Log("name", name); }
}

public static class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
	{
		Debug.Log(string.Format("TalkingData charge request {0} {1} {2} {3} {4} {5}", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType));
	}

	public static void OnChargeSuccess(string orderId)
	{
		Debug.Log("TalkingData charge success " + orderId);
	}

	public static void OnReward(double virtualCurrencyAmount, string reason)
	{
		Debug.Log("TalkingData reward " + virtualCurrencyAmount + " " + reason);
	}
}

public static class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
		Debug.Log("TalkingData purchase " + item + " " + itemNumber + " " + priceInVirtualCurrency);
	}

	public static void OnUse(string item, int itemNumber)
	{
		Debug.Log("TalkingData use " + item + " " + itemNumber);
	}
}

public static class TDGAMission
{
	public static void OnBegin(string missionId)
	{
		Debug.Log("TalkingData mission begin " + missionId);
	}

	public static void OnCompleted(string missionId)
	{
		Debug.Log("TalkingData mission completed " + missionId);
	}

	public static void OnFailed(string missionId, string cause)
	{
		Debug.Log("TalkingData mission failed " + missionId + " " + cause);
	}
}
