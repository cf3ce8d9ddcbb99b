/*
 * Shows a paged grid of generals from SettingMgr's list, ten per page, and overlays gray on those
 * whose class the player has not used. ListView calls ShowGenerals for each page, and the pages
 * alternate between containers "Panel/0" and "Panel/1". Each container's slots are pooled in
 * GeneralPreDict and reused. Pressing a slot opens GeneralInfoDlg, hides this dialog and starts a
 * timer that cleans it up if it is still hidden. Cleanup disposes the pooled slots, cancels that
 * timer and notifies GongXiangDlg.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using U2D.Util;

/**
 * 图鉴界面
 * **/
public class TuJianDlg:EmbedDlg
{
    private List<ShowGeneral> generalList;
    /// <summary>
    /// Maps a container index (0 or 1) to its slots in grid order; slot j is named j and sits in
    /// grid cell j.
    /// </summary>
    private Dictionary<int, List<CmdTarget>> GeneralPreDict;
    /// <summary>
    /// -1 means no close timer is pending.
    /// </summary>
    private long closeDlgTimerId = -1;
    private GameObject imgs;
    private ListView listView;
    /// <summary>
    /// Set while GeneralInfoDlg is opening, so repeated presses start only one opening.
    /// </summary>
    private bool isOpening;

    public TuJianDlg(string name, CmdTarget parent) : base(name, parent)
    {
        AddVoidMsg(UICtlMsg.BN_CLICKED, "ReturnBtn", OnReturnBtn);
    }

