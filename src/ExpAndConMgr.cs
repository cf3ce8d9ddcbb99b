/*
 * Reads a CSV-derived table at Init that maps each level to named integer fields. Each getter
 * looks up one field for a level and returns -1 if either the level or the field is missing.
 */
using System.Collections;
using System.Collections.Generic;
using U2D.Mgrs;
using UnityEngine;

public class ExpAndConMgr : BaseMgrSingleton<ExpAndConMgr> {
    private Dictionary<int, Dictionary<string, int>> config;

    private string configFileName = "ExpAndCon_csv";

    public override void Init()
    {
        base.Init();
        loadConfig();
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    private void loadConfig()
    {
        // The dictionary is created before the file is read, so the getters return -1 instead of
        // throwing when the file yields nothing.
        config = new Dictionary<int, Dictionary<string, int>>();

        Hashtable expAndConHashTable = ReadFileMgr.ReadCsvConfig(configFileName, ".txt");
        if (expAndConHashTable == null)
        {
            return;
        }
        DealWithConfig(expAndConHashTable);
    }
    
    /// <summary>
    /// Each row's key becomes the level and each column becomes a field. int.Parse throws on any
    /// non-numeric key or value, and Add throws if two row keys parse to the same level.
    /// </summary>
    private void DealWithConfig(Hashtable table){
        foreach (DictionaryEntry valueItem in table)
        {
            Dictionary<string, int> valueDic = new Dictionary<string, int>();
            Hashtable value = (Hashtable)valueItem.Value;
            foreach (DictionaryEntry item in value)
            {
                valueDic.Add(item.Key.ToString(), int.Parse(item.Value.ToString()));
            }
            config.Add(int.Parse(valueItem.Key.ToString()), valueDic);
        }
    }

    public int getNeedExpToNextLevelByLevel(int level){
        if(!config.ContainsKey(level)){
            return -1;
        }
        Dictionary<string, int> getNeedExpToNextLevelDic = config[level];
        if(!getNeedExpToNextLevelDic.ContainsKey("needExpToNextLevel")){
            return -1;
        }
        return getNeedExpToNextLevelDic["needExpToNextLevel"];
    }

    public int getMaxConByLevel(int level){
        if(!config.ContainsKey(level)){
            return -1;
        }
        Dictionary<string, int> getMaxConDic = config[level];
        if(!getMaxConDic.ContainsKey("maxCon")){
            return -1;
        }
        return getMaxConDic["maxCon"];
    }

    public int getNeedConByDungeonLevel(int level){
        if(!config.ContainsKey(level)){
            return -1;
        }
        Dictionary<string, int> getNeedConByReDic = config[level];
        if(!getNeedConByReDic.ContainsKey("needCon")){
            return -1;
        }
        return getNeedConByReDic["needCon"];
    }

    public int getDungeonExpByDungeonLevel(int level){
        if(!config.ContainsKey(level)){
            return -1;
        }
        Dictionary<string, int> getDungeonExpByReDic = config[level];
        if(!getDungeonExpByReDic.ContainsKey("dungeonExp")){
            return -1;
        }
        return getDungeonExpByReDic["dungeonExp"];
    }
}
