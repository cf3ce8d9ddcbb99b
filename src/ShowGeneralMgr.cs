/*
 * Keeps display wrappers (ShowGeneral) for SgmrzGeneral data in two pools: entries whose sub-type
 * is 2 go to the material pool and all others to the general pool. Each pool is a dictionary keyed
 * by the general's Id plus a display list holding the same objects. Every add, re-sort and removal
 * goes through updateDisplayGeneralList, which takes the entry out, asks SortGeneral for the
 * insert index and puts it back, so the lists stay ordered. Init must run first because it creates
 * all four collections. The query methods filter copies of the display lists.
 */
using UnityEngine;
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using System.Collections;
using U2D.ViewModel.ViewMgrs;

public class ShowGeneralMgr : BaseMgrSingleton<ShowGeneralMgr>
{
    /// <summary>
    /// Operation codes passed as the type argument of updateDisplayGeneralList.
    /// </summary>
    private const int ADDGENERAL = 1;
    private const int UPDATEGENERAL = 2;
    private const int REMOVEGENERAL = 3;

    public ShowGeneralMgr() { }

    /// <summary>
    /// Wrappers for non-material generals keyed by Id; the same objects also sit in
    /// displayGeneralList.
    /// </summary>
    private Dictionary<int, ShowGeneral> allShowGeneral;
    private Dictionary<int, ShowGeneral> allShowMaterial;
    /// <summary>
    /// Kept in SortGeneral order: combat generals first, then the rest by rank.
    /// </summary>
    private List<ShowGeneral> displayGeneralList;
    private List<ShowGeneral> displayMaterialList;

    #region override
    public override void Init()
    {
        base.Init();
        // The collections exist only after Init; until then the add, remove and query methods
        // would hit null.
        allShowGeneral = new Dictionary<int, ShowGeneral>();
        allShowMaterial = new Dictionary<int, ShowGeneral>();
        displayGeneralList = new List<ShowGeneral>();
        displayMaterialList = new List<ShowGeneral>();
    }

    public override void Dispose()
    {
        // Wrappers are destroyed before the base singleton is torn down.
        ClearAllGeneral();
        ClearAllMaterial();
        base.Dispose();
    }

    public override bool CanReInitialized       //需要重用该单利
    {
        get
        {
            // Returning true allows the singleton to be initialised again after Dispose.
            return true;
        }
    }
    #endregion

    #region public func

    /// <summary>
    /// 清除所有武将
    /// </summary>
    public void ClearAllGeneral()
    {
        if (allShowGeneral != null && allShowGeneral.Count != 0)
        {
            // Destroy runs inside the loop, but the dictionary is only cleared after it, so the
            // key enumeration is not disturbed.
            foreach (int key in allShowGeneral.Keys)
            {
                ShowGeneral item = allShowGeneral[key];
                item.Destroy();
            }
            allShowGeneral.Clear();
        }

        // The display list holds the same objects that were just destroyed, so it is only cleared,
        // not destroyed a second time.
        if (displayGeneralList != null && displayGeneralList.Count != 0)
        {
            displayGeneralList.Clear();
        }
    }
    public void ClearAllMaterial()
    {
        if (allShowMaterial != null && allShowMaterial.Count != 0)
        {
            foreach (int key in allShowMaterial.Keys)
            {
                ShowGeneral item = allShowMaterial[key];
                item.Destroy();
            }
            allShowMaterial.Clear();
        }

        if (displayMaterialList != null && displayMaterialList.Count != 0)
        {
            displayMaterialList.Clear();
        }
    }

