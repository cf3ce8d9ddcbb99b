/*
 * Lists the items from ItemMgr's shop list in a scrollable grid, tracks one selected item by class
 * id, shows its name, price and description, and lets the player buy a chosen quantity. Create
 * sets up the buttons, takes the item atlas and starts the ShowShopItem coroutine. That coroutine
 * builds one grid cell per item, fills PreDict and itemDict, and selects the first item. Cell
 * clicks go through OnObjectClick, which moves the SelectImg marker and updates chooseClassId.
 * Buying goes through OnBuyBtn and the SetBuyItemNum callback, which checks the cost against
 * GoldCoin before sending the buy command, and SetBuyAni flies the bought item's icon toward a
 * button in MainDlg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Communication;

/// <summary>
/// The constructor wires the button handlers and a dispatcher hook, and Dispose removes that hook
/// again.
/// </summary>
public class ShopDlg : EmbedDlg
{
    /// <summary>
    /// Grid cell controls keyed by cell name, which is the item's class id as text; CleanPreDict
    /// disposes them.
    /// </summary>
    private Dictionary<string, CmdTarget> PreDict;
    /// <summary>
    /// Class id to item data for every listed cell; an id missing here is treated as no selection
    /// by SetItemInfo, OnBuyBtn and SetBuyItemNum.
    /// </summary>
    private Dictionary<int, ItemData> itemDict;
    /// <summary>
    /// -1 means nothing is selected, as long as no item uses -1 as its class id.
    /// </summary>
    private int chooseClassId = -1;
    private GameObject itemImgs;

    public ShopDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        // ReturnBtn and ChongZhiBtn handlers are coroutines, while BuyBtn uses a plain handler.
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "ReturnBtn", OnReturnBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "BuyBtn", OnBuyBtn);
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "ChongZhiBtn", OnChongZhiBtn);

        // Hook 10166 refreshes the JunLing label; Dispose must unregister it so the dispatcher
        // stops calling into this dialog.
        MessageDispatcher.RegisterHook(10166, HookRefreshPlayerInfo);
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterHook(10166, HookRefreshPlayerInfo);

        base.Dispose();
    }

    public override bool Create()
    {
        if (!base.Create()) return false;
        // Both dictionaries exist only after base.Create succeeds, so Cleanup and CleanPreDict
        // check them for null.
        PreDict = new Dictionary<string, CmdTarget>();
        itemDict = new Dictionary<int, ItemData>();
        UITweenUtil.AddButtonTween(GetCmdTarget("BuyBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ChongZhiBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ReturnBtn"));
        itemImgs = Singleton<ProjectObjectMgr>.Instance.Take("itemAtlas");
        // AniSprite stays hidden until SetBuyAni shows it.
        GetCmdTarget<U2D.ViewModel.Dlgs.Ctrls.Sprite> ("AniSprite").Visibled = false;
        // The coroutine waits a frame before building cells, so the dictionaries are still empty
        // when Create returns.
        StartCoroutine(ShowShopItem());
        CreateCmdTarget("Back", "BackImg1Dlg/Back2", this.GetCmdTarget("CommonBack"));
        GlobalFunction.TweenOpenDlg(this);
        return true;
    }

    public override void Cleanup(CtlContext ctx)
    {
        // Cells are disposed, item data dropped and the selection reset, so a later build starts
        // from nothing.
        CleanPreDict();

        if (itemDict != null)
        {
            itemDict.Clear();
        }

        chooseClassId = -1;
        base.Cleanup(ctx);
    }

    private void CleanPreDict()
    {
        if (PreDict != null && PreDict.Count > 0)
        {
            foreach (CmdTarget t in PreDict.Values)
            {
                if (t != null)
                {
                    t.Dispose();
                }
            }
            PreDict.Clear();
        }
    }

    /// <summary>
    /// With a selection, Value shows the price plus the unit text, e.g. JunLing 50 gives "50军令";
    /// without one, all texts are cleared and BuyBtn's collider is disabled so it can't be clicked.
    /// </summary>
    private void SetItemInfo()
    {
        if (!itemDict.ContainsKey(chooseClassId))
        {
            SendMsg("Name", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
            SendMsg("Value", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
            SendMsg("Desc", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
            SendMsg("BuyBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false, 0);
        }
        else
        {
            ItemData info = itemDict[chooseClassId];
            SendMsg("Name", UICtlMsg.CM_SET_TEXT, info.Name, 0);
            SendMsg("Value", UICtlMsg.CM_SET_TEXT, info.JunLing.ToString() + "军令", 0);
            SendMsg("Desc", UICtlMsg.CM_SET_TEXT, info.Desc, 0);
            SendMsg("BuyBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true, 0);
        }
    }

    private IEnumerator ShowShopItem()
    {
        List<ItemData> dataList = Singleton<ItemMgr>.Instance.GetShopItemDataList();

        // With no shop items, the grid stays empty and chooseClassId keeps its current value.
        if (dataList == null || dataList.Count == 0)
        {
            yield break;
        }

        yield return new WaitForEndOfFrame();

        // Clearing first lets a rebuild reuse the same keys; two items sharing one ClassId would
        // still make Add throw.
        CleanPreDict();
        itemDict.Clear();
        CmdTarget Grid = GetCmdTarget("Panel/Grid");
        CmdTarget Panel = GetCmdTarget("Panel");
        foreach (var data in dataList)
        {
            // Naming the cell by class id lets OnObjectClick parse its name back to an int and
            // lets "Panel/Grid/{id}" find it; it stays hidden until the grid is laid out.
            CmdTarget ob = CreateCmdTarget(data.ClassId.ToString(), "ItemInfo", Grid);
            ob.Visibled = false;

            // A 100 by 100 collider lets the cell receive clicks.
            BoxCollider box = ob.AddComponent<BoxCollider>();
            box.size = new Vector3(100, 100, 0);
            box.center = new Vector3(0, 0, -0.005f);

            // Linking the cell to the panel's UIDraggablePanel lets a drag that starts on a cell
            // scroll the list.
            UIDragPanelContents ct = ob.AddComponent<UIDragPanelContents>();
            ct.draggablePanel = Panel.GetComponent<UIDraggablePanel>();

            // The click handler is registered on Grid and keyed by the cell's name.
            Grid.AddMsg(UICtlMsg.BN_CLICKED, ob.name, OnObjectClick);

            U2D.ViewModel.Dlgs.Ctrls.Sprite spr = ob.GetCmdTarget<U2D.ViewModel.Dlgs.Ctrls.Sprite>("Img ( Sprite )");
            spr.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>(), 0);
            spr.OnSetSprite(data.Icon, 0);

            IAtlas.Sprite sp = itemImgs.GetComponent<UIAtlas>().GetSprite(data.Icon);
            // The icon is scaled to 80% of its atlas outer size, e.g. 120x100 becomes 96x80.
            spr.OnSetScale(sp.outer.width * 0.8f, sp.outer.height * 0.8f);

            PreDict.Add(ob.name, ob);
            itemDict.Add(data.ClassId, data);
        }

        // Hidden cells are included in the layout, so every cell is placed before any is shown.
        Grid.GetComponent<UIGrid>().hideInactive = false;
        Grid.GetComponent<UIGrid>().Reposition();

        foreach (CmdTarget t in PreDict.Values)
        {
            if (t != null)
            {
                t.Visibled = true;
            }
        }

        // The first item becomes the selection and gets the marker, unless its cell already has
        // one.
        chooseClassId = dataList[0].ClassId;
        CmdTarget item = GetCmdTarget(string.Format("Panel/Grid/{0}", chooseClassId.ToString()));

        if (item != null && item.GetCmdTarget("SelectImg ( Sprite )") == null)
        {
            CmdTarget ob1 = CreateCmdTarget("SelectImg ( Sprite )", item);
            ob1.GetComponent<UISprite>().MakePixelPerfect();
            ob1.Pos = new Vector2(0, 0);
        }

        // The JunLing label shows the player's GoldCoin value.
        SendMsg("JunLing", UICtlMsg.CM_SET_TEXT, Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin.ToString(), 0);
        SetItemInfo();
    }

    public CtlMsgObject OnObjectClick(object param, object paramEx)
    {
        int tmpId = 0;

        // The parameter is the clicked cell's name; a non-numeric or unknown id leaves the
        // selection unchanged.
        if (!int.TryParse(param.ToString(), out tmpId))
        {
            return null;
        }

        if (!itemDict.ContainsKey(tmpId))
        {
            return null;
        }

        // The marker is removed from the previous cell first, so only one cell carries it.
        if (chooseClassId != -1)
        {
            CmdTarget t = GetCmdTarget(string.Format("Panel/Grid/{0}", chooseClassId.ToString()));

            if (t != null && t.GetCmdTarget("SelectImg ( Sprite )") != null)
            {
                t.GetCmdTarget("SelectImg ( Sprite )").Dispose();
            }
        }

        CmdTarget item = GetCmdTarget(string.Format("Panel/Grid/{0}", param.ToString()));

        if (item != null && item.GetCmdTarget("SelectImg ( Sprite )") == null)
        {
            CmdTarget ob1 = CreateCmdTarget("SelectImg ( Sprite )", item);
            ob1.GetComponent<UISprite>().MakePixelPerfect();
            ob1.Pos = new Vector2(0, 0);
        }

        chooseClassId = tmpId;
        SetItemInfo();

        return null;
    }

    public CtlMsgObject OnBuyBtn(object param, object paramEx)
    {
        if (!itemDict.ContainsKey(chooseClassId))
        {
            return null;
        }

        // The table starts empty; SetBuyItemNum later expects an int under "num".
        Hashtable table = new Hashtable();
        GlobalFunction.ShowCfmWithInputDlg("请输入要购买的数量", SetBuyItemNum, table);
        
        return null;
    }

    public void SetBuyItemNum(Hashtable table)
    {
        // Checked again because this callback runs after the input dialog closes.
        if (!itemDict.ContainsKey(chooseClassId))
        {
            return;
        }

        // The cast needs a boxed int under "num".
        int num = (int)table["num"];

        if (num <= 0)
        {
            return;
        }

        ItemData data = itemDict[chooseClassId];
        // For example, JunLing 50 and num 3 need 150; with GoldCoin 120 the recharge dialog opens
        // and nothing is sent.
        int needValue = data.JunLing * num;

        if (needValue > Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin)
        {
            //提示充值
            GlobalFunction.ShowChongZhiCfmDlg(string.Empty);
            return;
        }

        // The message carries the class id, the quantity and the constant 2.
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_BUY_ITEM_CODE, new object[] { chooseClassId, num, 2 });
    }

    public IEnumerator OnReturnBtn(object param, object paramEx)
    {
        // Waits until MainDlg has opened VipMainDlg.
        yield return StartCoroutine(MainDlg.CoroutineOpenDlg("VipMainDlg"));
        yield break;
    }

    public IEnumerator OnChongZhiBtn(object param, object paramEx)
    {
        GlobalFunction.ShowForbiddenFunctionTips();
        yield break;
    }

    public void HookRefreshPlayerInfo(int msgNo)
    {
        // While the dialog is hidden, the label is not updated.
        if (!Visibled)
        {
            return;
        }

        SendMsg("JunLing", UICtlMsg.CM_SET_TEXT, Singleton<MeMgr>.Instance.GetMe().GetFEconomy().GoldCoin.ToString(), 0);
    }

    /// <summary>
    /// Places AniSprite over the bought item's cell by turning the cell's world position into this
    /// dialog's local space, then animates it toward MainDlg's JunYingBtn.
    /// </summary>
    public void SetBuyAni(Hashtable table)
    {
        int classId = (int)table["classId"];
        ItemData data = itemDict[classId];

        U2D.ViewModel.Dlgs.Ctrls.Sprite tSpr = GetCmdTarget<U2D.ViewModel.Dlgs.Ctrls.Sprite>("AniSprite");
        tSpr.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>(), 0);
        tSpr.OnSetSprite(data.Icon, 0);
        tSpr.GetComponent<UISprite>().MakePixelPerfect();
        Vector2 tSize = tSpr.Size;
        Vector2 tPos = (Vector2)GetCmdTarget("Panel/Grid/" + classId).GetComponent<Transform>().position;
        tSpr.Pos = (Vector2)this.GetComponent<Transform>().InverseTransformPoint(tPos);

        tSpr.Visibled = true;

        CmdTarget tmpPanel = DlgMgr.GetCmdTarget("MainDlg/Panel");
        CmdTarget tmpGrid = DlgMgr.GetCmdTarget("MainDlg/Panel/Grid");
        CmdTarget tmpBtn = DlgMgr.GetCmdTarget("MainDlg/Panel/Grid/JunYingBtn");

        // If any part of that MainDlg path is missing, the sprite stays visible over the cell and
        // no tween starts.
        if (tmpPanel == null || tmpGrid == null || tmpBtn == null)
        {
            return;
        }

        // The target adds the panel, grid and button offsets, e.g. (10,20)+(5,0)+(100,-40) =
        // (115,-20).
        Vector2 tmpEndPos = new Vector2(tmpPanel.Pos.x + tmpGrid.Pos.x + tmpBtn.Pos.x, tmpPanel.Pos.y + tmpGrid.Pos.y + tmpBtn.Pos.y);

        // The icon first grows from half size to 1.3 times size; when that finishes it rotates,
        // moves to the target and shrinks to a tenth.
        UITweenUtil.TweenUIScale(tSpr, new TweenParam<Vector3>
                            (
                                new Vector3(tSize.x * 0.5f, tSize.y * 0.5f, 1),
                                new Vector3(tSize.x * 1.3f, tSize.y * 1.3f, 1),
                                0.3f,
                                0f,
                                delegate(CmdTarget cmdTarget)
                                {
                                    UITweenUtil.TweenUIRotation(tSpr, new TweenParam3<Vector3>
                                        (
                                            new Vector3(0, 0, 0),
                                            new Vector3(0, 0, 180),
                                            new Vector3(0, 0, 360),
                                            0.1f,
                                            0.1f,
                                            0.3f
                                        ),
                                        -1
                                        );
                                   

                                    UITweenUtil.TweenUIPosition(tSpr, new TweenParam<Vector2>
                                            (
                                                tSpr.Pos,
                                                tmpEndPos,
                                                0.3f,
                                                0.3f,
                                                OnFinishMove
                                            )
                                    );

                                    UITweenUtil.TweenUIScale(tSpr, new TweenParam<Vector3>
                                            (
                                                new Vector3(tSize.x * 1.3f, tSize.y * 1.3f, 1),
                                                new Vector3(tSize.x * 0.1f, tSize.y * 0.1f, 1),
                                                0.3f,
                                                0.33f
                                            )
                                    );
                                }
                            )
                    );
    }

    /// <summary>
    /// Hides AniSprite and returns it to the origin once the move tween ends, ready for the next
    /// purchase.
    /// </summary>
    public void OnFinishMove(CmdTarget t)
    {
        U2D.ViewModel.Dlgs.Ctrls.Sprite spr = GetCmdTarget<U2D.ViewModel.Dlgs.Ctrls.Sprite>("AniSprite");
        spr.Visibled = false;
        spr.Pos = new Vector2(0, 0);
    }
}
