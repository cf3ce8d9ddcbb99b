/*
 * Caches ShowItem wrappers for Item objects in one dictionary keyed by item Id. AddShowItem is the
 * upsert entry point: it creates a wrapper for a new Id and otherwise refreshes the existing one
 * through UpdateAttrib. The query methods build fresh lists filtered by SubType or classId, in
 * dictionary enumeration order. Init must run first to create the dictionary, and Dispose disposes
 * every wrapper.
 */
using System.Collections.Generic;
using U2D.Mgrs;
using UnityEngine;

public class ShowItemMgr : BaseMgrSingleton<ShowItemMgr>
{
    #region field

    /// <summary>
    /// Keyed by Item.Id.
    /// </summary>
    private Dictionary<int, ShowItem> showItemDict;  // key: gameId
    #endregion
    #region override
    public override void Init()
    {
        base.Init();

        showItemDict = new Dictionary<int, ShowItem>();
    }

    public override void Dispose()
    {
        ClearAllShowItem();
        base.Dispose();
    }

    public override bool CanReInitialized       //需要重用该单利
    {
        get
        {
            return true;
        }
    }
    #endregion

    #region public func
    /// <summary>
    /// 清除所有道具
    /// </summary>
    public void ClearAllShowItem()
    {
        if (showItemDict != null && showItemDict.Count != 0)
        {
            // Null entries are skipped. Clear runs after the loop, so disposing does not alter the
            // enumerated dictionary.
            foreach (int key in showItemDict.Keys)
            {
                ShowItem item = showItemDict[key];
                if (item == null)
                {
                    continue;
                }
                item.Dispose();
            }
            showItemDict.Clear();
        }
    }
    /// <summary>
    /// 添加显示列表中的道具 如果道具已经在列表里面刷新数据 不存在就加入列表
    /// </summary>
    public void AddShowItem(Item item)
    {
        int gameId = item.Id;
        if (!showItemDict.ContainsKey(gameId))
        {
            AddItem(item);
        }
        else
        {
            ShowItem showItem = showItemDict[gameId];
            UpdateItem(showItem, item);
        }

    }

    /// <summary>
    /// 创建一个显示道具并添加到列表
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public ShowItem AddItem(Item item)
    {
        ShowItem showItem = new ShowItem(item);
        showItemDict.Add(item.Id, showItem);
        return showItem;
    }

    /// <summary>
    /// 移除一个显示道具
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public void RemoveItem(int id)
    {
        if (showItemDict.ContainsKey(id))
        {
            ShowItem showItem = showItemDict[id];
            showItem.Dispose();
            showItemDict.Remove(id);
        }
    }

    /// <summary>
    /// 更新道具的属性
    /// </summary>
    /// <param name="showItem"></param>
    /// <param name="item"></param>
    public void UpdateItem(ShowItem showItem, Item item)
    {
        showItem.UpdateAttrib(item);
    }

    /// <summary>
    /// 取得所有显示道具
    /// </summary>
    /// <returns></returns>
    public List<ShowItem> getShowItemList()
    {
        List<ShowItem> list = new List<ShowItem>();
        if (showItemDict.Count == 0)
        {
            return list;
        }
        foreach (int key in showItemDict.Keys)
        {
            ShowItem item = showItemDict[key];
            if (item == null)
            {
                continue;
            }
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// 取得所有的显示道具排除掉秘宝
    /// </summary>
    /// <returns></returns>
    public List<ShowItem> GetNormalShowItemList()
    {
        List<ShowItem> list = new List<ShowItem>();
        if (showItemDict.Count == 0)
        {
            return list;
        }
        foreach (int key in showItemDict.Keys)
        {
            ShowItem item = showItemDict[key];
            if (item == null)
            {
                continue;
            }
            //初始化的之后把ITEM中装备子类类型为2的过滤掉
            if (item.SubType == 2)
            {
                continue;
            }
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// 取得所有显示的强化道具
    /// </summary>
    /// <returns></returns>
    public List<ShowItem> GetStrengthGeneralItemList()
    {
        List<ShowItem> list = new List<ShowItem>();
        if (showItemDict.Count == 0)
        {
            return list;
        }
        foreach (var kv in showItemDict)
        {
            ShowItem item = kv.Value;
            if (item == null)
            {
                continue;
            }

            if (item.SubType != 7)
            {
                continue;
            }

            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// 取得所有的秘宝
    /// </summary>
    /// <returns></returns>
    public List<ShowItem> GetMiBaoShowItemList()
    {
        List<ShowItem> list = new List<ShowItem>();
        if (showItemDict.Count == 0)
        {
            return list;
        }
        foreach (int key in showItemDict.Keys)
        {
            ShowItem item = showItemDict[key];
            if (item == null)
            {
                continue;
            }

            if (item.SubType != 2)
            {
                continue;
            }

            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// 根据工具子类别取得道具
    /// </summary>
    /// <param name="subType"></param>
    /// <returns></returns>
    public List<ShowItem> GetShowItemListBySubType(int subType)
    {
        List<ShowItem> list = new List<ShowItem>();
        if (showItemDict.Count == 0)
        {
            return list;
        }
        foreach (int key in showItemDict.Keys)
        {
            ShowItem item = showItemDict[key];
            if (item == null)
            {
                continue;
            }
            if (item.SubType != subType)
            {
                continue;
            }
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// 根据道具的类ID 取得显示道具
    /// </summary>
    /// <param name="classId"></param>
    /// <returns></returns>
    public ShowItem getShowItemByClassId(int classId)
    {
        foreach (ShowItem item in showItemDict.Values)
        {
            if (item == null)
            {
                continue;
            }
            if (item.classId == classId)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// 根据道具的gameId 取得显示道具
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ShowItem getShowItemById(int id)
    {
        if (showItemDict.ContainsKey(id))
        {
            return showItemDict[id];
        }
        return null;
    }
    #endregion
}
