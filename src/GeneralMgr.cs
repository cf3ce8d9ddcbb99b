using System;
using System.Collections.Generic;
using U2D;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.ViewModel.ViewMgrs;
using U2D.Kernel;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using U2D.Model;

/// <summary>
/// 武将管理器
/// </summary>
public class GeneralMgr : BaseMgrSingleton<GeneralMgr>
{
    //武将名字->classid
    private Dictionary<string, int> nameToClassId = null;

	//玩家所有武将情况
	public Dictionary<int, SgmrzGeneral> allGeneral = null;
    /// <summary>
    /// Holds the player's material generals keyed by instance id, kept apart from allGeneral;
    /// getGeneralById and RemoveGeneral search allGeneral first and then this dictionary.
    /// </summary>
    private Dictionary<int, SgmrzGeneral> allMaterial = null;

    /// <summary>
    /// Maps a general type to a quality-to-classId table, built in setNameToClassId; for each type
    /// and quality only the first classId met in the loaded data is kept.
    /// </summary>
    private Dictionary<string, Dictionary<int, int>> generalTypeDict;
    
    /// <summary>
    /// Turned off when a quan result message arrives and only turned back on through SetCanQuan, so
    /// CanQuanGeneral refuses every request in between.
    /// </summary>
    private bool canQuan = true;

    /// <summary>
    /// Star-to-level cap table used by GetMaxLevelByStar; UpdateGeneral takes its cap from
    /// GeneralEvolutionMgr instead, so changing this table does not affect updated generals.
    /// </summary>
    private Dictionary<int, int> starToMaxLevel;

    /// <summary>
    /// Class ids that IsMaterialGeneral treats as material generals; filled once in Init with a
    /// fixed contiguous range.
    /// </summary>
    private List<int> materialGeneralClassId;

    /// <summary>
    /// Star-to-suffix table read by GetIconIcon and appended to icon names in GetGeneralImgName.
    /// </summary>
    private Dictionary<int, string> starToIconSuffix;

    #region init

