/*
 * Runs an 8x8 match-three board of runes for a combat room. It chooses per-class spawn weights by
 * combat type and fills the board from saved state, a guide layout or at random. It then finds
 * runs of three or more matching runes along rows and columns and resolves swaps and skills:
 * matched runes are destroyed, survivors fall, the top row refills, and this repeats until no run
 * is left. The board itself, the map of legal swaps and the refresh flag live in BaseCombatRoom,
 * while this singleton keeps only lookup tables and guide layouts. Results go to ShowRuneMgr
 * through the Send methods. Run scans mark runes as checked and must be followed by
 * CleanAllCollisionChecked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Kernel;
using U2D.Model.Feature.Common;

/// <summary>
/// Cells are indexed as y * 8 + x throughout, and most methods read and write the room's rune array
/// in place, so an index here always means a slot in cob.GetRuneList().
/// </summary>
public class RuneMgr : BaseMgrSingleton<RuneMgr>
{
    /// <summary>
    /// Maps a class id to its polar by array position. Slot 0 is empty, so ids 1..12 index
    /// directly: 6 and 7 are both ATTACK, 9 and 10 both SOLDIERS, and 8 is UNIVERSAL.
    /// </summary>
    static string[] classId2RunePolar = new string[] { string.Empty, KeysConst.Polar.METAL,KeysConst.Polar.WOOD,KeysConst.Polar.WATER,KeysConst.Polar.FIRE,KeysConst.Polar.EARTH,
        KeysConst.Polar.ATTACK,KeysConst.Polar.ATTACK,KeysConst.Polar.UNIVERSAL,KeysConst.Polar.SOLDIERS,KeysConst.Polar.SOLDIERS,
        KeysConst.Polar.SIEGE,KeysConst.Polar.NOPOLAR};

    /// <summary>
    /// Class ids 1..12 in order. Every weight array is built parallel to it, so weightArr[i] is the
    /// weight for class id i + 1. It is filled in Init, and the weight methods index it, so they
    /// need Init to have run first.
    /// </summary>
    private int[] runeClassIdArr = null;
    /// <summary>
    /// Both board sizes are 8. Several helpers use one constant where the other would be expected,
    /// and they agree only because the two are equal.
    /// </summary>
    private const int row = 8;//符文的行
    private const int column = 8;//符文的列
    /// <summary>
    /// Shortest run that counts as a collision; a run of two is never reported.
    /// </summary>
    private const int minCount = 3;

    /// <summary>
    /// Polar or rune name to class id. It is built after all managers post-init, or lazily by
    /// getClassIdByName, from rune data of object type 5.
    /// </summary>
    private Dictionary<String, int> nameToClassId = null;

    /// <summary>
    /// Guide layouts keyed by row 0..7, each value holding the 8 class ids of that row.
    /// </summary>
    private Dictionary<int, int[]> gc1RuneConfig = null;
    private Dictionary<int, int[]> gc2RuneConfig = null;

    private string gc1RuneConfigName = "InitGuideRune1_csv";
    private string gc2RuneConfigName = "InitGuideRune2_csv";

    /// <summary>
    /// Order matters: runeClassIdArr must exist before any weight method runs, and the guide
    /// layouts are read eagerly here.
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitRuneClassIdArr();
        InitGuideRuneConfig();
        // The name table is built after every manager has initialised; setNameToClassId removes
        // this handler itself, so it runs once.
        MgrSchedule.mgrPostInit += setNameToClassId;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    private void InitGuideRuneConfig()
    {
        gc1RuneConfig = new Dictionary<int, int[]>();
        ReadCreateRuneInfo(gc1RuneConfigName, gc1RuneConfig);
        gc2RuneConfig = new Dictionary<int, int[]>();
        ReadCreateRuneInfo(gc2RuneConfigName, gc2RuneConfig);
    }

    /// <summary>
    /// Fills config from a csv table whose rows are keyed by integer and whose columns are named
    /// "0".."7". A missing column or a non-numeric cell throws, and a repeated row key throws from
    /// Dictionary.Add. When the file yields no table, the dictionary is left empty.
    /// </summary>
    private void ReadCreateRuneInfo(string fileName, Dictionary<int, int[]> config)
    {
        Hashtable configTable = ReadFileMgr.ReadCsvConfig(fileName, ".txt");
        if (configTable == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in configTable)
        {
            int key = int.Parse(entry.Key.ToString());
            Hashtable rowTable = (Hashtable)entry.Value;
            int[] values = new int[8];
            for (int i = 0; i < values.Length; i++)
            {
                string value = rowTable[i.ToString()].ToString();
                values[i] = int.Parse(value);
            }
            // Each value holds exactly 8 ints, one per column, which is what InitGuideRune's inner
            // loop reads.
            config.Add(key, values);
        }
    }

    /// <summary>
    /// Picks a weight scheme from the room's combat type; background rooms and any unlisted type
    /// share the default scheme.
    /// </summary>
    public void dealWithRuneWeight(BaseCombatRoom cob)
    {
        int combatType = cob.GetCombatType();
        switch (combatType)
        {
            case BaseCombatRoom.DJWS_PUBLIC:
            case BaseCombatRoom.DJWS_PROTECT:
            case BaseCombatRoom.DJWS_LEADER:
            case BaseCombatRoom.DJWS_REWARD:
                DjwsRuneWeightAfter10(cob);
                break;
            case BaseCombatRoom.BACKGOURND:
                DefaultRuneWeight(cob);
                break;
            case BaseCombatRoom.GuideCombat1:
                GuideCombat1RuneWeight(cob);
                break;
            case BaseCombatRoom.GuideCombat2:
            case BaseCombatRoom.GuideCombat3:
                GuideCombat2And3RuneWeight(cob);
                break;
            default:
                DefaultRuneWeight(cob);
                break;
        }
    }

    /// <summary>
    /// Fixed weights: classes 1..5 get 100 each, class 6 gets 5, class 7 gets 40, and classes 8..12
    /// get 0. Of the 545 total, each of the first five classes therefore takes about 18.3%.
    /// </summary>
    private void DefaultRuneWeight(BaseCombatRoom cob)
    {
        int[] weightArr = new int[runeClassIdArr.Length];
        int i = 0;
        for (i = 0; i < 5; i++)
        {
            weightArr[i] = 100;
        }
        weightArr[5] = 5;
        weightArr[6] = 40;
        for (i = 7; i < weightArr.Length; i++)
        {
            weightArr[i] = 0;
        }
        // The same array is given as both the initial and the current weights.
        cob.SetInitRuneWeights(runeClassIdArr, weightArr);
        cob.SetRuneWeights(runeClassIdArr, weightArr);
    }

    /// <summary>
    /// Weights elements by how much the player's generals need each polar. Needed polars take the
    /// largest configured values, and classes 6 and 7 come from the config. It falls back to
    /// DjwsRuneWeightAfter10 when there is no player or the level config lacks either weight table.
    /// </summary>
    private void DjwsRuneWeightBefore10(BaseCombatRoom cob)
    {
        int[] weightArr = new int[runeClassIdArr.Length];
        int level = cob.GetDungeonLevel();
        SgmrzCombatPlayer player = cob.GetCombatPlayer();
        if (player == null)
        {
            DjwsRuneWeightAfter10(cob);
            return;
        }
        // Config id is the DJWS_PUBLIC constant with the dungeon level appended as text.
        string configId = string.Format("{0}{1}", BaseCombatRoom.DJWS_PUBLIC, level);
        Hashtable info = DugeonConfigMgr.Instance.readCongfigInfo(configId);
        if (!info.ContainsKey("runeWeightByNeed") || !info.ContainsKey("runeWeightByClassId"))
        {
            DjwsRuneWeightAfter10(cob);
            return;
        }
        Dictionary<int, int> needWeight = (Dictionary<int, int>)info["runeWeightByNeed"];
        Dictionary<int, int> classNameWeight = (Dictionary<int, int>)info["runeWeightByClassId"];

        Dictionary<string, int> needPolarHot = new Dictionary<string, int>();
        List<SgmrzCombatGeneral> all = player.GetAllCombatGeneral();
        // With no generals, every element gets the mean of all need weights. For example, need
        // weights 50, 40, 30, 20 and 10 give total 150 over 5 entries, so each element gets 30.
        if (all == null || all.Count == 0)
        {
            int total = 0;
            foreach (int itTotal in needWeight.Values)
            {
                total += itTotal;
            }
            int avg = total / needWeight.Count;
            for (int i = 0; i < 5; i++)
            {
                weightArr[i] = avg;
            }
            weightArr[5] = classNameWeight[6];
            weightArr[6] = classNameWeight[7];
            for (int i = 7; i < weightArr.Length; i++)
            {
                weightArr[i] = 0;
            }
            cob.SetInitRuneWeights(runeClassIdArr, weightArr);
            cob.SetRuneWeights(runeClassIdArr, weightArr);
            return;
        }
        // Sums, per polar, the need values of each general's first active skill (slot 0), so a
        // polar needed by several generals ranks higher.
        foreach (SgmrzCombatGeneral gc in all)
        {
            CombatActiveSkill skill1 = gc.GetSkillByPos<CombatActiveSkill>(0);
            Dictionary<string, int> needPolar = skill1.NeedPolarValue;
            foreach (string itPolar in needPolar.Keys)
            {
                int val = needPolar[itPolar];
                if (needPolarHot.ContainsKey(itPolar))
                {
                    val += needPolarHot[itPolar];
                }
                needPolarHot[itPolar] = val;
            }
        }
        // Sorted by total need, highest first. Ties are averaged below, so their order among
        // themselves does not change any weight. The list must hold at least one polar, or list[0]
        // below throws.
        List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>(needPolarHot);
        //对hashtable的value排序（按数量排序）
        list.Sort((KeyValuePair<string, int> s1, KeyValuePair<string, int> s2) =>
        {
            return s2.Value - s1.Value;
        });
        //得到降序排序的符文颜色列表
        List<string> polarList = new List<string>();
        List<List<string>> equalsPolar = new List<List<string>>();
        // Groups polars with equal totals into tiers, kept in descending order. The first item
        // always opens a new tier because equalsPolar starts empty.
        int compareValue = list[0].Value;
        foreach (KeyValuePair<string, int> item in list)
        {
            polarList.Add(item.Key);
            if (compareValue == item.Value && equalsPolar.Count > 0)
            {
                List<string>AddTo = equalsPolar[equalsPolar.Count - 1];
                AddTo.Add(item.Key);
            }
            else
            {
                List<string> addItem = new List<string>();
                addItem.Add(item.Key);
                equalsPolar.Add(addItem);
                compareValue = item.Value;
            }
        }
        // Polars from GsConst.POlAR_LIST that no skill needs; they share whatever need weights
        // remain after the tiers.
        List<string> unUsePolar = new List<string>();
        for (int i = 0; i < GsConst.POlAR_LIST.Length; i++)
        {
            if (polarList.Contains(GsConst.POlAR_LIST[i]))
            {
                continue;
            }
            unUsePolar.Add(GsConst.POlAR_LIST[i]);
        }

        // Need weights ranked 1..5 are handed out in this order, highest-need tier first.
        List<int> unUseValueList = new List<int>();
        unUseValueList.Add(needWeight[1]);
        unUseValueList.Add(needWeight[2]);
        unUseValueList.Add(needWeight[3]);
        unUseValueList.Add(needWeight[4]);
        unUseValueList.Add(needWeight[5]);
        // Each tier takes one ranked value per member and averages them. For example, totals WOOD
        // 6, FIRE 6 and METAL 3 with weights 50, 40, 30, 20, 10 give WOOD and FIRE (50+40)/2 = 45
        // and METAL 30, leaving 20 and 10. More than five needed polars would empty the list and
        // throw.
        foreach (List<string> itEquals in equalsPolar)
        {
            int valTotal = 0;
            for (int i = 0; i < itEquals.Count; i ++)
            {
                int itVal = unUseValueList[0];
                unUseValueList.RemoveAt(0);
                valTotal += itVal;
            }
            int avg = (valTotal / itEquals.Count);
            foreach (string itPolar in itEquals)
            {
                int classId = getClassIdByName(itPolar);
                weightArr[classId - 1] = avg;
            }
        }

        // The leftover ranked values are averaged over the unneeded polars; in the example, two
        // unneeded polars would each get (20+10)/2 = 15. When every polar is needed, the leftovers
        // are dropped.
        if (unUsePolar.Count > 0)
        {
            int total = 0;
            foreach (int itTotal in unUseValueList)
            {
                total += itTotal;
            }
            int avg = total / unUsePolar.Count;
            foreach (string itPolar in unUsePolar)
            {
                int classId = getClassIdByName(itPolar);
                weightArr[classId - 1] = avg;
            }
        }

        // Slots 5 and 6 are class ids 6 and 7, taken from the class-id table; every other class
        // gets 0.
        weightArr[5] = classNameWeight[6];
        weightArr[6] = classNameWeight[7];
        for (int i = 7; i < weightArr.Length; i++)
        {
            weightArr[i] = 0;
        }
        cob.SetInitRuneWeights(runeClassIdArr, weightArr);
        cob.SetRuneWeights(runeClassIdArr, weightArr);
    }

    /// <summary>
    /// Uses the level's "runeWeight" table keyed by class id, where an absent id gets 0. Without
    /// that table, each element gets 100 plus a draw from the room's FRandom, class 6 gets 5 and
    /// class 7 gets 50.
    /// </summary>
    private void DjwsRuneWeightAfter10(BaseCombatRoom cob)
    {
        int[] weightArr = new int[runeClassIdArr.Length];
        int level = cob.GetDungeonLevel();
        string configId = string.Format("{0}{1}", BaseCombatRoom.DJWS_PUBLIC, level);
        Hashtable info = DugeonConfigMgr.Instance.readCongfigInfo(configId);
        int i = 0;
        if (info.ContainsKey("runeWeight"))
        {
            Dictionary<int, int> classNameWeight = (Dictionary<int, int>)info["runeWeight"];
            for (i = 0; i < weightArr.Length; i++)
            {
                if (classNameWeight.ContainsKey(i + 1))
                {
                    weightArr[i] = classNameWeight[i + 1];
                }
                else
                {
                    weightArr[i] = 0;
                }
            }
            cob.SetInitRuneWeights(runeClassIdArr, weightArr);
            cob.SetRuneWeights(runeClassIdArr, weightArr);
            return;
        }
        // Random draws come from the room's own generator rather than a shared one.
        for (i = 0; i < 5; i++)
        {
            weightArr[i] = 100 + cob.GetFRandom().Random(20);
        }
        weightArr[5] = 5;
        weightArr[6] = 50;
        for (i = 7; i < weightArr.Length; i++)
        {
            weightArr[i] = 0;
        }
        cob.SetInitRuneWeights(runeClassIdArr, weightArr);
        cob.SetRuneWeights(runeClassIdArr, weightArr);
        return;
    }

    /// <summary>
    /// Only classes 1..5 can spawn, with equal weight 1 each.
    /// </summary>
    private void GuideCombat1RuneWeight(BaseCombatRoom room)
    {
        int[] weightArr = new int[runeClassIdArr.Length];
        int i = 0;
        for (i = 0; i < 5; i++)
        {
            weightArr[i] = 1;
        }
        for (; i < weightArr.Length; i++)
        {
            weightArr[i] = 0;
        }
        room.SetInitRuneWeights(runeClassIdArr, weightArr);
        room.SetRuneWeights(runeClassIdArr, weightArr);
    }

    /// <summary>
    /// Classes 1..5 only, weighted 1, 3, 3, 1, 1: classes 2 and 3 each take 3 of 9, a third apiece.
    /// </summary>
    private void GuideCombat2And3RuneWeight(BaseCombatRoom room)
    {
        int[] weightArr = new int[runeClassIdArr.Length];
        weightArr[0] = 1;
        weightArr[1] = 3;
        weightArr[2] = 3;
        weightArr[3] = 1;
        weightArr[4] = 1;
        for (int i = 5; i < weightArr.Length; i++)
        {
            weightArr[i] = 0;
        }
        room.SetInitRuneWeights(runeClassIdArr, weightArr);
        room.SetRuneWeights(runeClassIdArr, weightArr);
    }

    public void InitRuneClassIdArr()
    {
        runeClassIdArr = new int[]{1,2,3,4,5,
                                    6,7,8,9,10,
                                    11,12};
    }

    /// <summary>
    /// Builds a fresh board. With saved rune data it restores that layout, otherwise it fills
    /// randomly. The board is then rerolled until it has no ready-made run and at least one legal
    /// swap. It is sent at once, or flagged so CheckRuneRefresh sends it later.
    /// </summary>
    public void InitRune(bool refreshImmediately, Hashtable runeInfo, BaseCombatRoom cob)
    {
        cob.ClearAllRunes();
        if (runeInfo != null && runeInfo.Count != 0)
        {
            InitRuneByConfig(runeInfo, cob);
        }
        else
        {
            InitRuneRandom(cob);
        }
        // Runs even on a restored layout, so any run already in the saved data is rerolled.
        RemoveCanDestroyRune(cob, runeInfo);
        if (refreshImmediately)
        {
            SendRuneList(cob);
        }
        else
        {
            cob.IsRefreshRune = true;
        }
    }

    /// <summary>
    /// Guide layouts are stored row by row, as the files' "row" key says: config[y][x] is the class
    /// id at row y, column x. All 8 rows 0..7 must be present. A guide fixed layout still passes
    /// through RemoveCanDestroyRune, so it can be rerolled.
    /// </summary>
    public void InitGuideRune(bool refreshImmediately, Hashtable runeInfo, BaseCombatRoom cob)
    {
        int combatType = cob.GetCombatType();
        Dictionary<int, int[]> config = null;
        if (combatType == BaseCombatRoom.GuideCombat1)
        {
            config = gc1RuneConfig;
        }
        else
        {
            config = gc2RuneConfig;
        }
        // Without a guide layout this falls back to a normal random board.
        if (config == null)
        {
            InitRune(refreshImmediately, null, cob);
            return;
        }
        cob.ClearAllRunes();
        int index = 0;
        int classId = 0;
        for (int clo = 0; clo < 8; clo++)
        {
            int[] arr = config[clo];
            for (int raw = 0; raw < 8; raw++)
            {
                // BuildIndex takes (x, y). Here "clo" is the row key and "raw" the column inside
                // that row's array.
                index = this.BuildIndex(raw, clo);
                classId = arr[raw];
                Rune rune = cob.CreateRune(index, classId, true);
                cob.SetRuneList(index, rune);
            }
        }

        RemoveCanDestroyRune(cob, runeInfo);
        if (refreshImmediately)
        {
            SendRuneList(cob);
        }
        else
        {
            cob.IsRefreshRune = true;
        }
    }

    /// <summary>
    /// Saved data is keyed by int cell index, with "classId" and "status" per cell. Status 4..64 is
    /// put on the rune and the rune is listed in RuneStatusList. Status 128..512 is put on the
    /// board cell. Any other nonzero status is ignored.
    /// </summary>
    private void InitRuneByConfig(Hashtable runeInfo, BaseCombatRoom cob)
    {
        int pos;
        List<Rune> statusList = cob.RuneStatusList;
        for (int raw = 0; raw < 8; raw++)
        {
            for (int clo = 0; clo < 8; clo++)
            {
                pos = BuildIndex(raw, clo);
                Hashtable posValue = (Hashtable)runeInfo[pos];
                if (posValue != null && posValue.Count != 0)
                {
                    int classId = (int)posValue["classId"];
                    Rune rune = cob.CreateRune(pos, classId, true);
                    cob.SetRuneList(pos, rune);
                    int status = (int)posValue["status"];
                    if (status != 0)
                    {
                        if (status >= 4 
                            && status <= 64)
                        {
                            SpecialEffectMgr.Instance.SetStatus(rune, status);
                            statusList.Add(rune);
                        }
                        else if (status >= 128 
                            && status <= 512)
                        {
                            cob.SetStatusInChessboardByIndex(pos, status);
                        }
                    }
                }
                else
                {
                    // A cell with no saved entry gets a rune from the room's current create
                    // parameter instead of a fixed class.
                    cob.CreateRune(pos, cob.GetRuneCreatePara(), true);
                }
            }
        }
    }

    /// <summary>
    /// Fills all 64 cells between BeginInitCreateRune and EndInitCreateRune, which bracket the
    /// room's initial creation.
    /// </summary>
    private void InitRuneRandom(BaseCombatRoom cob)
    {
        cob.BeginInitCreateRune();
        int pos;
        for (int raw = 0; raw < 8; raw++)
        {
            for (int clo = 0; clo < 8; clo++)
            {
                pos = BuildIndex(raw, clo);
                cob.CreateRune(pos, -3, true);
            }
        }
        cob.EndInitCreateRune();
    }

    /// <summary>
    /// Loops until the board has no run and at least one swap that makes a run. Each run found is
    /// rerolled cell by cell and the board rescanned. A board with no run but also no useful swap
    /// is cleared and refilled at random.
    /// </summary>
    private void RemoveCanDestroyRune(BaseCombatRoom cob, Hashtable runeInfo)
    {
        int pos;
        Rune[] runeList = cob.GetRuneList();
        while (true)
        {
            List<CollisionInfo> collisionList = CheckCollision(cob.GetRuneList());
            if (collisionList == null || collisionList.Count == 0)
            {
                // Status effects from config are applied each time the board is found free of
                // runs, before the swap test.
                SpecialEffectMgr.Instance.CreateStatusByConfig(cob, runeInfo);
                // This also stores the room's AllCollisionInfo, which SwitchRune later uses to
                // decide whether a swap is legal.
                if (IsHasCollisionWhenSwitch(false, cob) == false)
                {
                    cob.ClearAllRunes();
                    InitRuneRandom(cob);
                    continue;
                }
                break;
            }
            // A run starts at its first (leftmost or topmost) cell, so stepping count times along
            // map.dir visits exactly its cells.
            foreach (CollisionInfo map in collisionList)
            {
                pos = map.index;
                int count = map.count;
                for (int i = 1; i <= count; i++)
                {
                    if (runeList[pos] == null)
                    {
                        runeList[pos] = cob.CreateRune(pos, cob.GetRuneCreatePara(), true);
                    }
                    else
                    {
                        Rune rune = runeList[pos];
                        rune.DestroyRune(cob);
                        runeList[pos] = cob.CreateRune(pos, cob.GetRuneCreatePara(), true);
                    }
                    pos = GetIndexByDir(pos, map.dir);
                }
            }
        }
    }

    #region Utils

    /// <summary>
    /// Returns -1 off the board. For example, (3, 2) gives 2 * 8 + 3 = 19.
    /// </summary>
    public int BuildIndex(int x, int y)
    {
        if (x < 0 || x >= column || y < 0 || y >= row)
        {
            return -1;
        }
        return y * column + x;
    }

    /// <summary>
    /// Inverse of BuildIndex for valid indexes: 19 gives x = 3 and y = 2. No bounds check is made.
    /// </summary>
    public int GetX(int index)
    {
        return index % column;
    }

    public int GetY(int index)
    {
        return index / column;
    }

    /// <summary>
    /// Returns the column constant and GetMaxColumn returns the row constant; both are 8, so either
    /// gives the board size.
    /// </summary>
    public int GetMaxRow()
    {
        return column;
    }

    public int GetMaxColumn()
    {
        return row;
    }

    /// <summary>
    /// Direction codes follow GetIndexByDir: 0 up, 1 left, 2 right, 3 down, 4 up-left, 5 up-right,
    /// 6 down-left, 7 down-right. Each code maps to its reverse, and anything else gives -1.
    /// </summary>
    public int GetOppositeDir(int dir)
    {
        switch (dir)
        {
            case 0:
                return 3;
            case 1:
                return 2;
            case 2:
                return 1;
            case 3:
                return 0;
            case 4:
                return 7;
            case 5:
                return 6;
            case 6:
                return 5;
            case 7:
                return 4;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Steps one cell in a direction code. It returns -1 for index -1, an unknown code, or a step
    /// off the board.
    /// </summary>
    public int GetIndexByDir(int index, int dir)
    {
        if (index == -1)
        {
            return -1;
        }
        int x = GetX(index);
        int y = GetY(index);
        switch (dir)
        {
            case 0:
                y = y - 1;
                break;
            case 1:
                x = x - 1;
                break;
            case 2:
                x = x + 1;
                break;
            case 3:
                y = y + 1;
                break;
            case 4:
                x = x - 1;
                y = y - 1;
                break;
            case 5:
                x = x + 1;
                y = y - 1;
                break;
            case 6:
                x = x - 1;
                y = y + 1;
                break;
            case 7:
                x = x + 1;
                y = y + 1;
                break;
            default:
                x = -1;
                break;
        }
        // Checked on x and y, so stepping right from index 7 (x 7) gives -1 rather than wrapping
        // to index 8.
        if (x < 0 || x >= column || y < 0 || y >= row)
        {
            return -1;
        }
        return BuildIndex(x, y);
    }

    /// <summary>
    /// Returns the cell one step from `from` toward `to`, only when they share a row or column. For
    /// example, from 10 (2, 1) to 13 (5, 1) the x difference 3 is clamped to 1, giving 11. Equal
    /// indexes return `from`.
    /// </summary>
    public int GetNeerIndex(int from, int to)
    {
        int x1 = GetX(from);
        int x2 = GetX(to);
        int y1 = GetY(from);
        int y2 = GetY(to);
        int cx = x2 - x1;
        int cy = y2 - y1;
        // Diagonal pairs have no single step toward each other along an axis.
        if (cx != 0 && cy != 0)
        {
            return -1;
        }
        if (cx > 1)
        {
            cx = 1;
        }
        if (cx < -1)
        {
            cx = -1;
        }
        if (cy > 1)
        {
            cy = 1;
        }
        if (cy < -1)
        {
            cy = -1;
        }

        int mx = x1 + cx;
        int my = y1 + cy;
        return BuildIndex(mx,my);
    }

    /// <summary>
    /// True when the Manhattan distance is at most 1, which includes an index compared with itself.
    /// </summary>
    public bool IsNear(int index1, int index2)
    {
        int x1 = GetX(index1);
        int x2 = GetX(index2);
        int y1 = GetY(index1);
        int y2 = GetY(index2);
        int xsubValue = x1 - x2;
        int ysubValue = y1 - y2;
        xsubValue = xsubValue > 0 ? xsubValue : -xsubValue;
        ysubValue = ysubValue > 0 ? ysubValue : -ysubValue;
        if (xsubValue + ysubValue > 1)
        {
            return false;
        }
        return true;
    }

    #endregion
    #region RuneUtils
    /// <summary>
    /// Any class id outside 0..12 gives an empty string instead of throwing.
    /// </summary>
    public string GetRunePolarByClassId(int classId)
    {
        int length = classId2RunePolar.Length;
        if (classId < 0 || classId >= length)
        {
            return string.Empty;
        }
        return classId2RunePolar[classId];
    }
    #endregion

    #region Game Logic
    /// <summary>
    /// Sends a deferred board once; the flag is cleared before sending so each board goes out only
    /// once.
    /// </summary>
    public void CheckRuneRefresh(BaseCombatRoom cob)
    {
        if (cob.IsRefreshRune)
        {
            cob.IsRefreshRune = false;
            SendRuneList(cob);
        }
    }

    /// <summary>
    /// Reports every rune with id, class, x, y and container to ShowRuneMgr, and records the board
    /// in the combat operator log. Empty cells are logged and left out.
    /// </summary>
    public void SendRuneList(BaseCombatRoom cob)
    {
        Rune[] runeList = cob.GetRuneList();
        List<Hashtable> reList = new List<Hashtable>(runeList.Length);
        foreach (Rune it in runeList)
        {
            if (it == null)
            {
                LogManager.Instance.Log("符文初始化列表中出现空符文");
                continue;
            }
            Hashtable info = new Hashtable();
            info["id"] = it.id;
            info["classId"] = it.classId;
            info["x"] = GetX(it.pos);
            info["y"] = GetY(it.pos);
            info["containerName"] = it.containerName;
            reList.Add(info);
        }
        ShowRuneMgr.Instance.InitRune(reList);
        cob.GetFCombatOperatorLog().RecordInitRune(runeList);
    }

    /// <summary>
    /// One cascade step: clears the three output containers, then destroys the runs, lets runes
    /// fall and refills the top row. An empty list returns before clearing, so earlier contents
    /// stay.
    /// </summary>
    private void DoWhenCollisionOpen(BaseCombatRoom cob, List<CollisionInfo> collisionList
        , Hashtable sendMap, Dictionary<int, List<Rune>> createRuneByX, 
        List<Dictionary<int, Hashtable>> allMoveInfo)
    {
        if (collisionList.Count == 0)
        {
            return;
        }
        allMoveInfo.Clear();
        sendMap.Clear();
        createRuneByX.Clear();
        DoWithDestroyRune(cob, collisionList, sendMap);
        DoWithMoveRune(cob, allMoveInfo);
        DoWithCreateRune(cob, createRuneByX, allMoveInfo);
    }


    /// <summary>
    /// Sends each pending step and rescans after it until the board has no run. Only the final move
    /// batch is sent with bounceFlag true. Polars of every new run are added to collisionPolars.
    /// </summary>
    public void DoCollisionEffect(BaseCombatRoom cob, Dictionary<int, List<Rune>> createRuneByX, 
        List<Dictionary<int, Hashtable>> allMoveInfo, List<string> collisionPolars)
    {
        Hashtable sendMap = null;
        while (true)
        {            
            List<CollisionInfo> next = CheckCollision(cob.GetRuneList());
            if (next.Count == 0)
            {
                // On the first pass sendMap is still null, so no destroy message goes out; the
                // caller has already sent its own.
                SendCreateRuneInfo(cob, createRuneByX);
                if (sendMap != null)
                {
                    SendDestroyRune(cob, sendMap);
                }
                SendMoveInfo(allMoveInfo, cob, true);
                break;
            }

            // The create and move data from the previous step go out before the next step clears
            // and refills them.
            SendCreateRuneInfo(cob, createRuneByX);
            if (sendMap != null)
            {
                SendDestroyRune(cob, sendMap);
            }
            SendMoveInfo(allMoveInfo, cob, false);
            foreach (CollisionInfo it in next)
            {
                string polar = it.polar;
                if (!collisionPolars.Contains(polar))
                {
                    collisionPolars.Add(polar);
                }
            }
            sendMap = new Hashtable();
            DoWhenCollisionOpen(cob,next, sendMap, createRuneByX, allMoveInfo);
        }
    }


    /// <summary>
    /// Destroys a skill's chosen cells, sends that, and then runs the same fall, refill and cascade
    /// as a swap. Cells in destroyRuneByIndex are keyed by int index, and special runes may add
    /// more cells.
    /// </summary>
    public void DestroyRuneBySkill(BaseCombatRoom cob, Hashtable destroyRuneByIndex, int damage, bool addPolarFlag
        , bool skeletonDamageFlag, List<string> collisionPolars)
    {
        Rune[] runeList = cob.GetRuneList();
        Hashtable sendMap = destroyRuneByIndex;
        // SpecialRuneEffect adds keys to the table, so a copy is iterated, as in DoWithDestroyRune.
        foreach (DictionaryEntry de in new Hashtable(sendMap))
        {
            int index = (int)de.Key;
            if (runeList[index] != null && SpecialEffectMgr.Instance.IsInStatus(runeList[index], 
                -1, cob))
            {
                SpecialEffectMgr.Instance.SpecialRuneEffect(runeList[index], destroyRuneByIndex, cob);
            }
        }
        // Bomb and laser effects from config may add cells, so this runs before the damage is
        // worked out.
        SpecialEffectMgr.Instance.CreateBombAndLaserByConfig(cob, null, destroyRuneByIndex);
        cob.DataHandleWithDestoryRune(null, destroyRuneByIndex,  damage,  addPolarFlag,  skeletonDamageFlag);
        Hashtable sendMap1 = new Hashtable();
        // Only the Djws and Yzz dungeon rooms send the polar gain, and only when the skill asked
        // for it.
        if (addPolarFlag && cob is DjwsDungeon)
        {
            sendMap1.Add("angerMap", (cob as DjwsDungeon).AddPolarList);
        }
        else if (addPolarFlag && cob is YzzDungeon)
        {
            sendMap1.Add("angerMap", (cob as YzzDungeon).AddPolarList);
        }
        sendMap1.Add("destroyRuneByIndex", destroyRuneByIndex);
        SendDestroyRune(cob, sendMap1);
        // An empty board stops here, after the destroy message was sent.
        if (runeList.Length == 0)
        {
            return;
        }
        // The destroy message above is built before the cells are cleared, so it still reads the
        // rune ids.
        DoDestroyRune(destroyRuneByIndex, cob);
        List<Dictionary<int, Hashtable>> allMoveInfo = new List<Dictionary<int, Hashtable>>();
        Dictionary<int, List<Rune>> createRuneByX = new Dictionary<int, List<Rune>>();
        DoWithMoveRune(cob, allMoveInfo);
        DoWithCreateRune(cob, createRuneByX, allMoveInfo);
        DoCollisionEffect(cob, createRuneByX, allMoveInfo, collisionPolars);
    }

    /// <summary>
    /// Destroys the listed runes and empties their cells. Keys must be ints; -1, out-of-range and
    /// already empty cells are skipped.
    /// </summary>
    private void DoDestroyRune(Hashtable destroyRuneByIndex, BaseCombatRoom cob)
    {
        Rune[] runeList = cob.GetRuneList();
        foreach (int index in destroyRuneByIndex.Keys)
        {
            if (index ==-1 || index>= runeList.Length)
            {
                continue;
            }
            Rune rune = runeList[index];
            if (rune == null)
            {
                continue;
            }
            rune.DestroyRune(cob);
            runeList[index] = null;
        }
    }

    /// <summary>
    /// Turns the runs into a destroy list and a message. Runs of up to 4, and attack runs of any
    /// length, destroy their cells. Longer runs of other polars merge toward their third cell,
    /// where a new rune is put. The message also holds polar gain, combo count and the four-rune
    /// tip.
    /// </summary>
    private void DoWithDestroyRune(BaseCombatRoom cob, List<CollisionInfo> collisionList, Hashtable sendMap)
    {
        Hashtable destroyRuneByIndex = new Hashtable();
        List<Rune> effectedList = new List<Rune>();
        Dictionary<int, Rune> createedMap = new Dictionary<int, Rune>();
        Dictionary<int, Hashtable> fiveRuneMoveDict = new Dictionary<int, Hashtable>();
        Hashtable fourRuneTips = new Hashtable();
        Rune[] runeList = cob.GetRuneList();
        int maxCount = 0;
        foreach (CollisionInfo map in collisionList)
        {
            int index = map.index;
            Rune rune = runeList[index];
            if (rune == null)
            {
                continue;
            }
            int count = map.count;

            string runeType = rune.runeType;
            // maxCount is the longest run in this step and drives the four-rune tip below.
            if (count > maxCount)
            {
                maxCount = count;
            }
            //检测不消去和需要消去的白钻符文
            if (count <= 4 || runeType.Contains("attack")) 
            {
                // A rune already listed by another crossing run is not listed twice, so a cell
                // shared by a row and a column run is destroyed once.
                for (int i = 0; i < count; i++)
                {
                    rune = runeList[index];
                    if (rune == null)
                    {
                        continue;
                    }
                    if (!destroyRuneByIndex.ContainsKey(index))
                    {
                        // Any attack_B rune in an attack run turns the run into an explosion,
                        // which DoWithSpecialRune acts on.
                        if (runeType.Contains("attack") && rune.runeType == "attack_B")
                        {
                            runeType = "attack_B";
                        }
                        if (!effectedList.Contains(rune))
                        {
                            effectedList.Add(rune);
                        }
                        destroyRuneByIndex.Add(index, rune.id);
                    }
                    index = GetIndexByDir(index, map.dir);
                }
                // Each attack run adds one bomb to the character whose turn it is, found from the
                // room's current id.
                if (runeType.Contains("attack"))
                {
                    int id = cob.GetCurId();
                    PId curObj = (PId)IdMgr.Instance.GetObjectById(id);
                    SgmrzCombatCharacter curPlayer = curObj.GetParents<SgmrzCombatCharacter>();
                    curPlayer.addBombCount(1);
                }
            }
            else
            {
                // Merge: cells before the third move toward it, the third gets a new rune, and
                // later cells move back toward it. For example, a row run of 5 from x 1: x1 moves
                // 2 right, x2 moves 1 right, x3 gets the new rune, x4 moves 1 left and x5 moves 2
                // left.
                for (int i = 0; i < count; i++)
                {
                    rune = runeList[index];
                    if (rune == null)
                    {
                        continue;
                    }
                    if (!fiveRuneMoveDict.ContainsKey(index))
                    {
                        Hashtable posTable = new Hashtable();
                        if (i < 2)
                        {
                            posTable["dis"] = 2 - i;
                            posTable["dir"] = map.dir;
                            posTable["id"] = rune.id;
                        }
                        else if (i == 2)
                        {
                            // The merge rune gets a fresh id from the room's generator. It is put
                            // on the board only after DoDestroyRune, so it survives this step.
                            Rune createRune = LoadObjectMgr.Instance.CloneObject<Rune>(8);
                            createRune.id = cob.GetFRuneIdGenMgr().allocateId(createRune);
                            posTable["createRune"] = createRune;
                            posTable["id"] = rune.id;
                            if (!createedMap.ContainsKey(index))
                            {
                                createedMap.Add(index, createRune);
                            }
                        }
                        else
                        {
                            posTable["dis"] = i - 2;
                            posTable["dir"] = GetOppositeDir(map.dir);
                            posTable["id"] = rune.id;
                        }
                        fiveRuneMoveDict.Add(index, posTable);
                        if (!effectedList.Contains(rune))
                        {
                            effectedList.Add(rune);
                        }
                        if (!destroyRuneByIndex.ContainsKey(index))
                        {
                            destroyRuneByIndex.Add(index, rune.id);
                        }
                    }
                    index = GetIndexByDir(index, map.dir);
                }
            }
            
            DoWithSpecialRune(cob, map, runeType, destroyRuneByIndex);
        }
        // tipAddRound is true only the first time in a room, because SetTipedAddRound(true) is
        // called at once.
        if (maxCount >= 4)
        {
            fourRuneTips["fourRuneTips"] = true;
            fourRuneTips["num"] = maxCount;
            fourRuneTips["tipAddRound"] = !cob.GetTipedAddRound();
            cob.SetTipedAddRound(true);
        }

        //看找到的符文有没有特效
        Hashtable temp = new Hashtable(destroyRuneByIndex);
        // Special runes may add cells to destroyRuneByIndex, so a copy is iterated.
        foreach (int index in temp.Keys)
        {
            if (runeList[index] != null && SpecialEffectMgr.Instance.IsInStatus(runeList[index],
                -1, cob))
            {
                SpecialEffectMgr.Instance.SpecialRuneEffect(runeList[index], destroyRuneByIndex, cob);
            }
        }
        SpecialEffectMgr.Instance.CreateBombAndLaserByConfig(cob, collisionList, destroyRuneByIndex);
        // Swap runs always pass damage 0 with both flags true, unlike the skill path, which passes
        // its own values.
        cob.DataHandleWithDestoryRune(collisionList, destroyRuneByIndex, 0,  true, true);
        if (cob is DjwsDungeon)
        {
            sendMap.Add("angerMap", (cob as DjwsDungeon).AddPolarList);
        }
        else if (cob is YzzDungeon)
        {
            sendMap.Add("angerMap", (cob as YzzDungeon).AddPolarList);
        }
        if ((cob is DjwsDungeon || cob is YzzDungeon) && fourRuneTips.Count > 0)
        {
            sendMap.Add("fourRuneTips", fourRuneTips);
        }
        PId obj = (PId)IdMgr.Instance.GetObjectById(cob.GetCurId());
        SgmrzCombatCharacter player = obj.GetParents<SgmrzCombatCharacter>();
        sendMap.Add("comboIndex", player.getComboCount());
        sendMap.Add("destroyRuneByIndex", destroyRuneByIndex);
        sendMap.Add("fiveRuneMoveDict", fiveRuneMoveDict);
        // When runeList is empty nothing is recorded, destroyed or placed.
        if (runeList.Length <= 0)
        {
            return;
        }
        cob.GetFCombatOperatorLog().RecordDestroyRuneList(effectedList);
        DoDestroyRune(destroyRuneByIndex, cob);
        // Merge runes go into the cells that were just emptied, with pos set to match.
        if (createedMap.Count > 0)
        {
            foreach (int it in createedMap.Keys)
            {
                Rune rune = createedMap[it];
                rune.pos = it;
                cob.SetRuneList(it, rune);
            }
        }
    }

    public void SendDestroyRune(BaseCombatRoom cob, Hashtable destroyRuneByIndex)
    {
        ShowRuneMgr.Instance.DestroyRune(destroyRuneByIndex);
    }

    /// <summary>
    /// Lets runes fall until nothing moves. Each sweep runs from the highest index down, so a cell
    /// vacated lower down is filled in the same sweep. Every sweep's moves become one frame keyed
    /// by rune id. Chained runes stay put.
    /// </summary>
    private void DoWithMoveRune(BaseCombatRoom cob, List<Dictionary<int, Hashtable>> allMoveInfo)
    {
        Dictionary<int, Hashtable> moveInfo;
        Rune[] runeList = cob.GetRuneList();
        // One-element array used as an out slot for CheckRuneMove's target cell.
        int[] newIndex = new int[1] { 1 };
        while (true)
        {
            moveInfo = new Dictionary<int, Hashtable>();
            // A rune only moves to a higher index (down or diagonally down), which the sweep has
            // already passed, so no rune moves twice in one frame and the id keys never clash.
            for (int i = runeList.Length - 1; i >= 0; i--)
            {
                if (runeList[i] == null || SpecialEffectMgr.Instance.IsInChain(runeList[i], cob))
                {
                    continue;
                }
                Rune rune = runeList[i];
                int dir = CheckRuneMove(cob, rune, newIndex);
                if (dir != -1)
                {
                    Hashtable info = new Hashtable();
                    info.Add("dir", dir);
                    info.Add("toIndex", newIndex[0]);
                    moveInfo.Add(rune.id, info);
                }
            }
            // A sweep with no move ends the fall; the empty frame is not kept.
            if (moveInfo.Count <= 0)
            {
                break;
            }
            allMoveInfo.Add(moveInfo);
        }
    }

    public void SendMoveInfo(List<Dictionary<int, Hashtable>> allMoveInfo, BaseCombatRoom cob, bool bounceFlag)
    {
        if (allMoveInfo.Count == 0)
        {
            return;
        }
        ShowRuneMgr.Instance.MoveRuneEx(allMoveInfo, bounceFlag, true);
    }

    /// <summary>
    /// Lets runes fall, and after each sweep fills empty top-row cells, until a sweep changes
    /// nothing. Each new rune comes from the room's prepared class list for that column, or from
    /// the create parameter when the list is used up. The new runes are then replaced, moves
    /// renumbered to the new ids, and grouped by column.
    /// </summary>
    private void DoWithCreateRune(BaseCombatRoom cob, Dictionary<int, List<Rune>> createRuneByX, List<Dictionary<int, Hashtable>> allMoveInfo)
    {
        Dictionary<int, Hashtable> moveInfo;
        Rune[] runeList = cob.GetRuneList();
        int[] newIndex = new int[1] { -1 };
        Dictionary<int, List<int>> prepareRunes = cob.PrepareRunes;
        Dictionary<int, List<Rune>> firstRuneMap = new Dictionary<int, List<Rune>>();
        List<Rune> allCreated = new List<Rune>();
        int secondCreate = 0;

        //移动符文让有空位的24个点移动到空位下
        while (true)
        {
            moveInfo = new Dictionary<int, Hashtable>();
            for (int i = runeList.Length - 1; i >= 0; i--)
            {
                if (runeList[i] == null || SpecialEffectMgr.Instance.IsInChain(runeList[i], cob))
                {
                    continue;
                }
                Rune rune = runeList[i];
                int dir = CheckRuneMove(cob, rune, newIndex);
                if (dir != -1)
                {
                    Hashtable info = new Hashtable();
                    info.Add("dir", dir);
                    info.Add("toIndex", newIndex[0]);
                    moveInfo.Add(rune.id, info);
                }
            }

            // Only the top row (indexes 0..7) is refilled; runes then enter each column one cell
            // per sweep.
            for (int i = 0; i < column; i++)
            {
                if (runeList[i] == null)
                {
                    List<int> selectRuneClassIdList = new List<int>();
                    // Prepared class ids are used up front first. An empty list is removed from
                    // PrepareRunes, and random creation takes over.
                    if (prepareRunes != null && prepareRunes.ContainsKey(i))
                    {
                        selectRuneClassIdList = prepareRunes[i];
                    }
                    else
                    {
                        selectRuneClassIdList = null;
                    }
                    Rune rune = null;
                    if (selectRuneClassIdList != null && selectRuneClassIdList.Count > 0)
                    {
                        rune = cob.CreateRune(i, selectRuneClassIdList[0], false);
                        selectRuneClassIdList.RemoveAt(0);
                    }
                    else
                    {
                        if (selectRuneClassIdList != null && prepareRunes != null
                            && prepareRunes.ContainsKey(i))
                        {
                            prepareRunes.Remove(i);
                        }
                        rune = cob.CreateRune(i, cob.GetRuneCreatePara(), false);
                    }
                    runeList[i] = rune;
                    List<Rune> runeList1;
                    if (firstRuneMap.ContainsKey(i))
                    {
                        runeList1 = firstRuneMap[i];
                        runeList1.Add(rune);
                    }
                    else
                    {
                        runeList1 = new List<Rune>();
                        runeList1.Add(rune);
                        firstRuneMap[i] = runeList1; 
                    }
                    
                    secondCreate++;
                    Hashtable info = new Hashtable();
                    // A new rune's move targets its own top-row cell, so it is shown dropping into
                    // the board.
                    info.Add("dir", 3); //方向“下”
                    info.Add("toIndex", i);
                    moveInfo.Add(rune.id, info);
                    allCreated.Add(rune);
                }
            }
            if (moveInfo.Count <= 0)
            {
                break;
            }
            allMoveInfo.Add(moveInfo);
        }
        //所有符文都已到位，为留出空位的下方的符文因为上面引导符文的延迟显示，做特殊处理
        
        foreach (int key in firstRuneMap.Keys)
        {
            // When a column got more than one rune, later ones are put above the board in earlier
            // frames. toIndex is key - j * 8, one board height per place in the queue, so they
            // appear in order. For column 2 with three new runes, rune 1 waits at -6 in frame 0
            // and rune 2 waits at -14 in frames 0 and 1.
            List<Rune> list = firstRuneMap[key];
            for (int i = 1; i < list.Count; i++)
            {
                // Frames are counted from the start of allMoveInfo, which already holds the frames
                // DoWithMoveRune added before this method.
                Dictionary<int, Hashtable> moveInfo1 = allMoveInfo[i - 1];
                for (int j = i; j < list.Count; j++)
                {
                    Rune rune = list[j];
                    Hashtable info = new Hashtable();
                    info.Add("dir", 3);
                    //符文初始在上方，方数合适后在下落，延迟显示用的
                    info.Add("toIndex", key - j * GetMaxColumn());
                    moveInfo1.Add(rune.id, info);
                }
            }
        }
        

        // Each new rune is destroyed and replaced by one built from GetRuneCreatePara(), not from
        // the replaced rune's class. Its move entries are renamed to the new id so the frames
        // still match.
        List<Rune> check = new List<Rune>(allCreated);
        allCreated.Clear();
        foreach (Rune compare in check)
        {
            int id = compare.id;

            int pos = compare.pos;
            int x = GetX(pos);
            compare.DestroyRune(cob);
            Rune rune = cob.CreateRune(pos, cob.GetRuneCreatePara(), false);
            runeList[pos] = rune;
            if (createRuneByX.ContainsKey(x))
            {
                List<Rune> list = createRuneByX[x];
                list.Add(rune);
            }
            else
            {
                List<Rune> list = new List<Rune>();
                list.Add(rune);
                createRuneByX.Add(x, list);
            }
            // Every frame is searched because a rune may have moves in several frames.
            foreach (Dictionary<int, Hashtable> it in allMoveInfo)
            {
                if (it.ContainsKey(id))
                {
                    Hashtable val = it[id];
                    it.Remove(id);
                    it.Add(rune.id, val);
                }
            }
            allCreated.Add(rune);
        }
        // Only the replacement runes are logged and given special effects.
        cob.GetFCombatOperatorLog().RecordCreateRuneList(allCreated);
        SpecialEffectMgr.Instance.CreateSpecialEffectWhenCreateRune(cob, allCreated);
    }

    /// <summary>
    /// Runes match when their polars are equal, or when one is UNIVERSAL and the other's runeType
    /// is ADDPOLAR.
    /// </summary>
    public bool IsSamePolar(Rune rune1, Rune rune2)
    {
        string polar1 = rune1.polar;
        string polar2 = rune2.polar;
        if (polar1 == polar2)
        {
            return true;
        }
        if (polar1 == KeysConst.Polar.UNIVERSAL && rune2.runeType == KeysConst.Polar.ADDPOLAR
            || polar2 == KeysConst.Polar.UNIVERSAL && rune1.runeType == KeysConst.Polar.ADDPOLAR)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passes the per-column new runes to ShowRuneMgr unchanged.
    /// </summary>
    public void SendCreateRuneInfo(BaseCombatRoom cob, Dictionary<int, List<Rune>> createRuneByX)
    {
        ShowRuneMgr.Instance.CreateRuneAction(createRuneByX);
    }

    /// <summary>
    /// 特殊符文的搜索逻辑，爆炸、激光
    /// 爆炸，根据几消去搜索周围几个符文
    /// </summary>
    /// <param name="cob"></param>
    /// <param name="map"></param>
    /// <param name="runeType"></param>
    /// <param name="destroyRuneByIndex"></param>
    private void DoWithSpecialRune(BaseCombatRoom cob, CollisionInfo map, string runeType, Hashtable destroyRuneByIndex)
    {
        // For an attack_B run, the neighbours on both sides, across the run, are destroyed too.
        // Any attack_B among them gets status 1. The run cells and those neighbours then have
        // their board status cleared.
        int[] neerType = new int[2];
        int addCount = 0;
        Rune[] runeList = cob.GetRuneList();
        //爆炸
        if (runeType == "attack_B")
        {
            //获取消去的符文数量和方向
            int count = map.count;
            int dir = map.dir;
            int[] focusOnIndexs = new int[count * 3];
            // Vertical runs (dir 0 or 3) reach left and right, and horizontal runs reach up and
            // down. For example, a row run at y 4, x 2..4, adds (2..4, 3) and (2..4, 5), nine
            // focus cells in all.
            if (dir == 0 || dir == 3)
            {
                neerType[0] = 1;
                neerType[1] = 2;
            }
            else
            {
                neerType[0] = 0;
                neerType[1] = 3;
            }
            int index = map.index;
            Rune rune;
            for (int i = 0; i < count; i++)
            {
                //爆炸符文的下标存起来
                focusOnIndexs[addCount++] = index;
                for (int leftOrUp = 0; leftOrUp < neerType.Length; leftOrUp++)
                {
                    //爆炸符文左右的下标
                    int current = GetIndexByDir(index, neerType[leftOrUp]); 
                    if (current == -1)
                    {
                        continue;
                    }
                    rune = runeList[current];
                    if (rune == null)
                    {
                        continue;
                    }
                    // Each run cell adds itself and at most two neighbours, so count * 3 slots
                    // always fit.
                    focusOnIndexs[addCount++] = current;

                    if (!destroyRuneByIndex.ContainsKey(current))
                    {
                        destroyRuneByIndex.Add(current, rune.id);

                        //左右两个符文如果有白钻，变成爆炸符文为关注点
                        if (rune.runeType == "attack_B")
                        {
                            // Status 1 on a neighbouring attack_B marks it as a new explosion
                            // point.
                            SpecialEffectMgr.Instance.SetStatus(rune, 1);
                        }
                    }
                }
                //变成爆炸符文为关注点 右移
                index = GetIndexByDir(index, dir);
            }
            // Only the first addCount slots are real; unused slots keep their default 0.
            SpecialEffectMgr.Instance.DeleteChessboardStatus(focusOnIndexs, 
                0, cob);
        }
    }

    /// <summary>
    /// Tries each adjacent pair once, by swapping every rune with its right and lower neighbour. A
    /// swap that makes a run is stored under "low,high". When any swap works, the map replaces the
    /// room's AllCollisionInfo; when none does, the old map is left as it was.
    /// </summary>
    public bool IsHasCollisionWhenSwitch(bool createIce, BaseCombatRoom cob)
    {
        Dictionary<string, List<CollisionInfo>> switchResult = new Dictionary<string, List<CollisionInfo>>();
        // Directions 2 (right) and 3 (down) cover every adjacent pair exactly once, so
        // switchResult.Add never sees a duplicate key.
        int[] neerType = new int[2];
        neerType[0] = 2;
        neerType[1] = 3;
        List<Rune> createIceArr = new List<Rune>();
        List<Rune> destroyIceArr = new List<Rune>();
        Rune[] runeList = cob.GetRuneList();
        for (int i = 0; i < runeList.Length; i++)
        {
            Rune rune1 = runeList[i];
            if (rune1 == null)
            {
                continue;
            }
            int index1 = rune1.pos;
            for (int di = 0; di < neerType.Length; di++ )
            {
                int dir = neerType[di];
                List<CollisionInfo> collisionInfoArr = new List<CollisionInfo>();
                int index2 = GetIndexByDir(index1, dir);
                if (index2 == -1)
                {
                    continue;
                }
                Rune rune2 = runeList[index2];
                if (rune2 == null)
                {
                    continue;
                }
                runeList[index1] = rune2;
                runeList[index2] = rune1;
                // Only the two swapped cells are scanned, because only runs through them can be
                // new. The swap is undone straight after, so the board comes back unchanged.
                collisionInfoArr = CheckCollision(cob.GetRuneList(), index1, index2);
                runeList[index1] = rune1;
                runeList[index2] = rune2;
                if (collisionInfoArr.Count > 0)
                {
                    // The key is ordered low to high, so it matches SwitchRune's key whichever way
                    // the player swapped.
                    string key;
                    if (index1 < index2)
                    {
                        key = index1.ToString();
                        key = key + "," + index2;
                    }
                    else
                    {
                        key = index2.ToString();
                        key = key + "," + index1;
                    }
                    switchResult.Add(key, collisionInfoArr);
                    int max = 0;
                    foreach (CollisionInfo ci in collisionInfoArr)
                    {
                        int count = ci.count;
                        if (count > max)
                        {
                            max = count;
                        }
                    }
                    // A best run of exactly 4 puts both runes in the create-ice list, and a run of
                    // 5 or more puts them in the destroy-ice list; only TryCreateIce reads either
                    // list.
                    if (max == 4)
                    {
                        if (!createIceArr.Contains(rune1))
                        {
                            createIceArr.Add(rune1);
                        }
                        if (!createIceArr.Contains(rune2))
                        {
                            createIceArr.Add(rune2);
                        }
                    }
                    else if (max > 4)
                    {
                        if (!destroyIceArr.Contains(rune1))
                        {
                            destroyIceArr.Add(rune1);
                        }
                        if (!destroyIceArr.Contains(rune2))
                        {
                            destroyIceArr.Add(rune2);
                        }
                    }
                }
            }
        }
        //可消去搜索的时候，不能创建冰冻
        if (createIce)
        {
            // When checking the board for a possible move, ice must not be created, so callers
            // pass false there.
            SpecialEffectMgr.Instance.TryCreateIce(cob, createIceArr, destroyIceArr, switchResult);
        }
        
        if (switchResult.Count > 0)
        {
            //重置switchResult并存起来
            cob.AllCollisionInfo = switchResult; 
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs a player or AI swap. A rune with status 1024 uses its own effect and ends the round.
    /// Otherwise the swap is checked against the room's AllCollisionInfo, which
    /// IsHasCollisionWhenSwitch must have built for the current board. A legal swap then cascades
    /// to a settled board, fires status effects and ends the round.
    /// </summary>
    public void SwitchRune(BaseCombatRoom cob, int operatorId, int index1, int index2)
    {
        Rune[] runeList = cob.GetRuneList();
        Rune rune1 = runeList[index1];
        Rune rune2 = runeList[index2];
        PId idObj = (PId)IdMgr.Instance.GetObjectById(operatorId);
        SgmrzCombatCharacter obj = idObj.GetParents<SgmrzCombatCharacter>();
        // Only player swaps are written to the player operator log.
        if (obj is SgmrzCombatPlayer)
        {
            cob.GetFPlayerOperatorLog().AddSwitchRuneLog(operatorId, index1, index2);
        }

        //当换的符文有挪动位置的符文时，是挪动位置的符文的位置
        if (SpecialEffectMgr.Instance.IsInStatus(rune1, 1024, cob))
        {
            // Either rune having status 1024 ends the round here, without checking whether the
            // swap makes a run.
            SpecialEffectMgr.Instance.RadiEffect(rune2, rune1, cob);
            cob.EndRound();
            return;
        }


        if (SpecialEffectMgr.Instance.IsInStatus(rune2, 1024, cob))
        {
            SpecialEffectMgr.Instance.RadiEffect(rune1, rune2, cob);
            cob.EndRound();
            return;
        }


        // Built low to high to match IsHasCollisionWhenSwitch's keys.
        string key;
        if (index1 < index2)
        {
            key = index1.ToString();
            key = key + "," + index2.ToString(); ;
        }
        else
        {
            key = index2.ToString();
            key = key + "," + index1.ToString();
        }

        int id1 = rune1.id;
        int id2 = rune2.id;

        // A pair missing from the map is sent back as a failed swap and InvaildMove is called; the
        // board is never touched.
        Dictionary<string, List<CollisionInfo>> CollisionInfoMap = cob.AllCollisionInfo;
        if (!CollisionInfoMap.ContainsKey(key))
        {
            SendSwitchResult(cob, id1, id2, false);
            cob.InvaildMove();
            return;
        }


        

        // Rune positions and cells are swapped only after the swap was accepted.
        SendSwitchResult(cob, id1, id2, true);
        rune1.pos = index2;
        rune2.pos = index1;
        runeList[index1] = rune2;
        runeList[index2] = rune1;
        List<CollisionInfo> collisionInfo = CollisionInfoMap[key];
        List<string> collisionPolars = new List<string>();
        List<Dictionary<int, Hashtable>> allMoveInfo = new List<Dictionary<int, Hashtable>>();
        // The first step uses the stored run list, so the board is not rescanned. Later steps
        // rescan, and the loop ends when a step leaves no run; that last send has bounce true.
        while (true)
        {
            foreach (CollisionInfo it in collisionInfo)
            {
                string polar = it.polar;
                if (!collisionPolars.Contains(polar))
                {
                    collisionPolars.Add(polar);
                }
            }
            Hashtable sendMap = new Hashtable();
            Dictionary<int, List<Rune>> createRuneByX = new Dictionary<int, List<Rune>>();
            DoWhenCollisionOpen(cob, collisionInfo, sendMap, createRuneByX, allMoveInfo);
            collisionInfo = CheckCollision(cob.GetRuneList());
            if (collisionInfo.Count > 0)
            {
                SendCreateRuneInfo(cob, createRuneByX);
                SendDestroyRune(cob, sendMap);
                SendMoveInfo(allMoveInfo, cob, false);
            }
            else
            {
                SendCreateRuneInfo(cob, createRuneByX);
                SendDestroyRune(cob, sendMap);
                SendMoveInfo(allMoveInfo, cob, true);
                break;
            }
        }
        Hashtable data = new Hashtable();
        data.Add("collisionPolars", collisionPolars);
        // Every polar matched anywhere in the cascade goes to the swapping character's status
        // effects.
        CombatCharacterStatusMgr.Instance.statusEffect(obj, new int[] { 6, 7, 8, 9, 10 }, data);
        cob.EndRound();
    }

    /// <summary>
    /// When the flag is true, as SwitchRune passes for a legal swap, one message with "invalid"
    /// true is sent. When false, for a rejected swap, the same table is sent twice: first with
    /// true, then changed to false.
    /// </summary>
    public void SendSwitchResult(BaseCombatRoom cob, int id1, int id2, bool invalid)
    {
        Hashtable param = new Hashtable();
        param["id1"] = id1;
        param["id2"] = id2;
        param["invalid"] = true;
        if (invalid)
        {
            ShowRuneMgr.Instance.DoSwitchEx(param);
        }
        else
        {
            ShowRuneMgr.Instance.DoSwitchEx(param);
            param["invalid"] = false;
            ShowRuneMgr.Instance.DoSwitchEx(param);
        }
        return;
    }

    /// <summary>
    /// Lists a rune for destruction by its cell. A cell already listed returns at once, which also
    /// stops special runes from adding each other over and over. An attack_B rune gets status 1,
    /// and a rune with any status triggers its special effect.
    /// </summary>
    public void AddRuneToDestroyList(BaseCombatRoom cob, Rune rune, Hashtable destroyRuneByIndex)
    {
        int index = rune.pos;
        if (destroyRuneByIndex.ContainsKey(index))
        {
            return;
        }

        if (!destroyRuneByIndex.ContainsKey(index))
        {
            destroyRuneByIndex.Add(index, rune.id);
        }
        if (rune.runeType == "attack_B")
        {
            SpecialEffectMgr.Instance.SetStatus(rune, 1);
        }
        if (SpecialEffectMgr.Instance.IsInStatus(rune, -1, cob))
        {
            SpecialEffectMgr.Instance.SpecialRuneEffect(rune, destroyRuneByIndex, cob);
        }
    }

    /// <summary>
    /// Removes a rune by its current cell; an unlisted cell is ignored.
    /// </summary>
    public void RemoveRuneInDestroyList(Rune rune, Hashtable destroyRuneByIndex)
    {
        int index = rune.pos;
        if (!destroyRuneByIndex.ContainsKey(index))
        {
            return;
        }
        destroyRuneByIndex.Remove(index);
    }

    /// <summary>
    /// Compares polar only, so a wildcard is returned only when UNIVERSAL is asked for.
    /// </summary>
    public List<Rune> GetRunesByPolar(BaseCombatRoom cob, string polar)
    {
        List<Rune> runeList = new List<Rune>();
        foreach (Rune it in cob.GetRuneList())
        {
            if (it == null)
            {
                continue;
            }
            if (it.polar != polar)
            {
                continue;
            }
            runeList.Add(it);
        }
        return runeList;
    }

    /// <summary>
    /// Exact class-id match; empty cells are skipped.
    /// </summary>
    public List<Rune> GetRunesByClassId(BaseCombatRoom cob, int classId)
    {
        List<Rune> runeList = new List<Rune>();
        foreach (Rune it in cob.GetRuneList())
        {
            if (it == null)
            {
                continue;
            }
            if (it.classId != classId)
            {
                continue;
            }
            runeList.Add(it);
        }
        return runeList;
    }

    /// <summary>
    /// Returns the room's status map as stored, with no copy made here.
    /// </summary>
    public Dictionary<int, int> GetStatusInChessboard(BaseCombatRoom cob)
    {
        return cob.StatusInChessboard;
    }

    /// <summary>
    /// Replaces the room's whole cell-status map with the given cells, all set to one status;
    /// earlier entries are dropped. Cells outside 0..63 are skipped. An empty array returns early
    /// and leaves the old map in place.
    /// </summary>
    public void SetStatusInChessboard(BaseCombatRoom cob, int[] indexs, int status)
    {
        if (indexs.Length == 0)
        {
            return;
        }
        Dictionary<int, int> statusInChessboard = new Dictionary<int, int>();
        for (int i = 0; i < indexs.Length; i++)
        {
            int index = indexs[i];
            if (index < 0 || index >= 64)
            {
                continue;
            }
            // A repeated index in the array throws from Dictionary.Add.
            statusInChessboard.Add(index, status);
        }
        cob.StatusInChessboard = statusInChessboard;
    }

    /// <summary>
    /// Replaces the map with the given one, as stored.
    /// </summary>
    public void ResetStatusInChessboard(BaseCombatRoom cob, Dictionary<int, int> info)
    {
        cob.StatusInChessboard = info;
    }
    #endregion
    #region deprecated
    /// <summary>
    /// Tries moving one cell down first, then down-left, then down-right into an empty cell that a
    /// chained rune above keeps from filling. The array and rune.pos change in place, and newIndex
    /// holds the target cell.
    /// </summary>
    public int CheckRuneMove(BaseCombatRoom cob, Rune rune, int[] newIndex)
    {
        // Returns the direction code of the move (3, 6 or 7) or -1 when the rune stays. newIndex
        // keeps the last target tried even on -1. For example, a rune at 19 (3, 2) with 27 filled,
        // 26 empty, 18 empty and a chained rune at 10 moves to 26 and returns 6.
        int index = rune.pos;
        Rune[] runeList = cob.GetRuneList();
        newIndex[0] = GetIndexByDir(index, 3);
        if (newIndex[0] != -1 && runeList[newIndex[0]] == null)
        {
            rune.pos = newIndex[0];
            runeList[newIndex[0]] = rune;
            runeList[index] = null;
            return 3;
        }

        // A diagonal move is tried only when the cell's column above it is blocked by a chained
        // rune; otherwise the rune above fills it straight down.
        newIndex[0] = GetIndexByDir(index, 6);
        if (newIndex[0] != -1 && CheckHaveChainOrMoveRune(cob, newIndex[0]))
        {
            newIndex[0] = GetIndexByDir(index, 6);
            if (newIndex[0] != -1 && runeList[newIndex[0]] == null)
            {
                rune.pos = newIndex[0];
                runeList[newIndex[0]] = rune;
                runeList[index] = null;
                return 6;
            }
        }

        newIndex[0] = GetIndexByDir(index, 7);
        if (newIndex[0] != -1 && CheckHaveChainOrMoveRune(cob, newIndex[0]))
        {
            newIndex[0] = GetIndexByDir(index, 7);
            if (newIndex[0] != -1 && runeList[newIndex[0]] == null)
            {
                rune.pos = newIndex[0];
                runeList[newIndex[0]] = rune;
                runeList[index] = null;
                return 7;
            }
        }

        return -1;
    }

    /// <summary>
    /// Walks up from index through empty cells. It is true only when the first rune found is
    /// chained, and false at the top edge or at an unchained rune. The starting cell itself counts.
    /// </summary>
    public bool CheckHaveChainOrMoveRune(BaseCombatRoom cob, int index)
    {
        Rune[] runeList = cob.GetRuneList();
        while (index != -1)
        {
            if (runeList[index] == null)
            {
                index = GetIndexByDir(index, 0);
            }
            else
            {
                if (SpecialEffectMgr.Instance.IsInChain(runeList[index], cob))
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// 改变符文的颜色
    /// </summary>
    /// <param name="cob"></param>
    /// <param name="selectList"></param>
    /// <param name="classId"></param>
    public void changeRune(List<int> selectList, int classId, BaseCombatRoom cob)
    {
        // Replaces each chosen cell's rune with a new rune of classId and tells ShowRuneMgr the
        // old id, new id and position. Empty cells are skipped.
        Rune[] runeList = cob.GetRuneList();
        List<Hashtable> changedRunes = new List<Hashtable>();

        for (int i = 0; i < selectList.Count; i++)
        {
            int index = selectList[i];
            Rune rune = runeList[index];
            if (rune == null)
            {
                continue;
            }
            Rune newRune = cob.CreateRune(index, classId, false);
            // Class 8 is the UNIVERSAL class in classId2RunePolar, so the old rune's wildcard rate
            // is carried over.
            if (classId == 8)
            {
                newRune.setWjyRate(rune.getWjyRate()); 
            }
            Hashtable info = new Hashtable();
            info["destroyId"] = rune.id;
            info["id"] = newRune.id;
            info["x"] = GetX(newRune.pos);
            info["y"] = GetY(newRune.pos);
            info["classId"] = newRune.classId;
            info["containerName"] = newRune.containerName;
            changedRunes.Add(info);
            // The old rune is destroyed only after its replacement exists, so its id and position
            // can still be read above.
            rune.DestroyRune(cob);
        }
        ShowRuneMgr.Instance.ChangeRune(changedRunes);
    }

    /// <summary>
    /// Lists every "low,high" swap on the given array that would make a run, without storing run
    /// details or touching ice. The array may be a simulated board and is restored after each test.
    /// </summary>
    public List<string> CheckSwitchRune(BaseCombatRoom room, Rune[] runeList)
    {
        List<string> listSwitchRune = new List<string>();
        int[] neerType = new int[2];
        neerType[0] = 2;
        neerType[1] = 3;
        for (int i = 0; i < runeList.Length; i++)
        {
            Rune rune1 = runeList[i];
            if (rune1 == null)
            {
                continue;
            }
            // Uses the array slot rather than rune.pos, so a simulated board with old positions
            // still works.
            int index1 = i;
            for (int di = 0; di < neerType.Length; di++)
            {
                int dir = neerType[di];
                int index2 = GetIndexByDir(index1, dir);
                if (index2 == -1)
                {
                    continue;
                }
                Rune rune2 = runeList[index2];
                if (rune2 == null)
                {
                    continue;
                }
                runeList[index1] = rune2;
                runeList[index2] = rune1;
                bool isCollision = CheckCollisionHappened(runeList, index1, index2);
                runeList[index1] = rune1;
                runeList[index2] = rune2;
                if (isCollision)
                {
                    string key = "";
                    if (index1 < index2)
                    {
                        key = index1.ToString();
                        key = key + "," + index2;
                    }
                    else
                    {
                        key = index2.ToString();
                        key = key + "," + index1;
                    }
                    listSwitchRune.Add(key);
                }
            }
        }
        return listSwitchRune;
    }

    /// <summary>
    /// 检查 是否碰撞
    /// </summary>
    /// <param name="runeList">combat.runeList.</param>
    /// <param name="index1">Index1.</param>
    /// <param name="index2">Index2.</param>
    /// <returns></returns>
    private bool CheckCollisionHappened(Rune[] runeList, int index1, int index2)
    {
        // Returns at the first run found, trying both axes through each cell.
        try
        {
            if (CalcIndexCollision(runeList, index1, false, null))
            {
                return true;
            }
            if (CalcIndexCollision(runeList, index1, true, null))
            {
                return true;
            }
            if (CalcIndexCollision(runeList, index2, false, null))
            {
                return true;
            }
            if (CalcIndexCollision(runeList, index2, true, null))
            {
                return true;
            }
            return false;
        }
        finally
        {
            // Runs on every return path, so marks from an early exit never block the next scan.
            CleanAllCollisionChecked(runeList);
        }
    }

    /// <summary>
    /// 检查 是否碰撞.
    /// </summary>
    /// <param name="runeList">combat.runeList.</param>
    /// <param name="index2">indexs.</param>
    /// <returns>collisionList.</returns>
    public List<CollisionInfo> CheckCollision(Rune[] runeList, int index1, int index2)
    {
        // Scans rows and columns through both cells. A run through both is reported once, since
        // the first scan marks every member for that axis and polar.
        List<CollisionInfo> collisionList = new List<CollisionInfo>();
        try
        {
            CalcIndexCollision(runeList, index1, false, collisionList);
            CalcIndexCollision(runeList, index1, true, collisionList);
            CalcIndexCollision(runeList, index2, false, collisionList);
            CalcIndexCollision(runeList, index2, true, collisionList);
            return collisionList;
        }
        finally
        {
            CleanAllCollisionChecked(runeList);
        }
    }

    /// <summary>
    /// Scans only the given cells, in key order, for runs on both axes.
    /// </summary>
    public List<CollisionInfo> CheckCollision(Rune[] runeList, SortedDictionary<int, bool> indexs)
    {
        List<CollisionInfo> collisionList = new List<CollisionInfo>();
        foreach (KeyValuePair<int, bool> it in indexs)
        {
            CheckCollisionByIndex(runeList, it.Key, collisionList);
        }
        CleanAllCollisionChecked(runeList);
        return collisionList;
    }

    /// <summary>
    /// Same as the sorted overload but takes a list; a repeated index finds nothing new because of
    /// the marks.
    /// </summary>
    public List<CollisionInfo> checkCollision(Rune[] runeList, List<int> indexs)
    {
        List<CollisionInfo> collisionList = new List<CollisionInfo>();
        for (int i = 0; i < indexs.Count; i++)
        {
            int it = indexs[i];
            CheckCollisionByIndex(runeList, it, collisionList);
        }
        CleanAllCollisionChecked(runeList);
        return collisionList;
    }

    /// <summary>
    /// 检查 是否碰撞
    /// </summary>
    /// <param name="runeList">combat.runeList.</param>
    /// <returns></returns>
    public List<CollisionInfo> CheckCollision(Rune[] runeList)
    {
        // Full-board scan. Each run appears once per axis, because the first member found marks
        // the rest and later members skip. A wildcard is marked with the run's polar, so it can
        // still join a run of another polar.
        List<CollisionInfo> collisionList = new List<CollisionInfo>();
        int length = runeList.Length;
        for (int index = 0; index < length; index++)
        {
            CheckCollisionByIndex(runeList, index, collisionList);
        }
        CleanAllCollisionChecked(runeList);
        return collisionList;
    }

    /// <summary>
    /// 获取 起始符文附近的，可能发生碰撞的机符文，下标
    /// </summary>
    /// <returns>The common rune indexs.</returns>
    /// <param name="runeList">combat.runeList.</param>
    /// <param name="index">proxy index.</param>
    /// <param name="asRow">If set to <c>true</c> as row.</param>
    private int[] GetCommonRuneIndexs(Rune[] runeList, int index, bool asRow)
    {
        // From a wildcard cell, finds the nearest non-wildcard rune before it (left or up) and
        // after it (right or down), skipping other wildcards. An empty cell or the edge gives -1.
        // For example, the row B U U R from x1 gives [x0, x3].
        int[] ret = new int[2] { -1, -1 };
        int currentIndex = index;
        while (true)
        {
            if (asRow)
            {
                currentIndex = GetIndexByDir(currentIndex, 1);
            }
            else
            {
                currentIndex = GetIndexByDir(currentIndex, 0);
            }
            if (currentIndex == -1)
            {
                break;
            }
            Rune currentRune = runeList[currentIndex];
            if (currentRune == null)
            {
                break;
            }
            // The first non-UNIVERSAL rune ends the walk, whether or not it can match.
            if (!currentRune.polar.Equals(KeysConst.Polar.UNIVERSAL))
            {
                ret[0] = currentIndex;
                break;
            }
        }
        currentIndex = index;
        while (true)
        {
            if (asRow)
            {
                currentIndex = GetIndexByDir(currentIndex, 2);
            }
            else
            {
                currentIndex = GetIndexByDir(currentIndex, 3);
            }
            if (currentIndex == -1)
            {
                break;
            }
            Rune currentRune = runeList[currentIndex];
            if (currentRune == null)
            {
                break;
            }
            if (!currentRune.polar.Equals(KeysConst.Polar.UNIVERSAL))
            {
                ret[1] = currentIndex;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// 万能符文为起始符文，无论找到几个万能，统一加上颜色
    /// </summary>
    /// <returns>The index collision on started by wjy.</returns>
    /// <param name="runeList">combat.runeList.</param>
    /// <param name="index">proxy index.</param>
    /// <param name="asRow">If set to <c>true</c> as row.</param>
    /// <param name="list">collection.</param>
    private bool CalcIndexCollisionOnStartedByWjy(Rune[] runeList, int index, bool asRow, List<CollisionInfo> list)
    {
        // A wildcard start scans from the colored rune on each side instead, so one wildcard
        // between two colors can complete a run for each.
        int[] commonIndexs = GetCommonRuneIndexs(runeList, index, asRow);
        bool isCollision = false;
        for (int i = 0; i < commonIndexs.Length; i++)
        {
            if (commonIndexs[i] != -1)
            {
                if (CalcIndexCollisionOnStartedByCommon(runeList, commonIndexs[i], asRow, list))
                {
                    isCollision = true;
                }
            }
        }
        return isCollision;
    }

    /// <summary>
    /// 以普通符文（有颜色）为起始符文，查找碰撞结果 
    /// </summary>
    /// <returns>The index collision on started by common.</returns>
    /// <param name="runeList">combat.runeList.</param>
    /// <param name="index">起始符文下标.</param>
    /// <param name="asRow">If set to <c>true</c> as row.</param>
    /// <param name="list">collision result set.</param>
    private bool CalcIndexCollisionOnStartedByCommon(Rune[] runeList, int index, bool asRow, List<CollisionInfo> list)
    {
        // The proxy must be non-null and non-wildcard; CalcIndexCollision and the wildcard path
        // make sure of that.
        Rune proxy = runeList[index];
        string polar = proxy.polar;

        // Already counted in a run of this polar on this axis, so the same run is not reported
        // twice.
        if (proxy.HasCollisionChecked(asRow, polar))
        {
            return false;
        }
        double multiWjyRate = 1;

        proxy.SetCollisionChecked(asRow, polar);
        int count = 1;
        int currentIndex = index;
        int beginIndex = currentIndex;
        // Walks back (left or up), then forward (right or down) from the start, counting matches
        // and multiplying wildcard rates. beginIndex ends at the furthest back cell. For example,
        // a row at y 2 with x2..x5 matching, started at x4 (20), gives count 4, beginIndex 18 and
        // dir 2.
        while (true)
        {
            if (asRow)
            {
                currentIndex = GetIndexByDir(currentIndex, 1);
            }
            else
            {
                currentIndex = GetIndexByDir(currentIndex, 0);
            }
            if (currentIndex == -1)
            {
                break;
            }
            Rune currentRune = runeList[currentIndex];
            if (currentRune == null || !IsSamePolar(proxy, currentRune))
            {
                break;
            }
            // Only wildcards add to the rate: two wildcards with rates 1.5 and 2 give 3.0.
            if (currentRune.polar.Equals(KeysConst.Polar.UNIVERSAL))
            {
                multiWjyRate *= currentRune.getWjyRate();
            }
            currentRune.SetCollisionChecked(asRow, polar);
            beginIndex = currentIndex;
            count++;
        }
        currentIndex = index;
        while (true)
        {
            if (asRow)
            {
                currentIndex = GetIndexByDir(currentIndex, 2);
            }
            else
            {
                currentIndex = GetIndexByDir(currentIndex, 3);
            }
            if (currentIndex == -1)
            {
                break;
            }
            Rune currentRune = runeList[currentIndex];
            if (currentRune == null || !IsSamePolar(proxy, currentRune))
            {
                break;
            }
            if (currentRune.polar.Equals(KeysConst.Polar.UNIVERSAL))
            {
                multiWjyRate *= currentRune.getWjyRate();
            }
            currentRune.SetCollisionChecked(asRow, polar);
            count++;
        }
        // The result is true for a run of three or more even with no list, which the boolean
        // checks rely on.
        if (list != null && count >= minCount)
        {
            CollisionInfo node = new CollisionInfo();
            node.count = count;
            if (asRow)
            {
                node.dir = 2;
            }
            else
            {
                node.dir = 3;
            }
            // The first cell plus dir (2 or 3) lets every consumer walk the run forward with
            // GetIndexByDir.
            node.index = beginIndex;
            node.polar = polar;
            node.wjyRate = multiWjyRate;
            list.Add(node);
        }
        return count >= minCount;
    }

    /// <summary>
    /// Empty cells give no run; wildcards are sent to the nearest colored neighbours.
    /// </summary>
    private bool CalcIndexCollision(Rune[] runeList, int index, bool asRow, List<CollisionInfo> collisionInfo)
    {
        Rune proxy = runeList[index]; //碰撞的符文
        if (proxy == null) {
            return false;
        }

        string polar = proxy.polar; //碰撞符文的颜色
        if (!polar.Equals(KeysConst.Polar.UNIVERSAL)){
            return CalcIndexCollisionOnStartedByCommon(runeList, index, asRow, collisionInfo);
        }
        return CalcIndexCollisionOnStartedByWjy(runeList, index, asRow, collisionInfo);
    }

    /// <summary>
    /// Checks both the row and the column through one cell.
    /// </summary>
    private void CheckCollisionByIndex(Rune[] runeList, int index, List<CollisionInfo> list)
    {
        Rune proxy = runeList[index];
        if (proxy == null)
        {
            return;
        }
        CalcIndexCollision(runeList, index, true, list);
        CalcIndexCollision(runeList, index, false, list);
    }

    /// <summary>
    /// Same dispatch as CalcIndexCollision, for the lowercase family used by
    /// checkCollisionHappened.
    /// </summary>
    private bool calcIndexCollision(Rune[] runeList, int index, bool asRow, List<CollisionInfo> collisionInfo)
    {
        Rune proxy = runeList[index];
        if (proxy == null)
        {
            return false;
        }
        string polar = proxy.polar;
        if (!polar.Equals(KeysConst.Polar.UNIVERSAL))
        {
            return calcIndexCollisionOnStartedByCommon(runeList, index, asRow, collisionInfo);
        }
        return calcIndexCollisionOnStartedByWjy(runeList, index, asRow, collisionInfo);
    }

    /// <summary>
    /// Same as CalcIndexCollisionOnStartedByWjy, calling the lowercase run counter.
    /// </summary>
    private bool calcIndexCollisionOnStartedByWjy(Rune[] runeList, int index, bool asRow, List<CollisionInfo> list)
    {
        int[] commonIndexs = GetCommonRuneIndexs(runeList, index, asRow);
        bool isCollision = false;
        for (int i = 0; i < commonIndexs.Length; i++)
        {
            if (commonIndexs[i] != -1)
            {
                if (calcIndexCollisionOnStartedByCommon(runeList, commonIndexs[i], asRow, list))
                {
                    isCollision = true;
                }
            }
        }
        return isCollision;
    }

    /// <summary>
    /// Same as CalcIndexCollisionOnStartedByCommon except that the wildcard rate is read from the
    /// wjyRate field instead of getWjyRate().
    /// </summary>
    private bool calcIndexCollisionOnStartedByCommon(Rune[] runeList, int index, bool asRow, List<CollisionInfo> list)
    {
        Rune proxy = runeList[index];
        string polar = proxy.polar;

        if (proxy.HasCollisionChecked(asRow, polar))
        {
            return false;
        }
        double multiWjyRate = 1;

        proxy.SetCollisionChecked(asRow, polar);
        int count = 1;
        int currentIndex = index;
        int beginIndex = currentIndex;
        while (true)
        {
            if (asRow)
            {
                currentIndex = GetIndexByDir(currentIndex, 1);
            }
            else
            {
                currentIndex = GetIndexByDir(currentIndex, 0);
            }
            if (currentIndex == -1)
            {
                break;
            }
            Rune currentRune = runeList[currentIndex];
            if (currentRune == null)
            {
                break;
            }
            if (!IsSamePolar(proxy, currentRune))
            {
                break;
            }
            if (currentRune.polar == KeysConst.Polar.UNIVERSAL)
            {
                multiWjyRate *= currentRune.wjyRate;
            }
            currentRune.SetCollisionChecked(asRow, polar);
            beginIndex = currentIndex;
            count++;
        }
        currentIndex = index;
        while (true)
        {
            if (asRow)
            {
                currentIndex = GetIndexByDir(currentIndex, 2);
            }
            else
            {
                currentIndex = GetIndexByDir(currentIndex, 3);
            }
            if (currentIndex == -1)
            {
                break;
            }
            Rune currentRune = runeList[currentIndex];
            if (currentRune == null)
            {
                break;
            }
            if (!IsSamePolar(proxy, currentRune))
            {
                break;
            }
            if (currentRune.polar == KeysConst.Polar.UNIVERSAL)
            {
                multiWjyRate *= currentRune.wjyRate;
            }
            currentRune.SetCollisionChecked(asRow, polar);
            count++;
        }
        if (list != null && count >= minCount)
        {
            CollisionInfo node = new CollisionInfo();
            node.count = count;
            if (asRow)
            {
                node.dir = 2;
            }
            else
            {
                node.dir = 3;
            }
            node.index = beginIndex;
            node.polar = polar;
            node.wjyRate = multiWjyRate;
            list.Add(node);
        }
        return count >= minCount;
    }

    /// <summary>
    /// Clears the per-rune checked marks left by a scan; every scan needs this afterward, or later
    /// scans skip marked runes.
    /// </summary>
    private void CleanAllCollisionChecked(Rune[] runeList)
    {
        for (int index = 0; index < runeList.Length; index++)
        {
            Rune rune = runeList[index];
            if (rune == null)
            {
                continue;
            }
            rune.CleanCollisionChecked();
        }
    }

    /// <summary>
    /// 技能的下标没有排序，不是正常顺序的，暂时这样处理
    /// </summary>
    /// <param name="runeList"></param>
    /// <param name="index1"></param>
    /// <param name="index2"></param>
    /// <returns></returns>
    private bool checkCollisionHappened(Rune[] runeList, int index1, int index2)
    {
        // Boolean check used by checkSwitchRune; clears the marks on every exit, as
        // CheckCollisionHappened does.
        try
        {
            if (calcIndexCollision(runeList, index1, false, null))
            {
                return true;
            }
            if (calcIndexCollision(runeList, index1, true, null))
            {
                return true;
            }
            if (calcIndexCollision(runeList, index2, false, null))
            {
                return true;
            }
            if (calcIndexCollision(runeList, index2, true, null))
            {
                return true;
            }
            return false;
        }
        finally
        {
            CleanAllCollisionChecked(runeList);
        }
    }

    /// <summary>
    /// 给AI使用
    /// </summary>
    public List<string> checkSwitchRune(BaseCombatRoom room, Rune[] runeList, List<int> indexs)
    {
        // Tests, for each listed cell only, the swap with its right and lower neighbour. A pair
        // where the listed cell is the right or lower member is found only if the other member is
        // listed too.
        List<string> listSwitchRune = new List<string>();
        int[] neerType = new int[2];
        neerType[0] = 2;
        neerType[1] = 3;
        for (int i = 0; i < indexs.Count; i++)
        {
            int index1 = indexs[i];
            Rune rune1 = runeList[index1];
            if (rune1 == null)
            {
                continue;
            }
            // The swap is made in the array and undone right after the check, so the caller's
            // board is restored.
            for (int di = 0; di < neerType.Length; di++)
            {
                int dir = neerType[di];
                int index2 = GetIndexByDir(index1, dir);
                if (index2 == -1)
                {
                    continue;
                }
                Rune rune2 = runeList[index2];
                if (rune2 == null)
                {
                    continue;
                }
                runeList[index1] = rune2;
                runeList[index2] = rune1;
                bool isCollision = checkCollisionHappened(runeList, index1, index2);
                runeList[index1] = rune1;
                runeList[index2] = rune2;
                if (isCollision)
                {
                    string key = "";
                    if (index1 < index2)
                    {
                        key = index1.ToString();
                        key = key + "," + index2;
                    }
                    else
                    {
                        key = index2.ToString();
                        key = key + "," + index1;
                    }
                    listSwitchRune.Add(key);
                }
            }
        }
        return listSwitchRune;
    }

    /// <summary>
    /// AI计算叠蓝数
    /// </summary>
    /// <param name="simuList"></param>
    /// <param name="collisionList"></param>
    /// <param name="moveResult"></param>
    public List<int> executeCollisionWhenCalcAI(Rune[] simuList, List<CollisionInfo> collisionList,
        SingleMoveSimuResult moveResult)
    {
        

        // Applies runs to a simulated board for the AI. It records a result per element or attack
        // run, empties the matched cells and drops the runes above them. It returns the cells
        // where runes land; emptied top cells are not refilled.
        int baseX = GetMaxColumn();
        List<int> newCreateIndexes = new List<int>();
        Dictionary<int, List<int>> deleteIndexsByColumn = new Dictionary<int, List<int>>();

        for (int i = 0; i < collisionList.Count; i++)
        {
            CollisionInfo collision = collisionList[i];
            int min = 0;    //白爆炸的激光数
            int max = 0;    //红爆炸的激光数
            int count = collision.count; //消去符文的数量
            int index = collision.index; 
            int dir = collision.dir; 
            string polar = collision.polar; //消去符文的类型
            /*******计算爆炸和激光数量并计算删掉下标********************************/
            for (int j = 0; j < count; j++)
            {
                // Empty cells in a run are stepped over and still count toward the run length in
                // the results.
                Rune rune = simuList[index];
                if (rune == null)
                {
                    index = GetIndexByDir(index, dir);
                    continue;
                }
                int nowX = GetX(index);
                int nowY = GetY(index);
                List<int> columnIndexes = null;
                if (deleteIndexsByColumn.ContainsKey(nowX))
                {
                    columnIndexes = deleteIndexsByColumn[nowX];
                    if (!columnIndexes.Contains(nowY))
                    {
                        columnIndexes.Add(nowY);
                    }
                }
                else
                {
                    columnIndexes = new List<int>();
                    columnIndexes.Add(nowY);
                    deleteIndexsByColumn[nowX] = columnIndexes;
                }
                // attack_A and attack_B runes in the run are counted as white and red.
                if (rune.runeType == "attack_A")
                {
                    min++;
                }
                if (rune.runeType == "attack_B")
                {
                    max++;
                }
                index = GetIndexByDir(index, dir);
            }
            // Only the five element polars and ATTACK give results; runs of other polars still
            // clear cells but add nothing.
            switch (polar)
            {
                case KeysConst.Polar.METAL:
                case KeysConst.Polar.WATER:
                case KeysConst.Polar.WOOD:
                case KeysConst.Polar.FIRE:
                case KeysConst.Polar.EARTH:
                    {
                        ResultDesc result = new PolarResultDesc();
                        PolarResultDesc re = (PolarResultDesc)result;
                        re.count = count;
                        re.polar = polar;
                        re.wjyRate = collision.wjyRate;
                        moveResult.addResult(result);
                    }
                    break;
                case KeysConst.Polar.ATTACK:
                    {
                        ResultDesc result = new AttackResultDesc();
                        AttackResultDesc re = (AttackResultDesc)result;
                        re.count = count;
                        re.white = min;
                        re.red = max;
                        moveResult.addResult(result);
                    }
                    break;
                default:
                    break;
            }
        }
        /*****计算行符文往下掉，列符文往上冒**********/
        int maxRow = GetMaxRow();
        // Each column's runs are handled on their own; tempArr[y] is how far the rune at row y
        // falls.
        for (int cclum = 0; cclum < baseX; cclum++)
        {
            List<int> isDelete;
            if (deleteIndexsByColumn.TryGetValue(cclum, out isDelete))
            {
                // Every deleted row adds 1 to each rune above it. For a vertical run deleting y5
                // then y6, runes at y0..y4 end with 2, move to y2..y6, and y0 and y1 are left
                // empty.
                int[] tempArr = new int[maxRow];
                for (int cells = 0; cells < isDelete.Count; cells++)
                {
                    int deleteY = isDelete[cells];
                    simuList[BuildIndex(cclum, deleteY)] = null;
                    for (int backRows = 0; backRows < deleteY; backRows++)
                    {
                        int notNullIndex = BuildIndex(cclum, backRows);
                        if (simuList[notNullIndex] == null)
                        {
                            continue;
                        }
                        tempArr[backRows] = tempArr[backRows] + 1;
                    }
                }
                // Moved from the bottom up, so a rune's target has already been vacated before it
                // moves in.
                for (int i = maxRow - 1; i >= 0; i--)
                {
                    if (tempArr[i] > 0)
                    {
                        int newIndex = BuildIndex(cclum, i);
                        int oldIndex = BuildIndex(cclum, i + tempArr[i]);
                        simuList[oldIndex] = simuList[newIndex];
                        simuList[newIndex] = null;
                        newCreateIndexes.Add(oldIndex);
                    }
                }
            }
        }
        return newCreateIndexes;
    }

    /// <summary>
    /// 获取需要神谕随机转化的符文列表
    /// </summary>
    /// <param name="cob"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    public int[] getRandomRunes(BaseCombatRoom cob, int num)
    {
        // Picks num random cells whose rune has runeType ADDPOLAR, using the room's random
        // generator.
        Rune[] runeList = cob.GetRuneList();
        int[] par = new int[runeList.Length];
        int j = 0;
        for (int i = 0; i < runeList.Length; i++)
        {
            if (runeList[i] == null)
            {
                continue;
            }
            if (!runeList[i].runeType.Equals(KeysConst.Polar.ADDPOLAR))
            {
                continue;
            }
            par[j++] = i;
        }
        // SelectNFromM returns positions among the j candidates, which are then turned into board
        // indexes.
        int[] selectInd = cob.GetFRandom().SelectNFromM(j, num);
        int[] selectRandomInd = new int[num];
        int index = 0;
        foreach (int it in selectInd)
        {
            selectRandomInd[index++] = par[it];
        }
        return selectRandomInd;
    }

    /// <summary>
    /// Removes itself from the post-init event, so a direct call from getClassIdByName also stops
    /// the scheduled run. The table is rebuilt from scratch each call.
    /// </summary>
    public void setNameToClassId()
    {
        MgrSchedule.mgrPostInit -= setNameToClassId;
        nameToClassId = new Dictionary<string, int>();
        List<Object> arr = LoadObjectMgr.Instance.GetObjectDataByType(5);
        foreach (Object it in arr)
        {
            RuneData rune = (RuneData)it;
            // With two entries of the same name, the first class id is kept.
            if (!nameToClassId.ContainsKey(rune.Name))
            {
                nameToClassId.Add(rune.Name, rune.ClassId);
            }
        }
    }

    /// <summary>
    /// Builds the table on first use when the post-init event has not run yet. An unknown name
    /// throws KeyNotFoundException.
    /// </summary>
    public int getClassIdByName(string name)
    {
        if (nameToClassId == null || nameToClassId.Count == 0)
        {
            setNameToClassId();
        }
        return nameToClassId[name];
    }

    /// <summary>
    /// Returns one legal swap key "low,high" from the last stored map, whichever the dictionary
    /// yields first. It is null when no map was stored, and it reflects the board as it was when
    /// IsHasCollisionWhenSwitch last ran.
    /// </summary>
    public string GetCanMoveResult(BaseCombatRoom room)
    {
        Dictionary<string, List<CollisionInfo>> map = room.AllCollisionInfo;
        if (map == null || map.Count == 0)
        {
            return null;
        }

        foreach (var item in map)
        {
            if (string.IsNullOrEmpty(item.Key))
            {
                continue;
            }
            return item.Key;
        }
        return null;
    }

    /// <summary>
    /// Rescans the board, without ice, and picks a swap that makes a single run. The run must be of
    /// the given polar, if one is given, and at least count long. The longest such run wins. For
    /// example, count 3 with single runs of 3, 4 and 5 returns the 5.
    /// </summary>
    public Hashtable GetCollisionInfo(BaseCombatRoom room, int count, string polar)
    {
        if (room == null)
        {
            return null;
        }
        // The rescan also refreshes the room's AllCollisionInfo; with no legal swap it returns
        // null before reading a stale map.
        if (!IsHasCollisionWhenSwitch(false, room))
        {
            return null;
        }
        Dictionary<string, List<CollisionInfo>> map = room.AllCollisionInfo;
        if (map == null || map.Count == 0)
        {
            return null;
        }
        int max = count;
        foreach (var item in map)
        {
            if (string.IsNullOrEmpty(item.Key))
            {
                continue;
            }
            List<CollisionInfo> listC = item.Value;
            // Swaps that make two runs at once are left out of both passes.
            if (listC == null || listC.Count != 1)
            {
                continue;
            }
            CollisionInfo ci = listC[0];
            if (!string.IsNullOrEmpty(polar))
            {
                if (!polar.Equals(ci.polar))
                {
                    continue;
                }
            }
            
            if (ci.count > max)
            {
                max = ci.count;
            }
        }
        Hashtable ret = new Hashtable();
        foreach (var item in map)
        {
            if (string.IsNullOrEmpty(item.Key))
            {
                continue;
            }
            List<CollisionInfo> listC = item.Value;
            if (listC == null || listC.Count != 1)
            {
                continue;
            }
            CollisionInfo ci = listC[0];
            if (!string.IsNullOrEmpty(polar))
            {
                if (!polar.Equals(ci.polar))
                {
                    continue;
                }
            }
            // The first swap reaching the longest length is returned with its key; when every run
            // is shorter than count, the result is null.
            if (ci.count >= max)
            {
                ret["moveKey"] = item.Key;
                ret["collisionInfo"] = ci;
                return ret;
            }
        }
        return null;
    }

    /// <summary>
    /// index is a swap key "low,high"; the first run that swap makes is returned, after the board
    /// is rescanned.
    /// </summary>
    public CollisionInfo GetCollisionInfoByIndex(BaseCombatRoom room, string index)
    {
        if (room == null)
        {
            return null;
        }
        if (!IsHasCollisionWhenSwitch(false, room))
        {
            return null;
        }
        Dictionary<string, List<CollisionInfo>> map = room.AllCollisionInfo;
        if (map == null || map.Count == 0)
        {
            return null;
        }
        List<CollisionInfo> collisionInfoList = null;
        // A key not in the map, including one written high to low, gives null.
        if (!map.TryGetValue(index, out collisionInfoList))
        {
            return null;
        }
        return collisionInfoList[0];
    }

    #endregion
}