    /// <summary>
    /// Any type other than 2 goes to the general pool. Dictionary.Add throws if an Id is already
    /// present, so this suits only an empty or fresh pool; AddGeneral is the upsert path.
    /// </summary>
    public void AddAllGenerals(List<SgmrzGeneral> gList, int type)
    {
        Dictionary<int, ShowGeneral> tempGeneralDict = null;
        List<ShowGeneral> tempShowGeneralList = null;
        //分配材料和武将
        if (type != 2)
        {
            tempGeneralDict = allShowGeneral;
            tempShowGeneralList = displayGeneralList;
        }
        else
        {
            tempGeneralDict = allShowMaterial;
            tempShowGeneralList = displayMaterialList;
        }
        foreach (SgmrzGeneral g in gList)
        {
            ShowGeneral general = new ShowGeneral(g);
            tempGeneralDict.Add(g.Id, general);
            updateDisplayGeneralList(tempShowGeneralList, general, ADDGENERAL);
        }
    }
    /// <summary>
    /// Adds or updates one general. A new Id is wrapped and sorted into place. A known Id has its
    /// fields copied over, but its list position is recomputed only when needSort is true.
    /// </summary>
    public void AddGeneral(SgmrzGeneral g,bool needSort)
    {
        int gameId = g.Id;
        ShowGeneral ge;
        Dictionary<int, ShowGeneral> tempGeneralDict = null;
        List<ShowGeneral> tempShowGeneralList = null;
        //分配材料和武将
        if (g.GetSubType() != 2)
        {
            tempGeneralDict = allShowGeneral;
            tempShowGeneralList = displayGeneralList;
        }
        else
        {
            tempGeneralDict = allShowMaterial;
            tempShowGeneralList = displayMaterialList;
        }
        // Payload for the dialog message; it carries the sub-type and the general's gameId.
        Hashtable ht = new Hashtable();
        ht["type"] = g.GetSubType();
        if (!tempGeneralDict.ContainsKey(gameId))
        {
            ge = new ShowGeneral(g);
            tempGeneralDict.Add(gameId, ge);
            updateDisplayGeneralList(tempShowGeneralList, ge, ADDGENERAL);
            ht["id"] = ge.gameId;
        }
        else
        {
            ge = tempGeneralDict[gameId];
            UpdateShowGeneral(g, ge);
            if (needSort)
            {
                updateDisplayGeneralList(tempShowGeneralList, ge, UPDATEGENERAL);
                ht["id"] = ge.gameId;
            }
            else
            {
                ht["id"] = ge.gameId;
            }
        }
        // Sends message 4 to GeneralStrengthDlg and reads the reply as a bool; the UpdateGeneral
        // message (26) with the payload is sent only when that reply is true.
        if(DlgMgr.SendMsg("GeneralStrengthDlg", null, 4, 
            0, 0).GetValue<bool>()==true)
        {
            DlgMgr.SendMsg("GeneralStrengthDlg", null, 26, "UpdateGeneral", ht);
        }
        
    }
    //更新武将showGeneral数据
    private void UpdateShowGeneral(SgmrzGeneral general, ShowGeneral showGeneral)
    {
        showGeneral.attack = general.Attack;
        showGeneral.exp = general.Exp;
        showGeneral.expToNextLevel = general.ExpToNextLevel;
        showGeneral.level = general.Level;
        showGeneral.star = general.Star;
        showGeneral.maxlife = general.MaxLife;
        showGeneral.maxLevel = general.MaxLevel;
        showGeneral.isNew = general.IsNew;
        showGeneral.isLock = general.IsLock;
        showGeneral.combatGeneral = general.IsCombat;
        showGeneral.transformCash = general.TranformCash;
        showGeneral.index = general.Index;
        showGeneral.CombatPos = general.CombatPos;
        List<ActiveSkill> sl = general.getAllSkill<ActiveSkill>();
        if (sl != null)
        {
            ActiveSkill ss = sl[0];
            showGeneral.skill.desc = ss.Desc;
            showGeneral.skill.NeedPolarVar = ss.NeedPolarValue;
        }
    }
    public Dictionary<int, ShowGeneral> GetAllShowGeneral()
    {
        return allShowGeneral;
    }
    public Dictionary<int, ShowGeneral> GetAllMaterial()
    {
        return allShowMaterial;
    }
 
