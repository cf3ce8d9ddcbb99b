/*
 * Forwards game analytics events to the TalkingDataGA SDK classes through static methods. Each
 * public method boxes its arguments into one or two objects and passes them to a private
 * underscore method with an (object, object) signature, which casts them back and calls the SDK.
 * Events with more than one value travel as an object array that is unpacked by index. Calls tied
 * to an account first look the account up in a shared per-id cache, so each SDK account object is
 * created once per id. Active and Deactive wrap the SDK start and end calls.
 */
using System.Collections.Generic;
using U2D.Util;

public class JaldelioTalkingData
{
    #region Talking Data Thread util

    /// <summary>
    /// Backing field for the lazily created ThreadPoll; it stays null until the threadPoll getter
    /// is first read.
    /// </summary>
    static ThreadPoll _threadPoll = null;

    static ThreadPoll threadPoll
    {
        get
        {
            // The first read builds the instance named "TalkingData" at lowest thread priority,
            // and later reads return that same object.
            if (_threadPoll == null)
            {
                _threadPoll = new ThreadPoll("TalkingData", 1, true, System.Threading.ThreadPriority.Lowest, null, null);
            }
            return _threadPoll;
        }
    } 

    #endregion

    #region TalkingGame Interface

    /// <summary>
    /// Arguments arrive as object so the signature matches the other underscore methods; both must
    /// be strings or the casts throw InvalidCastException.
    /// </summary>
    private static void _Active(object appId, object channelId)
    {
        TalkingDataGA.OnStart((string)appId, (string)channelId);
    }

    public static void Active()
    {
        // Starts the SDK session with a fixed app id string and the channel id reported by
        // SdkHelper.
        _Active("YOUR_TALKINGDATA_APP_ID", SdkHelper.GetChannelID());
    }

    private static void _Deactive(object wparam, object lparam)
    {
        TalkingDataGA.OnEnd();
    }

    public static void Deactive()
    {
        // _Deactive ignores both of its arguments, so nulls are passed.
        _Deactive(null, null);
    }

    #endregion

    #region TalkingAccount Interface
    /// <summary>
    /// Cache of SDK account objects keyed by account id, shared by every account method below;
    /// nothing here removes entries.
    /// </summary>
    static Dictionary<string, TDGAAccount> accounts = new Dictionary<string, TDGAAccount>();

    private static TDGAAccount GetAccount(string accountID)
    {
        TDGAAccount account;
        // On a miss the account is registered with TDGAAccount.SetAccount and stored, so repeated
        // calls for the same id reuse one object; a null id makes the dictionary throw
        // ArgumentNullException.
        if (!accounts.TryGetValue(accountID, out account))
        {
            accounts.Add(accountID, account = TDGAAccount.SetAccount(accountID));
        }
        return account;
    }

    private static void _SetGameServer(object accountID, object gameServer)
    {
        TDGAAccount account = GetAccount((string)accountID);
        account.SetGameServer((string)gameServer);
    }

    public static void SetGameServer(string accountID, string gameServer)
    {
        _SetGameServer(accountID, gameServer);
    }

    private static void _SetLevel(object accountID, object level)
    {
        TDGAAccount account = GetAccount((string)accountID);
        // SetLevel boxed the level as int, so it must be unboxed with an int cast; a boxed value
        // of any other numeric type would throw InvalidCastException here.
        account.SetLevel((int)level);
    }

    public static void SetLevel(string accountID, int level)
    {
        _SetLevel(accountID, level);
    }

    private static void _SetAge(object accountID, object age)
    {
        TDGAAccount account = GetAccount((string)accountID);
        account.SetAge((int)age);
    }

    public static void SetAge(string accountID, int age)
    {
        _SetAge(accountID, age);
    }

    private static void _SetAccountType(object accountID, object type)
    {
        TDGAAccount account = GetAccount((string)accountID);
        // SetAccountType boxed the enum value, which is unboxed as int and then converted back to
        // AccountType.
        account.SetAccountType((AccountType)(int)type);
    }

    public static void SetAccountType(string accountID, AccountType type)
    {
        _SetAccountType(accountID, type);
    }

    private static void _SetGender(object accountID, object type)
    {
        TDGAAccount account = GetAccount((string)accountID);
        account.SetGender((Gender)(int)type);
    }

    public static void SetGender(string accountID, Gender type)
    {
        _SetGender(accountID, type);
    }