    /**
     * 创建回调
     * @return
     * **/
    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }

        AudioClipUtil.AddUISound("SettingDlg", "ReturnBtn", "button_click");
        UITweenUtil.AddButtonTween(GetCmdTarget("ReturnBtn"));
        CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));

        //显示图片
        generalList = Singleton<SettingMgr>.Instance.GetTuJianGeneralList();       
        imgs = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
        if (GeneralPreDict == null)
            GeneralPreDict = new Dictionary<int, List<CmdTarget>>();

        listView = GetCmdTarget("Panel").GetComponent<ListView>();
        listView.onShowGoods = ShowGenerals;
        // Must match the ten per page hard-coded in ShowGenerals and OnObjectClick, or pages and
        // press indexes drift apart.
        listView.ShowNumInPage = 10;
        listView.Reset(generalList.Count);      
        
        GlobalFunction.TweenOpenDlg(this);
        return true;
    }

    public override void Cleanup(CtlContext ctx)
    {
        ClearGenerals();
        // Cancels a pending close timer before the dialog is torn down.
        if (closeDlgTimerId != -1)
            TimerUtil.DeleteTimer(closeDlgTimerId);

        // GongXiangDlg is told to run its TuJianInfo method before the base cleanup.
        DlgMgr.SendMsg("GongXiangDlg", string.Empty, UICtlMsg.CM_CALL_METHOD, "TuJianInfo", string.Empty);
        base.Cleanup(ctx);
    }

    /// <summary>
    /// Disposes every pooled slot, skipping nulls, and empties the map so the next ShowGenerals
    /// builds fresh slots.
    /// </summary>
    public void ClearGenerals()
    {
        if (GeneralPreDict == null || GeneralPreDict.Count == 0)
            return;
        foreach (int index in GeneralPreDict.Keys)
        {
            List<CmdTarget> ctrlList = GeneralPreDict[index];

            foreach (CmdTarget ctrl in ctrlList)
                if (ctrl != null)
                    ClearSignalGeneral(index, ctrl);
        }
        GeneralPreDict.Clear();
    }
    private void ClearSignalGeneral(int index, CmdTarget ob)
    {
        ob.Dispose();
    }

    /**
     * 设置Game nobject是否显示
     * @param name 对象名称
     * @param flag 显示标记
     * **/
    private void SetGameObjectVisible(string name, bool flag)
    {
        CmdTarget ctrl = GetCmdTarget(name);
        if (ctrl != null)
            ctrl.Visibled = flag;
    }

    /**
     * 显示武将图片 武将名字 武将星星
     * **/
    public void ShowGenerals(int curPage)
    {
        if (generalList == null || generalList.Count == 0)
            return;

        // For example, page 3 uses container 1 and shows generals 30 to 39, or up to the end of a
        // shorter list.
        int pageIndex = curPage % 2;
        
        int start = curPage * 10;
        if (start >= generalList.Count)
            return;
        List<CmdTarget> ctrlList = null;
        if (GeneralPreDict.ContainsKey(pageIndex))
            ctrlList = GeneralPreDict[pageIndex];
        else
            ctrlList = new List<CmdTarget>();

        CmdTarget spr = GetCmdTarget("Panel/"+pageIndex);
        List<int> usedClassIdList = Singleton<SettingMgr>.Instance.GetUsedGeneralClassIdList(Singleton<MeMgr>.Instance.GetMe().Gid);
        int j = 0;
        for (int i = start; i < Mathf.Min(start + 10, generalList.Count); i++)
        {
            ShowGeneral g = generalList[i];
            CmdTarget generalObj = null;
            // Reuses this container's slot at position j if one exists; otherwise a new slot is
            // created, placed and given its collider.
            if (ctrlList.Count > j)
            {
                generalObj = ctrlList[j];
            }
            else
            {
                generalObj = CreateCmdTarget(j.ToString(), "GongXiangDlg/TuJianInfo", spr);
                // Five columns 180 apart and rows 170 apart: j = 0 lands at (-360, 100), j = 4 at
                // (360, 100) and j = 7 at (0, -70).
                generalObj.Pos = new Vector2(j % 5 * 180 - 360, 100 - j / 5 * 170);
                if (generalObj.GetComponent<BoxCollider>() == null)
                {
                    generalObj.AddComponent<BoxCollider>().size = new Vector3(147, 148, 0);
                    generalObj.GetComponent<BoxCollider>().center = new Vector3(0, 0, -0.005f);
                }
                else
                {
                    generalObj.GetComponent<BoxCollider>().size = new Vector3(147, 148, 0);
                    generalObj.GetComponent<BoxCollider>().center = new Vector3(0, 0, -0.005f);
                }
                generalObj.AddComponent<ListViewContent>().listView = listView;
                spr.AddCoroutineMsg(UICtlMsg.STN_PRESS, null, OnObjectClick);
                ctrlList.Add(generalObj);
            }

            generalObj.SendMsg("PlayerImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>(), 0);
            generalObj.SendMsg("PlayerImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, g.portrait, 0);
            generalObj.SendMsg("33 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, ChangeShowQualityImg(g.quality), 0);
            generalObj.SendMsg("Name", UICtlMsg.CM_SET_TEXT, g.name, 0);

            // The gray overlay is created at most once per slot and disposed when the slot later
            // shows a general whose class the player has used.
            if (!usedClassIdList.Contains(g.classId))
            {
                if (generalObj.GetCmdTarget("Gray ( Sprite )") == null)
                {
                    CmdTarget noHasSpr = CreateCmdTarget("GongXiangDlg/Gray ( Sprite )", generalObj);
                    ((UISprite)noHasSpr.GetComponent<UISprite>()).MakePixelPerfect();
                }
            }
            else
            {
                CmdTarget tempSpr = generalObj.GetCmdTarget("Gray ( Sprite )");
                if (tempSpr != null) tempSpr.Dispose();
            }

            generalObj.Visibled = true;
            j++;
        }
        // Slots left over from a fuller page, such as on a shorter last page, are hidden rather
        // than disposed so they can be reused.
        while (j < ctrlList.Count)
        {
            ctrlList[j].Visibled = false;
            j++;
        }

        // A newly built list is stored only the first time this container is filled; later calls
        // change the stored list in place.
        if(!GeneralPreDict.ContainsKey(pageIndex))
            GeneralPreDict.Add(pageIndex, ctrlList);
    }

    //更换物品显示质量图片
    // 白色:无类型 link_e
    // 绿色:出色 link_d
    // 蓝色:精良 link_a
    // 紫色:传说 link_b
    // 金色:史诗 link_c
    private string ChangeShowQualityImg(int quality)
    {
        // Any quality outside 1 to 5 shows the same frame as quality 1.
        switch (quality)
        {
            case 1: return "link_e";
            case 4: return "link_d";
            case 2: return "link_a";
            case 3: return "link_b";
            case 5: return "link_c";
            default: return "link_e";
        }
    }

    public IEnumerator OnObjectClick(object param, object paramEx)
    {
        // Presses while the list is scrolling are ignored.
        if (listView.IsMoving)
            yield break;

        // The pressed slot number is offset by the current page: slot 3 on page 2 gives
        // generalList[23].
        int index = int.Parse(param.ToString());
        index = listView.CurPage * 10 + index;

        ShowGeneral general = generalList[index];
        if (general == null)
            yield break;
        if (isOpening)
            yield break;
        isOpening = true;
        MainDlg.ClearCurShowDlg();
        Hashtable exeMethodInfo = new Hashtable();
        Hashtable table = new Hashtable();
        table["general"] = general;
        table["generalList"] = new List<ShowGeneral>(generalList);
        table["returnDlg"] = "TuJianDlg";
        table["operatorId"] = false;
        exeMethodInfo["methodName"] = "SetInfo";
        exeMethodInfo["param"] = table;
        // Waits for GeneralInfoDlg to finish opening before clearing the flag, hiding this dialog
        // and starting the close timer.
        yield return StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralInfoDlg", exeMethodInfo));

        isOpening = false;
        Visibled = false;
        closeDlgTimerId = TimerUtil.SetTimer(600000, 0, TryToClearDlg, null);
    }

    private void OnReturnBtn(object param, object paramEx)
    {
        listView.StopMoveAni();
        Singleton<LotteryMgr>.Instance.TryToOpenDlg();
    }

    /// <summary>
    /// Deletes the timer if it still exists and resets the id. The dialog is cleaned up only if it
    /// is still hidden, so one that was shown again stays.
    /// </summary>
    public void TryToClearDlg(object state)
    {
        if (TimerUtil.GetTimer(closeDlgTimerId))
        {
            TimerUtil.DeleteTimer(closeDlgTimerId);
            closeDlgTimerId = -1;
        }
        if (!Visibled)
            Cleanup();
    }
}