    /// <summary>
    /// Returns the live list; changing it directly bypasses the sorted insert.
    /// </summary>
    public List<ShowGeneral> GetAllShowGeneralList()
    {
        return displayGeneralList;
    }
    public List<ShowGeneral> GetAllShowMaterialList()
    {
        return displayMaterialList;
    }
    /// <summary>
    /// 返回材料和武将列表
    /// </summary>
    public List<ShowGeneral> GetAllGeneralAndMaterialList()
    {
        List<ShowGeneral> tempList = new List<ShowGeneral>();
        //list中先加武将
        if(displayGeneralList != null && displayGeneralList.Count > 0)
        {
            tempList.AddRange(displayGeneralList);
        }
        //后加materail
        if(displayMaterialList != null && displayMaterialList.Count > 0)
        {
            tempList.AddRange(displayMaterialList);
        }
        return tempList;
    }
        /// <summary>
        /// 返回武将强化列表
        /// </summary>
    public List<ShowGeneral> GetStrengthGeneralList(int id)
    {
        List<ShowGeneral> tempList = new List<ShowGeneral>();
        foreach (ShowGeneral g in displayGeneralList)
        {
            if(g.gameId == id)
            {
                continue;
            }
            //当前出征武将不能添加 状态锁定的武将不能添加
            if(g.combatGeneral || g.isLock)
            {
                continue;
            }
            tempList.Add(g);
        }
        return tempList;
    }
    /// <summary>
    /// 返回材料武将强化列表
    /// </summary>
    public List<ShowGeneral> GetStrengthMaterialList(int id)
    {
        List<ShowGeneral> tempList = new List<ShowGeneral>();
        foreach (ShowGeneral g in displayMaterialList)
        {
            if (g.gameId == id)
            {
                continue;
            }
            //当前出征武将不能添加 状态锁定的武将不能添加
            if (g.combatGeneral || g.isLock)
            {
                continue;
            }
            tempList.Add(g);
        }
        return tempList;
    }
    /// <summary>
    /// 根据ID返回某个武将showGeneral数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ShowGeneral GetShowGeneralById(int id)
    {
        ShowGeneral g;
        //先在武将表中查找
        if (allShowGeneral.TryGetValue(id, out g))
        {
            return g;
        }
        //再在材料表中查找
        if (allShowMaterial.TryGetValue(id, out g))
        {
            return g;
        }
        return null;
    }

    /// <summary>
    /// The display list places combat generals first in CombatPos order, so this returns at most 5
    /// of them in position order.
    /// </summary>
    public List<ShowGeneral> GetCombatShowGeneralList()
    {
        List<ShowGeneral> tempList = new List<ShowGeneral>(5);
        foreach (ShowGeneral g in displayGeneralList)
        {
            if (g == null)
            {
                continue;
            }
            if (g.combatGeneral)
            {
                tempList.Add(g);
            }
            if( tempList.Count >= 5)
            {
                break;
            }
        }
        return tempList;
    }

    /// <summary>
    /// Null entries are logged and skipped.
    /// </summary>
    public List<ShowGeneral> GetNoCombatShowGeneralList()
    {
        List<ShowGeneral> tempList = new List<ShowGeneral>();
        foreach(ShowGeneral g in displayGeneralList)
        {
            if (g == null)
            {
                LogManager.Instance.LogWarning("所有显示武将列表中出现空武将！");
                continue;
            }
            if (g.combatGeneral == false)
            {
                tempList.Add(g);
            }
        }
        return tempList;
    }
    public List<ShowGeneral> GetNoCombatShowMaterialList()
    {
        List<ShowGeneral> tempList = new List<ShowGeneral>();
        foreach (ShowGeneral g in displayMaterialList)
        {
            if (g == null)
            {
                LogManager.Instance.LogWarning("所有显示武将列表中出现空武将！");
                continue;
            }
            if (g.combatGeneral == false)
            {
                tempList.Add(g);
            }
        }
        return tempList;
    }

    /// <summary>
    /// ContainsValue scans the values linearly. A wrapper found in neither pool is left alone and
    /// not destroyed.
    /// </summary>
    public void RemoveGeneral(ShowGeneral general)
    {
        if (allShowGeneral.ContainsValue(general))
        {
            allShowGeneral.Remove(general.gameId);
            updateDisplayGeneralList(displayGeneralList, general, REMOVEGENERAL);
            general.Destroy();
        }
        else if (allShowMaterial.ContainsValue(general))
        {
            allShowMaterial.Remove(general.gameId);
            updateDisplayGeneralList(displayMaterialList, general, REMOVEGENERAL);
            general.Destroy();
        }
    }
    public void RemoveGeneralById(int id)
    {
        ShowGeneral g = GetShowGeneralById(id);
        if (g == null) return;
        RemoveGeneral(g);
    }
    
