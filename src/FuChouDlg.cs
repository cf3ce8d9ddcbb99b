/*
 * 复仇清单Dlg
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;
using U2D.Util;

/// <summary>
/// Lists revenge entries from ShadowCombatMgr in a ListView, two rows per page. Each row offers
/// delete, message, and one of two challenge buttons. Revenge update and remove messages refresh
/// the view while it is visible.
/// </summary>
public class FuChouDlg : Dialog
{
    public FuChouDlg(string name, CmdTarget parent) : base(name, parent)
    {
        this.AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);

        // These hooks are registered in the constructor and unregistered in Dispose; the two sets
        // must stay paired.
        MessageDispatcher.RegisterHook(MessageCode.MSG_REMOVE_REVENGE_CODE, OnHookRefresh);
        MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_REVENGE_CODE, OnHookRefresh);
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterHook(MessageCode.MSG_REMOVE_REVENGE_CODE, OnHookRefresh);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_REVENGE_CODE, OnHookRefresh);

        base.Dispose();
    }

    ListView listView;

    public override bool Create()
    {
        if (!base.Create()) return false;

        AddUISound("CloseBtn");
        AddBtnTween(GetCmdTarget("CloseBtn"));

        // obList is created before the list view is wired up, since ShowEnemyInfo indexes it
        // without a null check.
        obList = new Dictionary<int, List<CmdTarget>>();

        GlobalFunction.CreateCommonCoverImg(this);
        SendMsg("Content", UICtlMsg.CM_SET_TEXT, string.Empty, 0);

        listView = GetCmdTarget("Panel").GetComponent<ListView>();
        listView.onShowGoods = ShowEnemyInfo;
        // Two per page matches the two rows that ShowEnemyInfo fills for each page.
        listView.ShowNumInPage = 2;
        listView.Reset(Singleton<ShadowCombatMgr>.Instance.GetRevengeList().Count);
        return true;
    }

    void AddUISound(string ctlName)
    {
        AudioClipUtil.AddUISound("FuChouDlg", ctlName, "button_click");
    }

    void AddBtnTween(CmdTarget ctl)
    {
        UITweenUtil.AddButtonTween(ctl);
    }

    /// <summary>
    /// Creates a row under a page container. y = 80 - 160 * index puts row 0 at 80 and row 1 at
    /// -80. The background sprite gets a collider and a ListViewContent bound to listView.
    /// </summary>
    CmdTarget AddPreObject(ShadowInfo info, CmdTarget p, int index)
    {
        CmdTarget child = CreateCmdTarget(info.Gid, "EnemyInfo", p);
        child.Pos = new Vector2(0, (80 - 160 * index));

        CmdTarget ct = child.GetCmdTarget("EnemyBack ( Sprite )");

        GlobalFunction.AddBoxCollider(ct);

        ct.AddComponent<ListViewContent>().listView = listView;

        return child;
    }

    /// <summary>
    /// The row's name has already been set to the entry's Gid, so the path is
    /// "Panel/{page}/{Gid}/". Handlers are registered on the page container under "{Gid}/Button",
    /// so the clicked name begins with the Gid that GetGidByBtnName extracts. WinFlag decides
    /// whether the ZhuiSha or the FuChou button takes clicks.
    /// </summary>
    void setPreobInfo(ShadowInfo info, CmdTarget ob, CmdTarget p)
    {
        string path = string.Format("Panel/{0}/{1}/", p.name, ob.name);
        SendMsg(path + "Name", UICtlMsg.CM_SET_TEXT, info.name, 0);

        SendMsg(path + "Level", UICtlMsg.CM_SET_TEXT, info.Level.ToString(), 0);

        SendMsg(path + "ZhanGong", UICtlMsg.CM_SET_TEXT, info.ZhanGong.ToString(), 0);

        string btnPath = path + "ShanChuBtn";
        CmdTarget ct = GetCmdTarget(btnPath);
        AddUISound(btnPath);
        AddBtnTween(ct);
        p.AddMsg(UICtlMsg.BN_CLICKED, string.Format("{0}/ShanChuBtn", ob.name), OnShanChuBtn);

        //暂时屏蔽短信功能
        btnPath = path + "DuiHuaBtn";
        ct = GetCmdTarget(btnPath);
        AddUISound(btnPath);
        AddBtnTween(ct);
        p.AddMsg(UICtlMsg.BN_CLICKED, string.Format("{0}/DuiHuaBtn", ob.name), OnDuiHuaBtn);

        if (info.WinFlag)
        {
            SendMsg(path + "ZhuiShaBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true, 0);
            SendMsg(path + "FuChouBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false, 0);
            btnPath = path + "ZhuiShaBtn";
            ct = GetCmdTarget(btnPath);
            AddUISound(btnPath);
            AddBtnTween(ct);
            p.AddMsg(UICtlMsg.BN_CLICKED, string.Format("{0}/ZhuiShaBtn", ob.name), OnZhuiShaBtn);
        }
        else
        {
            SendMsg(path + "ZhuiShaBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false, 0);
            SendMsg(path + "FuChouBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true, 0);

            btnPath = path + "FuChouBtn";
            ct = GetCmdTarget(btnPath);
            AddUISound(btnPath);
            AddBtnTween(ct);
            p.AddMsg(UICtlMsg.BN_CLICKED, string.Format("{0}/FuChouBtn", ob.name), OnFuChouBtn);
        }
    }

    public override void Cleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        // Once initialized, closing this list also closes FriendTalkDlg if it is open, so the talk
        // dialog does not stay up on its own.
        if (IsInit)
        {
            CtlMsgObject obj = DlgMgr.SendMsg("FriendTalkDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0);
            bool bMap = obj.GetValue<bool>();
            if (bMap)
            {
                DlgMgr.SendMsg("FriendTalkDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
            }
        }

        base.Cleanup(ctx);
    }

    /// <summary>
    /// Disposes every pooled row in both page slots and empties obList, so later renders create
    /// fresh rows.
    /// </summary>
    private void CleanCtlOb()
    {
        if (obList == null || obList.Count == 0)
        {
            return;
        }

        foreach (List<CmdTarget> ls in obList.Values)
        {
            foreach (CmdTarget ob in ls)
            {
                ob.Dispose();
            }
        }
        obList.Clear();
    }


    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        Cleanup();
        return null;
    }

    /// <summary>
    /// Entry count at the last render. OnHookRefresh compares it with the current count to choose
    /// between a full Reset and a plain refresh.
    /// </summary>
    int revengeCount = 0;
    Dictionary<int, List<CmdTarget>> obList;
    public void ShowEnemyInfo(int curPage)
    {
        List<ShadowInfo> info = Singleton<ShadowCombatMgr>.Instance.GetRevengeList();
        if (info == null)
        {
            return;
        }
        revengeCount = info.Count;
        //显示
        int ind = curPage % 2;      //指BG位置

        int dataIndex = curPage * 2;
        // When dataIndex equals the count, the method does not return. It shows no entries and
        // hides every pooled row in the slot.
        if (dataIndex > info.Count)
        {
            return;
        }

        List<CmdTarget> preList = null;
        if (obList.ContainsKey(ind))
        {
            preList = obList[ind];
        }
        else
        {
            preList = new List<CmdTarget>();
        }

        //删除已经不需要显示的物品
        for (int i = 0; i < preList.Count; i++)
        {
            CmdTarget child = preList[i];
            child.name = i.ToString();
            child.Visibled = false;
        }

        CmdTarget parent = GetCmdTarget("Panel/" + ind);

        int index = 0;
        for (int i = dataIndex; i < Mathf.Min(dataIndex + 2, info.Count); i++)
        {
            ShadowInfo item = info[i];
            CmdTarget child = null;
            if (preList.Count > index)
            {
                child = preList[index];
                child.name = item.Gid;
            }
            else
            {
                child = AddPreObject(item, parent, index);
                child.name = item.Gid;
                preList.Add(child);
            }
            child.Visibled = true;

            setPreobInfo(item, child, parent);
            ++index;
        }
        for (; index < preList.Count; index++)
        {
            preList[index].Visibled = false;
        }
        // A newly made pool is stored only the first time this slot is used.
        if (!obList.ContainsKey(ind))
        {
            obList.Add(ind, preList);
        }
    }

    /// <summary>
    /// Returns the text before the first slash, so "abc/FuChouBtn" gives "abc". A name without a
    /// slash gives null.
    /// </summary>
    string GetGidByBtnName(string btnName)
    {
        if (!btnName.Contains("/"))
        {
            return null;
        }
        return btnName.Substring(0, btnName.IndexOf("/"));
    }

    public CtlMsgObject OnShanChuBtn(object param, object paramEx)
    {
        string gid = GetGidByBtnName(param.ToString());
        if (string.IsNullOrEmpty(gid)) return null;

        Hashtable context = new Hashtable();
        context["gid"] = gid;
        // The gid travels in the context table to CfmShanChu. The list is not changed there;
        // redrawing is left to OnHookRefresh.
        GlobalFunction.ShowCfmDlg("你确定要删除此条被挑战纪录吗？", CfmShanChu, context);
        return null;
    }

    public void CfmShanChu(Hashtable table)
    {
        string gid = (string)table["gid"];
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_REMOVE_REVENGE_CODE, new object[] { gid });
    }

    public CtlMsgObject OnDuiHuaBtn(object param, object paramEx)
    {
        GlobalFunction.Prompt("功能暂未开放。");

        return null;
    }

    IEnumerator OpenFriendTalkDlg(string iid)
    {
        GlobalFunction.Prompt("功能暂未开放。");

        yield break;
    }

    public CtlMsgObject OnZhuiShaBtn(object param, object paramEx)
    {
        // Needs at least one challenge point before asking for confirmation. CfmZhuiSha then also
        // checks for at least one GoldCoin when the user confirms.
        int po = Singleton<ShadowCombatMgr>.Instance.GetChallengePoint();
        if (po < 1)
        {
            GlobalFunction.Prompt("挑战点不足，无法追杀！");
            return null;
        }

        string gid = GetGidByBtnName(param.ToString());
        if (string.IsNullOrEmpty(gid)) return null;

        Hashtable context = new Hashtable();
        context["gid"] = gid;
        GlobalFunction.ShowCfmDlg("消耗1军令可再次追杀对方，是否执行？", CfmZhuiSha, context);
        return null;
    }

    public void CfmZhuiSha(Hashtable table)
    {
        SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
        if (me.GetFEconomy().GoldCoin < 1)
        {
            GlobalFunction.Prompt("军令不足，无法追杀。", 2);
            return;
        }
        string gid = (string)table["gid"];

        // The return dialog is set before ChallengeEnemy starts the fight. true marks a repeat
        // chase; FuChou passes false.
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat("ShadowCombatDlg");
        Singleton<ShadowCombatMgr>.Instance.ChallengeEnemy(gid, true);
        Cleanup();
    }

    public CtlMsgObject OnFuChouBtn(object param, object paramEx)
    {
        int po = Singleton<ShadowCombatMgr>.Instance.GetChallengePoint();
        if(po < 1)
        {
            GlobalFunction.Prompt("挑战点不足，无法复仇！");
            return null;
        }
        string gid = GetGidByBtnName(param.ToString());
        if (string.IsNullOrEmpty(gid)) return null;

        // Unlike ZhuiSha, this path needs no confirmation or coin and starts the challenge
        // directly.
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat("ShadowCombatDlg");
        Singleton<ShadowCombatMgr>.Instance.ChallengeEnemy(gid, false);
        Cleanup();

        return null;
    }

    public void OnHookRefresh(int msgNo)
    {
        // Updates are ignored while hidden, and revengeCount is then left unchanged.
        if(!Visibled)
        {
            return;
        }

        List<ShadowInfo> info = Singleton<ShadowCombatMgr>.Instance.GetRevengeList();
        // A changed count calls Reset so paging is rebuilt. An equal count calls RefreshShows to
        // redraw the rows that are already shown.
        if (revengeCount != info.Count)
        {
            listView.Reset(info.Count);
        }
        else
        {
            listView.RefreshShows();
        }
    }
}
