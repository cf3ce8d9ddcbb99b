/*
 * Loads activity configuration during Init by reading a master CSV table and, for each row whose
 * "name" column matches a known activity, loading that activity's per-level table into
 * activeConfig under an activity constant. The class also keeps a fixed map from client activity
 * type to protocol type, plus the current activity type, which is -1 until it is set and again
 * after Dispose. When data is missing, the getters return 0, -1, an empty string or default(T)
 * instead of throwing. Init must run before any getter, because the dictionaries are created
 * there.
 */
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Mgrs.Log;

public class ActivityMgr : BaseMgrSingleton<ActivityMgr>
{
    private string configFileName = "ActivityInfo_csv";

    Dictionary<int, string> activeDesc;
    Dictionary<int, object> activeConfig;
    Dictionary<int, int> acTypeToCType;

    int curActivityType;
    static Dictionary<string, int> oz;

    public ActivityMgr()
    {
    }

    

    public override void Init()
    {
        base.Init();
        InitConfig();
        InitAcTypeToCType();
        // -1 means no current activity, and Dispose resets it to the same value.
        curActivityType = -1;        
    }

    public void SetCurActivityType(int var)
    {
        curActivityType = var;
    }

    public int GetCurActivityType()
    {
        return curActivityType;
    }

    private void InitConfig()
    {
        activeConfig = new Dictionary<int, object>();
        activeDesc = new Dictionary<int, string>();


        // The result is keyed by row, and each value is itself a Hashtable mapping column name to
        // cell value; only the "name" column is inspected.
        Hashtable CfgInitial = ReadFileMgr.ReadCsvConfig(configFileName, ".txt");

        // If the read fails, both dictionaries stay empty but non-null, so the getters still
        // return their defaults.
        if (null == CfgInitial)
        {
            LogManager.Instance.Log(string.Format("读取配置{0}失败。", configFileName));
            return;
        }

        if (CfgInitial.Count == 0)
        {
            return;
        }

        foreach (DictionaryEntry key in CfgInitial)
        {
            Hashtable CfgItems = (Hashtable)key.Value;

            foreach (DictionaryEntry item in CfgItems)
            {
                string keyName = item.Key.ToString();

                switch (keyName)
                {
                    case "name":
                        switch (item.Value.ToString())
                        {
                            // Each row naming this activity triggers a full reload, and duplicate
                            // rows just overwrite the same activeConfig entry.
                            case "LinHuaiLuSu":
                                LoadLhls();
                                break;                            
                            default:
                                break;
                        }
                        break;
                       
                }
            }
        }
    }

    #region 具体活动的配置加载

    void LoadLhls()
    {
        Dictionary<int, Dictionary<string,int>> config = new Dictionary<int, Dictionary<string, int>>();
        string fileName = "Activity_LinHuaiLuSu_csv";
        Hashtable hash = ReadFileMgr.ReadCsvConfig(fileName, ".txt");
        if (null == hash)
        {
            LogManager.Instance.Log(string.Format("读取配置{0}失败。", fileName));
            return;
        }

        if (hash.Count == 0)
        {
            return;
        }

        foreach (DictionaryEntry item in hash)
        {
            // Row keys are parsed as level numbers and every cell as an int, so a non-numeric
            // value makes int.Parse throw during Init; for example, row "3" with column "cost" =
            // 50 gives config[3]["cost"] = 50.
            int lv = int.Parse(item.Key.ToString());
            Hashtable table = (Hashtable)item.Value;
            Dictionary<string, int> subCfg = new Dictionary<string, int>();
            foreach (DictionaryEntry subItem in table)
            {
                string key = subItem.Key.ToString();
                subCfg[key] = int.Parse(subItem.Value.ToString());
            }
            config[lv] = subCfg;
        }

        activeConfig[GlobalConst.ACTP_LHLS] = config;
        
    }

    #endregion

    /// <summary>
    /// 这个方法是用来处理客户端活动类型与服务端通知字段的对应关系的。
    /// 因为客户端的acType从1开始，而协议的类型是从10开始
    /// </summary>
    public void InitAcTypeToCType()
    {
        acTypeToCType = new Dictionary<int, int>();
        // Client type 1 maps to 10 and 2 maps to 12; any other type yields -1 from
        // GetCTypeByAcType.
        acTypeToCType.Add(1, 10);
        acTypeToCType.Add(2, 12);
    }

    public int GetCTypeByAcType(int acType)
    {
        int cType;
        if(acTypeToCType.TryGetValue(acType,out cType))
        {
            return cType;
        }
        else
        {
            return -1;
        }
    }

    public override void Dispose()
    {
        acTypeToCType.Clear();
        curActivityType = -1;
        base.Dispose();
    }

    public string GetActivityDesc(int type)
    {
        // Returns an empty string for any type without a description, since this dictionary is
        // created empty and never filled.
        string desc;
        if (activeDesc.TryGetValue(type, out desc))
        {
            return desc;
        }
        return string.Empty;
    }

    public T GetActivityAttrib<T>(int type)
    {
        object rs;
        if (activeConfig.TryGetValue(type, out rs))
        {
            // The cast throws if T does not match the stored object's type; for reference types,
            // default(T) is null, which GetLhlsAttrib checks for.
            return (T)rs;
        }
        else
        {
            return default(T);
        }
    }

    public int GetLhlsAttrib(int level, string type)
    {
        // Returns 0 when the activity table, the level or the column is missing, so a missing
        // value cannot be told apart from a stored zero.
        Dictionary<int,Dictionary<string ,int>> config = this.GetActivityAttrib<Dictionary<int, Dictionary<string, int>>>(GlobalConst.ACTP_LHLS);
        if (config == null)
        {
            return 0;
        }
        Dictionary<string, int> lvConfig;
        if (config.TryGetValue(level, out lvConfig))
        {
            int val;
            if (lvConfig.TryGetValue(type, out val))
            {
                return val;
            }
        }
        return 0;
    }
}
