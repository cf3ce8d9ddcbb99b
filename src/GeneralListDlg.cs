/*
 * Runs a paged inventory dialog that lists generals, experience books or items, either as a simple
 * grid or as a detailed list. From it the player can inspect goods, sell them, pick a replacement
 * combat general or pick a vice general. The state (campState) and the show type (showType) decide
 * which goods list GetShowGoodsListByType builds. ChangeShowType then disposes the pooled cells
 * and resets the ListView, whose onShowGoods callback, ShowGoods, fills one of two alternating
 * panels for each page. Clicks reach OnObjectClick with the cell's gameId and are routed by state,
 * while selling keeps chooseGoodsList and sellCash changing together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.Communication;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.Util;
using U2D.Model;
using DesignPattern = U2D.DesignPattern;
using Sprite = U2D.ViewModel.Dlgs.Ctrls.Sprite;

public class GeneralListDlg : EmbedDlg
{
    #region 界面显示相关的常量

    private const int SIMPLEORDERTYPE = 0;		//显示简单的信息
    private const int DETAILORDERTYPE = 1;		//显示详细的信息

    private const int ORIGINALSTATE = 0;		//普通状态
    private const int SETCOMBATSTATE = 1;		//设定出战武将状态
    private const int SELLSTATE = 2;		    //贩卖武将状态
    private const int SELECTVICESTATE = 3;		//选择副将状态

    /// <summary>
    /// The values 1 to 3 are sent to the "groupBox" control as its checked index, come back through
    /// OnShowTypeBtn, and are mapped to tab button names by GetBtnNameByType.
    /// </summary>
    private const int GENERALTYPE = 1;		//显示武将状态
    private const int MATERIALTYPE = 2;		//显示材料
    private const int ITEMTYPE = 3;		//显示道具

    /// <summary>
    /// These become listView.ShowNumInPage and also set how many slots ShowGoods fills on each
    /// page.
    /// </summary>
    const int SIMPLEORDERSHOWNUM = 10;      //简单信息模式下每页的显示数量
    const int DETAILORDERSHOWNUM = 2;       //详细信息模式下每页的显示数量

    #endregion

    //界面显示信息
    private int orderType;	    //显示排列方式：详细还是工整
    /// <summary>
    /// The value -1 means no type has been chosen yet: ChangeState then falls back to GENERALTYPE,
    /// and GetBtnNameByType returns an empty name, so no previous tab is tweened back.
    /// </summary>
    private int showType = -1;	    //显示的物品类型：武将还是道具
    private int campState;	        //设定出战武将

    //物品数据
    private List<ShowGoods> goodsList;  //物品信息
    /// <summary>
    /// Maps a gameId to the count chosen for sale: 1 for generals and books, and the entered
    /// quantity for items. Every add or remove here is matched by a change to sellCash.
    /// </summary>
    private Dictionary<int, int> chooseGoodsList; //选择的物品信息
    private ShowGeneral oriCombatGeneral;       //原出战武将
    /// <summary>
    /// Pool of cell controls, keyed first by panel cell (curPage % 2, so 0 or 1) and then by slot
    /// index within the page. Cells are reused across pages and disposed only by ClearGoods.
    /// </summary>
    private Dictionary<int, Dictionary<int, CmdTarget>> PreobDict;     //物品界面控件

    //副将选择
    private List<ShowGeneral> viceGeneralList;	//副将列表
    private int viceIndex;	//副将格子Index
    private int viceNeedLevel;	//副将格子需要等级
    private int evolutionId;	//进化ID
    /// <summary>
    /// Running sale total in grain that matches chooseGoodsList. It is zeroed whenever the
    /// selection is cleared.
    /// </summary>
    private int sellCash;         //武将贩卖价格
    GameObject imgs;            //武将头像图
    GameObject itemImgs;            //材料及道具头像图

    ListView listView;          //物品列表
    /// <summary>
    /// Set while OnShowGeneralInfo waits for the info dialog to open, so that a second click cannot
    /// start another open.
    /// </summary>
    private bool isOpening;     //标记是否正在打开武将信息界面

    /// <summary>
    /// Binds the button handlers by control name and registers ten message-number hooks. Dispose
    /// removes exactly the same number and handler pairs, so a hook added here must also be removed
    /// there.
    /// </summary>
    public GeneralListDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "DoSellBtn", OnDoSellBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "ResetBtn", OnResetBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "SellBtn", OnSellBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "SimpleBtn", OnSimpleBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "DetialBtn", OnDetialBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "KuoBao", OnAddBtn);
        AddMsg(UICtlMsg.GBN_CHECKED, "groupBox", OnShowTypeBtn);
        AddMsg(UICtlMsg.GL_GET_BTN_NAME, null, OnGetBtnName);

        MessageDispatcher.RegisterHook(10166, HookRefreshPlayerInfo);
        MessageDispatcher.RegisterHook(10180, HookRemoveGoods);
        MessageDispatcher.RegisterHook(10176, HookRefreshGoods);
        MessageDispatcher.RegisterHook(10208, HookRemoveGoods);
        MessageDispatcher.RegisterHook(10294, HookRefreshGoods);
        MessageDispatcher.RegisterHook(10206, HookRefreshGoods);
        MessageDispatcher.RegisterHook(10172, HookRefreshGoods);
        MessageDispatcher.RegisterHook(10314, HookRefreshGoods);
        MessageDispatcher.RegisterHook(10318, HookRemoveGoods);
        MessageDispatcher.RegisterHook(10316, HookRefreshGoods);
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterHook(10166, HookRefreshPlayerInfo);
        MessageDispatcher.UnregisterHook(10180, HookRemoveGoods);
        MessageDispatcher.UnregisterHook(10176, HookRefreshGoods);
        MessageDispatcher.UnregisterHook(10208, HookRemoveGoods);
        MessageDispatcher.UnregisterHook(10294, HookRefreshGoods);
        MessageDispatcher.UnregisterHook(10206, HookRefreshGoods);
        MessageDispatcher.UnregisterHook(10172, HookRefreshGoods);
        MessageDispatcher.UnregisterHook(10314, HookRefreshGoods);
        MessageDispatcher.UnregisterHook(10318, HookRemoveGoods);
        MessageDispatcher.UnregisterHook(10316, HookRefreshGoods);
        base.Dispose();
    }

    /// <summary>
    /// Any failure in base.Create stops setup before atlases, controls or the list view are
    /// touched.
    /// </summary>
    public override bool Create()
    {
        if (base.Create() == false)
        {
            return false;
        }
        // Both atlases are kept for the lifetime of the dialog. Generals draw portraits from imgs,
        // while books and items draw icons from itemImgs.
        imgs = DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
        itemImgs = DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("itemAtlas");

        AudioClipUtil.AddUISound("GeneralListDlg", "DoSellBtn", "button_click");
        AudioClipUtil.AddUISound("GeneralListDlg", "ResetBtn", "button_click");
        AudioClipUtil.AddUISound("GeneralListDlg", "SellBtn", "button_click");
        AudioClipUtil.AddUISound("GeneralListDlg", "SimpleBtn", "button_click");
        AudioClipUtil.AddUISound("GeneralListDlg", "DetialBtn", "button_click");
        AudioClipUtil.AddUISound("GeneralListDlg", "GeneralBtn", "button_click");
        AudioClipUtil.AddUISound("GeneralListDlg", "MaterialBtn", "button_click");
        AudioClipUtil.AddUISound("GeneralListDlg", "ItemBtn", "button_click");
        AudioClipUtil.AddUISound("GeneralListDlg", "KuoBao", "button_click");

        UITweenUtil.AddButtonTween(GetCmdTarget("DoSellBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ResetBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("SellBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("SimpleBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("DetialBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("KuoBao"));
        CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));

        // The dictionaries are created only once and survive Cleanup. Cleanup only empties the
        // pool, so a reopened dialog reuses the same instances.
        if (chooseGoodsList == null)
        {
            chooseGoodsList = new Dictionary<int, int>();
        }
        if (PreobDict == null)
        {
            PreobDict = new Dictionary<int, Dictionary<int, CmdTarget>>();
        }
        // Seeds the list with all generals so that goodsList is non-null before the ListView can
        // call ShowGoods. ChangeState below replaces it with the list for the current state.
        goodsList = GetShowGoodsList(DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetAllShowGeneralList(), null, null);
        viceGeneralList = new List<ShowGeneral>();

        listView = GetCmdTarget("Panel").GetComponent<ListView>();
        listView.onShowGoods = ShowGoods;

        listView.onDragFinished = OnDragFinished;

        // Applies whatever campState holds. After Cleanup that is ORIGINALSTATE, and ChangeState
        // also sets button visibility and builds the first page.
        ChangeState(campState);
        GlobalFunction.TweenOpenDlg(this, TriggerGuide);

        return true;
    }

    //武将列表界面打开时触发引导提示
    public void TriggerGuide()
    {
        DesignPattern.Singleton<GuideMgr>.Instance.GuideSelectGeneral();
        DesignPattern.Singleton<GuideStrengthGeneralMgr>.Instance.GSGTrySelectGeneral();
    }

    public override void Cleanup(CtlContext ctx)
    {
        // Resetting showType to -1 makes the next ChangeState fall back to the general tab. A null
        // goodsList makes ShowGoods return early until the list is rebuilt.
        showType = -1;
        campState = 0;
        goodsList = null;
        ClearGoods();
        base.Cleanup(ctx);
    }

    /// <summary>
    /// Disposes every pooled cell in both panel cells and empties the pool, so the next ShowGoods
    /// creates fresh cells from the prefab that fits the current layout.
    /// </summary>
    public void ClearGoods()
    {
        if (PreobDict != null && PreobDict.Count > 0)
        {
            foreach (int key in PreobDict.Keys)
            {
                Dictionary<int, CmdTarget> dict = PreobDict[key];
                foreach (CmdTarget ob in dict.Values)
                {
                    if (ob != null)
                    {
                        ob.Dispose();
                    }
                }
            }
            PreobDict.Clear();
        }
    }

    #region 界面控件处理

    /// <summary>
    /// 确认贩卖
    /// </summary>
    public CtlMsgObject OnDoSellBtn(System.Object param, System.Object paramEx)
    {
        // Nothing is chosen, so no confirmation dialog is shown.
        if (chooseGoodsList == null || chooseGoodsList.Count == 0)
        {
            return null;
        }
        ConfirmSellGenerals();
        return null;
    }

    /// <summary>
    /// The prompt noun follows showType, and any type other than general or material falls to the
    /// item wording. The amount shown is the current sellCash.
    /// </summary>
    public void ConfirmSellGenerals()
    {
        string name = string.Empty;
        if (showType == GENERALTYPE)
        {
            name = "武将";
        }
        else if (showType == MATERIALTYPE)
        {
            name = "经验书";
        }
        else
        {
            name = "道具";
        }
        string cfm = string.Format("贩卖这些{0}，将获得{1}粮草。", name, sellCash);
        GlobalFunction.ShowCfmDlg(cfm, ConfirmToSell, new Hashtable());
    }

    /// <summary>
    /// Sorts each chosen id by asking the general manager first, then the item manager, then the
    /// book manager. An id that none of them knows is skipped. Only items carry their chosen count;
    /// generals and books are sent as bare ids.
    /// </summary>
    public void ConfirmToSell(Hashtable table)
    {
        List<int> generalList = new List<int>();
        Dictionary<int, int> itemList = new Dictionary<int, int>();
        List<int> bookList = new List<int>();
        foreach (int id in chooseGoodsList.Keys)
        {
            ShowGeneral g = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(id);
            if (g != null)
            {
                generalList.Add(id);
            }
            else
            {
                ShowItem item = DesignPattern.Singleton<ShowItemMgr>.Instance.getShowItemById(id);
                if (item != null)
                {
                    itemList.Add(id, chooseGoodsList[id]);
                }
                else
                {
                    ShowBook b = DesignPattern.Singleton<ShowBookMgr>.Instance.getShowBookById(id);
                    if (b != null)
                    {
                        bookList.Add(id);
                    }
                }
            }
        }
        if (generalList.Count > 0)
        {
            DesignPattern.Singleton<GeneralMgr>.Instance.SellGenerals(generalList);
        }
        if (itemList.Count > 0)
        {
            DesignPattern.Singleton<ItemMgr>.Instance.SellItems(itemList);
        }
        if (bookList.Count > 0)
        {
            DesignPattern.Singleton<BookMgr>.Instance.SellBooks(bookList);
        }
        // The selection and the total are cleared right after the sell requests are sent. Screen
        // refresh is left to the message hooks.
        chooseGoodsList.Clear();
        sellCash = 0;
    }

    public void SellResult()
    {

    }

    /// <summary>
    /// Has no effect in the normal state. In vice-selection state it calls Cleanup() instead of
    /// switching state; in the sell and combat-pick states it returns to the normal state, which
    /// also clears the selection.
    /// </summary>
    public CtlMsgObject OnResetBtn(System.Object param, System.Object paramEx)
    {
        if (campState == ORIGINALSTATE)
        {
            return null;
        }
        if (campState == SELECTVICESTATE)
        {
            Cleanup();
        }
        else
        {
            TryToChangeState(ORIGINALSTATE);
        }
        return null;
    }

    /// <summary>
    /// Slides the named tab horizontally by movePos from its current position. ChangeShowType pairs
    /// -30 on the new tab with +30 on the previous one, so each tab returns to where it started.
    /// </summary>
    private void TweenSelect(string showButton, float movePos, float duration)
    {
        CmdTarget box = GetCmdTarget(showButton);
        UITweenUtil.TweenUIPosition(box, new TweenParam<Vector2>(box.Pos, new Vector2(box.Pos.x + movePos, box.Pos.y), 0.1f, duration, null));
    }

    /// <summary>
    /// Slides the button by movePos. When times is 0, completion resets its scale to 1 and turns
    /// off its scale tween. Otherwise completion starts a breathing tween to scale 1.1 that repeats
    /// times times.
    /// </summary>
    private void TweenMoveAndBreath(string btnName, float movePos, int times)
    {
        CmdTarget btn = GetCmdTarget(btnName);
        if (times == 0)
        {
            UITweenUtil.TweenUIPosition(btn, new TweenParam<Vector2>(btn.Pos, new Vector2(btn.Pos.x + movePos, btn.Pos.y), 0.1f, 0f, (CmdTarget cmdTarget) =>
            {
                Transform t = btn.GetComponent<Transform>();
                t.localScale = new Vector3(1f, 1f, 1f);
                UITweenUtil.DisabledUITween(btn, typeof(TweenScale));
            }));
        }
        else
        {
            UITweenUtil.TweenUIPosition(btn, new TweenParam<Vector2>(btn.Pos, new Vector2(btn.Pos.x + movePos, btn.Pos.y), 0.1f, 0f, (CmdTarget cmdTarget) =>
            {
                UITweenUtil.TweenUIBreath(btn, new TweenParam1<Vector3>(new Vector3(1.1f, 1.1f, 1.1f), 0.5f), times);
            }));
        }
    }

    #endregion

    #region 武将、道具、材料显示及排序

    /// <summary>
    /// Builds one cell under panel p at slot index. The cell's name is the gameId, which is how
    /// click and hover handlers find it again through "Panel/{cell}/{id}".
    /// </summary>
    CmdTarget AddGoodsPreOb(ShowGoods g, CmdTarget p, int index)
    {
        CmdTarget preob = null;

        if (orderType == SIMPLEORDERTYPE)
        {
            if (g is ShowGeneral || g is ShowBook)
            {
                preob = CreateCmdTarget(g.gameId.ToString(), "GongXiangDlg/GeneralSimpleInfo", p);
                // Five columns of 150 units starting at x = -360, with rows 160 units apart. For
                // example, slot 7 gives x = 2 * 150 - 360 = -60 and y = 70 - 1 * 160 = -90.
                preob.Pos = new Vector2(index % 5 * 150 - 360, 70 - (index / 5) * 160);
                preob.AddComponent<BoxCollider>().size = new Vector3(150, 150, 0);

                preob.GetComponent<BoxCollider>().center = new Vector3(0, 0, -0.005f);

                //滚动
                preob.AddComponent<ListViewContent>().listView = listView;

                // In the simple layout, click, hover and leave are handled at panel level, and the
                // handlers parse the cell name they receive as a gameId.
                p.AddMsg(3202, null, OnObjectClick);
                p.AddMsg(UICtlMsg.DLGS_MOUSEMOVE, null, OnMouseMove);
                p.AddMsg(UICtlMsg.DLGS_MOUSELEAVE, null, OnMouseLeave);
            }
            else
            {
                preob = CreateCmdTarget(g.gameId.ToString(), "GongXiangDlg/ItemSimpleInfo", p);
                // Item cells use a smaller row pitch: slot 7 gives y = 60 - 155 = -95.
                preob.Pos = new Vector2(index % 5 * 150 - 360, 60 - (index / 5) * 155);
                preob.AddComponent<BoxCollider>().size = new Vector3(150, 150, 0);
                preob.GetComponent<BoxCollider>().center = new Vector3(0, 0, -0.005f);

                //滚动
                preob.AddComponent<ListViewContent>().listView = listView;

                p.AddMsg(3202, null, OnObjectClick);
                p.AddMsg(UICtlMsg.DLGS_MOUSEMOVE, null, OnMouseMove);
                p.AddMsg(UICtlMsg.DLGS_MOUSELEAVE, null, OnMouseLeave);
            }
        }
        else
        {
            preob = CreateCmdTarget(g.gameId.ToString(), "GongXiangDlg/GeneralDetialInfo", p);
            // The detailed layout is a single column, 160 units apart. Slot 1 sits at y = -100.
            preob.Pos = new Vector2(-65, 60 - index * 160);

            CmdTarget backgrounde = preob.GetCmdTarget("backgrounde");
            backgrounde.AddComponent<ListViewContent>().listView = listView;
            // The background child takes the cell's name so that the cell can find it again by
            // name. ShowGoods relies on this when it renames reused cells.
            backgrounde.name = preob.name;

            preob.AddMsg(UICtlMsg.BN_CLICKED, null, OnObjectClick);
        }
        preob.Visibled = true;
        return preob;
    }

    /// <summary>
    /// Fills the panel for page curPage. Even pages use "Panel/0" and odd pages use "Panel/1", and
    /// cells pooled in PreobDict for that panel are renamed and reused.
    /// </summary>
    public void ShowGoods(int curPage)
    {
        if (goodsList == null)
        {
            return;
        }

        // Keeps the tab group's checked index in step with showType on every page fill.
        SendMsg("groupBox", UICtlMsg.GBM_SETCHECK, showType, 0);
        int num = listView.ShowNumInPage;
        int cell = curPage % 2;
        int startIndex = curPage * num;

        Dictionary<int, CmdTarget> dict = null;
        if (PreobDict.ContainsKey(cell))
        {
            dict = PreobDict[cell];
        }
        else
        {
            dict = new Dictionary<int, CmdTarget>();
        }

        CmdTarget panel = GetCmdTarget("Panel/" + cell);
        // Any expand button left from an earlier fill is dropped. It is recreated below only on
        // the first page of the material grid.
        if (panel.GetCmdTarget("KuoBao") != null)
        {
            panel.GetCmdTarget("KuoBao").Dispose();
        }

        int slot = 0;
        // First resets every pooled cell in this panel to its slot-number name and hides it, so a
        // stale gameId name cannot match a lookup. In the detailed layout the background has to be
        // fetched by its old name before the cell is renamed.
        foreach (KeyValuePair<int, CmdTarget> pair in dict)
        {
            CmdTarget box = pair.Value;
            if (orderType == DETAILORDERTYPE)
            {
                CmdTarget background = box.GetCmdTarget(box.name);
                background.name = pair.Key.ToString();
            }
            box.name = pair.Key.ToString();
            box.Visibled = false;
        }

        //经验书首页第一格为扩充按钮
        if (showType == MATERIALTYPE && orderType == SIMPLEORDERTYPE && campState == ORIGINALSTATE)
        {
            if (curPage == 0)
            {
                CmdTarget addBtn = panel.GetCmdTarget("KuoBao");
                if (addBtn == null)
                {
                    addBtn = CreateCmdTarget("KuoBao", panel);
                }
                addBtn.Pos = new Vector2(-360, 60);
                panel.AddMsg(UICtlMsg.BN_CLICKED, "KuoBao", OnAddBtn);
                slot = 1;
            }
            else
            {
                // Later pages start one index earlier to make up for the button slot. With 10 per
                // page, page 0 shows goods 0 to 8 in slots 1 to 9, page 1 starts at index 9, and
                // page 2 starts at index 19.
                startIndex = Math.Max(0, startIndex - 1);
                slot = 0;
            }
        }

        // Stops at the end of the list or when the page's slots run out. The slot check matters on
        // page 0 of the material grid, where slot starts at 1.
        for (int goodsIndex = startIndex; goodsIndex < Math.Min(startIndex + num, goodsList.Count) && slot < num; goodsIndex++, slot++)
        {
            ShowGoods g = goodsList[goodsIndex];
            CmdTarget box = null;
            if (dict.ContainsKey(slot))
            {
                box = dict[slot];
                if (orderType == DETAILORDERTYPE)
                {
                    // The background is found under the old name, the cell is renamed to the new
                    // gameId, and then the background gets the same name, which keeps the two
                    // names matched.
                    CmdTarget background = box.GetCmdTarget(box.name);
                    box.name = g.gameId.ToString();
                    background.name = box.name;
                }
                box.name = g.gameId.ToString();
            }
            else
            {
                box = AddGoodsPreOb(g, panel, slot);
                dict.Add(slot, box);
            }
            box.Visibled = true;
            SetPreobInfo(box, g, orderType);
        }

        // A later page that received no goods does not store a newly made dictionary into the
        // pool.
        if (slot == 0 && curPage > 0)
        {
            return;
        }
        if (!PreobDict.ContainsKey(cell))
        {
            PreobDict.Add(cell, dict);
        }
    }

    /// <summary>
    /// Shows only the button for the other layout. The type is then rebuilt unchanged, because the
    /// two layouts use different prefabs and page sizes.
    /// </summary>
    public CtlMsgObject OnSimpleBtn(object param, object paramEx)
    {
        if (orderType == SIMPLEORDERTYPE)
        {
            return null;
        }
        orderType = SIMPLEORDERTYPE;

        SendMsg("DetialBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
        SendMsg("SimpleBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);

        ChangeShowType(showType);
        return null;
    }

    public CtlMsgObject OnDetialBtn(object param, object paramEx)
    {
        if (orderType == DETAILORDERTYPE)
        {
            return null;
        }
        orderType = DETAILORDERTYPE;

        SendMsg("DetialBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("SimpleBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);

        ChangeShowType(showType);
        return null;
    }

    public CtlMsgObject OnSellBtn(System.Object param, System.Object paramEx)
    {
        TryToChangeState(SELLSTATE);
        return null;
    }

    /// <summary>
    /// 根据预定的状态来改变界面
    /// </summary>
    /// <param name="state"></param>
    private void TryToChangeState(int state)
    {

        if (state == campState)
        {
            return;
        }
        ChangeState(state);
    }

    /// <summary>
    /// Applies a state, always clearing the selection and the sale total first. It then sets button
    /// visibility and ends in a ChangeShowType call that rebuilds the list for the state.
    /// </summary>
    private void ChangeState(int state)
    {
        campState = state;

        chooseGoodsList.Clear();
        sellCash = 0;

        //根据信息显示模式设置button
        if (orderType == SIMPLEORDERTYPE)
        {
            SendMsg("DetialBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg("SimpleBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
        else
        {
            SendMsg("DetialBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);
            SendMsg("SimpleBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }

        //确定显示类型
        int showTp = showType;
        if (showType == (-1))
        {
            showTp = GENERALTYPE;
        }

        // Selling keeps the current tab, or generals on first open. Vice selection hides every tab
        // and layout button and forces generals. The remaining state, the combat pick, also forces
        // generals.
        if (campState == SELLSTATE)
        {
            SendMsg("DoSellBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);		//贩卖按钮显示
            SendMsg("ResetBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);	        //重设按钮显示
            SendMsg("SellBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);	    //贩卖显示武将按钮隐藏
            ChangeShowType(showTp);		    //贩卖状态下要显示武将及材料

        }
        else if (campState == SELECTVICESTATE)
        {
            SendMsg("DoSellBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);		//贩卖按钮隐藏
            SendMsg("ResetBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);	        //重设按钮隐藏
            SendMsg("SellBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);	    //贩卖显示武将按钮隐藏
            SendMsg("SimpleBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);      //隐藏
            SendMsg("DetialBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);      //隐藏
            SendMsg("GeneralBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);     //隐藏
            SendMsg("MaterialBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);     //隐藏
            SendMsg("ItemBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);     //隐藏
            ChangeShowType(GENERALTYPE);		    //选择副将状态下只显示武将
        }
        else if (campState == ORIGINALSTATE)
        {
            SendMsg("DoSellBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);		//贩卖按钮隐藏
            SendMsg("ResetBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);	        //重设按钮隐藏
            SendMsg("SellBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);	        //贩卖显示武将按钮显示
            ChangeShowType(showTp);
        }
        else
        {
            SendMsg("DoSellBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);		//贩卖按钮隐藏
            SendMsg("ResetBtn", UICtlMsg.CM_SET_VISIBLED, false, 0);	        //重设按钮隐藏
            SendMsg("SellBtn", UICtlMsg.CM_SET_VISIBLED, true, 0);	        //贩卖显示武将按钮显示
            ChangeShowType(GENERALTYPE);		//只显示武将
        }

    }

    public CtlMsgObject OnShowTypeBtn(System.Object param, System.Object paramEx)
    {
        // paramEx carries the checked index of the tab group, which is the show type value 1, 2 or
        // 3.
        int type = int.Parse(paramEx.ToString());
        TryToChangeShowType(type);
        return null;
    }

    /// <summary>
    /// Answers the list's name request by returning the integer in param as its string. A null
    /// param gets no answer.
    /// </summary>
    public CtlMsgObject OnGetBtnName(System.Object param, System.Object paramEx)
    {
        if (param == null)
        {
            return null;
        }
        int aType = (int)param;
        string name = aType.ToString();
        return CtlMsgObject.Create(name);
    }


    /// <summary>
    /// 根据预定显示的类型变化界面显示
    /// </summary>
    /// <param name="type"></param>
    private void TryToChangeShowType(int type)
    {
        if (type == showType)
        {
            return;
        }
        ChangeShowType(type);
    }

    private string GetBtnNameByType(int type)
    {
        if (type == GENERALTYPE)
        {
            return "GeneralBtn";
        }
        if (type == ITEMTYPE)
        {
            return "ItemBtn";
        }
        if (type == MATERIALTYPE)
        {
            return "MaterialBtn";
        }
        return string.Empty;
    }

    /// <summary>
    /// Stops any scroll animation, moves the tabs if the type changed, and clears the selection. It
    /// then refetches the goods, empties the pool, sets the page size and resets the list view so
    /// that pages are filled again.
    /// </summary>
    private void ChangeShowType(int type)
    {
        if (listView.IsMoving)
        {
            listView.StopMoveAni();
        }
        if (showType != type)
        {
            string preName = GetBtnNameByType(showType);
            showType = type;
            TweenSelect(GetBtnNameByType(showType), -30, -1);
            if (preName != string.Empty)
            {
                TweenSelect(preName, 30, 0);
            }
        }
        chooseGoodsList.Clear();
        sellCash = 0;
        GetShowGoodsListByType();
        ClearGoods();

        // 10 cells per page in the simple grid and 2 in the detailed list.
        listView.ShowNumInPage = orderType == SIMPLEORDERTYPE ? SIMPLEORDERSHOWNUM : DETAILORDERSHOWNUM;

        if (orderType == SIMPLEORDERTYPE && campState == ORIGINALSTATE && showType == MATERIALTYPE)
        {
            // One extra count makes room for the expand button that ShowGoods puts in slot 0 of
            // page 0.
            listView.Reset(goodsList.Count + 1);
        }
        else
        {
            listView.Reset(goodsList.Count);
        }
        RefreshTip();
    }

    /// <summary>
    /// Chooses the source list by type and state. Selling generals uses GetStrengthGeneralList(0),
    /// the combat pick lists only generals not in combat, and vice selection uses the list supplied
    /// through SetSelectViceGeneralList. Material in the combat-pick state empties the current list
    /// in place rather than fetching one.
    /// </summary>
    private void GetShowGoodsListByType()
    {
        if (showType == GENERALTYPE)
        {
            if (campState == ORIGINALSTATE)
            {
                goodsList = GetShowGoodsList(DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetAllShowGeneralList(), null, null);
            }
            else if (campState == SELLSTATE)
            {
                goodsList = GetShowGoodsList(DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetStrengthGeneralList(0), null, null);
            }
            else if (campState == SETCOMBATSTATE)
            {
                goodsList = GetShowGoodsList(DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetNoCombatShowGeneralList(), null, null);
            }
            else if (campState == SELECTVICESTATE)
            {
                goodsList = GetShowGoodsList(viceGeneralList, null, null);
            }
        }
        else if (showType == MATERIALTYPE)
        {
            if (campState == ORIGINALSTATE)
            {
                goodsList = GetShowGoodsList(null, DesignPattern.Singleton<ShowBookMgr>.Instance.getShowBookList(), null);
            }
            else if (campState == SELLSTATE)
            {
                goodsList = GetShowGoodsList(null, DesignPattern.Singleton<ShowBookMgr>.Instance.getShowBookList(), null);
            }
            else if (campState == SETCOMBATSTATE)
            {
                goodsList.Clear();
            }
        }
        else if (showType == ITEMTYPE)
        {
            goodsList = GetShowGoodsList(null, null, DesignPattern.Singleton<ShowItemMgr>.Instance.GetNormalShowItemList());
        }
    }

    #endregion

    #region 道具卖出时的预制件初始化操作

    /// <summary>
    /// Frame sprite for generals and books in the simple grid, by quality 1 to 5. Any other quality
    /// falls back to the quality-1 frame.
    /// </summary>
    private string ChangeGeneralShowQualityImg(int quality)
    {
        switch (quality)
        {
            case 1:
                return "link_10";
            case 4:
                return "link_11";
            case 2:
                return "GeneralSimpleInfo_slc_3";
            case 3:
                return "link_13";
            case 5:
                return "link_12";
            default:
                return "link_10";
        }
    }

    /// <summary>
    /// Frame sprite for items in the simple grid. Unknown qualities use the quality-1 sprite.
    /// </summary>
    private string ChangeItemShowQualityImg(int quality)
    {
        switch (quality)
        {
            case 1:
                return "link_16";
            case 4:
                return "link_6";
            case 2:
                return "link_9";
            case 3:
                return "link_8";
            case 5:
                return "link_7";
            default:
                return "link_16";
        }
    }

    /// <summary>
    /// Frame sprite shared by all three kinds in the detailed layout. The default again matches
    /// quality 1.
    /// </summary>
    private string ChangeShowQualityImg(int quality)
    {
        switch (quality)
        {
            case 1:
                return "link_e";
            case 4:
                return "link_d";
            case 2:
                return "link_a";
            case 3:
                return "link_b";
            case 5:
                return "link_c";
            default:
                return "link_e";
        }
    }

    private void SetItemPreobInfo(CmdTarget ob, ShowItem item, int type)
    {
        if (type == SIMPLEORDERTYPE)
        {
            Sprite playerImg = ob.GetCmdTarget<Sprite>(@"PlayerImg ( Sprite )");
            playerImg.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>(), 0);
            playerImg.OnSetSprite(item.icon, 0);

            // The icon is resized to the sprite's outer size in the item atlas, so icons of
            // different sizes keep their own proportions.
            IAtlas.Sprite sprite = itemImgs.GetComponent<UIAtlas>().GetSprite(item.icon);
            playerImg.OnSetScale(sprite.outer.width, sprite.outer.height);

            ob.GetCmdTarget<Sprite>(@"2 ( Sprite )").OnSetSprite(ChangeItemShowQualityImg(item.Quality), 0);
            // The count label holds at most two digits: an item with 150 in stock shows "99+".
            if (item.num <= 99)
            {
                ob.GetCmdTarget<Label>(@"ItemNum").Text = item.num.ToString();
            }
            else
            {
                ob.GetCmdTarget<Label>(@"ItemNum").Text = "99+";
            }
            ob.GetCmdTarget<Label>(@"Name").Text = item.name;
            ShowStar(0, ob);
        }
        else
        {
            Sprite playerImg = ob.GetCmdTarget<Sprite>(@"PlayerImg ( Sprite )");
            playerImg.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>(), 0);
            playerImg.OnSetSprite(item.icon, 0);

            IAtlas.Sprite sprite = itemImgs.GetComponent<UIAtlas>().GetSprite(item.icon);
            playerImg.OnSetScale(sprite.outer.width, sprite.outer.height);

            ob.GetCmdTarget<Sprite>(@"4 ( Sprite )").OnSetSprite(ChangeShowQualityImg(item.Quality), 0);

            // In the detailed item layout the Star label shows the quantity and the Level label is
            // blanked, because the same prefab also serves generals.
            ob.GetCmdTarget<Label>(@"Star").Text = "数量：" + item.num;
            ob.GetCmdTarget<Label>(@"Level").Text = string.Empty;
            ob.GetCmdTarget<Label>(@"Name").Text = item.name;
            ob.GetCmdTarget<Label>(@"Quality").Text = string.Format("  {0}", item.desc);
            ob.GetCmdTarget<Label>(@"Life").Text = string.Empty;
            ob.GetCmdTarget<Label>(@"Power").Text = string.Empty;
            ShowStar(0, ob);
        }

        SetItemFlag(item, ob, type);
    }

    /// <summary>
    /// Dispatches on the runtime type of the goods. Anything other than an item, general or book
    /// leaves the cell as it was.
    /// </summary>
    private void SetPreobInfo(CmdTarget ob, ShowGoods goods, int type)
    {
        if (goods is ShowItem)
        {
            SetItemPreobInfo(ob, (ShowItem)goods, type);
        }
        else if (goods is ShowGeneral)
        {
            SetGeneralPreobInfo(ob, (ShowGeneral)goods, type);
        }
        else if (goods is ShowBook)
        {
            SetBookPreobInfo(ob, (ShowBook)goods, type);
        }


    }

    private void SetGeneralPreobInfo(CmdTarget ob, ShowGeneral general, int type)
    {
        if (type == SIMPLEORDERTYPE)
        {
            Sprite playerImg = ob.GetCmdTarget<Sprite>(@"PlayerImg ( Sprite )");
            playerImg.OnSetUIAtlas(imgs.GetComponent<UIAtlas>(), 0);
            playerImg.OnSetSprite(general.portrait, 0);

            ob.GetCmdTarget<Sprite>(@"3 ( Sprite )").OnSetSprite(ChangeGeneralShowQualityImg(general.quality), 0);
            ob.GetCmdTarget<Label>(@"Level").Text = general.level.ToString();
            ob.GetCmdTarget<Label>(@"Name").Text = string.Format("[{0}]{1}[-]", GlobalFunction.GetQualityColorStr(general.quality), general.name);
            ShowStar(general.star, ob);
        }
        else
        {
            Sprite playerImg = ob.GetCmdTarget<Sprite>(@"PlayerImg ( Sprite )");
            playerImg.OnSetUIAtlas(imgs.GetComponent<UIAtlas>(), 0);
            playerImg.OnSetSprite(general.portrait, 0);

            ob.GetCmdTarget<Sprite>(@"4 ( Sprite )").OnSetSprite(ChangeShowQualityImg(general.quality), 0);

            ob.GetCmdTarget<Label>(@"Level").Text = "等级：" + general.level;
            ob.GetCmdTarget<Label>(@"Name").Text = string.Format("[{0}]{1}[-]", GlobalFunction.GetQualityColorStr(general.quality), general.name);
            ob.GetCmdTarget<Label>(@"Star").Text = string.Empty;
            ShowStar(general.star, ob);
            ob.GetCmdTarget<Label>(@"Quality").Text = "品质：" + string.Format("[{0}]{1}[-]", GlobalFunction.GetQualityColorStr(general.quality), GlobalFunction.GetDescByQuality(general.quality));
            ob.GetCmdTarget<Label>(@"Life").Text = "生命：" + general.maxlife;

            string stateStr = "状态：";
            // The status line puts in-combat before locked, so a general that is both shows only
            // the combat status.
            if (general.combatGeneral)
            {
                stateStr += "参战武将";
            }
            else if (general.isLock)
            {
                stateStr += "锁定";
            }
            else
            {
                stateStr += "无";
            }

            ob.GetCmdTarget<Label>(@"Power").Text = stateStr;
        }

        SetGeneralFlag(general, ob, type);

    }

    private void SetBookPreobInfo(CmdTarget ob, ShowBook book, int type)
    {
        if (type == SIMPLEORDERTYPE)
        {
            Sprite playerImg = ob.GetCmdTarget<Sprite>(@"PlayerImg ( Sprite )");
            playerImg.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>(), 0);
            playerImg.OnSetSprite(book.icon, 0);

            // Books in the simple grid borrow the general frame mapping and the general prefab.
            ob.GetCmdTarget<Sprite>(@"3 ( Sprite )").OnSetSprite(ChangeGeneralShowQualityImg(book.quality), 0);
            ob.GetCmdTarget<Label>(@"Level").Text = book.Level.ToString();
            ob.GetCmdTarget<Label>(@"Name").Text = book.name;
            ShowStar(0, ob);
        }
        else
        {
            Sprite playerImg = ob.GetCmdTarget<Sprite>(@"PlayerImg ( Sprite )");
            playerImg.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>(), 0);
            playerImg.OnSetSprite(book.icon, 0);

            ob.GetCmdTarget<Sprite>(@"4 ( Sprite )").OnSetSprite(ChangeShowQualityImg(book.quality), 0);

            ob.GetCmdTarget<Label>(@"Star").Text = "等级：" + book.Level.ToString();
            ob.GetCmdTarget<Label>(@"Level").Text = string.Empty;
            ob.GetCmdTarget<Label>(@"Name").Text = book.name;
            ob.GetCmdTarget<Label>(@"Quality").Text = string.Format("  武将强化材料，用于强化时，可使被强化的武将获得经验[FF0000]{0}[-]点。", book.Exp);
            ob.GetCmdTarget<Label>(@"Life").Text = string.Empty;
            ob.GetCmdTarget<Label>(@"Power").Text = string.Empty;
            ShowStar(0, ob);
        }
        SetBookFlag(book, ob, type);
    }

    #endregion

    #region 简单信息列表的滚动效果

    /// <summary>
    /// Only the simple grid has hover highlights. The cell is looked up in the panel of the current
    /// page, and a missing cell is ignored.
    /// </summary>
    public CtlMsgObject OnMouseLeave(object param, object paramEx)
    {
        if (orderType == SIMPLEORDERTYPE)
        {
            int id = int.Parse(param.ToString());
            CmdTarget box = GetCmdTarget(string.Format("Panel/{0}/{1}", listView.CurPage % 2, id));
            if (box == null)
            {
                return null;
            }
            CmdTarget pressFlag = box.GetCmdTarget(@"PressFlag ( Sprite )");
            if (pressFlag != null)
            {
                pressFlag.Dispose();
            }
        }
        return null;
    }

    public CtlMsgObject OnMouseMove(object param, object paramEx)
    {
        if (orderType == SIMPLEORDERTYPE)
        {
            int id = int.Parse(param.ToString());
            CmdTarget box = GetCmdTarget(string.Format("Panel/{0}/{1}", listView.CurPage % 2, id));
            if (box == null)
            {
                return null;
            }
            // Adds at most one highlight per cell. OnMouseLeave and OnDragFinished remove it.
            if (box.GetCmdTarget(@"PressFlag ( Sprite )") == null)
            {
                CmdTarget flag = CreateCmdTarget(@"GongXiangDlg/PressFlag ( Sprite )", box);
                flag.Pos = new Vector2(0, 0);
                flag.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        return null;
    }

    /// <summary>
    /// Ignores clicks while the list is scrolling. param is the clicked cell's name, which is a
    /// gameId, and that cell must exist in the current page's panel.
    /// </summary>
    public CtlMsgObject OnObjectClick(System.Object param, System.Object paramEx)
    {
        if (listView.IsMoving)
        {
            return null;
        }

        int id = int.Parse(param.ToString());
        ShowGeneral general = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(id);
        CmdTarget btn = GetCmdTarget(string.Format("Panel/{0}/{1}", listView.CurPage % 2, id));
        if (btn == null)
        {
            return null;
        }

        // For a general, the state picks the action: open the info dialog, replace the combat
        // general, choose a vice general, or toggle it for sale.
        if (general != null)	//点击武将
        {
            if (campState == ORIGINALSTATE)	//显示武将详细信息
            {
                CmdTarget.StartCoroutine(OnShowGeneralInfo(general));
            }
            else if (campState == SETCOMBATSTATE) //选择出战武将
            {
                OnReplaceCombatGeneral(general);
            }
            else if (campState == SELECTVICESTATE) //选择副将
            {
                CmdTarget.StartCoroutine(OnSelectViceGeneral(general));
            }
            else
            {
                OnChooseSellGeneral(general);
            }
            return null;
        }
        ShowBook book = DesignPattern.Singleton<ShowBookMgr>.Instance.getShowBookById(id);
        if (book != null)
        {
            // In the normal state a book or item click only shows a description prompt, and only
            // in the simple grid. The detailed cells already show that text.
            if (campState == ORIGINALSTATE && orderType == SIMPLEORDERTYPE)
            {
                string descTip = string.Format("武将强化材料，用于强化时，可使被强化的武将获得经验[FF0000]{0}[-]点。", book.Exp);
                GlobalFunction.Prompt(descTip, SIMPLEORDERSHOWNUM);
            }
            else if (campState == SELLSTATE)
            {
                OnChooseSellBook(book);
            }
        }
        ShowItem item = DesignPattern.Singleton<ShowItemMgr>.Instance.getShowItemById(id);
        if (item != null)
        {
            if (campState == ORIGINALSTATE && orderType == SIMPLEORDERTYPE)
            {
                string descTip = string.Format("{0}\n数量：{1}\n说明：{2}", item.name, item.num, item.desc);

                GlobalFunction.Prompt(descTip, SIMPLEORDERSHOWNUM);
            }
            else if (campState == SELLSTATE)
            {
                OnChooseSellItem(item);
            }
        }
        return null;
    }

    /// <summary>
    /// Acts as a toggle. A chosen item is removed, and its price times the chosen count is taken
    /// back off the total. For example, 3 chosen at 20 each takes 60 off.
    /// </summary>
    public void OnChooseSellItem(ShowItem item)
    {
        int id = item.gameId;
        CmdTarget btn = GetCmdTarget(string.Format("Panel/{0}/{1}", listView.CurPage % 2, id));
        if (btn == null)
        {
            return;
        }
        if (chooseGoodsList.ContainsKey(item.gameId))
        {
            int num = chooseGoodsList[item.gameId];
            chooseGoodsList.Remove(item.gameId);
            sellCash -= UtilFormula.GetItemSellCash(item) * num;
            SetItemFlag(item, btn, orderType);
            RefreshTip();
        }
        else
        {
            Hashtable table = new Hashtable();
            table["item"] = item;
            table["maxNum"] = item.num;
            Hashtable exTable = new Hashtable();
            exTable["item"] = item;
            // A stack larger than one asks for a quantity, and ChangeTextWhenInput updates the
            // shown income as the player types. A single item skips the dialog.
            if (item.num > 1)
            {
                GlobalFunction.ShowCfmWithInputDlg(string.Format("请输入要贩卖的数量，目前拥有{0}个{1}", item.num, item.name), SetSellItemNum, table, null, new Hashtable(), ChangeTextWhenInput, exTable);
            }
            else
            {
                table["num"] = item.num;
                SetSellItemNum(table);
            }
        }
    }

    /// <summary>
    /// Recomputes the income for the typed count and rewrites the input dialog's prompt.
    /// Non-numeric text leaves the prompt unchanged, and the text is pushed only when the first
    /// query to the dialog returns true.
    /// </summary>
    public void ChangeTextWhenInput(Hashtable table)
    {
        if (table == null || !table.ContainsKey("Text"))
        {
            return;
        }
        int num = 0;
        if (!int.TryParse(table["Text"].ToString(), out num))
        {
            return;
        }
        ShowItem item = (ShowItem)table["item"];
        int cash = UtilFormula.GetItemSellCash(item) * num;
        string text = string.Format("请输入要贩卖的数量，目前拥有{0}个{1}\n可获得{2}粮草", item.num, item.name, cash);
        if (DlgMgr.SendMsg(@"ConfirmWithInputDlg", null, 4, true, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg(@"ConfirmWithInputDlg", null, 26, @"SetText", text);
        }
    }

    /// <summary>
    /// A count of 0 is ignored, and a count above the owned amount is capped. Entering 8 while
    /// owning 5 records 5 and adds 5 times the unit price to sellCash.
    /// </summary>
    public void SetSellItemNum(Hashtable table)
    {
        ShowItem item = (ShowItem)table["item"];
        int id = item.gameId;
        CmdTarget btn = GetCmdTarget(string.Format("Panel/{0}/{1}", listView.CurPage % 2, id));
        if (btn == null)
        {
            return;
        }
        int inputNum = (int)table["num"];
        if (inputNum == 0)
        {
            return;
        }
        if (inputNum > item.num)
        {
            inputNum = item.num;
        }
        chooseGoodsList.Add(item.gameId, inputNum);
        sellCash += UtilFormula.GetItemSellCash(item) * inputNum;
        SetItemFlag(item, btn, orderType);
        RefreshTip();
    }

    public void OnChooseSellGeneral(ShowGeneral general)
    {
        // Combat or locked generals are refused before any selection change.
        if (general.isLock || general.combatGeneral)
        {
            GlobalFunction.Prompt("参战或被锁定的武将不能贩卖！", 3);
            return;
        }
        int id = general.gameId;
        CmdTarget btn = GetCmdTarget(string.Format("Panel/{0}/{1}", listView.CurPage % 2, id));
        if (btn == null)
        {
            return;
        }
        // Toggles a general's selection with a count of 1, adding or subtracting its sell price,
        // then redraws its flags and the total.
        if (chooseGoodsList.ContainsKey(general.gameId))
        {
            chooseGoodsList.Remove(general.gameId);
            sellCash -= UtilFormula.GetGeneralSellCash(general);
        }
        else
        {
            chooseGoodsList.Add(general.gameId, 1);
            sellCash += UtilFormula.GetGeneralSellCash(general);
        }
        SetGeneralFlag(general, btn, orderType);
        RefreshTip();
    }

    /// <summary>
    /// Same toggle as for generals, using the book's sell price.
    /// </summary>
    public void OnChooseSellBook(ShowBook book)
    {
        int id = book.gameId;
        CmdTarget btn = GetCmdTarget(string.Format("Panel/{0}/{1}", listView.CurPage % 2, id));
        if (btn == null)
        {
            return;
        }
        if (chooseGoodsList.ContainsKey(book.gameId))
        {
            chooseGoodsList.Remove(book.gameId);
            sellCash -= UtilFormula.GetBookSellCash(book);
        }
        else
        {
            chooseGoodsList.Add(book.gameId, 1);
            sellCash += UtilFormula.GetBookSellCash(book);
        }
        SetBookFlag(book, btn, orderType);
        RefreshTip();
    }

    /// <summary>
    /// 选择副将
    /// </summary>
    /// <param name="general">副将</param>
    public IEnumerator OnSelectViceGeneral(ShowGeneral general)
    {
        // Packs the slot index, the required level, the evolution id and the chosen general into a
        // call to SelectViceGeneral on the evolution dialog it opens.
        Hashtable table = new Hashtable();
        table["viceIndex"] = viceIndex;
        table["id"] = general.gameId;
        table["needLevel"] = viceNeedLevel;
        table["evolutionId"] = evolutionId;
        Hashtable exeMethodInfo = new Hashtable();
        exeMethodInfo["methodName"] = "SelectViceGeneral";
        exeMethodInfo["param"] = table;
        yield return CmdTarget.StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralEvolutionDlg",
            exeMethodInfo));
    }
    #endregion

    /// <summary>
    /// The sell state always shows the running grain total. Otherwise the label shows the count for
    /// the tab, and for books it also shows capacity, as in "12/30".
    /// </summary>
    private void RefreshTip()
    {
        if (campState == SELLSTATE)
        {
            SendMsg("Desc", UICtlMsg.CM_SET_TEXT, "获得粮草", 0);
            SendMsg("Num", UICtlMsg.CM_SET_TEXT, sellCash.ToString(), 0);
        }
        else if (showType == GENERALTYPE)
        {
            SendMsg("Desc", UICtlMsg.CM_SET_TEXT, "武将数量", 0);
            SendMsg("Num", UICtlMsg.CM_SET_TEXT, goodsList.Count.ToString(), 0);
        }
        else if (showType == MATERIALTYPE)
        {
            SendMsg("Desc", UICtlMsg.CM_SET_TEXT, "经验书数量", 0);
            SendMsg("Num", UICtlMsg.CM_SET_TEXT, goodsList.Count.ToString() + "/" + DesignPattern.Singleton<MeMgr>.Instance.GetMe().MaterialCapacity, 0);
        }
        else if (showType == ITEMTYPE)
        {
            SendMsg("Desc", UICtlMsg.CM_SET_TEXT, "道具种类", 0);
            SendMsg("Num", UICtlMsg.CM_SET_TEXT, goodsList.Count.ToString(), 0);
        }
    }

    /// <summary>
    /// 替换出战武将
    /// </summary>
    public void OnReplaceCombatGeneral(ShowGeneral general)
    {
        // Swaps out the general stored by SetOirCombatGeneral, then returns to the normal state,
        // which rebuilds the list.
        DesignPattern.Singleton<GeneralMgr>.Instance.ReplaceCombatGeneral(oriCombatGeneral, general);
        TryToChangeState(ORIGINALSTATE);
    }

    /// <summary>
    /// 显示武将信息
    /// </summary>
    /// <param name="general"></param>
    public IEnumerator OnShowGeneralInfo(ShowGeneral general)
    {
        //如果出战武将被锁定则会返回
        if (general.combatGeneral && !DesignPattern.Singleton<GuideMgr>.Instance.CanSelectGeneral())
        {
            yield break;
        }
        if (isOpening)
        {
            yield break;
        }
        isOpening = true;

        //选择武将时触发引导取消
        DesignPattern.Singleton<GuideMgr>.Instance.CSWhenSelectGeneral();
        DesignPattern.Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsSelectGeneral();

        Hashtable exeMethodInfo = new Hashtable();
        Hashtable table = new Hashtable();
        table["general"] = general;
        // The info dialog receives the combined general and material list, and the name of this
        // dialog to return to.
        table["generalList"] = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetAllGeneralAndMaterialList();
        table["returnDlg"] = "GeneralListDlg"; //返回的对话框
        table["operatorId"] = true;
        exeMethodInfo["methodName"] = "SetInfo";
        exeMethodInfo["param"] = table;
        yield return CmdTarget.StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralInfoDlg", exeMethodInfo));
        isOpening = false;
    }

    /// <summary>
    /// 根据状态设置按钮信息
    /// </summary>
    private void SetBookFlag(ShowBook book, CmdTarget ob, int type)
    {

        // Adds the chosen mark and the gray overlay only when they are missing, so a redraw never
        // stacks duplicates. A cell that is not chosen loses both.
        if (chooseGoodsList.ContainsKey(book.gameId))
        {
            if (ob.GetCmdTarget(@"ChooseFlag ( Sprite )") == null)
            {
                CmdTarget chooseFlag = CreateCmdTarget(@"GongXiangDlg/ChooseFlag ( Sprite )", ob);
                if (type == SIMPLEORDERTYPE)
                {
                    chooseFlag.Pos = new Vector2(2, -9);
                }
                else
                {
                    chooseFlag.Pos = new Vector2(-300, 1);
                }
                chooseFlag.GetComponent<UISprite>().MakePixelPerfect();
            }

            if (ob.GetCmdTarget(@"Gray ( Sprite )") == null)
            {
                CmdTarget chooseFlag = CreateCmdTarget(@"GongXiangDlg/Gray ( Sprite )", ob);
                if (type == SIMPLEORDERTYPE)
                {
                    chooseFlag.Pos = new Vector2(-5, 0);
                }
                else
                {
                    chooseFlag.Pos = new Vector2(-300, 1);
                }
                chooseFlag.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        else
        {
            CmdTarget chooseFlag = ob.GetCmdTarget(@"ChooseFlag ( Sprite )");
            if (chooseFlag != null)
            {
                chooseFlag.Dispose();
            }

            chooseFlag = ob.GetCmdTarget(@"Gray ( Sprite )");
            if (chooseFlag != null)
            {
                chooseFlag.Dispose();
            }
        }
    }

    /// <summary>
    /// Same overlay rules as books, keyed on the item's gameId.
    /// </summary>
    private void SetItemFlag(ShowItem item, CmdTarget ob, int type)
    {
        if (chooseGoodsList.ContainsKey(item.gameId))
        {
            if (ob.GetCmdTarget(@"ChooseFlag ( Sprite )") == null)
            {
                CmdTarget chooseFlag = CreateCmdTarget(@"GongXiangDlg/ChooseFlag ( Sprite )", ob);
                if (type == SIMPLEORDERTYPE)
                {
                    chooseFlag.Pos = new Vector2(2, -9);
                }
                else
                {
                    chooseFlag.Pos = new Vector2(-300, 1);
                }
                chooseFlag.GetComponent<UISprite>().MakePixelPerfect();
            }

            if (ob.GetCmdTarget(@"Gray ( Sprite )") == null)
            {
                CmdTarget chooseFlag = CreateCmdTarget(@"GongXiangDlg/Gray ( Sprite )", ob);
                if (type == SIMPLEORDERTYPE)
                {
                    chooseFlag.Pos = new Vector2(-5, 0);
                }
                else
                {
                    chooseFlag.Pos = new Vector2(-300, 1);
                }
                chooseFlag.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        else
        {
            CmdTarget chooseFlag = ob.GetCmdTarget(@"ChooseFlag ( Sprite )");
            if (chooseFlag != null)
            {
                chooseFlag.Dispose();
            }

            chooseFlag = ob.GetCmdTarget(@"Gray ( Sprite )");
            if (chooseFlag != null)
            {
                chooseFlag.Dispose();
            }
        }
    }

    /// <summary>
    /// 根据武将状态设置界面标记
    /// </summary>
    /// <param name="g"></param>
    /// <param name="ob"></param>
    public void SetGeneralFlag(ShowGeneral g, CmdTarget ob, int type)
    {
        // The combat badge appears only in the simple grid, since the detailed layout states
        // combat status in its text. Lock and chosen overlays use different offsets for each
        // layout.
        if (g.combatGeneral && type == SIMPLEORDERTYPE)
        {
            if (ob.GetCmdTarget(@"CombatFlag ( Sprite )") == null)
            {
                CmdTarget combatFlag = CreateCmdTarget(@"GongXiangDlg/CombatFlag ( Sprite )", ob);
                combatFlag.Pos = new Vector2(-53, 46);
                combatFlag.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        else
        {
            CmdTarget combatFlag = ob.GetCmdTarget(@"CombatFlag ( Sprite )");
            if (combatFlag != null)
            {
                combatFlag.Dispose();
            }
        }
        if (g.isLock)
        {
            if (ob.GetCmdTarget(@"LockFlag ( Sprite )") == null)
            {
                CmdTarget lockFlag = CreateCmdTarget(@"GongXiangDlg/LockFlag ( Sprite )", ob);
                if (type == SIMPLEORDERTYPE)
                {
                    lockFlag.Pos = new Vector2(40, -38);
                }
                else
                {
                    lockFlag.Pos = new Vector2(-265, -39);
                }
                lockFlag.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        else
        {
            CmdTarget lockFlag = ob.GetCmdTarget(@"LockFlag ( Sprite )");
            if (lockFlag != null)
            {
                lockFlag.Dispose();
            }
        }
        if (chooseGoodsList != null && chooseGoodsList.ContainsKey(g.gameId))
        {
            if (ob.GetCmdTarget(@"ChooseFlag ( Sprite )") == null)
            {
                CmdTarget chooseFlag = CreateCmdTarget(@"GongXiangDlg/ChooseFlag ( Sprite )", ob);
                if (type == SIMPLEORDERTYPE)
                {
                    chooseFlag.Pos = new Vector2(2, -9);
                }
                else
                {
                    chooseFlag.Pos = new Vector2(-300, 1);
                }
                chooseFlag.GetComponent<UISprite>().MakePixelPerfect();
            }

            if (ob.GetCmdTarget(@"Gray ( Sprite )") == null)
            {
                CmdTarget chooseFlag = CreateCmdTarget(@"GongXiangDlg/Gray ( Sprite )", ob);
                if (type == SIMPLEORDERTYPE)
                {
                    chooseFlag.Pos = new Vector2(-5, 0);
                }
                else
                {
                    chooseFlag.Pos = new Vector2(-305, 1);
                }
                chooseFlag.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        else
        {
            CmdTarget chooseFlag = ob.GetCmdTarget(@"ChooseFlag ( Sprite )");
            if (chooseFlag != null)
            {
                chooseFlag.Dispose();
            }

            chooseFlag = ob.GetCmdTarget(@"Gray ( Sprite )");
            if (chooseFlag != null)
            {
                chooseFlag.Dispose();
            }
        }
    }

    /// <summary>
    /// Entry point for choosing a replacement combat general. It stores the current one and
    /// switches to the combat-pick state, which lists only generals not in combat.
    /// </summary>
    public void SetOirCombatGeneral(ShowGeneral general)
    {
        oriCombatGeneral = general;
        TryToChangeState(SETCOMBATSTATE);
    }

    /// <summary>
    /// Reads the vice list and slot details from the table before switching state, because the
    /// state change rebuilds the list from viceGeneralList.
    /// </summary>
    public void SetSelectViceGeneralList(Hashtable table)
    {
        viceGeneralList = (List<ShowGeneral>)table["showList"];
        viceIndex = (int)table["viceIndex"];
        viceNeedLevel = (int)table["needLevel"];
        evolutionId = (int)table["evolutionId"];
        TryToChangeState(SELECTVICESTATE);

        int id = (int)table["curGeneralId"];
        // Marks the current general only if its cell exists in panel 0, the first page's panel
        // after the list was reset.
        CmdTarget btn = GetCmdTarget(string.Format("Panel/0/{0}", id));
        if (btn != null)
        {
            CmdTarget chooseFlag = CreateCmdTarget(@"GongXiangDlg/ChooseFlag ( Sprite )", btn);
            chooseFlag.Pos = new Vector2(2, -9);
            chooseFlag.GetComponent<UISprite>().MakePixelPerfect();
        }
    }


    /// <summary>
    /// A full rebuild that also clears any sale selection. It is skipped while the dialog is
    /// hidden.
    /// </summary>
    private void HookRefreshGoods(int msgNo)
    {
        if (!Visibled)
        {
            return;
        }
        ChangeShowType(showType);
    }

    /// <summary>
    /// Refetches the goods and updates only the list view's total. Pooled cells and the selection
    /// are left alone, and the extra expand slot is counted as in ChangeShowType.
    /// </summary>
    private void HookRemoveGoods(int msgNo)
    {
        if (!Visibled)
        {
            return;
        }
        GetShowGoodsListByType();

        if (orderType == SIMPLEORDERTYPE && campState == ORIGINALSTATE && showType == MATERIALTYPE)
        {
            listView.PreobTotalNum = goodsList.Count + 1;
        }
        else
        {
            listView.PreobTotalNum = goodsList.Count;
        }
    }

    /// <summary>
    /// 合并武将、经验书及道具列表
    /// </summary>
    /// <param name="gList"></param>
    /// <param name="bookList"></param>
    /// <param name="itemList"></param>
    /// <returns></returns>
    private List<ShowGoods> GetShowGoodsList(List<ShowGeneral> gList, List<ShowBook> bookList, List<ShowItem> itemList)
    {
        // Always returns a new list holding generals, then books, then items. A null or empty
        // argument adds nothing.
        List<ShowGoods> showGoodsList = new List<ShowGoods>();

        if (gList != null && gList.Count > 0)
        {
            foreach (ShowGeneral g in gList)
            {
                showGoodsList.Add(g);
            }
        }
        if (bookList != null && bookList.Count > 0)
        {
            foreach (ShowBook b in bookList)
            {
                showGoodsList.Add(b);
            }
        }
        if (itemList != null && itemList.Count > 0)
        {
            foreach (ShowItem item in itemList)
            {
                showGoodsList.Add(item);
            }
        }
        return showGoodsList;
    }

    //处理添加格子的按钮
    public CtlMsgObject OnAddBtn(object param, object paramEx)
    {
        // Acts only when the clicked control's name contains "KuoBao", then asks for confirmation
        // before CfmAdd asks the VIP manager to add capacity.
        string btname = param.ToString();
        if (!btname.Contains("KuoBao"))
        {
            return null;
        }
        string cfm = "是否要消耗1军令，扩充5格军营经验书包裹格？";
        
        GlobalFunction.ShowCfmDlg(cfm, CfmAdd, new Hashtable());
        return null;
    }

    /// <summary>
    /// 打开格子
    /// </summary>
    /// <param name="table"></param>
    public void CfmAdd(System.Collections.Hashtable table)
    {
        DesignPattern.Singleton<VipMgr>.Instance.TryAddMaterialCapacity();
    }

    public void HookRefreshPlayerInfo(int msgNo)
    {
        if (!Visibled)
        {
            return;
        }
        RefreshTip();
    }

    public void ShowStar(int star, CmdTarget ob)
    {
        // The star backing shows for any non-zero star count, and each star shows once the count
        // reaches it. A count of 2 shows stars 1 and 2 and hides star 3.
        if (star == 0)
        {
            ob.SendMsg("StarBack ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
        else
        {
            ob.SendMsg("StarBack ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }

        ob.SendMsg("Star1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, star >= 1, 0);
        ob.SendMsg("Star2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, star >= 2, 0);
        ob.SendMsg("Star3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, star >= 3, 0);
    }

    public void OnDragFinished()
    {
        //解除当前拖动的格子上添加 图 功能
        CmdTarget addBtn = GetCmdTarget("KuoBao");
        if (addBtn != null)
        {
            addBtn.Dispose();
        }

        // Clears hover highlights in the other panel, the one that is not showing the current
        // page.
        int cell = (listView.CurPage + 1) % 2;
        if (PreobDict.ContainsKey(cell))
        {
            Dictionary<int, CmdTarget> dict = PreobDict[cell];
            foreach (CmdTarget ob in dict.Values)
            {
                CmdTarget pressFlag = ob.GetCmdTarget(@"PressFlag ( Sprite )");
                if (pressFlag != null)
                {
                    pressFlag.Dispose();
                }
            }
        }
    }

}
