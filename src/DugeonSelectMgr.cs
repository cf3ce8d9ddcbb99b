/*
 * Loads the battle CSV during Init into three views: every battle, the battles grouped under their
 * map, and the first prerequisite recorded for each level name. Each row becomes a BattleInfo. The
 * first row that names a map also creates its MapInfo, and AddBattle attaches each battle to its
 * map. Queries find maps by name, by battle or by dungeon-id range, find battles inside a map, and
 * compare dungeon ids with the player's progress to decide what can be entered.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using U2D.Mgrs;
/// <summary>
/// 文件名：DugeonSelectMgr.cs
/// 功能：副本选择管理
/// 创建日期：2012-12-17
/// 
/// </summary>
public class DugeonSelectMgr : BaseMgrSingleton<DugeonSelectMgr>
{
    //基础地图数据
    private Dictionary<string, MapInfo> allMaps;
    //所有关卡数据
    private List<BattleInfo> allBattles;
    //等级对应的前置
    private Dictionary<string, string> levelToPreOb;
    string configFileName = "BattleConfig_csv";

    public DugeonSelectMgr()
    {
    }

    public override void Init()
    {
        base.Init();
        this.allMaps = new Dictionary<string, MapInfo>();
        this.allBattles = new List<BattleInfo>();
        levelToPreOb = new Dictionary<string, string>();
        // Loads synchronously, so the data is ready as soon as Init returns.
        LoadConfig();
    }

    public override void Dispose()
    {
        if (allBattles != null)
        {
            allBattles.Clear();
            allBattles = null;
        }

        if (allMaps != null)
        {
            allMaps.Clear();
            allMaps = null;
        }
        base.Dispose();
    }

    private void LoadConfig()
    {
        Hashtable table = ReadFileMgr.ReadCsvConfig(configFileName, ".txt");
        if (table == null)
            return;

        foreach (DictionaryEntry d in table)
        {
            BattleInfo info = new BattleInfo();
            Hashtable temp = (Hashtable)d.Value;

            string mapName = temp["Map"].ToString();
            info.mapName = mapName;
            info.battleName = temp["BattleName"].ToString();
            info.Preob = temp["Preob"].ToString();
            // Int32.Parse throws on a non-numeric DugeonId, which stops the rest of the load.
            info.dugeonId = Int32.Parse(temp["DugeonId"].ToString());
            info.EmpLevel = temp["EmpLevel"].ToString();
            allBattles.Add(info);

            MapInfo mapInfo = null;
            if (allMaps.ContainsKey(mapName))
            {
                mapInfo = allMaps[mapName];
            }
            else
            {
                // Map columns are read only from the first row of each map; later rows for the
                // same map do not change them.
                mapInfo = new MapInfo();
                mapInfo.mapName = mapName;
                mapInfo.lastMap = temp["LastMap"].ToString();
                mapInfo.nextMap = temp["NextMap"].ToString();
                mapInfo.lineName = temp["LineName"].ToString();
                mapInfo.BackSprite = temp["BackSprite"].ToString();
                mapInfo.GeneralSprite = temp["GeneralSprite"].ToString();
                mapInfo.MapLevel = temp["MapEmp"].ToString();
                allMaps.Add(mapName, mapInfo);
            }

            // Only the first Preob seen for each EmpLevel is kept.
            if (!levelToPreOb.ContainsKey(info.EmpLevel))
            {
                levelToPreOb.Add(info.EmpLevel, info.Preob);
            }

            mapInfo.AddBattle(info);
        }
    }

    /// <summary>
    /// Returns the dictionary itself, not a copy.
    /// </summary>
    public Dictionary<string, string> GetAllLevels()
    {
        return levelToPreOb;
    }

    /// <summary>
    /// 根据副本id获取副本的MapInfo
    /// </summary>
    /// <param name="dungeonId"></param>
    /// <returns></returns>
    public MapInfo GetMapInfoByDungeonId(int dungeonId)
    {
        foreach (MapInfo m in allMaps.Values)
        {
            // The range match is inclusive; the first matching map in dictionary order is
            // returned, or null if none matches.
            if (m.dugeonStartId <= dungeonId && m.dugeonEndId >= dungeonId)
            {
                return m;
            }
        }

        return null;
    }

    public bool CanEnterBattle(BattleInfo info)
    {
        //判断是否可以进入关卡
        int maxDugeonId = MeMgr.Instance.GetMe().DungeonId + 1;

        // Battles up to one past the player's DungeonId are allowed: with DungeonId 7, ids up to 8
        // can be entered.
        if (info.dugeonId <= maxDugeonId)
        {
            return true;
        }

        return false;
    }

    public bool CanEnterMap(MapInfo info)
    {
        //判断是否可以进入地图
        if (info == null)
        {
            return false;
        }
        int maxDugeonId = MeMgr.Instance.GetMe().DungeonId + 1;

        // A map can be entered when its first dungeon id is within that same limit, even if its
        // later battles are not.
        if (info.dugeonStartId <= maxDugeonId)
        {
            return true;
        }

        return false;
    }

    public Dictionary<string, MapInfo> GetAllMaps()
    {
        return allMaps;
    }

    public MapInfo GetMapInfoByName(string name)
    {
        if (allMaps.ContainsKey(name))
        {
            return allMaps[name];
        }

        return null;
    }

    public BattleInfo GetBattleInfoByName(MapInfo mapInfo, string name)
    {
        // mapInfo must not be null, and battle names must match exactly.
        List<BattleInfo> battleList = mapInfo.battleList;
        foreach (BattleInfo battle in battleList)
        {
            if (battle.battleName.Equals(name))
            {
                return battle;
            }
        }
        return null;
    }

    public MapInfo GetMapInfoByBattle(BattleInfo battleInfo)
    {
        foreach (MapInfo m in allMaps.Values)
        {
            // Matches by reference against the BattleInfo objects held in each map.
            if (m.battleList.Contains(battleInfo))
            {
                return m;
            }
        }
        return null;
    }

    public BattleInfo GetDungeonIdByLevelName(MapInfo mapInfo, string name)
    {
        List<BattleInfo> battleList = mapInfo.battleList;
        foreach (BattleInfo battle in battleList)
        {
            // Compares EmpLevel and returns the first battle with that level, or null.
            if (battle.EmpLevel.Equals(name))
            {
                return battle;
            }
        }
        return null;
    }

}
