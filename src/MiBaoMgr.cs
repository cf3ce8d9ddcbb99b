/*
 * Caches per-type MiBao state sent by the server, alongside per-type config rows read from the
 * MiBao CSV. Before sending compose, claim, defense, revenge, rob and campaign point requests, it
 * checks the player's state. Callbacks registered in Init update the caches and, when the relevant
 * dialog answers a query, tell it to refresh. Some exchanges span a request and a later reply
 * through shared fields. isWaitRevengeInfo and isWaitRobInfo delay opening MiBaoCombatDlg until a
 * list arrives. robItemClassId and combatGid carry the chosen target from TryToOpenRobDlg and
 * sendMiBaoCombatInfo into OnSubMiBaoDefense, which starts the combat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

public class MiBaoMgr : BaseMgrSingleton<MiBaoMgr>
{
    /// <summary>
    /// Server state keyed by MiBao type. OnSendAllMiBaoInfo rebuilds it wholesale, and the update
    /// and bonus callbacks patch it per type.
    /// </summary>
    private Dictionary<int, MiBaoInfo> allMiBaoInfo;

    /// <summary>
    /// Config rows keyed by their MibaoType column, filled by loadConfig during Init.
    /// </summary>
    private Dictionary<int, MiBaoConfig> allMiBaoConfig;

    /// <summary>
    /// Revenge candidates keyed by gid. They are kept between openings, so TryToOpenRevengeDlg asks
    /// the server only when the map is empty.
    /// </summary>
    private Dictionary<string, FriendInfo> revengePlayerInfo;
    /// <summary>
    /// Rob candidates keyed by gid, cleared on every TryToOpenRobDlg and refilled by OnGetRobList.
    /// </summary>
    private Dictionary<string, FriendInfo> robPlayerInfo;

    /// <summary>
    /// Set while a dialog open waits on a server list. The matching callback clears it and opens
    /// MiBaoCombatDlg, so a list arriving with nothing pending only updates the cache.
    /// </summary>
    private bool isWaitRevengeInfo = false;
    private bool isWaitRobInfo = false;

    // the mibao classId to rob
    private int robItemClassId;

    private string configFileName = "MiBao_csv";
    /// <summary>
    /// Gid of the last opponent passed to sendMiBaoCombatInfo, which OnSubMiBaoDefense copies into
    /// the combat parameters.
    /// </summary>
    private string combatGid = string.Empty;

    public override void Init()
    {
        base.Init();
        allMiBaoInfo = new Dictionary<int, MiBaoInfo>();
        allMiBaoConfig = new Dictionary<int, MiBaoConfig>();
        revengePlayerInfo = new Dictionary<string, FriendInfo>();
        robPlayerInfo = new Dictionary<string, FriendInfo>();

        // Must come after the dictionaries are created, since DealWithConfig adds into
        // allMiBaoConfig.
        loadConfig();

        MessageDispatcher.RegisterCallback(10232, OnSendAllMiBaoInfo);
        MessageDispatcher.RegisterCallback(10236, OnUpdateMiBaoInfo);
        MessageDispatcher.RegisterCallback(10242, OnUpdateRevengesInfo);
        MessageDispatcher.RegisterCallback(10240, OnGetRobList);
        MessageDispatcher.RegisterCallback(10234, OnSubMiBaoDefense);
        MessageDispatcher.RegisterCallback(10238, OnGetMiBaoBonus);
        MessageDispatcher.RegisterCallback(10252, OnSendMiBaoMessage);
    }

    public override void Dispose()
    {
        // Unregisters the same seven callbacks Init registered.
        MessageDispatcher.UnregisterCallback(10232, OnSendAllMiBaoInfo);
        MessageDispatcher.UnregisterCallback(10236, OnUpdateMiBaoInfo);
        MessageDispatcher.UnregisterCallback(10242, OnUpdateRevengesInfo);
        MessageDispatcher.UnregisterCallback(10240, OnGetRobList);
        MessageDispatcher.UnregisterCallback(10234, OnSubMiBaoDefense);
        MessageDispatcher.UnregisterCallback(10238, OnGetMiBaoBonus);
        MessageDispatcher.UnregisterCallback(10252, OnSendMiBaoMessage);
        if (allMiBaoConfig != null)
        {
            allMiBaoConfig.Clear();
        }

        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get { return true; }
    }

    private void loadConfig()
    {
        Hashtable t = ReadFileMgr.ReadCsvConfig(configFileName, ".txt");
        // A null table leaves the config map empty. The compose check and the bonus lookups then
        // fail their ContainsKey tests instead of throwing.
        if (t == null)
        {
            return;
        }
        DealWithConfig(t);
    }

    private void DealWithConfig(Hashtable table)
    {
        // Each entry is one row whose value maps column names to cells; unrecognised columns are
        // skipped.
        foreach (DictionaryEntry de in table)
        {
            var config = new MiBaoConfig();
            Hashtable value = (Hashtable)de.Value;
            foreach (DictionaryEntry de2 in value)
            {
                string key = de2.Key.ToString();
                if (key.Equals("MibaoType"))
                {
                    // Numeric cells go through int.Parse, so a non-integer cell throws
                    // FormatException and stops loading the remaining rows.
                    config.type = int.Parse(de2.Value.ToString());
                }
                else if (key.Equals("Effect"))
                {
                    config.effect = int.Parse(de2.Value.ToString());
                }
                else if (key.Equals("Desc"))
                {
                    config.desc = de2.Value.ToString();
                }
                else if (key.Equals("Icon"))
                {
                    config.icon = de2.Value.ToString();
                }
                else if (key.Equals("Name"))
                {
                    config.name = de2.Value.ToString();
                }
                else if (key.Equals("ClassIdList"))
                {
                    string idStr = de2.Value.ToString();
                    List<int> list = new List<int>();
                    // Comma-separated ids, e.g. "101,102" becomes [101, 102].
                    string[] idArr = idStr.Split(',');
                    for (int i = 0; i < idArr.Length; i++)
                    {
                        list.Add(int.Parse(idArr[i]));
                    }
                    config.classIdList = list;
                }
            }
            // Dictionary.Add throws ArgumentException if two rows share a MibaoType.
            allMiBaoConfig.Add(config.type, config);
        }
    }

    public Dictionary<int, MiBaoInfo> GetAllMiBaoInfo()
    {
        return allMiBaoInfo;
    }

    public Dictionary<int, MiBaoConfig> GetAllMiBaoConfig()
    {
        return allMiBaoConfig;
    }

    public MiBaoInfo GetMiBaoInfoByType(int type)
    {
        if (allMiBaoInfo.ContainsKey(type))
        {
            return allMiBaoInfo[type];
        }

        return null;
    }

    public MiBaoConfig GetMiBaoConfigByType(int type)
    {
        if (allMiBaoConfig.ContainsKey(type))
        {
            return allMiBaoConfig[type];
        }

        return null;
    }

    public Dictionary<string, FriendInfo> GetRevengePlayerInfo()
    {
        return revengePlayerInfo;
    }

    public Dictionary<string, FriendInfo> GetRobPlayerInfo()
    {
        return robPlayerInfo;
    }

    /// <summary>
    /// Adds the type 6 bonus linearly: con + level * effect. For example, 100 at level 3 with
    /// effect 5 gives 115. A missing entry or level 0 returns con unchanged.
    /// </summary>
    public int TryToAddMaxCon(int con)
    {
        if (allMiBaoInfo == null || allMiBaoConfig == null)
        {
            return con;
        }

        if (allMiBaoInfo.ContainsKey(6) == false || allMiBaoConfig.ContainsKey(6) == false)
        {
            return con;
        }

        MiBaoInfo info = allMiBaoInfo[6];
        MiBaoConfig config = allMiBaoConfig[6];
        if (info.level == 0)
        {
            return con;
        }

        return con + info.level * config.effect;
    }

    public int TryToAddGeneralExp(int exp)
    {
        if (allMiBaoInfo == null || allMiBaoConfig == null)
        {
            return exp;
        }

        if (allMiBaoInfo.ContainsKey(5) == false || allMiBaoConfig.ContainsKey(5) == false)
        {
            return exp;
        }

        MiBaoInfo info = allMiBaoInfo[5];
        MiBaoConfig config = allMiBaoConfig[5];
        if (info.level == 0)
        {
            return exp;
        }

        // Effect is read as per-mille per level, and the 1.0 factors keep small products from
        // being lost to integer division. Effect 50 at level 2 gives a multiple of 1.1, so 200
        // becomes 220. 15 becomes 16, because the cast truncates 16.5.
        double multiple = 1.0 + ((1.0 * config.effect * info.level) / 1000.0);
        return (int)((multiple * exp));
    }

    public void OnSendAllMiBaoInfo(Channel channel, int msgNo, params object[] args)
    {
        allMiBaoInfo.Clear();
        // The map is cleared first, so types absent from args[1] disappear. A repeated type in the
        // array makes Add throw.
        MiBaoImpl[] list = (MiBaoImpl[])args[1];
        foreach (var impl in list)
        {
            var info = new MiBaoInfo();
            info.initFromMiBaoImpl(impl);
            allMiBaoInfo.Add(info.type, info);
        }
    }

    public void OnUpdateMiBaoInfo(Channel channel, int msgNo, params object[] args)
    {
        MiBaoImpl impl = (MiBaoImpl)args[0];
        int type = impl.type;
        if (allMiBaoInfo.ContainsKey(type))
        {
            MiBaoInfo info = allMiBaoInfo[type];
            updateInfo(info, impl);
        }
        else
        {
            MiBaoInfo info = new MiBaoInfo();
            info.initFromMiBaoImpl(impl);
            allMiBaoInfo.Add(info.type, info);
        }

        // The single-type refresh is sent only when the MiBaoDlg query returns true.
        if (DlgMgr.SendMsg("MiBaoDlg", null, 4, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("MiBaoDlg", null, 26, "RefershOneMiBao", type);
        }
    }

    /// <summary>
    /// Only fields the update marks as present are copied, so a partial update keeps the others.
    /// </summary>
    public void updateInfo(MiBaoInfo info, MiBaoImpl impl)
    {
        if (impl.hasLevel())
        {
            info.level = impl.level;
        }
        if (impl.hasDefense())
        {
            info.defensePoint = impl.defense;
        }
        if (impl.hasComposeLeftTime())
        {
            // Turns a remaining duration into an absolute finish time: 90000 left at time T gives
            // T + 90.
            info.composeFinishTime = (impl.composeLeftTime / 1000) + GlobalFunction.GetTime();
        }
        if (impl.hasIsComposing())
        {
            info.isComposing = impl.isComposing;
        }
        if (impl.hasIsWaitGet())
        {
            info.isWaitGet = impl.isWaitGet;
        }
        if (impl.hasIsCanCompose())
        {
            info.isCanCompose = impl.isCanCompose;
        }
    }

    public bool CanCompose(int type, bool sendTip)
    {
        // Needs both the server state and the config row. sendTip decides whether a failed check
        // also shows a prompt.
        if (!allMiBaoInfo.ContainsKey(type) || !allMiBaoConfig.ContainsKey(type))
        {
            if (sendTip)
            {
                GlobalFunction.Prompt("找不到该类秘宝", 1);
            }
            return false;
        }
        MiBaoInfo info = allMiBaoInfo[type];
        if (!info.isCanCompose)
        {
            if (sendTip)
            {
                GlobalFunction.Prompt("秘宝合成条件不满足", 1);
            }
            return false;
        }

        return true;
    }

    public void TryToCompose(int type)
    {
        if (!CanCompose(type, true))
        {
            return;
        }
     
        Singleton<CommunicateMgr>.Instance.SendMessage(10167, type);
        return;
    }

    public void TryToGetMiBao(int type)
    {
        if (!allMiBaoInfo.ContainsKey(type))
        {
            GlobalFunction.Prompt("找不到该类秘宝", 1);
            return;
        }
        MiBaoInfo info = allMiBaoInfo[type];
        if (!info.isWaitGet)
        {
            GlobalFunction.Prompt("秘宝不在等待领取的状态", 1);
            return;
        }

        int generalCount = Singleton<GeneralMgr>.Instance.GetGeneralNum();
        // Claiming is refused once the player holds 100 or more generals.
        if (generalCount >= 100)
        {
            GlobalFunction.Prompt("您的武将已达到最大限制，请先整理军营中的武将", 1);
            return;
        }

        Singleton<CommunicateMgr>.Instance.SendMessage(10173, type);
    }

    public void TryToAddMiBaoDefense(int type, int num)
    {
        if (!allMiBaoInfo.ContainsKey(type))
        {
            GlobalFunction.Prompt("找不到该类秘宝", 1);
            return;
        }

        Hashtable table = new Hashtable();
        table["type"] = type;
        table["num"] = num;
        // Compares the player's stored defense count with num. If it is short, the same table goes
        // to a confirm dialog whose callback is AddMiBaoDefense with useGoldCoin true; otherwise
        // the request is sent at once.
        int goldCoin = Singleton<MeMgr>.Instance.GetMe().GetFMiBao().defense;
        if (goldCoin < num)
        {
            table["useGoldCoin"] = true;
            GlobalFunction.ShowCfmDlg("你当前没有防御次数，消耗1军令可增加1个防御，是否执行？", AddMiBaoDefense, table);
        }
        else
        {
            table["useGoldCoin"] = false;
            AddMiBaoDefense(table);
        }
    }

    public void AddMiBaoDefense(Hashtable table)
    {
        int type = (int)table["type"];
        int num = (int)table["num"];
        bool useGoldCoin = (bool)table["useGoldCoin"];
        // Paying needs at least 1 GoldCoin, read when the player confirms. The server receives
        // type, num and the pay flag.
        if (useGoldCoin && Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin < 1)
        {
            GlobalFunction.Prompt("你当前没有军令，无法进行防御。", 1);
            return;
        }
        Singleton<CommunicateMgr>.Instance.SendMessage(10159, type, num, useGoldCoin);
    }

    public void TryToOpenRevengeDlg()
    {
        if (Singleton<MeMgr>.Instance.GetMe().GetFMiBao().campaignPoint <= 0)
        {
            GlobalFunction.Prompt("征战点不足，无法进行复仇。", 1);
            return;
        }
        // Uses the cached list if present. Otherwise it requests one, and OnUpdateRevengesInfo
        // opens the dialog when the reply arrives.
        if (revengePlayerInfo.Count <= 0)
        {
            isWaitRevengeInfo = true;
            Singleton<CommunicateMgr>.Instance.SendMessage(10169);
        }
        else
        {
            ((MonoBehaviour)U2DHelper.Instance).StartCoroutine(CoroutineOpenRevengeDlg());
        }
    }
	
    public void OnUpdateRevengesInfo(Channel channel, int msgNo, params object[] args)
    {
        int opt = (int)args[0];
        // opt 3 clears, 4 replaces the list, 2 adds or overwrites by gid, 1 removes by gid, and
        // other values do nothing. Only 3 and 4 open a pending dialog, so an empty reply still
        // opens it.
        if (opt == 3) // 清空
        {
            revengePlayerInfo.Clear();

            if (isWaitRevengeInfo)
            {
                isWaitRevengeInfo = false;
                ((MonoBehaviour)U2DHelper.Instance).StartCoroutine(CoroutineOpenRevengeDlg());
            }

            return;
        }
        else if (opt == 4) // 重刷新列表
        {
            revengePlayerInfo.Clear();
            foreach (FriendInfoImpl impl in (FriendInfoImpl[])args[1])
            {
                FriendInfo info = new FriendInfo();
                info.InitByImpl(impl);
                // Add throws if the replacement list repeats a gid, whereas the opt 2 path
                // overwrites.
                revengePlayerInfo.Add(info.gid, info);
            }

            if (isWaitRevengeInfo)
            {
                isWaitRevengeInfo = false;
                ((MonoBehaviour)U2DHelper.Instance).StartCoroutine(CoroutineOpenRevengeDlg());
            }

            return;
        }
        else if (opt == 2)// 增加
        {
            foreach (FriendInfoImpl impl in (FriendInfoImpl[])args[1])
            {
                FriendInfo info = new FriendInfo();
                info.InitByImpl(impl);
                if (revengePlayerInfo.ContainsKey(info.gid))
                {
                    revengePlayerInfo[info.gid] = info;
                }
                else
                {
                    revengePlayerInfo.Add(info.gid, info);
                }
            }
        }
        else if (opt == 1) //删除
        {
            foreach (FriendInfoImpl impl in (FriendInfoImpl[])args[1])
            {
                string gid = impl.gid;
                revengePlayerInfo.Remove(gid);
            }
        }
    }

    IEnumerator CoroutineOpenRevengeDlg()
    {
        // Waits for the open coroutine to finish so the dialog exists before state 2 is sent. The
        // rob variant sends 1.
        yield return ((MonoBehaviour)U2DHelper.Instance).StartCoroutine(MainDlg.CoroutineOpenDlg("MiBaoCombatDlg"));
        DlgMgr.SendMsg("MiBaoCombatDlg", null, 26, "setDlgState", 2);
    }

    public void TryToOpenRobDlg(int classId)
    {
        if (Singleton<MeMgr>.Instance.GetMe().GetFMiBao().campaignPoint <= 0)
        {
            GlobalFunction.Prompt("征战点不足，无法进行秘宝碎片掠夺。", 1);
            return;
        }
        // Unlike revenge, the rob list is always cleared and re-requested for the chosen classId.
        robPlayerInfo.Clear();
        robItemClassId = classId;
        isWaitRobInfo = true;
        Singleton<CommunicateMgr>.Instance.SendMessage(10161, classId);
    }

    public void OnGetRobList(Channel channel, int msgNo, params object[] args)
    {
        int leftMaterial = (int)args[1];
        // With no material left, the class id resets to 0 and the list stays empty, but a pending
        // dialog still opens.
        if (leftMaterial <= 0)
        {
            robItemClassId = 0;
        }
        else
        {
            foreach (FriendInfoImpl impl in (FriendInfoImpl[])args[2])
            {
                FriendInfo info = new FriendInfo();
                info.InitByImpl(impl);
                robPlayerInfo.Add(info.gid, info);
            }
        }

        if (isWaitRobInfo)
        {
            isWaitRobInfo = false;
            ((MonoBehaviour)U2DHelper.Instance).StartCoroutine(CoroutineOpenRobDlg());
        }
    }

    IEnumerator CoroutineOpenRobDlg()
    {
        yield return ((MonoBehaviour)U2DHelper.Instance).StartCoroutine(MainDlg.CoroutineOpenDlg("MiBaoCombatDlg"));
        DlgMgr.SendMsg("MiBaoCombatDlg", null, 26, "setDlgState", 1);
    }

    public void tryToEnterRevengeCombat(string gid)
    {
        if (Singleton<MeMgr>.Instance.GetMe().GetFMiBao().campaignPoint <= 0)
        {
            GlobalFunction.Prompt("征战点不足", 1);
            return;
        }

        // Combat is entered only when IsNeedToAddMaterialCapacity returns true.
        if (Singleton<CombatRoomMgr>.Instance.IsNeedToAddMaterialCapacity() == false)
        {
            return;
        }
        // Revenge is sub-type 1 with class id 0. Rob uses 2 with the stored robItemClassId.
        sendMiBaoCombatInfo(gid, 1, 0);
    }

    public void tryToEnterRobCombat(string gid)
    {
        if (Singleton<MeMgr>.Instance.GetMe().GetFMiBao().campaignPoint <= 0)
        {
            GlobalFunction.Prompt("征战点不足", 1);
            return;
        }
        if (Singleton<CombatRoomMgr>.Instance.IsNeedToAddMaterialCapacity() == false)
        {
            return;
        }
        sendMiBaoCombatInfo(gid, 2, robItemClassId);
    }

    public void sendMiBaoCombatInfo(string gid, int type, int classId)
    {
        this.combatGid = gid;
        Singleton<CommunicateMgr>.Instance.SendMessage(10171, gid, type, classId);
    }

    public void OnSubMiBaoDefense(Channel channel, int msgNo, params object[] args)
    {
        // args[1] echoes the sub-type. On failure nothing starts.
        bool success = (bool)args[0];
        int type = (int)args[1];
        if (!success)
        {
            return;
        }
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat("MiBaoDlg");
        CombatParaImpl combatImpl = new CombatParaImpl();
        combatImpl.combatType = 9;
        combatImpl.gid = this.combatGid;
        combatImpl.subCombatType = type;
        // Only rob fights (sub-type 2) carry the class id, matching what tryToEnterRobCombat sent.
        if (type == 2)
        {
            combatImpl.classId = this.robItemClassId;
        }
        Singleton<CombatRoomMgr>.Instance.TryToStartCombat(combatImpl);

    }

    public void ResetCampaignPoint()
    {
        // At the maximum already, it returns without any prompt.
        if (Singleton<MeMgr>.Instance.GetMe().GetFMiBao().campaignPoint == Singleton<MeMgr>.Instance.GetMe().GetFMiBao().getMaxCampaignPoint())
        {
            return;
        }

        SgmrzPlayer oPlayer = Singleton<MeMgr>.Instance.GetMe();

        // Compares today's refill count from daily info type 3 with the VIP level's cap. For
        // example, with a cap of 2 and 2 already used, the refill is blocked. Below VIP 1 the text
        // shows the cap; otherwise it is a fixed message.
        int response = Singleton<DailyInfoMgr>.Instance.GetDailyInfoByType(3);
        int totalTime = Singleton<VipMgr>.Instance.GetMaxAddCampaignTimes(oPlayer.VipLevel);

        if (response >= totalTime)
        {
            string str = string.Empty;
            if (oPlayer.VipLevel < 1)
            {
                str = string.Format("您今天回复征战点次数已达到上限[FF0000]{0}[-]次，提升vip等级可增加每日恢复体力的上限次数。", totalTime);
            }
            else
            {
                str = "今日已达到最大增加次数，不能再增加。";
            }

            GlobalFunction.Prompt(str, 2);
            return;
        }

        // Confirming calls CfmResetCampaignPoint, which does not read its table argument.
        GlobalFunction.ShowCfmDlg("消耗1军令可将征战点回复满值，是否执行？", CfmResetCampaignPoint, new Hashtable());
    }

    public void CfmResetCampaignPoint(Hashtable table)
    {
        // GoldCoin is checked at confirm time, not when the dialog opened.
        if (Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin < 1)
        {
            GlobalFunction.Prompt("你当前没有军令，无法恢复征战点。", 1);
            return;
        }
        Singleton<CommunicateMgr>.Instance.SendMessage(10175);
    }

    public void OnGetMiBaoBonus(Channel channel, int msgNo, params object[] args)
    {
        MiBaoImpl impl = (MiBaoImpl)args[0];
        int type = impl.type;
        // Merges exactly as OnUpdateMiBaoInfo does. The general id from args[1] is then bundled
        // with the type for the dialog's DoWhenGetMiBao handler.
        if (allMiBaoInfo.ContainsKey(type))
        {
            MiBaoInfo info = allMiBaoInfo[type];
            updateInfo(info, impl);
        }
        else
        {
            MiBaoInfo info = new MiBaoInfo();
            info.initFromMiBaoImpl(impl);
            allMiBaoInfo.Add(info.type, info);
        }

        int generalId = (int)args[1];

        Hashtable t = new Hashtable();
        t.Add("type", type);
        t.Add("generalId", generalId);

        if (DlgMgr.SendMsg("MiBaoDlg", null, 4, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("MiBaoDlg", null, 26, "DoWhenGetMiBao", t);
        }
    }

    public void OnSendMiBaoMessage(Channel channel, int msgNo, params object[] args)
    {
        string content = (string)args[0];
        string branch = (string)args[1];
        // Builds a type 8 table with the content and branch keys that MessageMgr.AddMessage reads
        // for that type.
        Hashtable table = new Hashtable();
        table["type"] = 8;
        table["content"] = content;
        table["branch"] = branch;
        Singleton<MessageMgr>.Instance.AddMessage(table);
    }
}
