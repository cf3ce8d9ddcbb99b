/*
 * Game-master command dialog. It builds three levels of buttons: Panel1 holds top-level commands,
 * Panel2 holds the sub-commands or targets of the chosen command, and Panel3 holds a third level.
 * Each button's name carries the command key or id that its click handler reads back from param.
 * Confirm handlers check the entered values and pass a serialized parameter object to
 * GmCmdMgr.SendMsg under a command key. The fields state, broadcastType and cloneClassId remember
 * the current selection, which the dispatcher hooks and the clone-hero sub-dialog read later.
 * Buttons that GmCmdMgr.CheckCmdNameLevel rejects are never created.
 */
using System;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.Mgrs;
using U2D.Model;
using U2D.Model.Feature.Common;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using System.Collections;
using org.json;

public class GmCmdDlg : Dialog
{
    /// <summary>
    /// Buttons created for Panel1. Every panel list owns its buttons: clearPanelList disposes them
    /// before the panel is rebuilt or the dialog is cleaned up.
    /// </summary>
    private List<CmdTarget> panel1List;
    /// <summary>
    /// Buttons created for Panel2. Their names are top-level sub-command keys, general game ids or
    /// class ids, depending on which top-level command built them.
    /// </summary>
    private List<CmdTarget> panel2List;
    /// <summary>
    /// Buttons created for Panel3. Their names are either "cmd,id" pairs for a general's attributes
    /// or broadcast ids.
    /// </summary>
    private List<CmdTarget> panel3List;
    /// <summary>
    /// Name of the last Panel2 button clicked under the broadcast command. OnMessageBroadCast
    /// checks whether it equals "delSysBroadcast".
    /// </summary>
    private string broadcastType = string.Empty;

    /// <summary>
    /// GM level read from the current player in RefreshDlg. A value of zero or less closes the
    /// dialog.
    /// </summary>
    int gmLevel;

    /// <summary>
    /// Key of the last Panel1 command clicked. OnUpdateGeneralInfo and OnMessageBroadCast only
    /// refresh their lists when it matches their command.
    /// </summary>
    string state;
    /// <summary>
    /// Class id chosen for cloning in the CloneGeneral sub-dialog. Zero means no choice, and
    /// OnConfirmBtn sends nothing in that case.
    /// </summary>
    int cloneClassId;