    private static void _SetAccountName(object accountID, object name)
    {
        TDGAAccount account = GetAccount((string)accountID);
        account.SetAccountName((string)name);
    }

    public static void SetAccountName(string accountID, string name)
    {
        _SetAccountName(accountID, name);
    }
    #endregion

    #region Talking VirtualCurrency Interface

    private static void _OnChargeRequest(object accountID, object _arr)
    {
        // Only the side effect of the lookup matters here: it makes sure SetAccount has run for
        // this id before the charge event is reported.
        TDGAAccount account = GetAccount((string)accountID);
        object[] arr = (object[])_arr;
        // The indexes follow the array built in OnChargeRequest: 0 order id, 1 IAP id, 2 currency
        // amount, 3 currency type, 4 virtual currency amount, 5 payment type; reordering either
        // side breaks the casts or swaps values.
        TDGAVirtualCurrency.OnChargeRequest((string)arr[0], (string)arr[1], (double)arr[2], (string)arr[3], (double)arr[4], (string)arr[5]);
    }

    public static void OnChargeRequest(string accountID,
        string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        // Both amounts are boxed as double, which matches the double unboxing in _OnChargeRequest.
        _OnChargeRequest(accountID, new object[] { orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType });
    }

    private static void _OnChargeSuccess(object accountID, object orderID)
    {
        TDGAAccount account = GetAccount((string)accountID);
        TDGAVirtualCurrency.OnChargeSuccess((string)orderID);
    }

    public static void OnChargeSuccess(string accountID, string orderId)
    {
        _OnChargeSuccess(accountID, orderId);
    }

    private static void _OnReward(object accountID, object _arr)
    {
        TDGAAccount account = GetAccount((string)accountID);
        object[] arr = (object[])_arr;
        TDGAVirtualCurrency.OnReward((double)arr[0], (string)arr[1]);
    }

    public static void OnReward(string accountID, double virtualCurrencyAmount, string reason)
    {
        _OnReward(accountID, new object[] { virtualCurrencyAmount, reason });
    }

    #endregion

    #region Talking Item Interface

    private static void _OnPurchase(object accountID, object _arr)
    {
        TDGAAccount account = GetAccount((string)accountID);
        object[] arr = (object[])_arr;
        // Index 1 holds the item count, unboxed as int, and index 2 holds the price, unboxed as
        // double, in the order OnPurchase packs them.
        TDGAItem.OnPurchase((string)arr[0], (int)arr[1], (double)arr[2]);
    }

    public static void OnPurchase(string accountID, string item, int itemNumber, double priceInVirtualCurrency)
    {
        _OnPurchase(accountID, new object[] { item, itemNumber, priceInVirtualCurrency });
    }

    private static void _OnUse(object accountID, object _arr)
    {
        TDGAAccount account = GetAccount((string)accountID);
        object[] arr = (object[])_arr;
        TDGAItem.OnUse((string)arr[0], (int)arr[1]);
    }

    public static void OnUse(string accountID, string item, int itemNumber)
    {
        _OnUse(accountID, new object[] { item, itemNumber });
    }

    #endregion

    #region Talking Mission Interface

    private static void _OnBegin(object accountID, object missionId)
    {
        // The mission begin, complete and fail calls all follow this pattern: an account lookup
        // for its side effect, then the static TDGAMission call.
        TDGAAccount account = GetAccount((string)accountID);
        TDGAMission.OnBegin((string)missionId);
    }

    public static void OnBegin(string accountID, string missionId)
    {
        _OnBegin(accountID, missionId);
    }

    private static void _OnCompleted(object accountID, object missionId)
    {
        TDGAAccount account = GetAccount((string)accountID);
        TDGAMission.OnCompleted((string)missionId);
    }

    public static void OnCompleted(string accountID, string missionId)
    {
        _OnCompleted(accountID, missionId);
    }

    private static void _OnFailed(object accountID, object _arr)
    {
        TDGAAccount account = GetAccount((string)accountID);
        object[] arr = (object[])_arr;
        // Element 0 is the mission id and element 1 the failure cause, as packed in OnFailed.
        TDGAMission.OnFailed((string)arr[0], (string)arr[1]);
    }

    public static void OnFailed(string accountID, string missionId, string failedCause)
    {
        _OnFailed(accountID, new object[] { missionId, failedCause });
    } 

    #endregion
}
