/*
 * Serves VIP rules read from the VipInfo_csv config and relays charge messages. Each config row
 * becomes a map of integer columns per VIP level, and the desc column is kept separately as
 * multi-line text. The getters share one pattern: levels below 1 get a fixed value, levels above 9
 * are clamped to 9, a level with no row gives 0 (null for the description), and a row lacking the
 * column throws KeyNotFoundException. Charge-info and charge-result messages become the
 * ApplyCharge and ChargeRet events, which TalkingDataMgr observes.
 */
using U2D.DesignPattern;
using U2D.Model;
using U2D.Mgrs;
using System.Collections;
using U2D.Model.Feature;
using U2D.Communication;
using UnityEngine;
using System.Collections.Generic;
using System.Text ;
using Object = UnityEngine.Object;
using U2D.Util;

public class VipMgr : U2D.Mgrs.BaseMgrSingleton<VipMgr>
{
    private Dictionary<int, Dictionary<string, int>> config; //第一个key是vip等级, 第二个key是各种属性 
    private string configFileName = "VipInfo_csv";
    private Dictionary<int, string> vipDesc;

    public override void Init()
    {
        base.Init();

        InitConfig();

        //监听充值信息
        MessageDispatcher.RegisterCallback(10302, OnMsgChargeInfo);
        MessageDispatcher.RegisterCallback(10326, OnMsgChargeRet);

        // Registers the two event names that OnMsgChargeInfo and OnMsgChargeRet later trap.
        U2D.Util.TrapUtil.RegisterBeobserve("ApplyCharge");
        U2D.Util.TrapUtil.RegisterBeobserve("ChargeRet");
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(10302, OnMsgChargeInfo);
        MessageDispatcher.UnregisterCallback(10326, OnMsgChargeRet);
        base.Dispose();
    }

    private void InitConfig()
    {
        config = new Dictionary<int, Dictionary<string, int>>();
        vipDesc = new Dictionary<int, string>();
        // A missing config leaves both maps empty, so every lookup for a level of 1 or more
        // returns 0 or null.
        Hashtable dataTable = U2D.Mgrs.ReadFileMgr.ReadCsvConfig(configFileName, ".txt");
        if (dataTable == null)
        {
            return;
        }
        DealWithConfig(dataTable);
    }

    private void DealWithConfig(Hashtable table)
    {
        foreach (DictionaryEntry entry in table)
        {
            // Row keys must be integer VIP levels, and every column except desc must parse as an
            // int, or int.Parse throws.
            int vipLevel = int.Parse(entry.Key.ToString());
            Dictionary<string, int> dict = new Dictionary<string,int>();
            Hashtable itemTable = (Hashtable)entry.Value;
            foreach (DictionaryEntry item in itemTable)
            {
                string key = item.Key.ToString();
                if (key.Equals("desc")) //小写开头
                {
                    string value = item.Value.ToString();
                    // Each piece separated by #r is followed by a newline, so "a#rb" becomes
                    // "a\nb\n", with a trailing newline.
                    string[] strs = value.Split(new string[] { "#r" }, System.StringSplitOptions.None);
                    StringBuilder sb = new StringBuilder();
                    for (int index = 0; index < strs.Length; ++index)
                    {
                        sb.Append(strs[index]);
                        sb.Append("\n");
                    }
                    vipDesc[vipLevel] = sb.ToString();
                }
                else
                {
                    dict[key] = int.Parse(item.Value.ToString());
                }
            }
            config[vipLevel] = dict;
        }
    }

    public string GetVipDesc(int level)
    {
        string txt = string.Empty;
        if (level < 1)
        {
			txt = "\n\n\n\n              您现在还不是Vip不享有Vip特权。";
			return txt;
        }

        if (level > 9)
        {
            level = 9;
        }

        // Returns null, not an empty string, when no row exists for the clamped level.
        if (vipDesc.TryGetValue(level, out txt))
        {
            return txt;
        }
        return null;
    }