    /// <summary>
    /// Wires the close button and subscribes three dispatcher hooks: player update, general update
    /// and broadcast list.
    /// </summary>
    public GmCmdDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
        MessageDispatcher.RegisterHook(10166, OnUpdatePlayerInfo);
        MessageDispatcher.RegisterHook(10168, OnUpdateGeneralInfo);
        MessageDispatcher.RegisterHook(10344, OnMessageBroadCast);
    }

    override public void Dispose()
    {
        // Removes the player and general update hooks before base disposal, so those two callbacks
        // are no longer invoked on this instance.
        MessageDispatcher.UnregisterHook(10166, OnUpdatePlayerInfo);
        MessageDispatcher.UnregisterHook(10168, OnUpdateGeneralInfo);

        base.Dispose();
    }

    /// <summary>
    /// Sets up the static parts of the dialog. The panel lists are created here, and each modal
    /// sub-dialog gets its handlers and starts hidden. The buttons themselves are built later by
    /// RefreshDlg.
    /// </summary>
    override public bool Create()
    {
        base.Create();

        // These lists must exist before any panel builder runs. clearPanelList also tolerates
        // null, so a cleanup that happens before Create does not fail.
        panel1List = new List<CmdTarget>();
        panel2List = new List<CmdTarget>();
        panel3List = new List<CmdTarget>();

        UITweenUtil.AddButtonTween(GetCmdTarget("CloseBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("CloneGeneral/SmallCloseBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("CloneGeneral/confirmBtn"));

        GlobalFunction.CreateCommonCoverImg(this);

        // Blanks the Panel2 and Panel3 prompt labels so that no text from an earlier session
        // shows.
        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, string.Empty, 0);

        // The clone-hero sub-dialog. Its handlers address child controls by their short names
        // relative to this target.
        CmdTarget cloneGeneralCmd = GetCmdTarget("CloneGeneral");

        #region 创建武将

        // The Quality and Star pairs each work as a text field, a toggle and a popup list.
        // Checking the toggle opens the popup, and a selection change copies the chosen text back
        // into the field.
        cloneGeneralCmd.AddMsg(UICtlMsg.BN_CLICKED, "SmallCloseBtn", OnSmallCloseBtn);
        cloneGeneralCmd.AddMsg(UICtlMsg.BN_CLICKED, "confirmBtn", OnConfirmBtn);
        cloneGeneralCmd.AddMsg(UICtlMsg.CN_SETFOCUS, "Quality", OnQualitySelect);
        cloneGeneralCmd.AddMsg(UICtlMsg.CBN_CHECKED, "QualityList", OnQualityCk);
        cloneGeneralCmd.AddMsg(UICtlMsg.CBN_UNCHECKED, "QualityList", OnQualityUnCk);
        cloneGeneralCmd.AddMsg(UICtlMsg.CN_SETFOCUS, "QualityList", OnQualitySelect);
        cloneGeneralCmd.AddMsg(UICtlMsg.PLN_SELECTION_CHANGE, "QualityPopupList", OnQualitySelectChange);
        cloneGeneralCmd.AddMsg(UICtlMsg.CN_SETFOCUS, "Star", OnStarSelect);
        cloneGeneralCmd.AddMsg(UICtlMsg.CBN_CHECKED, "StarList", OnStarCk);
        cloneGeneralCmd.AddMsg(UICtlMsg.CBN_UNCHECKED, "StarList", OnStarUnCk);
        cloneGeneralCmd.AddMsg(UICtlMsg.CN_SETFOCUS, "StarList", OnStarSelect);
        cloneGeneralCmd.AddMsg(UICtlMsg.PLN_SELECTION_CHANGE, "StarPopupList", OnStarSelectChange);
        // Every edit of the level text re-clamps the level and rebuilds both popup lists in
        // OnInputNum.
        cloneGeneralCmd.AddMsg(UICtlMsg.EN_TEXT_CHANGE, "Level", OnInputNum);
        // Hidden until a class id is picked in Panel2 (ShowCloneGeneral).
        cloneGeneralCmd.Visibled = false;
        #endregion

        //删除道具 dialog
        CmdTarget delItemCmd = GetCmdTarget("DelItem");
        // Each confirm/cancel pair below follows the same pattern: cancel only hides its
        // sub-dialog, and confirm hides it only after the command has been sent.
        delItemCmd.AddMsg(UICtlMsg.BN_CLICKED, "CfmBtn", OnCfmDelItem);
        delItemCmd.AddMsg(UICtlMsg.BN_CLICKED, "CancelBtn", OnCancelDelItem);
        delItemCmd.Visibled = false;

        //删除武将 dialog
        CmdTarget delGeneralCmd = GetCmdTarget("DelGeneral");
        delGeneralCmd.AddMsg(UICtlMsg.BN_CLICKED, "CfmBtn", OnCfmDelGeneral);
        delGeneralCmd.AddMsg(UICtlMsg.BN_CLICKED, "CancelBtn", OnCancelDelGeneral);
        delGeneralCmd.Visibled = false;

        //封号
        CmdTarget blockUserCmd = GetCmdTarget("BlockUser");
        blockUserCmd.AddMsg(UICtlMsg.BN_CLICKED, "CfmBtn", OnCfmBlockUser);
        blockUserCmd.AddMsg(UICtlMsg.BN_CLICKED, "CancelBtn", OnCancelBlockUser);
        blockUserCmd.Visibled = false;

        //公告
        CmdTarget broadCastCmd = GetCmdTarget("Broadcast");
        broadCastCmd.AddMsg(UICtlMsg.BN_CLICKED, "CfmBtn", OnCfmBroadcast);
        broadCastCmd.AddMsg(UICtlMsg.BN_CLICKED, "CancelBtn", OnCancelBroadcast);
        broadCastCmd.Visibled = false;

        //系统提示
        CmdTarget sysTipsCmd = GetCmdTarget("SysTips");
        sysTipsCmd.AddMsg(UICtlMsg.BN_CLICKED, "CfmBtn", OnCfmSysTips);
        sysTipsCmd.AddMsg(UICtlMsg.BN_CLICKED, "CancelBtn", OnCancelSysTips);
        sysTipsCmd.Visibled = false;

        //删除系统公告
        CmdTarget delSysIdCmd = GetCmdTarget("DelSysBroadcast");
        delSysIdCmd.AddMsg(UICtlMsg.BN_CLICKED, "CfmBtn", OnCfmDelBroadcast);
        delSysIdCmd.AddMsg(UICtlMsg.BN_CLICKED, "CancelBtn", OnCancelDelBroadcast);
        delSysIdCmd.Visibled = false;

        return true;
    }

    /// <summary>
    /// Disposes every dynamically created button in all three panels before the base cleanup.
    /// </summary>
    public override void Cleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        clearPanelList(panel1List);
        clearPanelList(panel2List);
        clearPanelList(panel3List);
        base.Cleanup(ctx);
    }


    /// <summary>
    /// Disposes each non-null button in the list and then empties it. A null list is ignored.
    /// </summary>
    private void clearPanelList(List<CmdTarget> list)
    {
        if (list != null)
        {
            foreach (CmdTarget cmd in list)
            {
                if (cmd != null)
                    cmd.Dispose();
            }
            list.Clear();
        }

    }

    /// <summary>
    /// Entry point for showing the dialog. It clears all panels and prompts, rechecks the player's
    /// GM level, and builds Panel1 only when that level is positive. Otherwise it cleans up
    /// instead.
    /// </summary>
    public void RefreshDlg()
    {
        clearPanelList(panel1List);
        clearPanelList(panel2List);
        clearPanelList(panel3List);

        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, string.Empty, 0);

        gmLevel = Singleton<MeMgr>.Instance.GetMe().GMLevel;
        if (gmLevel <= 0)
        {
            Cleanup();
            return;
        }
        CreateFirstPanel();

    }

    /// <summary>
    /// Builds one Panel1 button for each top-level command the GM is allowed to use. The dictionary
    /// keys become the button names, which OnShowPanel2 receives as param.
    /// </summary>
    public void CreateFirstPanel()
    {
        //第一个界面
        CmdTarget panel1Cmd = GetCmdTarget("Panel1");
        CmdTarget cmd1Grid = GetCmdTarget("Panel1/Grid");
        Dictionary<string, string> cmdName1Desc = new Dictionary<string, string>();

        cmdName1Desc.Add("Player", "设置玩家");
        cmdName1Desc.Add("General", "设置武将");
        cmdName1Desc.Add("cg", "克隆武将");
        cmdName1Desc.Add("ci", "克隆道具");
        cmdName1Desc.Add("dg", "删除武将");
        cmdName1Desc.Add("di", "删除道具");
        cmdName1Desc.Add("blockUser", "封号");
        cmdName1Desc.Add("broadcast", "公告");

        foreach (string name in cmdName1Desc.Keys)
        {
            if (!Singleton<GmCmdMgr>.Instance.CheckCmdNameLevel(name))
            {
                continue;
            }
            // The button name is the command key. The click handler is registered on the grid
            // under that same name, so the click reaches OnShowPanel2 with the key.
            CmdTarget item = CreateCmdTarget(name, "Btn", cmd1Grid);
            item.GetCmdTarget<Label>("Label").Text = cmdName1Desc[name];
            // Lets the button drag the scrollable panel, so scrolling still works when the drag
            // starts on a button.
            item.AddComponent<UIDragPanelContents>().draggablePanel = panel1Cmd.GetComponent<UIDraggablePanel>();
            cmd1Grid.AddMsg(UICtlMsg.BN_CLICKED, item.name, OnShowPanel2);
            panel1List.Add(item);
        }

        // Resets the scroll position and lays out the grid again after all buttons are added.
        // Without this, new buttons keep stale positions.
        panel1Cmd.GetComponent<UIDraggablePanel>().ResetPosition();
        cmd1Grid.GetComponent<UIGrid>().Reposition();

    }

    /// <summary>
    /// Handles a Panel1 click. It clears the lower panels, records the command key in state, and
    /// dispatches to that command's builder. An unrecognized key leaves both lower panels empty.
    /// </summary>
    public CtlMsgObject OnShowPanel2(object param, object paramEx)
    {
        clearPanelList(panel2List);
        clearPanelList(panel3List);

        string cmdName = param.ToString();
        state = cmdName;
        if (cmdName.Equals("Player")) //玩家信息
        {
            OnSetPlayerInfo();
        }
        else if (cmdName.Equals("General")) //武将信息
        {
            OnSetGeneralInfo();
        }
        else if (cmdName.Equals("cg")) //克隆武将
        {
            OnCloneGeneral();
        }
        else if (cmdName.Equals("ci")) //克隆物品
        {
            OnCloneItem();
        }
        else if (cmdName.Equals("dg")) //删除武将
        {
            DeletGeneral();
        }
        else if (cmdName.Equals("di")) //删除物品
        {
            DeleteItem();
        }
        else if (cmdName.Equals("blockUser")) //封号
        {
            BlockUser();
        }
        else if (cmdName.Equals("broadcast")) //公告
        {
            BroadCast();
        }
        return null;
    }

    //删除武将
    private void DeletGeneral()
    {
        CmdTarget delGeneral = GetCmdTarget("DelGeneral");

        delGeneral.Visibled = true;
        return;
    }

    //删除物品
    private void DeleteItem()
    {
        CmdTarget delItem = GetCmdTarget("DelItem");

        delItem.Visibled = true;
        return;
    }

    //封号
    private void BlockUser()
    {
        CmdTarget blockUser = GetCmdTarget("BlockUser");
        blockUser.Visibled = true;
    }

    /// <summary>
    /// Fills Panel2 with the three broadcast sub-commands, filtered by GM permission. Clicks go to
    /// OnSelectBroadcastType.
    /// </summary>
    private void BroadCast()
    {
        clearPanelList(panel2List);
        clearPanelList(panel3List);

        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, string.Empty, 0);


        CmdTarget panel2Cmd = GetCmdTarget("Panel2");
        CmdTarget cmd2Grid = GetCmdTarget("Panel2/Grid");
        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, "请选择要发布的公告类型", 0);

        Dictionary<string, string> cmdName2Desc = new Dictionary<string, string>();

        cmdName2Desc.Add("sysBroadcast", "系统公告");
        cmdName2Desc.Add("sysTips", "系统提示");
        cmdName2Desc.Add("delSysBroadcast", "删除公告");

        foreach (string name in cmdName2Desc.Keys)
        {
            if (!Singleton<GmCmdMgr>.Instance.CheckCmdNameLevel(name))
            {
                continue;
            }
            CmdTarget item = CreateCmdTarget(name, "Btn", cmd2Grid);
            item.GetCmdTarget<Label>("Label").Text = cmdName2Desc[name];
            item.AddComponent<UIDragPanelContents>().draggablePanel = panel2Cmd.GetComponent<UIDraggablePanel>();
            cmd2Grid.AddMsg(UICtlMsg.BN_CLICKED, item.name, OnSelectBroadcastType);
            panel2List.Add(item);
        }

        panel2Cmd.GetComponent<UIDraggablePanel>().ResetPosition();
        cmd2Grid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Opens the form or starts the request that matches the clicked broadcast sub-command. It then
    /// records the name in broadcastType, which OnMessageBroadCast reads.
    /// </summary>
    CtlMsgObject OnSelectBroadcastType(object param, object paramEx)
    {
        string str = param.ToString();
        if (str.Equals("sysBroadcast")) //系统公告
        {
            SysBroadcast();
        }
        else if (str.Equals("sysTips")) //系统提示
        {
            SysTips();
        }
        else if (str.Equals("delSysBroadcast")) //删除公告
        {
            DelSysBroadcast();
        }


        broadcastType = str;
        return null;
    }

    /// <summary>
    /// Sends a sysBroadcast command with type 1 and prepares the Panel3 prompt. OnMessageBroadCast
    /// fills Panel3 with the existing broadcasts when its hook fires.
    /// </summary>
    void DelSysBroadcast()
    {
        ISerializeableObject param = SerializeableFactory.CreateSerializeableObject();
        param.Put("type", 1);

        ShowSysBroadcast();

        Singleton<GmCmdMgr>.Instance.SendMsg("sysBroadcast", param.ToString());

    }

    /// <summary>
    /// Clears Panel3 and both prompts, then asks the user to choose the broadcast to delete.
    /// </summary>
    void ShowSysBroadcast()
    {
        clearPanelList(panel3List);

        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, string.Empty, 0);

        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, "请选择要删除的公告", 0);

    }

    /// <summary>
    /// Shows the delete-broadcast form filled from the BroadcastMgr entry whose key is the clicked
    /// button name. An unknown key leaves the form open but unfilled.
    /// </summary>
    void OnShowBroadcastMessage(object param, object paramEx)
    {
        CmdTarget cmdtg = GetCmdTarget("DelSysBroadcast");
        cmdtg.Visibled = true;
        ISerializeableObject obj = Singleton<BroadcastMgr>.Instance.GetBroadcastMessage((string)param);
        if (obj != null)
        {
            cmdtg.SendMsg("Caption", UICtlMsg.CM_SET_TEXT, obj.Get("caption"), 0);
            cmdtg.SendMsg("StartTime", UICtlMsg.CM_SET_TEXT, obj.Get("startTime"), 0);
            cmdtg.SendMsg("EndTime", UICtlMsg.CM_SET_TEXT, obj.Get("lastTime"), 0);
            // The interval is stored as a boxed long in milliseconds and shown in whole seconds.
            // For example, 60000 is shown as "60秒".
            long interval = (long)obj.Get("interval");
            cmdtg.SendMsg("Interval", UICtlMsg.CM_SET_TEXT, string.Format("{0}秒", interval / 1000), 0);
            cmdtg.SendMsg("Content", UICtlMsg.CM_SET_TEXT, obj.Get("content"), 0);
            cmdtg.SendMsg("Times", UICtlMsg.CM_SET_TEXT, obj.Get("broadcastTimes").ToString(), 0);
            // The id goes into a hidden label. OnCfmDelBroadcast reads it back when the deletion
            // is confirmed.
            cmdtg.SendMsg("BroadcastId", UICtlMsg.CM_SET_TEXT, param, 0);
            cmdtg.SendMsg("BroadcastId", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
    }

    //系统公告 dialog
    void SysBroadcast()
    {
        CmdTarget cmdtg = GetCmdTarget("Broadcast");
        cmdtg.Visibled = true;
    }

    //系统提示 dialog
    void SysTips()
    {
        CmdTarget cmdtg = GetCmdTarget("SysTips");
        cmdtg.Visibled = true;
    }

    // 设置玩家信息:军令，粮草，等级，经验，通关副本数，参战武将数，VIP等级
    public CtlMsgObject OnSetPlayerInfo()
    {
        clearPanelList(panel2List);
        clearPanelList(panel3List);

        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, string.Empty, 0);

        CmdTarget panel2Cmd = GetCmdTarget("Panel2");
        CmdTarget cmd2Grid = GetCmdTarget("Panel2/Grid");
        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, "请选择要设置的玩家属性", 0);

        Dictionary<string, string> cmdName2Desc = new Dictionary<string, string>();
        cmdName2Desc.Add("junling", "设置军令");
        cmdName2Desc.Add("cash", "设置粮草");
        cmdName2Desc.Add("spLevel", "设置等级");
        cmdName2Desc.Add("spExp", "设置经验");
        cmdName2Desc.Add("dungeon", "设置通关副本数");
        cmdName2Desc.Add("spCombatNum", "设置参战武将数");
        cmdName2Desc.Add("spVip", "设置VIP等级");

        foreach (string name in cmdName2Desc.Keys)
        {
            if (!Singleton<GmCmdMgr>.Instance.CheckCmdNameLevel(name))
            {
                continue;
            }
            CmdTarget item = CreateCmdTarget(name, "Btn", cmd2Grid);
            item.GetCmdTarget<Label>("Label").Text = cmdName2Desc[name];
            item.AddComponent<UIDragPanelContents>().draggablePanel = panel2Cmd.GetComponent<UIDraggablePanel>();
            cmd2Grid.AddMsg(UICtlMsg.BN_CLICKED, item.name, OnSetSignalPlayerInfo);
            panel2List.Add(item);
        }

        panel2Cmd.GetComponent<UIDraggablePanel>().ResetPosition();
        cmd2Grid.GetComponent<UIGrid>().Reposition();
        return null;
    }

    /// <summary>
    /// Builds the input-dialog settings for one player attribute: a prompt, maxNum and an optional
    /// minNum. It passes them to the shared input dialog, which calls CfmSetPlayerInfo. An unknown
    /// key gives an empty prompt and no limits.
    /// </summary>
    public CtlMsgObject OnSetSignalPlayerInfo(object param, object paramEx)
    {
        Hashtable table = new Hashtable();

        string cmdName = param.ToString();
        table["cmdName"] = cmdName;
        string tip = string.Empty;
        if (cmdName.Equals("junling"))
        {
            tip = "输入“0”至“999999999”，确定输入后，将改变目前拥有的军令数量";
            table["maxNum"] = 999999999;
        }
        else if (cmdName.Equals("cash"))
        {
            tip = "输入“0”至“999999999”，确定输入后，将改变目前拥有的粮草数量";
            table["maxNum"] = 999999999;
        }
        else if (cmdName.Equals("spExp"))
        {
            // The experience limit is the current player's experience needed for the next level,
            // so it changes as the player levels.
            int expToNextLevel = Singleton<MeMgr>.Instance.GetMe().ExpToNextLevel;
            tip = string.Format("经验可输入“0”至“{0}”", expToNextLevel);
            table["maxNum"] = expToNextLevel;
        }
        else if (cmdName.Equals("spLevel"))
        {
            // Player level, cleared dungeon count and combat-hero count have a lower bound of 1.
            // Resources, experience and VIP level start at 0, so no minNum is set for them.
            int maxLevel = 200;
            tip = string.Format("等级可输入“1”至“{0}”", maxLevel);
            table["maxNum"] = maxLevel;
            table["minNum"] = 1;
        }
        else if (cmdName.Equals("dungeon"))
        {
            int maxId = 100;
            tip = string.Format("通关副本可输入“1”至“{0}”", maxId);
            table["maxNum"] = maxId;
            table["minNum"] = 1;
        }
        else if (cmdName.Equals("spVip"))
        {
            tip = string.Format("VIP可输入“0”至“{0}”", 9);
            table["maxNum"] = 9;
        }
        else if (cmdName.Equals("spCombatNum"))
        {
            tip = "可参战武将数目可输入“1”至“5”";
            table["maxNum"] = 5;
            table["minNum"] = 1;
        }
        // The table is passed through the input dialog to CfmSetPlayerInfo. The dialog is expected
        // to add the entered value under "num".
        GlobalFunction.ShowCfmWithInputDlg(tip, CfmSetPlayerInfo, table);
        return null;
    }

    /// <summary>
    /// Sends the attribute command with the entered number. table["num"] must be a boxed int,
    /// because the unboxing cast throws for any other type.
    /// </summary>
    public void CfmSetPlayerInfo(Hashtable table)
    {
        int num = (int)table["num"];
        string cmdName = (string)table["cmdName"];
        ISerializeableObject param = SerializeableFactory.CreateSerializeableObject();
        param.Put("num", num);
        Singleton<GmCmdMgr>.Instance.SendMsg(cmdName, param.ToString());
    }

    //设置武将
    public void OnSetGeneralInfo()
    {
        clearPanelList(panel2List);
        clearPanelList(panel3List);

        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, string.Empty, 0);


        List<ShowGeneral> generalList = Singleton<ShowGeneralMgr>.Instance.GetAllShowGeneralList();
        if (generalList.Count == 0)
        {
            GlobalFunction.Prompt("亲，你身上没有任何武将，先通过[FF0000]克隆武将[-]功能来一个吧", 3);
            return;
        }

        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, "请选择要设置的武将", 0);
        CmdTarget panel2Cmd = GetCmdTarget("Panel2");
        CmdTarget cmd2Grid = GetCmdTarget("Panel2/Grid");
        foreach (ShowGeneral general in generalList)
        {
            // The game id becomes the button name. OnSetSignalGeneralInfo and OnUpdateGeneralInfo
            // both parse it back as an int.
            CmdTarget item = CreateCmdTarget(general.gameId.ToString(), "Btn", cmd2Grid);
            item.GetCmdTarget<Label>("Label").Text = string.Format("{0}级{1}星{2}", general.level, general.star, general.name);
            item.AddComponent<UIDragPanelContents>().draggablePanel = panel2Cmd.GetComponent<UIDraggablePanel>();
            cmd2Grid.AddMsg(UICtlMsg.BN_CLICKED, item.name, OnSetSignalGeneralInfo);
            panel2List.Add(item);
        }

        panel2Cmd.GetComponent<UIDraggablePanel>().ResetPosition();
        cmd2Grid.GetComponent<UIGrid>().Reposition();
    }

    //设置单个武将属性：等级，经验，星级，品质
    public CtlMsgObject OnSetSignalGeneralInfo(object param, object paramEx)
    {
        clearPanelList(panel3List);
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        CmdTarget panel3Cmd = GetCmdTarget("Panel3");
        CmdTarget cmd3Grid = GetCmdTarget("Panel3/Grid");
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, "请选择要设置的武将属性", 0);

        int id = int.Parse(param.ToString());
        Dictionary<string, string> cmdName3Desc = new Dictionary<string, string>();
        cmdName3Desc.Add(string.Format("sgLevel,{0}", id), "设置等级");
        cmdName3Desc.Add(string.Format("sgExp,{0}", id), "设置经验");
        cmdName3Desc.Add(string.Format("sgStar,{0}", id), "设置星级");
        cmdName3Desc.Add(string.Format("sgQuality,{0}", id), "设置品质");

        foreach (string name in cmdName3Desc.Keys)
        {
            // Permission is checked on the command part only; the id part is not part of the
            // permission name.
            string key = name.Split(',')[0];
            if (!Singleton<GmCmdMgr>.Instance.CheckCmdNameLevel(key))
            {
                continue;
            }

            CmdTarget item = CreateCmdTarget(name, "Btn", cmd3Grid);
            item.GetCmdTarget<Label>("Label").Text = cmdName3Desc[name];
            item.AddComponent<UIDragPanelContents>().draggablePanel = panel3Cmd.GetComponent<UIDraggablePanel>();
            cmd3Grid.AddMsg(UICtlMsg.BN_CLICKED, item.name, _OnSetSignalGeneralInfo);
            panel3List.Add(item);
        }

        panel3Cmd.GetComponent<UIDraggablePanel>().ResetPosition();
        cmd3Grid.GetComponent<UIGrid>().Reposition();
        return null;
    }

    /// <summary>
    /// Splits a Panel3 button name into the command and the id, and finds the general that owns the
    /// object with that id. It then builds limits and a prompt for the input dialog. An id with no
    /// object ends the method silently.
    /// </summary>
    public CtlMsgObject _OnSetSignalGeneralInfo(object param, object paramEx)
    {
        Hashtable table = new Hashtable();
        string[] str = param.ToString().Split(',');
        string cmdName = str[0];
        int id = int.Parse(str[1]);
        PId idObj = (PId)Singleton<IdMgr>.Instance.GetObjectById(id);
        if (idObj == null)
        {
            return null;
        }
        SgmrzGeneral general = idObj.GetParents<SgmrzGeneral>();
        table["cmdName"] = cmdName;
        table["id"] = id;

        string tip = string.Empty;
        if (cmdName.Equals("sgLevel"))
        {
            // General level is capped at 150, the same cap OnInputNum uses in the clone form. No
            // minNum is set here.
            int maxLevel = 150;
            tip = string.Format("等级可输入“1”至“{0}”", maxLevel);
            table["maxNum"] = maxLevel;
        }
        else if (cmdName.Equals("sgExp"))
        {
            tip = string.Format("经验可输入“0”至“{0}”", general.ExpToNextLevel);
            table["maxNum"] = general.ExpToNextLevel;
        }
        else if (cmdName.Equals("sgStar"))
        {
            // The lowest allowed star comes from the general's level, and the highest is fixed at
            // 3.
            tip = string.Format("星级可输入“{0}”至“3”", Singleton<GeneralEvolutionMgr>.Instance.GetGeneralStarByLevel(general.Level));
            table["maxNum"] = 3;
            table["minNum"] = Singleton<GeneralEvolutionMgr>.Instance.GetGeneralStarByLevel(general.Level);
        }
        else if (cmdName.Equals("sgQuality"))
        {
            // Lists every quality from the level's minimum up to 5 as "n:desc", separated by "、".
            // For example, a minimum of 4 gives "4:desc4、5:desc5".
            int qulaity = Singleton<GeneralEvolutionMgr>.Instance.GetMonsterQualityByLevel(general.Level);
            table["maxNum"] = 5;
            table["minNum"] = qulaity;
            string des = string.Empty;
            for (; qulaity <= 5; qulaity++)
            {
                des = des + qulaity.ToString() + ":" + GlobalFunction.GetDescByQuality(qulaity);
                if (qulaity != 5)
                {
                    des += "、";
                }
            }
            tip = string.Format("品质可输入{0}", des);
        }


        GlobalFunction.ShowCfmWithInputDlg(tip, CfmSetGeneralInfo, table);
        return null;

    }

    /// <summary>
    /// Sends the general attribute command with the entered value and the general id. Like
    /// CfmSetPlayerInfo, it relies on an int under "num".
    /// </summary>
    public void CfmSetGeneralInfo(Hashtable table)
    {
        string cmdName = (string)table["cmdName"];
        int num = (int)table["num"];
        int id = (int)table["id"];
        ISerializeableObject param = SerializeableFactory.CreateSerializeableObject();
        param.Put("num", num);
        param.Put("id", id);
        Singleton<GmCmdMgr>.Instance.SendMsg(cmdName, param.ToString());
    }

    //克隆武将
    public void OnCloneGeneral()
    {
        clearPanelList(panel2List);
        clearPanelList(panel3List);
        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, string.Empty, 0);

        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, "请选择要克隆的武将", 0);

        CmdTarget panel2Cmd = GetCmdTarget("Panel2");
        CmdTarget cmd2Grid = GetCmdTarget("Panel2/Grid");

        //获取白色武将列表
        Dictionary<int, string> generalName = Singleton<GeneralMgr>.Instance.GetGeneralsByQuality(1);

        //获取GM武将
        int g_classId = Singleton<GeneralMgr>.Instance.getClassIdByName("GM");
        // Dictionary.Add throws on a key that already exists, so the GM class id and 32767 must
        // not already be keys of the returned dictionary.
        generalName.Add(g_classId, "GM");

        generalName.Add(32767, "所有武将");

        foreach (int classId in generalName.Keys)
        {
            // The class id becomes the button name, and __OnCloneGeneral parses it back.
            CmdTarget item = CreateCmdTarget(classId.ToString(), "Btn", cmd2Grid);
            item.GetCmdTarget<Label>("Label").Text = generalName[classId];
            item.AddComponent<UIDragPanelContents>().draggablePanel = panel2Cmd.GetComponent<UIDraggablePanel>();
            cmd2Grid.AddMsg(UICtlMsg.BN_CLICKED, item.name, __OnCloneGeneral);
            panel2List.Add(item);
        }
        // Sorting is turned on only for this one Reposition, so the class buttons are laid out in
        // the grid's sort order. It is turned off again so the other lists keep their insertion
        // order.
        cmd2Grid.GetComponent<UIGrid>().sorted = true;
        panel2Cmd.GetComponent<UIDraggablePanel>().ResetPosition();
        cmd2Grid.GetComponent<UIGrid>().Reposition();
        cmd2Grid.GetComponent<UIGrid>().sorted = false;
    }


    /// <summary>
    /// Records the clicked class id for OnConfirmBtn and opens the clone form with default values.
    /// </summary>
    public CtlMsgObject __OnCloneGeneral(object param, object paramEx)
    {
        int classId = int.Parse(param.ToString());
        cloneClassId = classId;
        ShowCloneGeneral();
        return null;
    }


    /// <summary>
    /// Resets the clone form to level 1, star 1 and the lowest quality. The popup items are
    /// appended here, so the close and confirm handlers clear both lists to keep items from piling
    /// up when the form reopens.
    /// </summary>
    void ShowCloneGeneral()
    {
        CmdTarget cgTarget = GetCmdTarget("CloneGeneral");
        cgTarget.Visibled = true;

        cgTarget.SendMsg("Level", UICtlMsg.CM_SET_TEXT, "1", 0);
        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_ADDITEM, "1", 0);
        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_ADDITEM, "2", 0);
        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_ADDITEM, "3", 0);
        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_SETCURSEL, "1", 0);

        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_ADDITEM, "普通", 0);
        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_ADDITEM, "士", 0);
        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_ADDITEM, "将", 0);
        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_ADDITEM, "王", 0);
        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_ADDITEM, "帝", 0);
        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_SETCURSEL, "普通", 0);
    }

    public void cfmCloneGeneral(Hashtable table)
    {
        int classId = (int)table["classId"];
        int num = (int)table["num"];

        ISerializeableObject param = SerializeableFactory.CreateSerializeableObject();
        param.Put("level", num);
        param.Put("classId", classId);
        Singleton<GmCmdMgr>.Instance.SendMsg("cg", param.ToString());
    }


    //克隆物品
    public void OnCloneItem()
    {
        clearPanelList(panel2List);
        clearPanelList(panel3List);

        SendMsg("TipLabel2", UICtlMsg.CM_SET_TEXT, "请选择要克隆的道具", 0);
        SendMsg("TipLabel3", UICtlMsg.CM_SET_TEXT, string.Empty, 0);

        CmdTarget panel2Cmd = GetCmdTarget("Panel2");
        CmdTarget cmd2Grid = GetCmdTarget("Panel2/Grid");
        List<object> listObj = Singleton<LoadObjectMgr>.Instance.GetObjectDataByType(2);

        //先对obj进行排序
        List<ItemData> list = new List<ItemData>();
        // Insertion sort: each item is placed before the first list entry that is larger by
        // (SubType, ClassId). Equal entries are passed over, so the original order among them is
        // kept. For example, inserting (1,7) into [(1,5),(2,3)] stops at (2,3) and goes to index
        // 1.
        foreach (object obj in listObj)
        {
            ItemData prop = (ItemData)obj;
            if (list.Count == 0)
            {
                list.Add(prop);
                continue;
            }

            int length = 0;
            //依次取出list中对象出行比较 
            for (length = 0; length < list.Count; length++)
            {
                ItemData item = list[length];
                //比较SubType
                if (prop.SubType < item.SubType)
                {
                    break;
                }
                else if (prop.SubType > item.SubType)
                {
                    continue;
                }

                //SubType相同，比较ClassId
                if (prop.ClassId < item.ClassId)
                {
                    break;
                }
                else if (prop.ClassId > item.ClassId)
                {
                    continue;
                }
            }
            //找到合适的位置
            list.Insert(length, prop);

        }

        foreach (ItemData prop in list)
        {
            CmdTarget item = CreateCmdTarget(prop.ClassId.ToString(), "Btn", cmd2Grid);
            item.GetCmdTarget<Label>("Label").Text = prop.Name;
            item.AddComponent<UIDragPanelContents>().draggablePanel = panel2Cmd.GetComponent<UIDraggablePanel>();
            cmd2Grid.AddMsg(UICtlMsg.BN_CLICKED, item.name, _OnCloneItem);
            panel2List.Add(item);
        }

        panel2Cmd.GetComponent<UIDraggablePanel>().ResetPosition();
        cmd2Grid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Asks for a quantity between 1 and 99999 for the clicked item class, then calls cfmCloneItem.
    /// </summary>
    public CtlMsgObject _OnCloneItem(object param, object paramEx)
    {
        int classId = int.Parse(param.ToString());
        Hashtable table = new Hashtable();
        table["classId"] = classId;

        table["minNum"] = 1;
        table["maxNum"] = 99999;
        GlobalFunction.ShowCfmWithInputDlg("数量可输入“1”至“99999”", cfmCloneItem, table);
        return null;
    }

    /// <summary>
    /// Sends the "ci" clone command. A quantity of zero or less is dropped without a message.
    /// </summary>
    public void cfmCloneItem(Hashtable table)
    {
        int classId = (int)table["classId"];
        int num = (int)table["num"];
        if (num <= 0)
        {
            return;
        }
        ISerializeableObject param = SerializeableFactory.CreateSerializeableObject();
        param.Put("classId", classId);
        param.Put("num", num);
        Singleton<GmCmdMgr>.Instance.SendMsg("ci", param.ToString());
    }

    //关闭按钮
    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        Cleanup();
        return null;
    }


    //玩家信息更新回调函数
    public void OnUpdatePlayerInfo(int msgNo)
    {
        if (!Visibled)
        {
            return;
        }

        if (!Singleton<GmCmdMgr>.Instance.CheckGmLevel())
        {
            Cleanup();
        }
    }

    /// <summary>
    /// Focus handler shared by the Quality field and its toggle. paramEx is the focus flag, and on
    /// focus loss it drops the popup focus and unchecks the toggle, which closes the list.
    /// </summary>
    public CtlMsgObject OnQualitySelect(object param, object paramEx)
    {
        bool isEditMode = (bool)paramEx;
        if (!isEditMode)
        {
            SendMsg("CloneGeneral/QualityPopupList", UICtlMsg.CM_SET_FOCUS, false, 0);
            SendMsg("CloneGeneral/QualityList", UICtlMsg.CBM_SETCHECK, false, 0);
        }
        return null;
    }

    /// <summary>
    /// Opens the quality popup with the field's current text preselected.
    /// </summary>
    public CtlMsgObject OnQualityCk(object param, object paramEx)
    {

        string selection = SendMsg("CloneGeneral/Quality", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        SendMsg("CloneGeneral/QualityPopupList", UICtlMsg.PLM_SETCURSEL, selection, 0);
        SendMsg("CloneGeneral/QualityPopupList", UICtlMsg.PLM_POPUP_LIST, 0, 0);

        return null;
    }

    public CtlMsgObject OnQualityUnCk(object param, object paramEx)
    {
        SendMsg("CloneGeneral/QualityPopupList", UICtlMsg.CM_SET_FOCUS, false, 0);
        return null;
    }

    /// <summary>
    /// Handles a quality choice. It writes the text into the field, then rebuilds the star list
    /// from the level and the chosen quality. The field is updated even when an empty or
    /// non-numeric level or star ends the method early.
    /// </summary>
    public CtlMsgObject OnQualitySelectChange(object param, object paramEx)
    {
        int qua = getQulaityByDesc((paramEx as string));
        SendMsg("CloneGeneral/Quality", UICtlMsg.CM_SET_TEXT, paramEx, 0);

        //获取各个item
        CmdTarget cgTarget = GetCmdTarget("CloneGeneral");
        string str = cgTarget.SendMsg("Level", UICtlMsg.CM_GET_TEXT, string.Empty, 0).GetValue<string>();
        if (str.Length == 0)
        {
            return null;
        }

        int lvl = 0;
        if (!int.TryParse(str, out lvl))
        {
            return null;
        }

        string str2 = cgTarget.SendMsg("Star", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        int star = 0;
        if (!int.TryParse(str2, out star))
        {
            return null;
        }

        // q and s are the minimum quality and star for the level. A chosen quality above q resets
        // the minimum star to 1. If either quality is 5, only star 1 is offered. For example, q=2,
        // s=2 with quality 3 gives stars 1 to 3, with the selection at max(1, current star).
        int q = Singleton<GeneralEvolutionMgr>.Instance.GetMonsterQualityByLevel(lvl);
        int s = Singleton<GeneralEvolutionMgr>.Instance.GetGeneralStarByLevel(lvl);
        if (q < qua)
        {
            s = 1;
        }

        int maxS = 3;
        if (System.Math.Max(qua, q) == 5)
        {
            star = 1;
            s = 1;
            maxS = 1;
        }

        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_CLEARITEM, 0, 0);
        for (int i = s; i <= maxS; i++)
        {
            cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_ADDITEM, i.ToString(), 0);
        }
        // The selection never drops below the minimum star, so a star made invalid by the new
        // quality is raised to it.
        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_SETCURSEL, System.Math.Max(s, star).ToString(), 0);

        return null;
    }

    /// <summary>
    /// Focus handler for the Star field and toggle. It works the same way as OnQualitySelect.
    /// </summary>
    public CtlMsgObject OnStarSelect(object param, object paramEx)
    {
        bool isEditMode = (bool)paramEx;
        if (!isEditMode)
        {
            SendMsg("CloneGeneral/StarPopupList", UICtlMsg.CM_SET_FOCUS, false, 0);
            SendMsg("CloneGeneral/StarList", UICtlMsg.CBM_SETCHECK, false, 0);
        }
        return null;
    }

    /// <summary>
    /// Opens the star popup with the field's current text preselected.
    /// </summary>
    public CtlMsgObject OnStarCk(object param, object paramEx)
    {

        string selection = SendMsg("CloneGeneral/Star", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        SendMsg("CloneGeneral/StarPopupList", UICtlMsg.PLM_SETCURSEL, selection, 0);
        SendMsg("CloneGeneral/StarPopupList", UICtlMsg.PLM_POPUP_LIST, 0, 0);
        return null;
    }


    public CtlMsgObject OnStarUnCk(object param, object paramEx)
    {
        SendMsg("CloneGeneral/StarPopupList", UICtlMsg.CM_SET_FOCUS, false, 0);
        return null;
    }

    /// <summary>
    /// Copies the chosen star text into the Star field. paramEx carries the selected item text.
    /// </summary>
    public CtlMsgObject OnStarSelectChange(object param, object paramEx)
    {
        SendMsg("CloneGeneral/Star", UICtlMsg.CM_SET_TEXT, paramEx, 0);
        return null;
    }

    /// <summary>
    /// Hides the clone form, forgets the chosen class and clears both popups. ShowCloneGeneral
    /// fills the popups again on the next open.
    /// </summary>
    public CtlMsgObject OnSmallCloseBtn(object param, object paramEx)
    {
        CmdTarget cgTarget = GetCmdTarget("CloneGeneral");
        cgTarget.Visibled = false;
        cloneClassId = 0;

        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_CLEARITEM, 0, 0);
        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_CLEARITEM, 0, 0);
        return null;
    }

    /// <summary>
    /// Reads level, quality and star from the clone form and sends "cg" with the chosen class id.
    /// It stops without a message if no class is chosen or if level or star is not a number. After
    /// sending, it resets the form the same way as the small close button.
    /// </summary>
    public CtlMsgObject OnConfirmBtn(object param, object paramEx)
    {
        CmdTarget cgTarget = GetCmdTarget("CloneGeneral");
        if (cloneClassId == 0)
        {
            return null;
        }

        string lvlStr = cgTarget.SendMsg("Level", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        int lvl = 0;
        if (!int.TryParse(lvlStr, out lvl))
        {
            return null;
        }

        string qlyStr = cgTarget.SendMsg("Quality", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        int qly = getQulaityByDesc(qlyStr);

        string starStr = cgTarget.SendMsg("Star", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        int star = 0;
        if (!int.TryParse(starStr, out star))
        {
            return null;
        }

        ISerializeableObject param2 = SerializeableFactory.CreateSerializeableObject();
        param2.Put("level", lvl);
        param2.Put("star", star);
        param2.Put("quality", qly);
        param2.Put("classId", cloneClassId);
        Singleton<GmCmdMgr>.Instance.SendMsg("cg", param2.ToString());

        cgTarget.Visibled = false;
        cloneClassId = 0;

        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_CLEARITEM, 0, 0);
        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_CLEARITEM, 0, 0);
        return null;
    }

    /// <summary>
    /// Maps the five quality labels used in the popup to 1 to 5. Any other text, including empty
    /// text, maps to 1.
    /// </summary>
    private int getQulaityByDesc(string desc)
    {
        switch (desc)
        {
            case "普通":
                return 1;
            case "士":
                return 2;
            case "将":
                return 3;
            case "王":
                return 4;
            case "帝":
                return 5;
            default:
                return 1;

        }

    }

    /// <summary>
    /// Level text handler for the clone form. It clamps the level to 1 to 150, writing the clamped
    /// value back into the field (non-numeric text becomes "1"). It then rebuilds the star list the
    /// same way as OnQualitySelectChange, and rebuilds the quality list so that it starts at the
    /// level's minimum quality.
    /// </summary>
    public CtlMsgObject OnInputNum(object param, object paramEx)
    {
        CmdTarget cgTarget = GetCmdTarget("CloneGeneral");
        string str = cgTarget.SendMsg("Level", UICtlMsg.CM_GET_TEXT, string.Empty, 0).GetValue<string>();
        if (str.Length == 0)
        {
            return null;
        }

        int lvl = 0;
        if (!int.TryParse(str, out lvl))
        {
            cgTarget.SendMsg("Level", UICtlMsg.CM_SET_TEXT, "1", 0);
            lvl = 1;
        }
        if (lvl > 150)
        {
            cgTarget.SendMsg("Level", UICtlMsg.CM_SET_TEXT, "150", 0);
            lvl = 150;
        }
        if (lvl < 1)
        {
            cgTarget.SendMsg("Level", UICtlMsg.CM_SET_TEXT, "1", 0);
            lvl = 1;
        }


        string qlyStr = cgTarget.SendMsg("Quality", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        int qly = getQulaityByDesc(qlyStr);

        string starStr = cgTarget.SendMsg("Star", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        int star = 0;
        if (!int.TryParse(starStr, out star))
        {
            return null;
        }

        int q = Singleton<GeneralEvolutionMgr>.Instance.GetMonsterQualityByLevel(lvl);
        int s = Singleton<GeneralEvolutionMgr>.Instance.GetGeneralStarByLevel(lvl);
        if (q < qly)
        {
            s = 1;
        }

        int maxS = 3;
        if (System.Math.Max(qly, q) == 5)
        {
            star = 1;
            s = 1;
            maxS = 1;
        }

        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_CLEARITEM, 0, 0);
        for (int i = s; i <= maxS; i++)
        {
            cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_ADDITEM, i.ToString(), 0);
        }
        cgTarget.SendMsg("StarPopupList", UICtlMsg.PLM_SETCURSEL, System.Math.Max(s, star).ToString(), 0);


        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_CLEARITEM, 0, 0);
        // Qualities below the level's minimum are left out. For example, a level whose minimum is
        // 3 offers only qualities 3, 4 and 5.
        for (int i = q; i <= 5; i++)
        {
            cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_ADDITEM, GlobalFunction.GetDescByQuality(i), 0);
        }

        // The selected quality is raised to the level's minimum when the current choice is lower.
        cgTarget.SendMsg("QualityPopupList", UICtlMsg.PLM_SETCURSEL, GlobalFunction.GetDescByQuality(System.Math.Max(q, qly)), 0);

        return null;
    }

    //删除物品
    CtlMsgObject OnCfmDelItem(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("DelItem");

        string userName = cmdTarget.SendMsg("NameInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(userName))
        {
            GlobalFunction.Prompt("用户名不能为空", 2);
            return null;
        }

        string classIdStr = cmdTarget.SendMsg("ClassIdInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(classIdStr))
        {
            GlobalFunction.Prompt("道具classId不能为空", 2);
            return null;
        }

        // Empty input has already been rejected above, so int.Parse only sees text that was
        // entered. Non-numeric text makes it throw.
        int classId = int.Parse(classIdStr);
        if (classId == 0)
        {
            GlobalFunction.Prompt("道具classId有误。", 2);
            return null;
        }

        string numStr = cmdTarget.SendMsg("NumInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(numStr))
        {
            GlobalFunction.Prompt("数量不能为空", 2);
            return null;
        }

        int num = int.Parse(numStr);
        if (num == 0)
        {
            GlobalFunction.Prompt("数量有误。", 2);
            return null;
        }

        string reason = cmdTarget.SendMsg("ReasonInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();

        ISerializeableObject param2 = SerializeableFactory.CreateSerializeableObject();
        param2.Put("userName", userName);
        param2.Put("classId", classId);
        param2.Put("num", num);
        param2.Put("reason", reason);

        Singleton<GmCmdMgr>.Instance.SendMsg("di", param2.ToString());
        cmdTarget.Visibled = false;

        return null;
    }

    CtlMsgObject OnCancelDelItem(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("DelItem");
        cmdTarget.Visibled = false;

        return null;
    }

    //删除武将
    CtlMsgObject OnCfmDelGeneral(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("DelGeneral");

        string userName = cmdTarget.SendMsg("NameInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(userName))
        {
            GlobalFunction.Prompt("用户名不能为空", 2);
            return null;
        }

        string iid = cmdTarget.SendMsg("IIDInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(iid))
        {
            GlobalFunction.Prompt("iid不能为空", 2);
            return null;
        }

        string reason = cmdTarget.SendMsg("ReasonInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();

        ISerializeableObject param2 = SerializeableFactory.CreateSerializeableObject();
        param2.Put("userName", userName);
        param2.Put("iid", iid);
        param2.Put("reason", reason);

        Singleton<GmCmdMgr>.Instance.SendMsg("dg", param2.ToString());
        cmdTarget.Visibled = false;

        return null;
    }

    CtlMsgObject OnCancelDelGeneral(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("DelGeneral");
        cmdTarget.Visibled = false;

        return null;
    }


    /// <summary>
    /// Sends "blockUser" with the player name, a duration from AnalyseTime and an optional reason.
    /// Only the -2 error value is rejected, so the literal inputs "-1" and "0" pass through
    /// unchanged.
    /// </summary>
    CtlMsgObject OnCfmBlockUser(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("BlockUser");
        string name = cmdTarget.SendMsg("NameInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(name))
        {
            GlobalFunction.Prompt("玩家名称不能为空。", 2);
            return null;
        }
        string timeStr = cmdTarget.SendMsg("TimeInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(timeStr))
        {
            GlobalFunction.Prompt("时间不能为空。", 2);
            return null;
        }
        long time = AnalyseTime(timeStr);
        if (time == -2)
        {
            return null;
        }
        string reason = cmdTarget.SendMsg("ReasonInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();

        ISerializeableObject param2 = SerializeableFactory.CreateSerializeableObject();
        param2.Put("name", name);
        param2.Put("time", time);
        param2.Put("reason", reason);
        Singleton<GmCmdMgr>.Instance.SendMsg("blockUser", param2.ToString());
        cmdTarget.Visibled = false;

        return null;

    }


    // 2天5时5分
    long AnalyseTime(string timeDesc)
    {
        if (string.IsNullOrEmpty(timeDesc))
        {
            GlobalFunction.Prompt("时间不能为空。", 2);
            return -2;
        }

        if (timeDesc.Equals("-1") || timeDesc.Equals("0"))
        {
            return long.Parse(timeDesc);
        }

        int day = 0;
        string tmDesc = timeDesc;
        if (tmDesc.Contains("天"))
        {
            // The text before the first unit marker is the count, and the rest continues to the
            // next unit. A marker at the end leaves an empty rest, which ends the parse.
            string[] tmArr = tmDesc.Split(new string[] { "天" }, StringSplitOptions.None);
            if (tmArr == null)
            {
                GlobalFunction.Prompt("输入天数格式有误。", 2);
                return -2;
            }
            day = int.Parse(tmArr[0]);
            if (tmArr.Length > 1)
            {
                tmDesc = tmArr[1];
            }
            else
            {
                tmDesc = null;
            }
        }

        int hour = 0;
        if (!string.IsNullOrEmpty(tmDesc) && tmDesc.Contains("时"))
        {
            string[] tmArr = tmDesc.Split(new string[] { "时" }, StringSplitOptions.None);
            if (tmArr == null)
            {
                GlobalFunction.Prompt("输入小时数格式有误。", 2);
                return -2;
            }
            hour = int.Parse(tmArr[0]);
            if (tmArr.Length > 1)
            {
                tmDesc = tmArr[1];
            }
            else
            {
                tmDesc = null;
            }
        }

        int minute = 0;
        if (!string.IsNullOrEmpty(tmDesc) && tmDesc.Contains("分"))
        {
            string[] tmArr = tmDesc.Split(new string[] { "分" }, StringSplitOptions.None);
            if (tmArr == null)
            {
                GlobalFunction.Prompt("输入分钟数格式有误。", 2);
                return -2;
            }
            minute = int.Parse(tmArr[0]);
        }

        // A result of zero covers both text with no recognised units (such as "30") and explicit
        // zeros (such as "0天"). Both are treated as a format error.
        int time = day * 24 * 3600 + hour * 3600 + minute * 60;
        if (time == 0)
        {
            GlobalFunction.Prompt("输入时间格式有误。", 2);
            return -2;
        }

        return time;
    }

    CtlMsgObject OnCancelBlockUser(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("BlockUser");
        cmdTarget.Visibled = false;

        return null;
    }


    /// <summary>
    /// Validates and sends a new system broadcast with type 2. Start and end times must each split
    /// on '-' into exactly six parts (yyyy-MM-dd-HH-mm-ss); only the part count is checked. The
    /// interval goes through AnalyseTime.
    /// </summary>
    CtlMsgObject OnCfmBroadcast(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("Broadcast");

        string startTime = cmdTarget.SendMsg("StartTimeInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(startTime))
        {
            GlobalFunction.Prompt("开始时间不能为空", 2);
            return null;
        }

        // yyyy-MM-dd-HH-mm-ss
        string[] sA = startTime.Split(new char[] { '-' });
        // Split never returns null here; the meaningful check is the part count.
        if (sA == null || sA.Length != 6)
        {
            GlobalFunction.Prompt("开始时间配置有误", 2);
            return null;
        }

        string endTime = cmdTarget.SendMsg("EndTimeInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(endTime))
        {
            GlobalFunction.Prompt("结束时间不能为空", 2);
            return null;
        }

        string[] eA = endTime.Split(new char[] { '-' });
        if (eA == null || eA.Length != 6)
        {
            GlobalFunction.Prompt("结束时间有误", 2);
            return null;
        }

        string interval = cmdTarget.SendMsg("IntervalInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(interval))
        {
            GlobalFunction.Prompt("间隔时间配置有误", 2);
            return null;
        }

        long time = AnalyseTime(interval);
        // Rejects the error value and the pass-through values -1 and 0. Any duration AnalyseTime
        // computes is at least 60 seconds.
        if (time == -2 || time < 2)
        {
            GlobalFunction.Prompt("间隔时间配置有误", 2);
            return null;
        }

        string caption = cmdTarget.SendMsg("CaptionInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(caption))
        {
            GlobalFunction.Prompt("标题不能为空", 2);
            return null;
        }

        string timesStr = cmdTarget.SendMsg("TimesInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        if (string.IsNullOrEmpty(timesStr))
        {
            GlobalFunction.Prompt("次数不能为空", 2);
            return null;
        }

        int times = int.Parse(timesStr);
        string content = cmdTarget.SendMsg("ContentInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        ISerializeableObject param2 = SerializeableFactory.CreateSerializeableObject();

        param2.Put("type", 2);
        param2.Put("startTime", startTime);
        param2.Put("endTime", endTime);
        // The interval is sent in milliseconds. For example, "1分" becomes 60 * 1000 = 60000, the
        // same unit OnShowBroadcastMessage divides back into seconds.
        param2.Put("interval", time * 1000);
        param2.Put("content", content);
        param2.Put("caption", caption);
        param2.Put("times", times);

        Singleton<GmCmdMgr>.Instance.SendMsg("sysBroadcast", param2.ToString());
        cmdTarget.Visibled = false;

        return null;
    }

    CtlMsgObject OnCancelBroadcast(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("Broadcast");
        cmdTarget.Visibled = false;

        return null;
    }


    /// <summary>
    /// Sends a system tip to the named receiver without validating either field; empty text is sent
    /// as it is.
    /// </summary>
    CtlMsgObject OnCfmSysTips(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("SysTips");
        string reveiver = cmdTarget.SendMsg("RecieveInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
        string content = cmdTarget.SendMsg("ContentInput", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();

        ISerializeableObject param2 = SerializeableFactory.CreateSerializeableObject();
        param2.Put("recieveName", reveiver);
        param2.Put("content", content);
        Singleton<GmCmdMgr>.Instance.SendMsg("sysTips", param2.ToString());
        cmdTarget.Visibled = false;

        return null;
    }

    CtlMsgObject OnCancelSysTips(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("SysTips");
        cmdTarget.Visibled = false;

        return null;
    }

    /// <summary>
    /// Asks for confirmation first. Only the callback sends the deletion: type 3 with the id taken
    /// from the hidden BroadcastId label, which OnShowBroadcastMessage filled.
    /// </summary>
    CtlMsgObject OnCfmDelBroadcast(object param, object paramEx)
    {
        GlobalFunction.ShowCfmDlg("你确认要删除此公告吗？", delegate(Hashtable table)
        {
            CmdTarget cmdTarget = GetCmdTarget("DelSysBroadcast");
            ISerializeableObject param2 = SerializeableFactory.CreateSerializeableObject();
            param2.Put("type", 3);
            // int.Parse throws if the hidden label was never filled, so this depends on a
            // broadcast having been opened through OnShowBroadcastMessage.
            param2.Put("broadcastId", int.Parse(cmdTarget.SendMsg("BroadcastId", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>()));

            Singleton<GmCmdMgr>.Instance.SendMsg("sysBroadcast", param2.ToString());
            cmdTarget.Visibled = false;
        }, null);

        return null;
    }



    CtlMsgObject OnCancelDelBroadcast(object param, object paramEx)
    {
        CmdTarget cmdTarget = GetCmdTarget("DelSysBroadcast");
        cmdTarget.Visibled = false;

        return null;
    }

    /// <summary>
    /// General update hook. While the general list from OnSetGeneralInfo is showing, it rewrites
    /// each button's label from the current general data.
    /// </summary>
    public void OnUpdateGeneralInfo(int msgNo)
    {
        if (!Visibled)
        {
            return;
        }

        // Only the "General" command's Panel2 buttons are named by general id; any other Panel2
        // content would not parse as an int.
        if (state != "General")
        {
            return;
        }

        foreach (CmdTarget item in panel2List)
        {
            int id = int.Parse(item.name);
            // The id comes from the button name set in OnSetGeneralInfo. A hero removed since then
            // gives null here, and its label is left as it is.
            ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(id);
            if (general == null)
            {
                continue;
            }
            item.GetCmdTarget<Label>("Label").Text = string.Format("{0}级{1}星{2}", general.level, general.star, general.name);
        }
    }

    /// <summary>
    /// Broadcast-list hook. It checks IsInit rather than visibility, and returns early unless the
    /// broadcast command is selected or the last broadcast sub-command was the delete one. It then
    /// rebuilds Panel3 with one button per broadcast, named by its key and labelled with its
    /// caption.
    /// </summary>
    void OnMessageBroadCast(int msgNo)
    {
        if (!IsInit)
        {
            return;
        }

        if ("broadcast" != state && "delSysBroadcast" != broadcastType)
        {
            return;
        }

        clearPanelList(panel3List);
        CmdTarget panel3Cmd = GetCmdTarget("Panel3");
        CmdTarget cmd3Grid = GetCmdTarget("Panel3/Grid");

        Dictionary<string, string> cmdName3Desc = new Dictionary<string, string>();

        foreach (KeyValuePair<string, ISerializeableObject> pair in Singleton<BroadcastMgr>.Instance.MessageDict)
        {
            // Each caption value must be a string, because the cast throws otherwise.
            cmdName3Desc.Add(pair.Key, (string)pair.Value.Get("caption"));
        }

        foreach (string name in cmdName3Desc.Keys)
        {
            CmdTarget item = CreateCmdTarget(name, "Btn", cmd3Grid);
            item.GetCmdTarget<Label>("Label").Text = cmdName3Desc[name];
            item.AddComponent<UIDragPanelContents>().draggablePanel = panel3Cmd.GetComponent<UIDraggablePanel>();
            // Each button is registered on the grid under its broadcast key, so
            // OnShowBroadcastMessage receives that key as param.
            cmd3Grid.AddVoidMsg(62, item.name, OnShowBroadcastMessage);
            panel3List.Add(item);
        }

        panel3Cmd.GetComponent<UIDraggablePanel>().ResetPosition();
        cmd3Grid.GetComponent<UIGrid>().Reposition();
    }

}