    /// <summary>
    /// Sets up empty collections and the static tables, registers the network callbacks that keep
    /// the two dictionaries in step with the server, and defers building the name and type lookups
    /// until every manager has finished initialising.
    /// </summary>
    public override void Init()
    {
        // The base setup runs before any callback is registered, so no message handler can run
        // against uninitialised state.
        base.Init();

        nameToClassId = new Dictionary<string, int>();
        allGeneral = new Dictionary<int, SgmrzGeneral>();
        allMaterial = new Dictionary<int, SgmrzGeneral>();

        // Resets the quan flag on every (re)initialisation, since CanReInitialized allows this
        // manager to be set up again.
        canQuan = true;

        InitStarToMaxLevel();
        InitStarToIconSuffix();
        InitMaterialGeneralClassIdList();

        MessageDispatcher.RegisterCallback(MessageCode.MSG_SELL_GENERALS_CODE, MsgSellGenerals);

        MessageDispatcher.RegisterCallback(MessageCode.MSG_ALL_GENERAL_LIST_CODE, OnMsgAllGeneralList);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_SEND_MATERIAL_LIST_CODE, OnMsgSendMaterialList);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, OnUpdateGeneralInfo);
        MessageDispatcher.RegisterCallback(MessageCode.MSG_REMOVE_GENERAL_CODE, OnMsgRemoveGeneral);

        MessageDispatcher.RegisterCallback(MessageCode.MSG_STRENGTH_GENERAL_CODE, OnMsgStrengthGeneral);

        MessageDispatcher.RegisterCallback(MessageCode.MSG_QUAN_RESULT_CODE, OnMsgQuanResult);

        // setNameToClassId needs data from LoadObjectMgr, so it is queued for the post-init pass
        // instead of being called here; it unhooks itself when it runs.
        MgrSchedule.mgrPostInit += setNameToClassId;
    }

    /// <summary>
    /// Undoes Init: every callback registered there is removed with the same handler, then the
    /// collections are emptied and released.
    /// </summary>
    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_SELL_GENERALS_CODE, MsgSellGenerals);

        MessageDispatcher.UnregisterCallback(MessageCode.MSG_ALL_GENERAL_LIST_CODE, OnMsgAllGeneralList);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_SEND_MATERIAL_LIST_CODE, OnMsgSendMaterialList);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, OnUpdateGeneralInfo);
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_REMOVE_GENERAL_CODE, OnMsgRemoveGeneral);

        MessageDispatcher.UnregisterCallback(MessageCode.MSG_STRENGTH_GENERAL_CODE, OnMsgStrengthGeneral);

        MessageDispatcher.UnregisterCallback(MessageCode.MSG_QUAN_RESULT_CODE, OnMsgQuanResult);

        if (nameToClassId != null)
        {
            nameToClassId.Clear();
            nameToClassId = null;
        }
        if (allGeneral != null)
        {
            // ClearAllGeneral disposes each stored general and tells ShowGeneralMgr to drop its
            // entries before the reference is nulled.
            ClearAllGeneral();
            allGeneral = null;
        }
        if (allMaterial != null)
        {
            // Same for materials, so their view entries are removed as well.
            ClearAllMaterial();
            allMaterial = null;
        }
        if (starToMaxLevel != null)
        {
            starToMaxLevel.Clear();
            starToMaxLevel = null;
        }
        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get
        {
            // Allows the manager to be torn down and set up again; Init rebuilds every collection
            // from scratch.
            return true;
        }
    }
    #endregion

    /// <summary>
    /// Stars 1 to 10 currently all map to the same suffix.
    /// </summary>
    private void InitStarToIconSuffix()
    {
        starToIconSuffix = new Dictionary<int, string>();
        starToIconSuffix.Add(1, "_4");
        starToIconSuffix.Add(2, "_4");
        starToIconSuffix.Add(3, "_4");
        starToIconSuffix.Add(4, "_4");
        starToIconSuffix.Add(5, "_4");
        starToIconSuffix.Add(6, "_4");
        starToIconSuffix.Add(7, "_4");
        starToIconSuffix.Add(8, "_4");
        starToIconSuffix.Add(9, "_4");
        starToIconSuffix.Add(10, "_4");
    }

    /// <summary>
    /// Returns the suffix for star values present in the table and null for any other star; for
    /// example star 11 yields null.
    /// </summary>
    public string GetIconIcon(int star)
    {
        if (starToIconSuffix.ContainsKey(star))
        {
            return starToIconSuffix[star];
        }
        return null;
    }

    /// <summary>
    /// Cap grows by 20 per star: star 1 gives 20, star 5 gives 100, star 10 gives 200.
    /// </summary>
    private void InitStarToMaxLevel()
    {
        starToMaxLevel = new Dictionary<int, int>();
        starToMaxLevel.Add(1, 20);
        starToMaxLevel.Add(2, 40);
        starToMaxLevel.Add(3, 60);
        starToMaxLevel.Add(4, 80);
        starToMaxLevel.Add(5, 100);
        starToMaxLevel.Add(6, 120);
        starToMaxLevel.Add(7, 140);
        starToMaxLevel.Add(8, 160);
        starToMaxLevel.Add(9, 180);
        starToMaxLevel.Add(10, 200);
    }

    private void InitMaterialGeneralClassIdList()
    {
        materialGeneralClassId = new List<int>();
        // Loop bounds are inclusive, so the list holds 25 consecutive class ids.
        for (int i = 4151; i <= 4175; i++)
        {
            materialGeneralClassId.Add(i);
        }
    }

    /// <summary>
    /// Linear search of the list built in InitMaterialGeneralClassIdList; any id outside that range
    /// returns false.
    /// </summary>
    public bool IsMaterialGeneral(int classId)
    {
        if (materialGeneralClassId.Contains(classId))
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// TryGetValue leaves maxLevel at 0 on a miss, so an unknown star returns 0; star 3 returns 60.
    /// </summary>
    public int GetMaxLevelByStar(int star)
    {
        int maxLevel = 0;
        if (starToMaxLevel.TryGetValue(star, out maxLevel))
        {
            return maxLevel;
        }
        return maxLevel;
    }

	/// <summary>
	/// 武将总个数
	/// </summary>
	public int GetMaxGenerals()
	{
		// Fixed capacity; GetIdleAmount uses the same literal rather than calling this method.
		return 30;
	}

    /// <summary>
    /// Only allGeneral is counted, materials do not take capacity; with 25 generals held this
    /// returns 5.
    /// </summary>
    public int GetIdleAmount()
    {
        return 30 - allGeneral.Count;
    }

    public int GetGeneralNum()
    {
        return allGeneral.Count;
    }

    public int GetMaterialNum()
    {
        return allMaterial.Count;
    }

	/// <summary>
	/// Does nothing when the dictionary is null or empty, so ShowGeneralMgr is told to clear only
	/// when there was something to clear.
	/// </summary>
	private void ClearAllGeneral()
	{
		if (allGeneral != null && allGeneral.Count > 0)
		{
            // Each general is disposed before the dictionary is cleared, because after Clear the
            // instances can no longer be reached from here.
            foreach (int key in allGeneral.Keys)
            {
                SgmrzGeneral general = allGeneral[key];
                general.Dispose();
            }
            allGeneral.Clear();
            Singleton<ShowGeneralMgr>.Instance.ClearAllGeneral();
		}
	}

    private void ClearAllMaterial()
    {
        if (allMaterial != null && allMaterial.Count > 0)
        {
            foreach (int key in allMaterial.Keys)
            {
                SgmrzGeneral general = allMaterial[key];
                general.Dispose();
            }
            allMaterial.Clear();
            Singleton<ShowGeneralMgr>.Instance.ClearAllMaterial();
        }
    }

    //初始化所有武将数据
    private void OnMsgSendMaterialList(Channel channel, int msgNo, params Object[] args)
    {
        ClearAllMaterial();
        GeneralImpl[] generals = (GeneralImpl[])args[1];
        List<SgmrzGeneral> res = new List<SgmrzGeneral>();
        for (int i = 0; i < generals.Length; i++)
        {
            GeneralImpl general = generals[i];
            SgmrzGeneral sgg = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzGeneral>(general.classId);
            sgg.InitFromSever(general);
            // Add throws if the server sends two records with the same instance id.
            allMaterial.Add(sgg.Id, sgg);
            res.Add(sgg);
        }
        // The view is given the full batch in one call, tagged as materials, rather than one
        // general at a time.
        Singleton<ShowGeneralMgr>.Instance.AddAllGenerals(res, GsConst.ALL_GENERAL_TYPE_MATERIAL);
    }

    //初始化所有武将数据
    private void OnMsgAllGeneralList(Channel channel, int msgNo, params Object[] args)
    {
        // Clearing first matters: Add would throw on an instance id already present from an
        // earlier list.
        ClearAllGeneral();
        GeneralImpl[] generals = (GeneralImpl[])args[1];
        List<SgmrzGeneral> res = new List<SgmrzGeneral>();
        for (int i = 0; i < generals.Length; i++)
        {
            GeneralImpl general = generals[i];
            SgmrzGeneral sgg = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzGeneral>(general.classId);
            sgg.InitFromSever(general);
            allGeneral.Add(sgg.Id, sgg);
            res.Add(sgg);
            //更新图鉴
            Singleton<SettingMgr>.Instance.TryToAddClassId(Singleton<MeMgr>.Instance.GetMe().Gid, sgg.ClassId);
        }
        Singleton<ShowGeneralMgr>.Instance.AddAllGenerals(res, GsConst.ALL_GENERAL_TYPE_GENERAL);
    }
    
    /// <summary>
    /// Handles a single-general update from the server in one of three ways: create it if unknown,
    /// rebuild it if its classId changed, or patch the changed fields in place; in every path the
    /// view is then given the resulting general.
    /// </summary>
    private void OnUpdateGeneralInfo(Channel channel, int msgNo, params Object[] args)
    {
        GeneralImpl info = (GeneralImpl)args[0];
        int instanceId = info.id;
        // Stays true for newly created or rebuilt generals so the view re-ranks them; only an
        // in-place patch can turn it off.
        bool updateRank = true;

        SgmrzGeneral general = getGeneralById(instanceId);
        if (general == null)
        {                
            //组建
            general = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzGeneral>(info.classId);
            general.InitFromSever(info);
            // The sub type of the freshly filled object decides which dictionary receives it, and
            // only non-material generals are recorded in SettingMgr.
            if (general.GetSubType() != GsConst.GENERAL_SUB_TYPE_MATERIAL)
            {
                //更新图鉴
                Singleton<SettingMgr>.Instance.TryToAddClassId(Singleton<MeMgr>.Instance.GetMe().Gid, general.ClassId);
                allGeneral.Add(general.Id, general);
            }
            else
            {
                allMaterial.Add(general.Id, general);
            }
        }
        else if(info.hasClassId() && info.classId != general.ClassId)
        {
            //回炉的武将
            RemoveGeneral(general);
            general = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzGeneral>(info.classId);
            general.InitFromSever(info);
            if (general.GetSubType() != GsConst.GENERAL_SUB_TYPE_MATERIAL)
            {
                allGeneral.Add(general.Id, general);
            }
            else
            {
                allMaterial.Add(general.Id, general);
            }
        }
        else
        {
            updateRank = UpdateGeneral(general, info);
        }
        Singleton<ShowGeneralMgr>.Instance.AddGeneral(general, updateRank);
    }

    /// <summary>
    /// args[0] holds instance ids; ids not found in either dictionary are skipped silently.
    /// </summary>
    private void OnMsgRemoveGeneral(Channel channel, int msgNo, params Object[] args)
    {
        int[] ids = (int[])args[0];
        for (int i = 0; i < ids.Length; i++)
        {
            SgmrzGeneral gene = getGeneralById(ids[i]);
            if (gene == null) continue;                  

            RemoveGeneral(gene);
        }        
    }

    //更新武将信息
    private bool UpdateGeneral(SgmrzGeneral general, GeneralImpl info)
    {
        bool updateRank = false;
        if (info.hasAttack())
        {
            // Attack, max life, lock, new flag, exp and combat position change without asking for
            // a re-rank.
            general.Attack = info.attack;
        }
        if (info.hasIndex())
        {
            general.Index = info.index;
            updateRank = true;
        }
        if (info.hasLevel())
        {
            general.Level = info.level;
            updateRank = true;
        }
        if (info.hasMaxLife())
        {
            general.MaxLife = info.maxLife;
        }
        if (info.hasStar())
        {
            general.Star = info.star;
            // Max level is recomputed from the new star together with the general's quality, read
            // after Star has been set.
            general.MaxLevel = Singleton<GeneralEvolutionMgr>.Instance.GetMaxLevelByStarAndQuality(general.Star, general.GetQuality());
            updateRank = true;
        }
        if (info.hasIsCombat())
        {
            general.IsCombat = info.isCombat;
            updateRank = true;
        }
        if (info.hasIsLock())
        {
            general.IsLock = info.isLock;
        }
        if (info.hasIsNew())
        {
            general.IsNew = info.isNew;
        }
        if (info.hasExp())
        {
            general.Exp = info.exp;
        }
        if (info.hasCombatPos())
        {
            general.CombatPos = info.combatPos;
        }
        return updateRank;
    }

	/// <summary>
	/// 获取主武将及战将数据
    /// 下阵武将分开展示
	/// </summary>
	/// <returns></returns>
	public List<SgmrzGeneral> GetAllCombatGeneral()
	{
        // Slots are indexed by each general's Index, so combat generals come out in Index order
        // regardless of dictionary order; two combat generals sharing an Index leave only the
        // later one.
        SgmrzGeneral[] sgms = new SgmrzGeneral[GlobalConst.MAX_COMBATGENERAL_NUM];
        int combatCount = 0;
        foreach (SgmrzGeneral tmp in allGeneral.Values)
        {
            if (tmp.IsCombat)
            {
                sgms[tmp.Index] = tmp;
                combatCount++;
            }
        }
        // Gaps left by empty slots are dropped, so the returned list is compacted.
        List<SgmrzGeneral> reList = new List<SgmrzGeneral>();
        for (int i = 0; i < sgms.Length; i++)
        {
            if (sgms[i] != null)
            {
                reList.Add(sgms[i]);
            }
        }

        // Materials go through the same slot pass with a fresh array and are appended after all
        // combat generals, which keeps the two groups separate in the result.
        sgms = new SgmrzGeneral[GlobalConst.MAX_COMBATGENERAL_NUM];
        combatCount = 0;
        foreach (SgmrzGeneral tmp in allMaterial.Values)
        {
            if (tmp.IsCombat)
            {
                sgms[tmp.Index] = tmp;
                combatCount++;
            }
        }
        for (int i = 0; i < sgms.Length; i++)
        {
            if (sgms[i] != null)
            {
                reList.Add(sgms[i]);
            }
        }
        return reList;
	}

    /// <summary>
    /// 根据instanceId在所有武将列表里找对应的武将
    /// </summary>
    /// <param name="id">通用的game id</param>
    /// <returns>对应武将数据 如果未找到返回null</returns>
    public SgmrzGeneral getGeneralById(int id)
    {
        // allGeneral is checked before allMaterial, so if an id were present in both the general
        // entry is returned.
        SgmrzGeneral gjb = null;
        if (allGeneral.TryGetValue(id,out gjb))
        {
            return gjb;
        }

        if (allMaterial.TryGetValue(id, out gjb))
        {
            return gjb;
        }
        return null;
    }

    /// <summary>
    /// Removes the general from whichever dictionary holds it; if neither holds its id the method
    /// returns without touching the view and without disposing the object.
    /// </summary>
    public void RemoveGeneral(SgmrzGeneral general)
    {
        if (allGeneral.ContainsKey(general.Id))
        {
            allGeneral.Remove(general.Id);
        }
        else if(allMaterial.ContainsKey(general.Id))
        {
            allMaterial.Remove(general.Id);
        }
        else
        {
            return;
        }
        // The view is updated before Dispose, while the general's Id can still be read.
        Singleton<ShowGeneralMgr>.Instance.RemoveGeneralById(general.Id);
        general.Dispose();
    }

    /// <summary>
    /// Builds the name-to-classId and type-to-quality-to-classId lookups from all loaded general
    /// data; it first unhooks itself from the post-init event so a later post-init pass does not
    /// run it again.
    /// </summary>
    public void setNameToClassId()
    {
        MgrSchedule.mgrPostInit -= setNameToClassId;

        nameToClassId = new Dictionary<string, int>();
        generalTypeDict = new Dictionary<string, Dictionary<int, int>>();
        // This local shadows the allGeneral field; it holds static general data from
        // LoadObjectMgr, not the player's generals.
        List<object> allGeneral =
            Singleton<LoadObjectMgr>.Instance.GetObjectDataByType((int)DataType.GENERAL) as List<object>;
        foreach (object o in allGeneral)
        {
            GeneralData gd = (GeneralData)o;
            string gt = gd.GeneralType;
            int q = gd.Quality;
            int classId = gd.ClassId;
            // Duplicate names keep the first classId met; later entries with the same name are
            // ignored.
            if (!nameToClassId.ContainsKey(gd.Name))
            {
                nameToClassId.Add(gd.Name, classId);
            }

            Dictionary<int, int> qToClassId;
            if (!generalTypeDict.TryGetValue(gt, out qToClassId))
            {
                qToClassId = new Dictionary<int, int>();
                generalTypeDict.Add(gt, qToClassId);
            }
            // Likewise the first classId for a given type and quality wins.
            if (!qToClassId.ContainsKey(q))
            {
                qToClassId.Add(q, classId);
            }
        }
    }

    /// <summary>
    /// Builds the lookup on demand if it is null or empty, then returns the mapped classId, or 0
    /// for an unknown name.
    /// </summary>
    public int getClassIdByName(string name)
    {
        if (nameToClassId == null ||nameToClassId.Count ==0)
        {
            setNameToClassId();
        }
        if (nameToClassId.ContainsKey(name))
        {
            return nameToClassId[name];
        }
        return 0;
    }

    /// <summary>
    /// Collects ids of generals that resolve through IdMgr and are neither locked nor in combat,
    /// and sends them in one message; slots for skipped ids keep their default value and the whole
    /// array is sent.
    /// </summary>
    public void SellGenerals(List<int> generalList)
    {
        int[] gIds = new int[generalList.Count];
        int count = 0;

        foreach (int gId in generalList)
        {
            // Ids are resolved through IdMgr to a PId and then to the owning SgmrzGeneral rather
            // than read from allGeneral directly.
            PId temp = (PId)Singleton<IdMgr>.Instance.GetObjectById(gId);
            if (temp == null) continue;
            SgmrzGeneral general = temp.GetParents<SgmrzGeneral>();
            if (general == null)
            {
                continue;
            }
            if (general.IsLock || general.IsCombat)
            {
                continue;
            }
            gIds[count] = gId;
            count++;
        }

        Singleton<CommunicateMgr>.Instance.SendMessage(10113, gIds);
    }
    /// <summary>
    /// Reply to a sale: the sell result is forwarded only when the general list dialog reports
    /// itself visible; the message arguments are not read.
    /// </summary>
    public void MsgSellGenerals(Channel channel, int msgNo, params Object[] args)
    {
        if (DlgMgr.SendMsg(ConstDefine.GENERAL_LIST_DLG, null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            DlgMgr.SendMsg(ConstDefine.GENERAL_LIST_DLG, null, 
                UICtlMsg.CM_CALL_METHOD, SgmzrString.SELL_RESULT, null);
        }
    }

    //注意不是png的小图标
    public string SetStarDisplay(int star)
    {
        string starDis = string.Empty;
        for (int i = 0; i < star; i++)
        {
            starDis += "★";
        }
        return starDis;
    }

    /// <summary>
    /// Matching is case-sensitive; any value other than the five listed returns an empty string.
    /// </summary>
    public string PolarToChinese(string polar)
    {
        switch (polar)
        {
            case "Metal":
                return "金";
            case "Wood":
                return "木";
            case "Water":
                return "水";
            case "Fire":
                return "火";
            case "Earth":
                return "土";
            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Cases are listed out of numeric order but each quality value from 1 to 5 has its own entry;
    /// any other value returns an empty string.
    /// </summary>
    public string QualityToChinese(int quality)
    {
        switch (quality)
        {
            case 1:
                return "白";
            case 4:
                return "红";
            case 3:
                return "蓝";
            case 2:
                return "黄";
            case 5:
                return "紫";
            default:
                return String.Empty;
        }
    }

    #region 武将的状态修改,参见String.Const.4_b.1.c

    /// <param name="general"></param>
    /// <param name="type">值见明文协议表示PG63 1-入战4-解锁5-使用完毕6-阵亡</param>
    public void SetGeneralRest(ShowGeneral general, int type)
    {
        PId temp = (PId)Singleton<IdMgr>.Instance.GetObjectById(general.gameId);
        SgmrzGeneral gjb = temp.GetParents<SgmrzGeneral>();
        if (gjb == null)
        {
            return;
        }
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_SET_GENERAL_FLAG_CODE, general.gameId, type, 0);
    }

    /// <param name="general">要入战的武将</param>
    /// <param name="isReplace">是否有副将被替换</param>
    /// <param name="pos">如果isReplace是true则为被替换的副将的位置</param>
    public void SetGeneralCombat(ShowGeneral general, bool isReplace, int pos)
    {
        PId temp = (PId)Singleton<IdMgr>.Instance.GetObjectById(general.gameId);
        SgmrzGeneral gjb = temp.GetParents<SgmrzGeneral>();
        if (gjb == null)
        {
            return;
        }
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_SET_GENERAL_FLAG_CODE, general.gameId, 1, pos);
    }

    /// <summary>
    /// Sends the used flag only for generals still marked new, so repeated calls on an already used
    /// general send nothing.
    /// </summary>
    public void SetGeneralUsed(ShowGeneral general)
    {
        if (!general.isNew) return;
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_SET_GENERAL_FLAG_CODE, general.gameId, 
            GlobalConst.G_USED_FLAG, 0);
    }

    /// <summary>
    /// 给武将上锁
    /// </summary>
    public void SetGeneralLock(ShowGeneral general)
    {
        PId temp = (PId)Singleton<IdMgr>.Instance.GetObjectById(general.gameId);
        SgmrzGeneral gjb = temp.GetParents<SgmrzGeneral>();
        if (gjb == null)
        {
            return;
        }

        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_SET_GENERAL_FLAG_CODE, general.gameId,
            GlobalConst.G_LOCK_FLAG, 0);
    }

    /// <summary>
    /// 给武将解锁
    /// </summary>
    public void SetGeneralUnLock(ShowGeneral general)
    {
        PId temp = (PId)Singleton<IdMgr>.Instance.GetObjectById(general.gameId);
        SgmrzGeneral gjb = temp.GetParents<SgmrzGeneral>();
        if (gjb == null)
        {
            return;
        }

        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_SET_GENERAL_FLAG_CODE, general.gameId,
            GlobalConst.G_CANCEL_LOCK_FLAG, 0);
    }
    #endregion

    //origeneral: 被替换的武将，general：替换上去的武将
    public void ReplaceCombatGeneral(ShowGeneral origeneral, ShowGeneral general)
    {
        if (general == null)
        {
            return;
        }
        //布阵
        if (origeneral != null)
        {
            SetGeneralRest(origeneral, GlobalConst.G_CANCEL_COMBAT_FLAG);
            SetGeneralCombat(general, true, origeneral.CombatPos);
        }        
    }

    /// <summary>
    /// Any out-of-range index falls back to 0, so -1 or a value past the end returns the first
    /// entry of GsConst.POlAR_LIST.
    /// </summary>
    public String GetNeedPolarTypeByIndex(int index)
    {
        if (index < 0 || index >= GsConst.POlAR_LIST.Length)
        {
            index = 0;
        }
        return GsConst.POlAR_LIST[index];
    }

    /// <summary>
    /// Returns the first player general with the given star and type in dictionary enumeration
    /// order, or null; materials are not searched.
    /// </summary>
    public SgmrzGeneral GetGeneralByStarAndGeneralType(int star, string generalType)
    {
        foreach (SgmrzGeneral gene in allGeneral.Values)
        {
            if (gene == null)
            {
                continue;
            }
            if (gene.Star == star && gene.GetGeneralType() == generalType)
            {
                return gene;
            }
        }
        return null;
    }

    /// <summary>
    /// The clone is not added to either dictionary or the view, so it stays outside all bookkeeping
    /// done here.
    /// </summary>
    public SgmrzGeneral CloneTempGeneral(int classId)
    {
        SgmrzGeneral gene = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzGeneral>(classId);
        return gene;
    }

    /// <summary>
    /// Looks up the general type of the given class, then the class of the same type at the
    /// requested quality; returns 0 if the type or quality is absent, and relies on
    /// setNameToClassId having built generalTypeDict.
    /// </summary>
    public int GetGeneralClassIdByQualityAndClassId(int quality, int classId)
    {
        String generalType = Singleton<LoadObjectMgr>.Instance.GetObjectData<GeneralData>(classId).GeneralType;
        Dictionary<int, int> qToClassId;
        int newClassId;
        if (generalTypeDict.TryGetValue(generalType, out qToClassId) && qToClassId.TryGetValue(quality, out newClassId))
        {
            return newClassId;
        }
        return 0;
    }
    /// <summary>
    /// 武将图片文件名,不保证g == null 的情况
    /// </summary>
    public string GetGeneralImgName(SgmrzGeneral g, int type)
    {
        return GetGeneralImgName(g.ClassId, g.Star, type);
    }

    /// <summary>
    /// 武将图片文件名,不保证g == null 的情况
    /// </summary>
    public string GetGeneralImgName(int classId, int star, int type)
    {
        GeneralData gd = Singleton<LoadObjectMgr>.Instance.GetObjectData<GeneralData>(classId);
        if (gd == null) { return null; }
        string baseName = gd.Icon;
        switch (type)
        {
            case 1:     //正常
                // If the star has no suffix GetIconIcon returns null, which string concatenation
                // treats as empty, so the bare base name is returned.
                return baseName + GetIconIcon(star);
            case 2:     //点击
                return baseName + GetIconIcon(star) + "_h";
            case 3:     //锁定
                return baseName + GetIconIcon(star) + "_s";
            case 4:     //小图标
                // Small icons ignore the star: material and pawn sub types use a shared name,
                // other generals include their quality, e.g. quality 3 gives the base name
                // followed by "_3_c".
                if (gd.SubType == GsConst.GENERAL_SUB_TYPE_MATERIAL || gd.SubType == GsConst.GENERAL_SUB_TYPE_PAWN)
                    return baseName + "_c";
                return baseName + "_" + gd.Quality + "_c";
            default:    return baseName + GetIconIcon(star);
        }
    }

    /// <summary>
    /// Normalises three accepted icon values, each in two spellings, to one fixed name; any other
    /// input, including one not listed, falls back to the last name.
    /// </summary>
    public string ChangePlayerIconName(string icon)
    {
        if(icon.Equals("00136") ||  icon.Equals("SunQuan"))
            return "SunQuan";
        if (icon.Equals("00137") || icon.Equals("CaoCao"))
            return "CaoCao";
        if (icon.Equals("00138") || icon.Equals("LiuBei"))
            return "LiuBei";
        return "LiuBei";
    }

    /// <summary>
    /// Normalises the icon first, then adds the same click and lock suffixes that GetGeneralImgName
    /// uses.
    /// </summary>
    public string GetPlayerImgName(string icon, int type)
    {
        icon= ChangePlayerIconName(icon);
        switch (type)
        {
            case 1:     //正常
                return icon;
            case 2:     //点击
                return icon + "_h";
            case 3:     //锁定
                return icon + "_s";
            default:    return icon;
        }
    }

    /// <summary>
    /// args[0] is a count that is forwarded to the strength dialog only while that dialog is
    /// visible.
    /// </summary>
    public void OnMsgStrengthGeneral(Channel channel, int msgNo, params object[] args)
    {
        int num = (int)args[0];
        if (DlgMgr.SendMsg(ConstDefine.GENERAL_STRENGTH_DLG, 
            null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            DlgMgr.SendMsg(ConstDefine.GENERAL_STRENGTH_DLG, null,
                 UICtlMsg.CM_CALL_METHOD, SgmzrString.STRENGTH_RESULT, num);
        }
    }

    /// <summary>
    /// Any quan result message, whatever its content, blocks further quan attempts until SetCanQuan
    /// is called.
    /// </summary>
    public void OnMsgQuanResult(Channel channel, int msgNo, params object[] args)
    {
        canQuan = false;
    }

    public void SetCanQuan(bool flag)
    {
        this.canQuan = flag;
    }

    /// <summary>
    /// Checks, in order, the quan flag and then whether the player holds at least one item of the
    /// matching book class with a positive amount; on failure it appends a reason to tips and
    /// returns false.
    /// </summary>
    public bool CanQuanGeneral(int quality, System.Text.StringBuilder tips)
    {
        if (!canQuan)
        {
            tips.Append(SgmzrString.GS_CANNOT_QUAN);
            return false; 
        }

        // An unrecognised quality maps to class id 0 here, and the item lookup then decides the
        // outcome.
        int classId = GetQuanBookClassId(quality);
        List<Item> itms = Singleton<ItemMgr>.Instance.GetItemByClassId(classId);

        if (itms == null || itms.Count == 0)
        {
            tips.Append(SgmzrString.GS_NO_QUAN_ITEM);
            return false;
        }
        Item item = null;
        // Null entries and stacks with zero amount are skipped; the first stack with a positive
        // amount is enough.
        foreach (Item it in itms)
        {
            if (it == null) continue;
            if (it.Amount > 0)
            {
                item = it;
                break;
            }
        }
        if (item == null)
        {
            tips.Append(SgmzrString.GS_NO_QUAN_ITEM);
            return false; 
        }
        return true;
    }

    /// <summary>
    /// 根据品质获取劝降书的类型
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public int GetQuanBookClassId(int quality)
    {
        // Each of the five quality constants maps to its own book class id; any other value
        // returns 0.
        switch(quality)
        {
            case GlobalConst.WHITE_QUALITY:
                return GsConst.QUAN_BOOK_WHITE_CLASS_ID;
            case GlobalConst.YELLOW_QUALITY:
                return GsConst.QUAN_BOOK_YELLOW_CLASS_ID;
            case GlobalConst.BLUE_QUALITY:
                return GsConst.QUAN_BOOK_BLUE_CLASS_ID;
            case GlobalConst.RED_QUALITY:
                return GsConst.QUAN_BOOK_RED_CLASS_ID;
            case GlobalConst.PURPLE_QUALITY:
                return GsConst.QUAN_BOOK_PURPLE_CLASS_ID;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Runs the same checks as CanQuanGeneral but discards the reason text, so a refused request
    /// fails silently.
    /// </summary>
    public void DoQuanGeneral(int classId, int quality)
    {
        if (!CanQuanGeneral(quality, new System.Text.StringBuilder()))
        {
            return;
        }
        Singleton<CommunicateMgr>.Instance.SendMessage(10201, classId, quality);
    }

    /// <summary>
    /// Returns one entry per general type that has a class at the given quality, keyed by that
    /// classId and holding the data name; types without that quality are skipped.
    /// </summary>
    public Dictionary<int, string> GetGeneralsByQuality(int quality)
    {
        Dictionary<int, string> generals = new Dictionary<int, string>();
        foreach (string generalType in this.generalTypeDict.Keys)
        {
            Dictionary<int, int> qToCls = this.generalTypeDict[generalType];
            int classId = 0;
            if (qToCls.ContainsKey(quality))
            {
                classId = qToCls[quality];
            }
            else
            {
                continue;
            }
            string name = Singleton<LoadObjectMgr>.Instance.GetObjectData<GeneralData>(classId).Name;
            generals.Add(classId, name);
        }
        return generals;
    }

    /// <summary>
    /// 根据classid在武将列表里面找到武将
    /// </summary>
    /// <param name="classId">法则武将表里的classid</param>
    /// <returns>武将id列表</returns>
    public List<int> GetGeneralIdByClassId(int classId)
    {
        List<int> ids = new List<int>();

        foreach (KeyValuePair<int, SgmrzGeneral> kvp in this.allGeneral)
        {
            SgmrzGeneral gjb = kvp.Value;
            if (gjb.ClassId == classId)
            {
                ids.Add(gjb.Id);
            }
        }
        return ids;
    }

    /// <summary>
    /// 通过classid和武将等级查找
    /// </summary>
    /// <returns></returns>
    public List<int> GetGeneralIdsByClassIdAndLevel(int classId, int level)
    {
        List<int> ids = new List<int>();
        foreach (KeyValuePair<int, SgmrzGeneral> kvp in this.allGeneral)
        {
            SgmrzGeneral gjb = kvp.Value;
            if (gjb.ClassId == classId && gjb.Level >= level)
            {
                ids.Add(gjb.Id);
            }
        }
        return ids;
    }
}
