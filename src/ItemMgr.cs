/*
 * Keeps the player's item instances keyed by item id, built from server messages, plus two lookups
 * built from the item data table after initialization: a name-to-classId map and a sorted list of
 * shop items. Init registers four message handlers and hooks PostInit onto
 * MgrSchedule.mgrPostInit. Dispose unregisters the same handlers, disposes every held item and
 * empties the shop list. Each incoming item is cloned by LoadObjectMgr for its classId, filled by
 * InitFromServer and passed to ShowItemMgr, and removals go both to this dictionary and to
 * ShowItemMgr. Query methods walk the dictionary, skip null entries and return new lists or summed
 * amounts.
 */
using System;
using U2D.Mgrs;
using U2D.DesignPattern;
using U2D.Communication;
using System.Collections.Generic;
using U2D.ViewModel.ViewMgrs;
using U2D.Kernel;
using System.Collections;

/*
 * 物品管理器主要管理物品数据
 */


/// <summary>
/// 物品管理器
/// </summary>
public class ItemMgr:BaseMgrSingleton<ItemMgr> {
    /// <summary>
    /// The manager owns these Item objects: ClearAllItem and RemoveItemById call Dispose on them.
    /// </summary>
    private Dictionary<int, Item> itemDict; //物品字典
    /// <summary>
    /// Filled in setNameToClassId; when several records share a name, the first classId read is the
    /// one kept.
    /// </summary>
    private Dictionary<string, int> nameToClassId;   //物品名字转化为classId
    /// <summary>
    /// Kept in order of SubType, then ClassId, by the insertion loop in SetShopItemDataList.
    /// </summary>
    private List<ItemData> ShopItemDataList; //商城物品列表

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init() {
        base.Init();
        itemDict = new Dictionary<int, Item>();
        nameToClassId = new Dictionary<string, int>();
        ShopItemDataList = new List<ItemData>();

        MessageDispatcher.RegisterCallback(10206, OnMsgItemList);//物品列表返回
        MessageDispatcher.RegisterCallback(10172, OnMsgUpdateItem);//物品更新（如强化，镶嵌）
        MessageDispatcher.RegisterCallback(10208, OnMsgRemoveItemList);//背包物品移除
        MessageDispatcher.RegisterCallback(10294, OnMsgBuyItem); //购买道具成功返回

        // PostInit unhooks itself on its first run, so the table lookups are built once for each
        // Init.
        MgrSchedule.mgrPostInit += PostInit;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public override void Dispose() {
        MessageDispatcher.UnregisterCallback(10206, OnMsgItemList);//物品列表返回
        MessageDispatcher.UnregisterCallback(10172, OnMsgUpdateItem);//物品更新（如强化，镶嵌）
        MessageDispatcher.UnregisterCallback(10208, OnMsgRemoveItemList);//背包物品移除
        MessageDispatcher.UnregisterCallback(10294, OnMsgBuyItem);//购买道具成功返回

        ClearAllItem();
        ShopItemDataList.Clear();
        base.Dispose();
    }

    /// <summary>
    /// 重置
    /// </summary>
    public override bool CanReInitialized {
        get { return true; }
    }
	
	/// <summary>
	/// 清除所有物品
	/// </summary>
	public void ClearAllItem()
	{
		if (itemDict != null && itemDict.Count > 0)
		{
			// Items are disposed during the key loop, but the dictionary itself is not changed
			// until Clear runs after the loop.
			foreach (int key in itemDict.Keys)
			{
				Item item = itemDict[key];
				item.Dispose();
			}
			itemDict.Clear();
		}
	}
	
	/// <summary>
	/// 服务器返回物品列表的时候调用
	/// </summary>
	/// <param name="channel"></param>
	/// <param name="msgNo"></param>
	/// <param name="args"></param>
	public void OnMsgItemList(Channel channel, int msgNo, params object[] args)
	{
		// The item array arrives in args[1]. A null or empty array returns before ClearAllItem, so
		// the items already held stay as they are.
		ItemImpl[] itemList = (ItemImpl[]) args[1];
		if (itemList == null || itemList.Length == 0)
			return;
		// A non-empty list replaces the whole set, and the old items are disposed first.
		ClearAllItem();
		for (int i = 0; i < itemList.Length; i++)
		{
			ItemImpl item = itemList[i];
			Item newItem =  LoadObjectMgr.Instance.CloneObject<Item>(item.classId);
			newItem.InitFromServer(item);
			// If one list holds the same id twice, only the last clone stays in the dictionary,
			// though ShowItemMgr receives both.
			if(itemDict.ContainsKey(item.id))
			{
				itemDict[item.id] = newItem;
			}
			else
			{
				itemDict.Add(item.id,newItem);
			}
			ShowItemMgr.Instance.AddShowItem(newItem);
		}
	}

	/// <summary>
	/// 通过ID获得物品
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public Item GetItemById(int id)
	{
		Item item = null;
		if (itemDict.TryGetValue(id, out item))
		{
			return item;
		}

		return null;
	}


    /// <summary>
    /// Builds a new list on each call, so callers can change it without touching the dictionary;
    /// its order is the dictionary's enumeration order.
    /// </summary>
    public List<Item> GetItemList()
    {
        List<Item> itemList = new List<Item>();
        if (itemDict.Count == 0)
        {
            return itemList;
        }
        foreach (int key in itemDict.Keys)
        {
            Item item = itemDict[key];
            if (item == null)
            {
                continue;
            }
            itemList.Add(item);
        }
        return itemList;
    }


    public List<Item> GetNormalItemList()
    {
        List<Item> itemList = new List<Item>();
        if (itemDict.Count == 0)
        {
            return itemList;
        }
        foreach (int key in itemDict.Keys)
        {
            Item item = itemDict[key];
            if (item == null)
            {
                continue;
            }
            // Items whose SubType is GlobalConst.ITEM_MIBAO_TYPE are left out here and returned
            // only by GetMiBaoItemList, so the two lists split the non-null items between them.
            if (item.SubType == GlobalConst.ITEM_MIBAO_TYPE)
            {
                continue;
            }
            itemList.Add(item);
        }
        return itemList; 
    }

    public List<Item> GetMiBaoItemList()
    {
        List<Item> itemList = new List<Item>();
        if (itemDict.Count == 0)
        {
            return itemList;
        }
        foreach (int key in itemDict.Keys)
        {
            Item item = itemDict[key];
            if (item == null)
            {
                continue;
            }
            if (item.SubType != GlobalConst.ITEM_MIBAO_TYPE)
            {
                continue;
            }
            itemList.Add(item);
        }
        return itemList;
    }
	
	
	/// <summary>
	/// 服务器更新了物品信息的时候调用
	/// </summary>
	/// <param name="channel"></param>
	/// <param name="msgNo"></param>
	/// <param name="args"></param>
	public void OnMsgUpdateItem(Channel channel, int msgNo, params object[] args)
	{
		// An update message carries a single item in args[0], while the list messages use args[1].
		ItemImpl item = (ItemImpl) args[0];
		if (item == null)
			return;
		int id = item.id;
		Item meta = GetItemById(id);
		// An id that is not held yet is handled as a new item: it is cloned, filled from the
		// server data and added.
		if(meta == null)
		{
			Item newItem =  LoadObjectMgr.Instance.CloneObject<Item>(item.classId);
            newItem.InitFromServer(item);
            itemDict.Add(item.id, newItem);
            ShowItemMgr.Instance.AddShowItem(newItem);
			return;
		}
		
		// For an item already held, only the amount is copied, and only when the message includes
		// one. The same Item object is then passed to ShowItemMgr again.
		UpdateItem(meta,item);
        ShowItemMgr.Instance.AddShowItem(meta);
	}

	private void UpdateItem(Item item, ItemImpl info)
	{
		if (info.hasAmount()) {
			item.Amount = info.amount;
		}
	}


	/// <summary>
	/// 服务器移除了物品的时候调用
	/// </summary>
	/// <param name="channel"></param>
	/// <param name="msgNo"></param>
	/// <param name="args"></param>
	public void OnMsgRemoveItemList(Channel channel, int msgNo, params object[] args)
	{
		// The ids arrive in args[1]. Each id is removed here and from ShowItemMgr, and
		// RemoveItemById ignores ids that are not held.
		int[] idList = (int[]) args[1];
		if (idList == null || idList.Length == 0)
			return;
		for (int i = 0; i < idList.Length; i++)
		{
			int id = idList[i];
			RemoveItemById(id);
            ShowItemMgr.Instance.RemoveItem(id);
		}

	}

	//购买道具返还
	public void OnMsgBuyItem(Channel channel, int msgNo, params object[] args)
	{
		// args[0] holds the bought classId and args[1] the quantity.
		int itemClassId = (int)args[0];
		int itemNum = (int)args[1];

		// The buy animation is requested only when ShopDlg answers true to this first query;
		// otherwise the purchase reply causes no UI change.
		if (DlgMgr.SendMsg("ShopDlg", null, 4, 0,0).GetValue<bool>())
		{
			Hashtable param = new Hashtable();
			param["classId"] = itemClassId;
			param["num"] = itemNum;

			DlgMgr.SendMsg("ShopDlg", null, UICtlMsg.CM_CALL_METHOD, "SetBuyAni", param);
		}
	}

	/// <summary>
	/// 移除物品通过ID
	/// </summary>
	/// <param name="id"></param>
	public void RemoveItemById(int id)
	{
		if (itemDict.ContainsKey(id))
		{
			Item item = itemDict[id];
			// The id is out of the dictionary by the time its item is disposed.
			itemDict.Remove(id);
			item.Dispose();
		}
	}


    /// <summary>
    /// 初始化后加载物品Name转化classId
    /// </summary>
    public void PostInit()
    {
        MgrSchedule.mgrPostInit -= PostInit;
        setNameToClassId();

        //加载商场物品表
        SetShopItemDataList();
    }

    /// <summary>
    /// 加载物品Name转化classId
    /// </summary>
    public void setNameToClassId()
    {
        // Reads every record of the ITEM data type and casts each one to ItemData.
        List<object> items = LoadObjectMgr.Instance.GetObjectDataByType((int)DataType.ITEM);
        foreach (ItemData item in items)
        {
            if (!nameToClassId.ContainsKey(item.Name))
            {
                nameToClassId.Add(item.Name, item.ClassId);
            }
        }
    }

    /// <summary>
    /// 加载商城物品列表
    /// </summary>
    public void SetShopItemDataList()
    {
        // Only records with ShowInShop equal to 1 are kept, and each one is placed by a linear
        // insertion sort.
        List<object> items = LoadObjectMgr.Instance.GetObjectDataByType((int)DataType.ITEM);
        foreach (ItemData item in items)
        {
            if (item.ShowInShop != 1)
            {
                continue;
            }

            if (ShopItemDataList.Count == 0)
            {
                ShopItemDataList.Add(item);
                continue;
            }

            int i = 0;
            // The loop stops at the first entry that should come after the new item. When SubType
            // and ClassId are both equal, neither branch fires, so the new item goes after the
            // equal entries. If nothing stops the loop, i ends at Count and the item is appended.
            // Example: with [(SubType 1, ClassId 5), (2, 3)], adding (1, 7) passes index 0 because
            // 7 > 5, breaks at index 1 because 1 < 2, and is inserted at 1.
            for (i = 0; i < ShopItemDataList.Count; i++)
            {
                ItemData shopTemp = ShopItemDataList[i];

                if (item.SubType < shopTemp.SubType)
                {
                    break;
                }
                else if (item.SubType > shopTemp.SubType)
                {
                    continue;
                }

                if (item.ClassId < shopTemp.ClassId)
                {
                    break;
                }
                else if (item.ClassId > shopTemp.ClassId)
                {
                    continue;
                }
            }

            ShopItemDataList.Insert(i, item);
        }
    }

    /// <summary>
    /// 获得商城物品列表
    /// </summary>
    /// <returns></returns>
    public List<ItemData> GetShopItemDataList()
    {
        // An empty list is rebuilt from the data table first. The stored list itself is returned,
        // not a copy.
        if (ShopItemDataList.Count == 0)
        {
            SetShopItemDataList();
        }
        return ShopItemDataList;
    }

    /// <summary>
    /// 根据物品名字找到物品id
    /// </summary>
    /// <param name="name">物品名字</param>
    /// <returns></returns>
    public int getClassIdByName(string name)
    {
        if (nameToClassId.ContainsKey(name))
        {
            return nameToClassId[name];
        }
        // A name that is not in the map gives 0.
        return 0;
    }

    /// <summary>
    /// 根据物品classId找到物品列表
    /// </summary>
    /// <param name="classId">物品classId</param>
    /// <returns></returns>
    public List<Item> GetItemByClassId(int classId)
    {
        // Several held instances can share one classId, so all of them are collected.
        List<Item> itemList = new List<Item>();
        foreach (Item item in itemDict.Values)
        {
            if(item == null)
            {
                continue;
            }
            if(item.ClassId == classId)
            {
                itemList.Add(item);
            }
        }
        return itemList;
    }

    /// <summary>
    /// 根据物品classId找到物品数量
    /// </summary>
    /// <param name="classId">物品classId</param>
    /// <returns></returns>
    public int GetItemAmount(int classId)
    {
        // Sums Amount over every held instance of the classId, or gives 0 when none is held.
        // Example: stacks of 3 and 5 give 8.
        int amount = 0;
        foreach (Item item in itemDict.Values)
        {
            if (item == null)
            {
                continue;
            }
            if (item.ClassId == classId)
            {
                amount += item.Amount;
            }
        }
        return amount;
    }
    /// <summary>
    /// 根据classId克隆物品
    /// </summary>
    /// <param name="classId"></param>
    /// <returns></returns>
    public Item CloneItemByClassId(int classId)
    {
        // Creates a new Item for the classId without adding it to the dictionary.
        Item item = LoadObjectMgr.Instance.CloneObject<Item>(classId);
        return item;
    }

    /// <summary>
    /// 批量卖出物品
    /// </summary>
    /// <param name="chooseList">物品ID与卖出数量</param>
    public void SellItems(Dictionary<int, int> chooseList)
    {
        // The array is sized for every requested id, but ids that are not held are skipped. Only
        // the first i entries are filled, and i is sent as the count.
        ItemImpl[] items = new ItemImpl[chooseList.Count];
        int i = 0;
        foreach(int itemId in chooseList.Keys)
        {
            
            Item tempItem = GetItemById(itemId);
            if (tempItem == null)
            {
                continue;
            }
            ItemImpl sellItem = new ItemImpl();
            sellItem.id = tempItem.Id;
            // The amount sold is capped at what the item holds: asking to sell 10 from a stack of
            // 4 sends 4.
            sellItem.amount = Math.Min(tempItem.Amount, chooseList[itemId]);
            items[i] = sellItem;
            i++;
        }

        CommunicateMgr.Instance.SendMessage(MessageCode.CMD_SELL_ITEM_CODE, i, items);
    }
  
}