    public int GetExpToLevelUp(int level)
    {
        if (level < 1)
        {
            return 2;
        }
        // Reads the next level's row: level 3 reads row 4, while level 8 and level 9 both read row
        // 9 after clamping.
        level = level + 1; //下一级
        if (level > 9)
        {
            level = 9;
        }

        Dictionary<string, int> dic = null;
        if (!config.TryGetValue(level, out dic))
        {
            return 0;
        }
        return dic["expToLevelUp"];
    }

    /// <summary>
    /// 尝试加材料卡容量
    /// </summary>
    public void TryAddMaterialCapacity()
    {
        SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
        // With fewer than one gold coin, the recharge dialog opens and no request is sent.
        if (me.GetFEconomy().GoldCoin < 1)
        {
            GlobalFunction.ShowChongZhiCfmDlg(string.Empty);
            return;
        }

        Singleton<CommunicateMgr>.Instance.SendMessage(10189);
    }

    /// <summary>
    /// 获得VIP最大一键试炼次数
    /// </summary>
    public int GetMaxAutoFightTimes(int vipLevel)
    {
        if (vipLevel < 1)
        {
            return 0;
        }
        if (vipLevel > 9)
        {
            vipLevel = 9;
        }

        Dictionary<string, int> dic = null;
        if (!config.TryGetValue(vipLevel, out dic))
        {
            return 0;
        }
        return dic["autoFightTimes"];
    }

    /// <summary>
    /// 获得VIP最大购买体力次数
    /// </summary>
    public int GetMaxAddConTimes(int vipLevel)
    {
        // Non-VIP levels get 5 here, but a VIP level with no config row gets 0.
        if (vipLevel < 1)
        {
            return 5;
        }


        if (vipLevel > 9)
        {
            vipLevel = 9;
        }

        Dictionary<string, int> dic = null;
        if (!config.TryGetValue(vipLevel, out dic))
        {
            return 0;
        }
        return dic["addConTimes"];
    }

    /// <summary>
    /// 获得VIP最大购买活动点次数
    /// </summary>
    public int GetMaxAddCampaignTimes(int vipLevel)
    {
        if (vipLevel < 1)
        {
            return 5;
        }
        if (vipLevel > 9)
        {
            vipLevel = 9;
        }

        Dictionary<string, int> dic = null;
        if (!config.TryGetValue(vipLevel, out dic))
        {
            return 0;
        }
        return dic["addCampaignPointTimes"];
    }

    /// <summary>
    /// 一天内可以免费招将的次数
    /// </summary>
    public int GetFreeRecruitTimes(int vipLevel)
    {
        if (vipLevel < 1)
        {
            return 1;
        }

        if (vipLevel > 9)
        {
            vipLevel = 9;
        }

        Dictionary<string, int> dic = null;
        if (!config.TryGetValue(vipLevel, out dic))
        {
            return 0;
        }
        return dic["freeRecruitTimes"];
    }

    public int GetSubCashRate(int vLevel)
    {
        if (vLevel < 1)
        {
            return 0;
        }

        if (vLevel > 9)
        {
            vLevel = 9;
        }

        Dictionary<string, int> dic;
        if (!config.TryGetValue(vLevel,out dic))
        {
            return 0;
        }
        return dic["cashReduce"];
    }

    /// <summary>
    /// 获得充值信息，调起支付sdk充值
    /// </summary>
    public void OnMsgChargeInfo(Channel channel, int msgNo, object[] args)
    {
         // The SDK charge starts before ApplyCharge is trapped. args must hold a string order id,
         // then a boxed int amount.
         string orderID = (string)args[0];
         int num = (int)args[1];
         SdkHelper.ChargeSdk(orderID, num);
         U2D.Util.TrapUtil.Trap("ApplyCharge", orderID,num);
    }

    /// <summary>
    /// 充值结果
    /// </summary>
    public void OnMsgChargeRet(Channel channel, int msgNo, object[] args)
    {
        string orderID = (string)args[0];
        // Only the order id is forwarded with ChargeRet.
        U2D.Util.TrapUtil.Trap("ChargeRet", orderID);
    }

    /// <summary>
    /// 执行充值
    /// </summary>
    /// <param name="num"></param>
    public void DoCharge(int num)
    {
        SdkHelper.DoCharege(num);
    }
}