    /// <summary>
    /// 根据武将星数和类型 取得武将列表  注意武将类型是武将的类型而且材料的类型
    /// </summary>
    /// <param name="star"></param>
    /// <param name="generalType"></param>
    /// <returns></returns>
    public List<ShowGeneral> GetGeneralListByStarAndGeneralType(int star,string generalType)
    {
        List<ShowGeneral> returnList = new List<ShowGeneral>();
        //查找所有的武将列表
        foreach (ShowGeneral g in allShowGeneral.Values)
        {
            if (g == null)
            {
                continue;
            }
            //武将的星数和类型 选择跟传进来的一样才会添加到武将返回列表
            if (g.star == star && g.compareName == generalType)
            {
                returnList.Add(g);
            }
        }
        return returnList;
    }
 

    #endregion

    #region private func
    /// <summary>
    /// 更新武将显示列表
    /// </summary>
    /// <param name="general">需要更新的武将</param>
    /// <param name="type">1：add, 2:upgrade, 3:remove</param>
    public int updateDisplayGeneralList(List<ShowGeneral> list, ShowGeneral general, int type)
    {
        int originalIndex = list.Count;
        //当武将列表含有这个武将的时候移出这个位置
        if (list.Contains(general))
        {
            // The position is captured before removal so it can be reported afterwards.
            originalIndex = list.IndexOf(general);
            list.Remove(general);
        }
        //如果移除不用插入或者升级直接返回位置为0，告诉界面里返回第一个位置即可
        if (type == REMOVEGENERAL)
        {
            return 0;
        }
        //取得排序之后武将在列表中的位置
        int index = SortGeneral(general, list);
        //插入武将在排序后的位置
        list.Insert(index, general);
        int nextGeneralID = 0;
        if (list.Count > originalIndex)
        {
            nextGeneralID = list[originalIndex].gameId;
        }
        return nextGeneralID;
    }
    /// <summary>
    /// 对武将按照规则进行排序
    /// </summary>
    /// <param name="general"></param>
    /// <param name="gList"></param>
    public int SortGeneral(ShowGeneral general, List<ShowGeneral> gList)
    {
        int i = 0;

        for (i = 0; i < gList.Count; i++)
        {
            ShowGeneral g = gList[i];
            // A combat entry in the list stays ahead of a non-combat general, so scanning
            // continues.
            if (g.combatGeneral && general.combatGeneral == false)
            {
                continue;
            }
            else if (general.combatGeneral && g.combatGeneral == false)
            {
                break;
            }
            //都是出征武将按照出征的位置大小进行排序，位置数小的放前面大的放后面
            else if (general.combatGeneral && g.combatGeneral)
            {
                // Equal CombatPos matches neither branch, so the loop moves on and the general is
                // placed after the existing entry.
                if (general.CombatPos > g.CombatPos)
                {
                    continue;
                }
                else if (general.CombatPos < g.CombatPos)
                {
                    break;
                }
            }
            //都不是出征武将取按照品质稀有度星级等级 武将名字拼音 比较
            else
            {
                if (g.quality > general.quality)
                {
                    continue;
                }
                else if (g.quality < general.quality)
                {
                    break;
                }


                if (g.star > general.star)
                {
                    continue; 
                }
                else if (g.star < general.star)
                {
                    break;
                }


                if (g.level > general.level)
                {
                    continue;
                }
                else if (g.level < general.level)
                {
                    break;
                }


                // The name is compared twice; a result of 0 lets the loop continue past the equal
                // entry.
                if (g.compareName.CompareTo(general.compareName) < 0)
                {
                    continue;
                }
                else if (g.compareName.CompareTo(general.compareName) > 0)
                {
                    break;
                }
            }
        }
        return i;
    }
    #endregion
}
