/*
 * Builds a lookup of dungeon settings from CSV files, after the managers' post-init step. A master
 * table gives, per combat mode, the name of a sub-table. DealWithConfig turns each sub-table row
 * into a Hashtable of parsed values, stored under the mode plus the row key. While parsing, the
 * rows also fill two side indexes: unlock positions to dungeon ids, and evolution item class ids
 * to the dungeons that list them. Lookups read these dictionaries, and GetEvolutionItemLevel
 * formats the range of dungeons for an item.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using U2D.Mgrs;
using U2D.Kernel;
/// <summary>
/// 文件名：DugeonConfigMgr.cs
/// 功能：副本配置管理类
/// 创建日期：2012-12-17
/// 
/// </summary>
public class DugeonConfigMgr : BaseMgrSingleton<DugeonConfigMgr>
{
    private Dictionary<string, Hashtable> allDugeonConfig;//所有关卡的配置数据
    /// <summary>
    /// Maps an unlock position to the numeric row id of the dungeon that declares it; a repeated
    /// position throws on Add.
    /// </summary>
    private Dictionary<int, int> unLockConfig; //所有开放关卡
    /// <summary>
    /// Maps an evolution item class id to every dungeon id that lists it, in load order.
    /// </summary>
    private Dictionary<int, List<int>> evolutionItemConfig; //所有副本掉落的进化道具配置
    string configFileName = "CombatConfig_csv";

    public DugeonConfigMgr()
    {
    }

    public override void Init()
    {
        base.Init();
        allDugeonConfig = new Dictionary<string, Hashtable>();
        unLockConfig = new Dictionary<int, int>();
        evolutionItemConfig = new Dictionary<int, List<int>>();

        // Loading waits for the post-init hook; DealWithConfig calls GeneralEvolutionMgr and
        // GeneralMgr while it parses.
        MgrSchedule.mgrPostInit += LoadConfig;
    }

    public override void Dispose()
    {
        if (allDugeonConfig != null)
        {   
            allDugeonConfig.Clear();
            allDugeonConfig = null;
        }
        base.Dispose();
    }

    private void LoadConfig()
    {
        // Unsubscribes itself, so the load runs once for each subscription made in Init.
        MgrSchedule.mgrPostInit -= LoadConfig;

        Hashtable table = ReadFileMgr.ReadCsvConfig(configFileName, ".txt");
        if (table == null)
            return;

        foreach (DictionaryEntry d in table)
        {
            LoadSubConfig((Hashtable)d.Value);
        }
    }

    void LoadSubConfig(Hashtable table)
    {
        string combatMode = table["CombatMode"].ToString();

        string tableName = table["TableName"].ToString();
        int len = tableName.Length;
        // A combat mode with an empty TableName is skipped.
        if (len < 1)
        {
            return;
        }
        Hashtable t = ReadFileMgr.ReadCsvConfig(tableName, ".txt");
        if (t == null || t.Count == 0)
        {
            return;
        }

        foreach (DictionaryEntry d in t)
        {
            string key = (string)d.Key;

            // An id is the mode string followed by the row key: mode "A" and row "12" give "A12".
            // readCongfigInfo expects this form, and a duplicate id throws on Add.
            string dungeonId = combatMode + key;

            // int.Parse requires every row key in a sub-table to be numeric.
            Hashtable dTable = DealWithConfig(combatMode, int.Parse(key), (Hashtable)d.Value);

            allDugeonConfig.Add(dungeonId, dTable);
        }
    }

    private Hashtable DealWithConfig(string mode, int dungeonId, Hashtable table)
    {
        Hashtable dTable = new Hashtable();
        // dungeonLevel defaults to 1, and monsterLevel falls back to dungeonLevel when its column
        // is missing or empty.
        int dungeonLevel = 1;
        if (table.ContainsKey("dungeonLevel"))
        {
            dungeonLevel = int.Parse(table["dungeonLevel"].ToString());
        }

        //计算怪物等级
        int monsterLevel = dungeonLevel;
        if (table.ContainsKey("monsterLevel"))
        {
            string monsterLStr = table["monsterLevel"].ToString();
            if (monsterLStr != null && monsterLStr.Length > 0)
            {
                monsterLevel = int.Parse(monsterLStr);
            }
        }

        // One slot for each of the columns general1 to general5; the number in a column name must
        // be 1 to 5 to fit.
        string[] ownGeneral = new string[5];

        foreach (DictionaryEntry d in table)
        {
            string key = d.Key.ToString();

            if (key.Equals("runeWeight"))
            {
                string str = (string)table["runeWeight"];
                if (str == null || str.Length == 0) { continue; }
                // The format is "id:weight" pairs separated by commas: "1:30,2:70" gives 1→30 and
                // 2→70.
                string[] runeWeight = str.Split(',');
                Dictionary<int, int> weight = new Dictionary<int, int>();
                for (int i = 0; i < runeWeight.Length; i++)
                {
                    string[] s = runeWeight[i].Split(':');
                    weight.Add(int.Parse(s[0]), int.Parse(s[1]));
                }
                dTable.Add(key, weight);
            }
            else if (key.Equals("monster"))
            {
                string str = (string)table["monster"];
                if (str == null || str.Length == 0) { continue; }
                int s = int.Parse(str);//怪物ClassId
                // The monster's quality comes from monsterLevel and is used to turn the base class
                // id into the class id for that quality.
                int quality = GeneralEvolutionMgr.Instance.GetMonsterQualityByLevel(monsterLevel);//获取怪物品阶
                s = GeneralMgr.Instance.GetGeneralClassIdByQualityAndClassId(quality, s);//获取怪物的ClassId
                dTable.Add(key, s);
            }
            else if (key.Contains("general") && (!key.Contains("Level")))
            {
                // The slot is the text after the first "l": "general3" gives slot 2. The matching
                // "general3Level" column overrides dungeonLevel for that general.
                int index = int.Parse(key.Substring(key.IndexOf("l") + 1));
                index--;
                string str = (string)table[key];
                if (str == null || str.Length == 0) { continue; }

                string strLevel = (string)table[key + "Level"];
                int level = dungeonLevel;
                if (strLevel != null && strLevel.Length > 0)
                {
                    level = int.Parse(strLevel);
                }

                int num = int.Parse(str);
                int quality = GeneralEvolutionMgr.Instance.GetMonsterQualityByLevel(level);//获取怪物品阶
                int star = GeneralEvolutionMgr.Instance.GetGeneralStarByLevel(level);
                num = GeneralMgr.Instance.GetGeneralClassIdByQualityAndClassId(quality, num);//获取怪物的ClassId
                // For example, level 10, star 2 and class id 3001 give "10级2星3001".
                string value = string.Format("{0}级{1}星{2}", level, star, num);
                ownGeneral[index] = value;
            }
            else if (key.Contains("unLock"))
            {
                string str = (string)table[key];
                if (str == null || str.Length == 0) { continue; }
                int pos = int.Parse(str);
                // Adds the position to unLockConfig as a side effect of parsing the row.
                unLockConfig.Add(pos, dungeonId);
                dTable.Add(key, pos);
            }
            else if (key.Contains("bonusEvolutionItem"))
            {
                string str = (string)table[key];
                if (str == null || str.Length == 0) { continue; }
                int classId = int.Parse(str);
                if (evolutionItemConfig.ContainsKey(classId))
                {
                    List<int> list = evolutionItemConfig[classId];
                    list.Add(dungeonId);
                }
                else
                {
                    List<int> list = new List<int>();
                    list.Add(dungeonId);
                    evolutionItemConfig.Add(classId, list);
                }
                dTable.Add(key, classId);
            }
            else
            {
                // Any other non-empty column is kept as a raw string; empty columns are dropped.
                string str = (string)table[key];
                if (str == null || str.Length == 0) { continue; }
                dTable.Add(key, str);
            }
        }
        dTable["generals"] = ownGeneral;
        // Overwrites the raw "monsterLevel" string stored by the fallback branch with the computed
        // int.
        dTable["monsterLevel"] = monsterLevel;
        return dTable;
    }

    /// <summary>
    /// 敌方武将等级模板
    /// </summary>
    public int GetAddLevel(int dungeonLevel)
    {
         // Returns 0 for every level.
         return 0;
    }

    public Hashtable readCongfigInfo(string str)
    {
        if (allDugeonConfig.ContainsKey(str))
        {
            return allDugeonConfig[str];
        }
        return null;
    }

    public int GetUnLockLevel(int pos)
    {
        // The indexer throws KeyNotFoundException for a position that was never registered.
        return unLockConfig[pos];
    }

    public string GetEvolutionItemLevel(int classId)
    {
        // An item that no dungeon lists gives an empty string.
        if (!evolutionItemConfig.ContainsKey(classId))
        {
            return string.Empty;
        }

        List<int> levelList = evolutionItemConfig[classId];

        // The minimum starts high so that the first id replaces it, and results are clamped to
        // 1..100: ids {5, 30, 150} give 5 and 100.
        int minLevel = 1000;
        int maxLevel = 0;
        foreach (int l in levelList)
        {
            minLevel = Math.Max(1, Math.Min(l, minLevel));
            maxLevel = Math.Min(Math.Max(l, maxLevel), 100);
        }

        // The [FF0000]…[-] markers color the two numbers red in the UI text.
        return string.Format("战役关卡[FF0000]{0}[-]至[FF0000]{1}[-]关", minLevel, maxLevel);
    }
}
