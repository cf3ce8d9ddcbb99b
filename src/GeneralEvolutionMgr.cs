/*
 * Loads evolution rows from a CSV config keyed by level, and answers what a general needs in order
 * to evolve. LoadConfig runs once after manager post-init and fills three structures. config maps
 * each row level to its star, quality, cash, type, vice-general and material data.
 * starAndQualityToMaxLevel maps star, then quality, to the level at which evolution happens.
 * evolutionLevelList keeps all row levels in ascending order. The ByStarAndQuality getters resolve
 * that level first and then read its row, and CanEvolution chains the state checks with the
 * resource checks, appending a failure reason to msg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using U2D.Mgrs;
using U2D.Kernel;
using U2D.Util;

/// <summary>
/// 武将进化管理器
/// </summary>
public class GeneralEvolutionMgr : BaseMgrSingleton<GeneralEvolutionMgr>
{

    #region 变量
    /// <summary>
    /// 文件名
    /// </summary>
    private string configFileName = "GeneralEvolution_csv";

    /// <summary>
    /// 创建配置表
    /// </summary>
    private Dictionary<int, Dictionary<string, object>> config;

    /// <summary>
    /// 达到该星和品质的武将的最大等级
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> starAndQualityToMaxLevel;

    /// <summary>
    /// Every row level in ascending order, used by the level-to-quality and level-to-star lookups
    /// to find the band a level falls in.
    /// </summary>
    private List<int> evolutionLevelList;
    #endregion 变量

    #region 构造

    /// <summary>
    /// 构造函数
    /// </summary>
    public GeneralEvolutionMgr() : base() { }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Registers the "OnPurchase" name that tryToBuyItem later passes to TrapUtil.Trap.
        TrapUtil.RegisterBeobserve("OnPurchase");

        // Loading is deferred to the mgrPostInit event, and LoadConfig unsubscribes itself there
        // so one subscription loads the table once.
        MgrSchedule.mgrPostInit += LoadConfig;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
    }

    #endregion 构造




    #region 加载配置表

    /// <summary>
    /// 加载配置
    /// </summary>
    private void LoadConfig()
    {
        MgrSchedule.mgrPostInit -= LoadConfig;

        // The collections are created before the read, so if the file cannot be read they are
        // empty rather than null, and the TryGetValue lookups return null or 0.
        config = new Dictionary<int, Dictionary<string, object>>();
        starAndQualityToMaxLevel = new Dictionary<int, Dictionary<int, int>>();
        this.evolutionLevelList = new List<int>();

        // 读表
        Hashtable _read = ReadFileMgr.ReadCsvConfig(configFileName, ".txt");
        if (_read == null)
            return;

        Dictionary<string, object> _info;
        Hashtable _v;
        int key;
        int star;
        int quality;
        string viceStr;
        string materialStr;
        foreach (DictionaryEntry _d in _read)
        {
            _info = new Dictionary<string, object>();
            // The row key is the level. It and the numeric cells go through int.Parse, so a
            // non-numeric cell throws FormatException and stops the load part way.
            _v = (Hashtable )_d.Value;

            // 等级
            key = int.Parse(_d.Key.ToString());
            // 星级
            star = int.Parse(_v["star"].ToString());
            _info.Add("star", star);
            // 品质
            quality = int.Parse(_v["quality"].ToString());
            _info.Add("quality", quality);
            // DealWithViceGeneral and DealWithMaterial add their keys only for non-empty cells, so
            // readers must check ContainsKey.
            viceStr = _v["needViceGeneral"].ToString();
            // 需要的副将信息
            this.DealWithViceGeneral(_info, viceStr);
            int needCash = int.Parse(_v["needCash"].ToString());
            _info.Add("needCash", needCash);
            materialStr = _v["material"].ToString();
            // 需要的材料信息
            this.DealWithMaterial(_info, materialStr);
            // 进化类型
            string charge = _v["type"].ToString();
            _info.Add("type", charge);

            config.Add(int.Parse((string)_d.Key), _info);
            // The row's level becomes the evolution level for its star and quality pair, and a
            // second row with the same pair makes Add throw ArgumentException.
            if (starAndQualityToMaxLevel.ContainsKey(star))
            {
                Dictionary<int, int> qualityToMaxLevel = starAndQualityToMaxLevel[star];
                qualityToMaxLevel.Add(quality, key);
            }
            else
            {
                Dictionary<int, int> qualityToMaxLevel = new Dictionary<int, int>();
                qualityToMaxLevel.Add(quality, key);
                starAndQualityToMaxLevel.Add(star, qualityToMaxLevel);
            }

            // 放择位置
            if (this.evolutionLevelList.Count == 0)
            {
                this.evolutionLevelList.Add(key);
            }
            else
            {
                // Finds the first entry greater than key and inserts there, keeping the list
                // ascending. For example, [20,60] with key 40 stops at index 1 and gives
                // [20,40,60]; an equal key goes after the existing copies.
                int indexTemp = 0;
                for (indexTemp = 0; indexTemp < this.evolutionLevelList.Count; indexTemp++)
                {
                    if (this.evolutionLevelList[indexTemp] > key)
                    {
                        break;
                    }
                }

                this.evolutionLevelList.Insert(indexTemp, key);
            }
        }

        // 补全表格中没有的点
        foreach (int starTemp in starAndQualityToMaxLevel.Keys)
        {
            Dictionary<int, int> qualityToMaxLevelTemp = starAndQualityToMaxLevel[starTemp];

            // maxLevel carries the highest level seen so far in QUALITY_LIST order, so a quality
            // with no row inherits it, or 0 if nothing came before. For example, if the list runs
            // 1,2,3 and star 3 has rows only for quality 1 at 20 and quality 3 at 40, quality 2
            // gets 20.
            int maxLevel = 0;
            for (int i = 0; i < GsConst.QUALITY_LIST.Length; i++)
            {
                int qualityTemp = GsConst.QUALITY_LIST[i];
                // 最高品质特殊处理
                if (qualityTemp == 5)
                {
                    // Quality 5 is set to 150 without touching maxLevel, and a row that already
                    // gave quality 5 for this star makes this Add throw.
                    qualityToMaxLevelTemp.Add(qualityTemp, 150);
                    continue;
                }

                if (qualityToMaxLevelTemp.ContainsKey(qualityTemp))
                {
                    if (maxLevel < qualityToMaxLevelTemp[qualityTemp])
                    {
                        maxLevel = qualityToMaxLevelTemp[qualityTemp];
                    }
                }
                else
                {
                    qualityToMaxLevelTemp.Add(qualityTemp, maxLevel);
                }
            }

             
        }
   }


    /// <summary>
    /// 处理地理位置副武将信息
    /// </summary>
    /// <param name="info">所有信息</param>
    /// <param name="viceStr">地理位置和数量的信息</param>
    private void DealWithViceGeneral(Dictionary<string, object> info, string viceStr)
    {
        // An empty cell leaves no needViceGeneral key, so getGeneralByLevel returns null for that
        // level.
        if (viceStr == null || viceStr.Length == 0)
        {
            return;
        }

        Dictionary<int, List<int>> needViceGeneral = new Dictionary<int, List<int>>();
        // 武将，地理1*1,地理2*1
        string[] viceList = viceStr.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string viceSigle in viceList)
        {
            // 武将id,地理没*数量
            string[] viceTemp = viceSigle.Split(new string[] { "*" }, StringSplitOptions.RemoveEmptyEntries);
            // Entries without exactly one '*' or exactly one ',' are skipped, but a non-numeric
            // part still makes int.Parse throw.
            if (viceTemp == null || viceTemp.Length != 2)
            {
                continue;
            }

            // 单种武将的信息
            // 武将id,地理位置
            string[] viceIdAndLocation = viceTemp[0].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (viceIdAndLocation == null || viceIdAndLocation.Length != 2)
            {
                continue;
            }

            int viceGeneralClassId = int.Parse(viceIdAndLocation[0]);
            // 地理位置
            int location = int.Parse(viceIdAndLocation[1]);
            int needVicceGeneralNum = int.Parse(viceTemp[1]);
            // Entries with the same location are appended to one flat list as id,count,id,count,
            // which CheckMaterial reads two at a time.
            if (needViceGeneral.ContainsKey(location))
            {
                List<int> viceGeneralInfo = needViceGeneral[location];
                viceGeneralInfo.Add(viceGeneralClassId);
                viceGeneralInfo.Add(needVicceGeneralNum);
            }
            else
            {
                List<int> viceGeneralInfo = new List<int>(4);
                viceGeneralInfo.Add(viceGeneralClassId);
                viceGeneralInfo.Add(needVicceGeneralNum);
                needViceGeneral.Add(location, viceGeneralInfo);
            }
        }

        info.Add("needViceGeneral", needViceGeneral);
    }

    /// <summary>
    /// 处理材料
    /// </summary>
    /// <param name="info"></param>
    /// <param name="materialStr"></param>
    private void DealWithMaterial(Dictionary<string, object> info, string materialStr)
    {
        // An empty cell leaves no material key, so getMaterialByLevel returns null for that level.
        if (materialStr == null || materialStr.Length == 0)
        {
            return;
        }

        Dictionary<int, int> material = new Dictionary<int, int>();
        // 材料1*数量+材料2*数量
        string[] matarialList = materialStr.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string singleMaterial in matarialList)
        {
            // 材料名字*数量
            string[] singleMaterialTemp = singleMaterial.Split(new string[] { "*" }, StringSplitOptions.RemoveEmptyEntries);
            if (singleMaterialTemp == null || singleMaterialTemp.Length != 2)
            {
                continue;
            }

            // 单种材料的信息
            // 材料名字，需要的数量
            string materialName = singleMaterialTemp[0];
            // Names are resolved through ItemMgr at load time, so the stored keys are class ids,
            // not names.
            int classId = ItemMgr.Instance.getClassIdByName(materialName);
            int needMaterialNum = int.Parse(singleMaterialTemp[1]);

            material.Add(classId, needMaterialNum);
        }

        info.Add("material", material);
    }

   

    /// <summary>
    /// 根据星级和品质获取该武将最大等级
    /// </summary>
    /// <param name="star"></param>
    /// <param name="quality"></param>
    public int GetMaxLevelByStarAndQuality(int star, int quality)
    {        
        // An unknown star falls back to star 3's table. The quality must be present in the chosen
        // table, or the indexer throws KeyNotFoundException, and so does a missing star 3.
        if (!starAndQualityToMaxLevel.ContainsKey(star))
        {
            star = 3;
        }

        Dictionary<int, int> tempDic = starAndQualityToMaxLevel[star];
        int maxLevel = tempDic[quality];

        return maxLevel;
    }

    /// <summary>
    /// 根据星级和品质获取该武将的进化类型
    /// </summary>
    /// <param name="star"></param>
    /// <param name="quality"></param>
    /// <returns></returns>
    public string GetEvolutionTypeByStarAndQuality(int star, int quality)
    {
        // The type comes from the row at the pair's evolution level, and it is null when no row
        // has that level, such as a filled-in 0.
        int maxLevel = GetMaxLevelByStarAndQuality(star, quality);

        return GetEvolutionTypeByLevel(maxLevel);
    }

    public string GetEvolutionTypeByLevel(int level)
    {
        Dictionary<string, object> info = null;
        if (!config.TryGetValue(level, out info))
        {
            return null;
        }

        return (string)info["type"];
    }

    public Dictionary<int, int> getMaterialByStarAndQuality(int star, int quality)
    {
        int maxLevel = GetMaxLevelByStarAndQuality(star, quality);
        
        return getMaterialByLevel(maxLevel);
    }

    /// <summary>
    /// 根据等级查材料表
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public Dictionary<int, int> getMaterialByLevel(int level)
    {
        Dictionary<string, object> info = null;
        if (!config.TryGetValue(level, out info))
        {
            return null;
        }

        if (info.ContainsKey("material"))
        {
            Dictionary<int, int> material = (Dictionary<int, int>)info["material"];
            // Returns a copy, so callers can change the result without altering config.
            return new Dictionary<int, int>(material);
        }

        return null;
    }

    /// <summary>
    /// 根据星级和品质查对应的副将数据
    /// </summary>
    /// <param name="star"></param>
    /// <param name="quality"></param>
    public Dictionary<int, List<int>> getGeneralByStarAndQuality(int star, int quality)
    {
        int maxLevel = GetMaxLevelByStarAndQuality(star, quality);

        return getGeneralByLevel(maxLevel);
    }

    public Dictionary<int, List<int>> getGeneralByLevel(int level)
    {
        Dictionary<string, object> info = null;
        if (!config.TryGetValue(level, out info))
        {
            return null;
        }

        if (info.ContainsKey("needViceGeneral"))
        {
            Dictionary<int, List<int>> needViceGeneral = (Dictionary<int, List<int>>)info["needViceGeneral"];
            // Only the outer dictionary is copied. Its lists are the same objects held in config,
            // so editing them changes the loaded data.
            return new Dictionary<int, List<int>>(needViceGeneral);
        }

        return null;
    }


     /// <summary>
    /// 根据星级和品质查需要的金币数
    /// </summary>
    /// <param name="star"></param>
    /// <param name="quality"></param>
    public int getNeedCashByStarAndQuality(int star, int quality)
    {
        int maxLevel = GetMaxLevelByStarAndQuality(star, quality);

        return getNeedCashByLevel(maxLevel);
    }

    /// <summary>
    /// 根据等级查需要的金币
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int getNeedCashByLevel(int level)
    {
        Dictionary<string, object> info = null;
        if (!config.TryGetValue(level, out info))
        {
            // A level with no row costs 0.
            return 0;
        }

        int needCash = (int)info["needCash"];
        return needCash;
    }


    /// <summary>
    /// 是否可以进化
    /// </summary>
    /// <param name="general"></param>
    /// <param name="msg"></param>
    /// <param name="viceGeneralIds"></param>
    /// <returns></returns>
    public bool CanEvolution(ShowGeneral general, StringBuilder msg, int[] viceGeneralIds)
    {
        // State checks run before resource checks, and each check appends only its own reason
        // before returning, so msg holds the first failure.
        if (!this.CanGeneralEvolution(general, msg))
        {
            return false;
        }

        if (!this.CheckMaterial(general, msg, viceGeneralIds))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 是否可以进化
    /// </summary>
    /// <param name="general"></param>
    /// <param name="msg"></param>
    /// <returns></returns>
    public bool CanGeneralEvolution(ShowGeneral general, StringBuilder msg)
    {
        int level = general.level;
        // A general at level 150 or quality 5 is stopped before any table lookup, so
        // GetMaxLevelByStarAndQuality is never asked for quality 5 here.
        if (level >= 150)
        {
            msg.Append("目前已是最大进化星级,不能再进化");
            return false;
        }
        else if (general.quality == 5)
        {
            msg.Append("目前已是最大进化星级,不能再进化");
            return false;
        }

        int maxLevel = GetMaxLevelByStarAndQuality(general.star, general.quality);
        // The general must sit exactly at its evolution level. A lower or higher level fails, with
        // that level in the message.
        if (level != maxLevel)
        {
            msg.Append(string.Format("等级未达到{0}级，无法进化", maxLevel));
            return false;
        }

        // 经验值完整度 >= 100%
        if (general.exp < general.expToNextLevel)
        {
            msg.Append("经验未达到100%，无法进化");
            return false;
        }

        // maxLevel can be a filled-in value that has no row of its own, and this rejects it before
        // config[level] is indexed.
        if (!config.ContainsKey(level))
        {
            msg.Append("经验还未达到最大等级的100%，无法进化");
            return false;
        }

        // The row's star and quality are minimums, so a general at or above both passes.
        Dictionary<string, object> evolutionInfo = config[level];
        // 判断星级
        if ((int)evolutionInfo["star"] > general.star)
        {
            msg.Append("武将当前星级不符，无法进化");
            return false;
        }

        // 判断品质
        if ((int)evolutionInfo["quality"] > general.quality)
        {
            msg.Append("武将当前品质不符，无法进化");
            return false;
        }


        return true;
    }

    /// <summary>
    /// 材料检测
    /// </summary>
    /// <param name="general"></param>
    /// <param name="msg"></param>
    /// <param name="viceGeneralIds"></param>
    /// <returns></returns>
    public bool CheckMaterial(ShowGeneral general, StringBuilder msg, int[] viceGeneralIds)
    {
        // All costs are read from the row at the general's current level, which
        // CanGeneralEvolution requires to equal the evolution level.
        int level = general.level;

        // 判断金币是否足够
        int needCash = getNeedCashByLevel(level);
        if (needCash > MeMgr.Instance.GetMe().GetFEconomy().Cash)
        {
            msg.Append("粮草不足");
            return false;
        }

        // 判断副将是否足够
        Dictionary<int, List<int>> needViceGeneral = getGeneralByLevel(level);
        // Sums the count at every odd index of each location's list. For example, {2:
        // [1001,1,1002,2]} needs 3 vice generals.
        int needViceGeneralNum = 0;
        if (needViceGeneral != null)
        {
            foreach (int location in needViceGeneral.Keys)
            {
                List<int> info = needViceGeneral[location];
                for (int i = 0; i < info.Count; i+=2)
                {
                    needViceGeneralNum += info[i + 1];
                }
            }
        }

        if (needViceGeneral != null)
        {
            // At least as many ids as the summed count must be supplied, and every supplied id
            // must resolve through GeneralMgr.getGeneralById. A null card fails the check.
            if (needViceGeneralNum > viceGeneralIds.Length)
            {
                msg.Append("材料不够！");
                return false;
            }

            for (int i = 0; i < viceGeneralIds.Length; i++)
            {
                int id = viceGeneralIds[i];
                SgmrzGeneral card = GeneralMgr.Instance.getGeneralById(id);
                if (card == null)
                {
                    msg.Append("材料不够！");
                    return false;
                }
            }
        }

        // 判断材料是否足够
        Dictionary<int, int> material = getMaterialByLevel(level);
        // The player must hold at least the row's amount of each class id, and a missing or empty
        // material table passes.
        if (material != null && material.Count > 0)
        {
            foreach (KeyValuePair<int, int> kv in material)
            {
                int classId = kv.Key;
                int needNum = kv.Value;
                int haveNum = ItemMgr.Instance.GetItemAmount(classId);
                if (haveNum < needNum)
                {
                    msg.Append("材料不够！");
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Counts how often classId appears in the list, and returns 0 for an empty list.
    /// </summary>
    private int GetChargeNum(int classId, List<int> chargeClassIdList)
    {
        int num = 0;

        foreach (int classIdTemp in chargeClassIdList)
        {
            if (classIdTemp == classId)
            {
                ++num;
            }
        }

        return num;
    }


    public int[] GetMaterialIds()
    {
        // Returns a new array of five zeros.
        int[] result = new int[5];
        return result;
    }

    /// <summary>
    /// 根据等级查阵图品质
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetMonsterQualityByLevel(int level)
    {
        // Each row level closes a band that starts just above the previous row level. For example,
        // with rows at [20,40,60], level 10 or 20 reads row 20, level 30 or 40 reads row 40, and
        // level 70 returns 5. The list must hold at least one level, or indexing [0] throws.
        if (level <= this.evolutionLevelList[0])
        {
            return (int)this.config[this.evolutionLevelList[0]]["quality"];
        }
        else if (level > this.evolutionLevelList[this.evolutionLevelList.Count - 1])
        {
            return 5;
        }
        else
        {
            for (int i = 0; i < this.evolutionLevelList.Count - 1; i++)
            {
                int temp = this.evolutionLevelList[i];
                int next = this.evolutionLevelList[i + 1];
                if (temp < level && next >= level)
                {
                    return (int)config[next]["quality"];
                }
            }
        }

        return 1;
    }

    /// <summary>
    /// 根据等级查阵图星级
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetGeneralStarByLevel(int level)
    {
        // Uses the same bands as GetMonsterQualityByLevel but reads star. For example, with rows
        // at [20,40,60], level 50 reads row 60's star, and any level above 60 returns 1.
        if (level <= this.evolutionLevelList[0])
        {
            return (int)this.config[this.evolutionLevelList[0]]["star"];
        }
        else if (level > this.evolutionLevelList[this.evolutionLevelList.Count - 1])
        {
            return 1;
        }
        else
        {
            for (int i = 0; i < this.evolutionLevelList.Count - 1; i++)
            {
                int temp = this.evolutionLevelList[i];
                int next = this.evolutionLevelList[i + 1];
                if (temp < level && next >= level)
                {
                    return (int)config[next]["star"];
                }
            }
        }

        return 1;
    }

    public void tryToBuyItem(int classId, int needGoldCoin, int num)
    {
        // Only gold coins are compared with needGoldCoin. When they are short, the recharge dialog
        // opens and nothing is sent.
        int myGoldCoin = MeMgr.Instance.GetMe().GetFEconomy().GoldCoin;
        if (myGoldCoin < needGoldCoin)
        {
            GlobalFunction.ShowChongZhiCfmDlg(string.Empty);
            return;
        }
        ItemData item = LoadObjectMgr.Instance.GetObjectData<ItemData>(classId);
        // Passes the item name, the count and the per-unit price to the "OnPurchase" name
        // registered in Init. A num of 0 gives Infinity or NaN from the double division rather
        // than an exception.
        TrapUtil.Trap("OnPurchase", item.Name, num, (double)needGoldCoin / (double)num);
        // The request is sent only after the gold check passes and the trap call returns.
        CommunicateMgr.Instance.SendMessage(10223, classId, num, 2);
    }
    #endregion 加载配置表
}
