/*
 * Shows a practice dungeon's monster in five quality variants and lets the player open a detail
 * view for any of them. SetQuanInfo stores the dungeon level and the close behaviour, then locks
 * the five slots. Pressing QuanBtn fills the slots once: it looks up the monster's class and
 * builds one ShowGeneral per quality. quanCtlInfo links each slot's control name to its
 * ShowGeneral, and OnClickQuanGeneral uses that link to mark the pressed slot and open
 * GeneralInfoDlg with the whole list.
 */
using System.Collections;
using UnityEngine;
using U2D.Kernel;
using U2D.Util;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using U2D.Mgrs;
using System.Collections.Generic;
using U2D.ViewModel.Dlgs.Ctrls.Context;

public class QuanDlg : Dialog
{
    private int dungeonLevel;
    private bool cleanFightDlg;
    /// <summary>
    /// Holds every built slot's general in slot order; GeneralInfoDlg receives a copy of it.
    /// </summary>
    List<ShowGeneral> quanGeneralList;
    private Dictionary<string, ShowGeneral> quanCtlInfo;
    /// <summary>
    /// Set once the slots are filled, so a second QuanBtn press adds no more generals or press
    /// handlers.
    /// </summary>
    bool showQuanGeneral;
    /// <summary>
    /// Atlas object whose UIAtlas supplies the portrait sprites.
    /// </summary>
    GameObject imgs;
    public QuanDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "QuanBtn", OnQuanBtn);
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        AddBtnTween();
        imgs = ProjectObjectMgr.Instance.Take("PortraitAtlas");
        showQuanGeneral = false;
        quanCtlInfo = new Dictionary<string, ShowGeneral>();
        quanGeneralList = new List<ShowGeneral>();
        GlobalFunction.CreateCommonCoverImg(this);
        return true;
    }

    void AddBtnTween()
    {
        UITweenUtil.AddButtonTween(GetCmdTarget("CloseBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("QuanBtn"));
    }

    public void SetQuanInfo(Hashtable table)
    {      
        // Both keys must be present with the matching type; unboxing the null that a missing key
        // returns throws before ShowQuanInfo runs.
        cleanFightDlg = (bool)table["cleanFightDlg"];
        dungeonLevel = (int)table["dungeonLevel"];
        ShowQuanInfo();
       
    }


    public override void Cleanup(CtlContext ctx)
    {
        base.Cleanup(ctx);
    }


    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        Cleanup();

        // When flagged, closing also returns to the dialog that was shown before combat.
        if (cleanFightDlg)
        {
            StartCoroutine(CombatMgr.Instance.ReturnToDlgBeforeCombat());
        }
        
        return null;
    }

    public CtlMsgObject OnQuanBtn(object param, object paramEx)
    {
        if (showQuanGeneral)
        {
            return null;
        }
        ShowQuanGeneralInfo();

        showQuanGeneral = true;
        SendMsg("QuanBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
        return null;
    }
    private void ShowQuanInfo()
    {
        // Slots are numbered 1 to 5 and named by index; ShowSingleQuanGenralInfo builds the same
        // names, and they must match the dialog's controls.
        for (int i = 1; i <= 5; i++)
        {
            SendMsg(string.Format("QuanBackImg{0} ( Sprite )", i), UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
            SendMsg(string.Format("QuanImg{0} ( Sprite )", i), UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
        }

        SendMsg("PressFlag ( Sprite )", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
        GeneralMgr.Instance.SetCanQuan(true);
        SendMsg("QuanBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
        
    }

    private void ShowQuanGeneralInfo()
    {
        SendMsg("PressFlag ( Sprite )", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
        // The config id joins the practice dungeon type and the level with no separator.
        string id = string.Format("{0}{1}", DugeonType.PRACTISE, dungeonLevel);
        Hashtable dugeonTable = DugeonConfigMgr.Instance.readCongfigInfo(id);
        Dictionary<string, string> monsterInfo = (Dictionary<string, string>)dugeonTable["monster"];
        int classId = GeneralMgr.Instance.getClassIdByName(monsterInfo["name"]);

        for (int i = 1; i <= 5; i++)
        {
            int quanlity = GetShowQuanlityByIndex(i);
            int showClassId = GeneralMgr.Instance.GetGeneralClassIdByQualityAndClassId(quanlity, classId);
            ShowSingleQuanGenralInfo(showClassId, i);
        }
    }

    /// <summary>
    /// Slot indexes 1 to 5 map to the same quality; any other index falls back to quality 1.
    /// </summary>
    public int GetShowQuanlityByIndex(int index)
    {
        switch (index)
        {
            case 1:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
            case 4:
                return 4;
            case 5:
                return 5;
            default:
                return 1;
        }
    }

    private void ShowSingleQuanGenralInfo(int classId, int index)
    {
        string backImg = string.Format("QuanBackImg{0} ( Sprite )", index);
        SendMsg(backImg, UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
        string portraitImg = string.Format("QuanImg{0} ( Sprite )", index);
        SendMsg(portraitImg, UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
        // The portrait sprite name comes from the variant class's GeneralData, and the portrait
        // atlas is set on the control before the sprite name.
        string portraiBig = LoadObjectMgr.Instance.GetObjectData<GeneralData>(classId).Portrait;
        SendMsg(portraitImg, UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>());
        SendMsg(portraitImg, UICtlMsg.SPM_SET_SPRITE, portraiBig);
        AddBoxCollider(portraitImg);
        // Presses go to OnClickQuanGeneral, which casts param to the pressed control's name.
        AddMsg(UICtlMsg.BN_PRESS_DOWN, portraitImg, OnClickQuanGeneral);
        //上阵武将信息
        SgmrzGeneral genModel = LoadObjectMgr.Instance.CloneObject<SgmrzGeneral>(classId);
        //通过classId生成general信息
        genModel.InitDummyGeneral(1, 1);
        // The cloned model, set up with InitDummyGeneral(1, 1), is wrapped in a ShowGeneral that
        // is kept in the list and in quanCtlInfo under the slot's name; the clone is disposed
        // right after.
        ShowGeneral general = new ShowGeneral(genModel);        
        quanGeneralList.Add(general);
        genModel.Dispose();
        quanCtlInfo[portraitImg] = general;
    }

    //点击组件名 设置 BoxCollider 接收点击事件
    private void AddBoxCollider(string ctrlname)
    {
        CmdTarget cmd = GetCmdTarget(ctrlname);
        if (cmd == null)
        {
            return;
        }
        // The collider is 1 by 1 with zero depth, and its centre is offset slightly on z.
        cmd.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0);
        cmd.GetComponent<BoxCollider>().center = new Vector3(0, 0, -0.005f);
    }

    public CtlMsgObject OnClickQuanGeneral(object param, object paramEx)
    {
        string quanCtrlName = (string)param;
        SendMsg("PressFlag ( Sprite )", UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
        CmdTarget cmd = GetCmdTarget(quanCtrlName);
        // PressFlag is enabled and moved to the pressed slot before the lookup, so it marks the
        // slot even when no general is mapped to it.
        SendMsg("PressFlag ( Sprite )", UICtlMsg.CM_SET_POS, cmd.Pos.x, cmd.Pos.y);

        ShowGeneral general = null;
        if (!quanCtlInfo.TryGetValue(quanCtrlName, out general))
        {
            return null;
        }
       
        StartCoroutine(ShowGeneralInfo(general));
        return null;
    }

    public IEnumerator ShowGeneralInfo(ShowGeneral general)
    {
        yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("GeneralInfoDlg"));
        // This dialog is only hidden, not cleaned up, so its slots and generals stay in place; its
        // name goes to GeneralInfoDlg as returnDlg.
        this.Visibled = false;
        Hashtable table = new Hashtable();
        table["general"] = general;
        table["generalList"] = new List<ShowGeneral>(quanGeneralList);
        table["returnDlg"] = "QuanDlg";
        table["operatorId"] = false;
        table["ShowQuan"] = true;
        DlgMgr.SendMsg("GeneralInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "SetInfo", table);
    }
}
