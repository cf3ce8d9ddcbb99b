/*
 * Holds the shared state of one combat: a 64-slot rune board, two weight tables for random rune
 * creation, the combatant id list, a combat state and round counter, and the seeded random,
 * id-generation and operation-log components added in the constructor. Init must run before any
 * rune is drawn, since it seeds FRandom from the server info, and the weight tables must be set
 * before CreateRune reads them. Player operations (SwitchRune, UseSkill) are accepted only in
 * WaitOperate and only from the current id. They switch the room to Operating, which queues a
 * begin-action message, and hand the work to RuneMgr or SkillMgr. Damage, recovery and polar
 * changes update characters and queue animation hashtables through CombatMgr. EndRound,
 * TryToEndGame and EndGame move the room into EndGame, holding the end back while an operation is
 * running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.Util;
using U2D.Mgrs;
using U2D.Model;
using U2D.Model.Clone;
using U2D.Model.Feature.Common;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using tk2dxNS;

/// <summary>
/// Abstract base for combat rooms; derived rooms supply CheckEndGame, DataHandleWithDestoryRune,
/// InvaildMove and GetRegisterRefreshPos, and may extend Init, StartCombat, StartNewRound, EndRound
/// and EndGame.
/// </summary>
public abstract class BaseCombatRoom : Basic
{
    // 按战斗类型选取符石权重（RuneMgr.dealWithRuneWeight）：大将无双的关卡配置 "2"+关卡 也用于影子、秘宝、战功挑战
    public const int DJWS_PUBLIC = GlobalConst.COMBAT_TYPE_DJWS;
    public const int DJWS_PROTECT = GlobalConst.COMBAT_TYPE_YZZ;
    public const int DJWS_LEADER = GlobalConst.COMBAT_TYPE_MIBAO;
    public const int DJWS_REWARD = GlobalConst.COMBAT_TYPE_ZJQC;
    public const int BACKGOURND = GlobalConst.COMBAT_TYPE_PK;
    public const int GuideCombat1 = GlobalConst.COMBAT_TYPE_G1;
    public const int GuideCombat2 = GlobalConst.COMBAT_TYPE_G2;
    public const int GuideCombat3 = GlobalConst.COMBAT_TYPE_G3;

    #region Id列表
    /// <summary>
    /// Each id is resolved through IdMgr to a PId whose parent is the SgmrzCombatCharacter;
    /// Dispose, Recover and the player and monster lookups all go through this list.
    /// </summary>
    private List<int> combatCharacterIdList;

    /// <summary>
    /// Decides which operations are accepted: SwitchRune and UseSkill need WaitOperate, and
    /// TryToEndGame only records the end while the state is Operating.
    /// </summary>
    private CombatStateType combatState;
    /// <summary>
    /// Set by TryToEndGame during an operation; EndRound tests it first and then ends the game with
    /// the stored winerId without calling CheckEndGame.
    /// </summary>
    private bool forceEndGameFlag;
    private int noCostRound;

    public BaseCombatRoom(int classId)
        : base(classId)
    {
        // The accessors below fetch these components by type, so FRandom must exist here before
        // Init writes its Seed.
        this.AddComponent<FRuneIdGenMgr>();
        this.AddComponent<FCombatOperatorLog>();
        this.AddComponent<FRandom>();
        this.AddComponent<FPlayerOperatorLog>();
        CombatCharacterIdList = new List<int>();
        // One slot per board cell; indices 0..63 are what SetRuneList, CreateRune, SwitchRune and
        // ClearAllRunes address.
        runeList = new Rune[64];

        allCollisionInfo = new Dictionary<string, List<CollisionInfo>>();
        statusInChessboard = new Dictionary<int, int>();
        this.prepareRunes = new Dictionary<int, List<int>>();
        this.runeStatusList = new List<Rune>();
        // Results are sent by default; TryToEndGame(id, false) turns this off before ending.
        this.sendResultToServer = true;
    }

    /// <summary>
    /// Tears down in a fixed order: each listed character is disposed, then the runes, then the
    /// collections are emptied, the local player's RoomId is reset, and the components are removed
    /// before the base cleanup. Each block nulls its field afterwards, so a field already released
    /// is skipped by its null check.
    /// </summary>
    public override void Dispose()
    {
        if (CombatCharacterIdList != null)
        {
            foreach (int id in CombatCharacterIdList)
            {
                PId pId = (PId)IdMgr.Instance.GetObjectById(id);
                // The character is reached as the parent of the PId registered under the id.
                SgmrzCombatCharacter sgmrzCombatCharacter=pId.GetParents<SgmrzCombatCharacter>();
                sgmrzCombatCharacter.Dispose();
            }
            CombatCharacterIdList.Clear();
            CombatCharacterIdList = null;
        }
        if (runeList != null)
        {
            // Runes are disposed one by one before the array reference is dropped.
            ClearAllRunes();
            runeList = null;
        }
        if (this.allCollisionInfo != null)
        {
            this.allCollisionInfo.Clear();
            this.allCollisionInfo = null;
        }
        if (this.statusInChessboard != null)
        {
            this.statusInChessboard.Clear();
            this.statusInChessboard = null;
        }

        if (this.prepareRunes != null)
        {
            this.prepareRunes.Clear();
            this.prepareRunes = null;
        }
        if (this.runeStatusList != null)
        {
            this.runeStatusList.Clear();
            this.runeStatusList = null;
        }
        //清理玩家所在战斗信息

        SgmrzPlayer player = Singleton<MeMgr>.Instance.GetMe();

        if (null != player)
        {
            // Zeroing RoomId is the step that clears the player's combat information.
            player.RoomId = 0;
        }


        RemoveComponent<PId>();
        RemoveComponent<FRuneIdGenMgr>();
        RemoveComponent<FCombatOperatorLog>();
        RemoveComponent<FRandom>();

        base.Dispose();
    }

    public FRandom GetFRandom()
    {
        return GetComponent<FRandom>();
    }

    public FCombatOperatorLog GetFCombatOperatorLog()
    {
        return GetComponent<FCombatOperatorLog>();
    }

    public FRuneIdGenMgr GetFRuneIdGenMgr()
    {
        return GetComponent<FRuneIdGenMgr>();
    }

    public FPlayerOperatorLog GetFPlayerOperatorLog()
    {
        return GetComponent<FPlayerOperatorLog>();
    }

    /// <summary>
    /// Returns false and changes nothing for a null table. Otherwise the table must hold an
    /// "infoFromServer" entry of type CombatImpl. Its seed goes into FRandom, so every later
    /// weighted draw and shuffle made through GetFRandom starts from that seed, and its dungeonId
    /// replaces the default dungeon level.
    /// </summary>
    public virtual bool Init(Hashtable _combatInfo)
    {
        if (_combatInfo == null)
        {
            return false;
        }

        combatInfo = _combatInfo;

        // GetCombatVer returns this value unless a subclass overrides it.
        combatVer = "0.0.0";
        CombatImpl info = (CombatImpl)combatInfo["infoFromServer"];
        this.GetFRandom().Seed = info.seed;
        dungeonLevel = info.dungeonId;
        // Reset for each combat; read only through GetRuneCreatePara.
        this.runeCreatePara = -1;
        return true;
    }

    protected bool isTrueStartRound = true;

    /// <summary>
    /// Clears the previous operation record before logging the start, so the log covers only this
    /// combat. It then resets the round to 1 and shows the sprite named Background when one is
    /// found.
    /// </summary>
    public virtual void StartCombat()
    {
        GetFCombatOperatorLog().ClearOldRecord();
        GetFCombatOperatorLog().RecordStartCombat();
        round = 1;
        this.isTrueStartRound = true;
        U2DBaseSprite s = tk2dx.FindSprite<U2DBaseSprite>("Background");
        if (null != s)
        {
            tk2dx.SetSpriteEnable(s, true);
        }

    }

    /// <summary>
    /// Opens the round for input; entering WaitOperate queues no message, as only Operating does.
    /// When RuneMgr's IsHasCollisionWhenSwitch check returns false, the board is rebuilt through
    /// InitRune and the reset sound plays.
    /// </summary>
    public virtual void StartNewRound()
    {
        SetState(CombatStateType.WaitOperate);
        // Refresh Runes
        if (!Singleton<RuneMgr>.Instance.IsHasCollisionWhenSwitch(false, this))
        {
            Singleton<RuneMgr>.Instance.InitRune(true, null, this);
            AudioClipUtil.PlaySound("rune_reset");
        }
    }

    /// <summary>
    /// The prompt timer is cleared first. Because of short-circuit evaluation, the assignment to
    /// winerId runs only when forceEndGameFlag is false: a forced end uses the winner stored by
    /// TryToEndGame, and a normal end uses CheckEndGame's result. A zero result means no winner
    /// yet, and the method returns with the state unchanged.
    /// </summary>
    public virtual void EndRound()
    {
        this.ClearPromptTimer();
        if (forceEndGameFlag || (winerId = this.CheckEndGame()) != 0)
        {
            EndGame(winerId);
            return;
        }
    }

    public List<int> CombatCharacterIdList
    {
        get
        {
            return combatCharacterIdList;
        }
        set
        {
            combatCharacterIdList = value;
        }
    }
    #endregion

    public bool ForceEndGameFlag
    {
        get
        {
            return forceEndGameFlag;
        }
        set
        {
            forceEndGameFlag = value;
        }
    }

    /// <summary>
    /// 战斗结果是否发至服务器
    /// </summary>
    private bool sendResultToServer;
    public bool SendResultToServer
    {
        get
        {
            return this.sendResultToServer;
        }
        set
        {
            this.sendResultToServer = value;
        }
    }

    public int NoCostRound
    {
        get
        {
            return this.noCostRound;
        }
        set
        {
            this.noCostRound = value;
        }
    }

    private string combatConfigName;

    /// <summary>
    /// Returns the protected addPolarList as it stands; this class does not create it.
    /// </summary>
    public List<AddPolarInfo> AddPolarList
    {
        get
        {
            return this.addPolarList;
        }
    }

    #region Runes
    /// <summary>
    /// Id of the combatant whose turn it is; operations and damage reports from any other id are
    /// ignored.
    /// </summary>
    protected int curId;
    protected int firstId;
    /// <summary>
    /// Set to 1 by StartCombat and passed to SkillMgr whenever skill info is refreshed.
    /// </summary>
    protected int round;
    protected int combatType;

    protected Hashtable combatInfo;

    ///客户端解析战斗结果
    private int clientCombatResult;

    // 记录棋子列表
    private Rune[] runeList;

    protected CombatVerifyParaImpl verifyPara;
    //是否已经获得战斗结果
    protected bool getResultFlag;

    /// <summary>
    /// These counters are exposed through getters; of them, only useSkillCount is changed in this
    /// class, in UseSkill.
    /// </summary>
    protected int maxComboCount;
    protected int bombCount;
    protected int fourRuneDestroyCount;
    protected int useSkillCount;

    /// <summary>
    /// Rejects indices outside 0..63 with a logged error instead of throwing. A null rune empties
    /// the slot, and the rune it replaces is not disposed here.
    /// </summary>
    public void SetRuneList(int index, Rune rune)
    {
        if (index < 0 || index >= 64)
        {
            LogManager.Instance.LogError(this.ToString() + "the index is out of range!");
            return;
        }
        this.runeList[index] = rune;
    }

    /// <summary>
    /// Returns the live array, so a caller's writes change the board directly.
    /// </summary>
    public Rune[] GetRuneList()
    {
        return this.runeList;
    }

    /// <summary>
    /// Disposes and nulls each occupied slot and skips empty ones; the array itself is kept for
    /// reuse.
    /// </summary>
    public void ClearAllRunes()
    {
        for (int i = 0; i < this.runeList.Length; i++)
        {
            Rune rune = this.runeList[i];

            if (rune == null)
            {
                continue;
            }
            rune.Dispose();
            runeList[i] = null;
        }
    }

    private bool isRefreshRune;
    /// <summary>
    /// Class id to weight for runes created during play (isInit false); SetRuneWeights replaces the
    /// whole table.
    /// </summary>
    private Dictionary<int, int> runeWeights;
    // 初始随机棋子权重列表
    private Dictionary<int, int> initRuneWeights;

    /// <summary>
    /// Cuts the weight of the class found at index to a tenth, with a floor of 1, inside the given
    /// table. For example, 35 becomes 3 and 7 becomes 1 rather than 0. Returns false for index -1,
    /// an empty cell or a class absent from the table. If two neighbours share a class the cut is
    /// applied twice, so 35 becomes 3 and then 1.
    /// </summary>
    private bool UnsetRuneWeight(int index, Rune[] runeList, Dictionary<int, int> _runeWeight)
    {
        if (index == -1)
        {
            return false;
        }
        Rune rune = runeList[index];
        if (rune == null)
        {
            return false;
        }
        int ClassId = rune.ClassId;
        if (_runeWeight.ContainsKey(ClassId))
        {
            int weight = _runeWeight[ClassId] / 10;
            if (weight < 1)
            {
                weight = 1;
            }
            _runeWeight[ClassId] = weight;
            return true;
        }
        return false;
    }

    /// <summary>
    /// CreateRune with classId -3 reads this list, so such calls must fall between
    /// BeginInitCreateRune and EndInitCreateRune.
    /// </summary>
    int[] initCreateRuneList;

    /// <summary>
    /// Builds 64 class ids whose counts follow the initial weights. In ascending class id order,
    /// each class gets floor(weight / total * 64) slots, the shortfall is filled by weighted random
    /// draws, and the list is then reordered by an FRandom index draw. Example: weights {1:50,
    /// 2:30, 3:20} give 32, 19 and 12 slots (19.2 and 12.8 truncated), leaving one slot for a
    /// random draw.
    /// </summary>
    public void BeginInitCreateRune()
    {
        int totalWeight = 0;
        foreach (var r in this.initRuneWeights)
        {
            totalWeight += r.Value;
        }
        int[] tempInitCreateRuneList = new int[64];
        int curNum = 0;
        // Sorting by class id fixes the fill order, so the list before reordering does not depend
        // on the dictionary's enumeration order.
        SortedDictionary<int, int> dic = new SortedDictionary<int, int>(initRuneWeights);
        foreach (var kv in dic)
        {
            int runeId = kv.Key;
            int num = kv.Value;
            // Truncation can only make the counts sum to 64 or less; the top-up loop below fills
            // whatever is missing.
            int count = (int)((double)num / (double)totalWeight * 8 * 8);
            bool isOutOfRange = false;
            for (int i = curNum; i < curNum + count; i++)
            {
                // Keeps writes inside the 64-slot array; once the guard is hit, no further classes
                // are placed.
                if (i >= 64)
                {
                    isOutOfRange = true;
                    break;
                }
                tempInitCreateRuneList[i] = runeId;
            }
            curNum = curNum + count;
            if (isOutOfRange)
            {
                break;
            }
        }
        // Leftover slots are drawn from the same initial weights through FRandom.
        for (; curNum < 64; curNum++)
        {
            tempInitCreateRuneList[curNum] = GetFRandom().RandomSelect<int, int>(this.initRuneWeights);
        }
        // Each board cell takes the entry of the temporary list at the index drawn for it.
        int[] indexArray = GetFRandom().SelectNFromM(64, 64);
        this.initCreateRuneList = new int[64];
        for (int i = 0; i < 64; i++)
        {
            this.initCreateRuneList[i] = tempInitCreateRuneList[indexArray[i]];
        }
    }

    /// <summary>
    /// Drops the precomputed list once initial creation is finished.
    /// </summary>
    public void EndInitCreateRune()
    {
        this.initCreateRuneList = null;
    }

    /// <summary>
    /// classId picks the source: a real id is used directly, and -1 draws from the initial or play
    /// weights according to isInit. -2 draws from a copy of those weights in which each class
    /// present on the four neighbouring cells is cut to a tenth, which makes a neighbour's class
    /// less likely. -3 takes the precomputed entry for this cell. The cloned rune gets a fresh id
    /// from FRuneIdGenMgr and its cell index, and it is stored on the board over whatever the cell
    /// held.
    /// </summary>
    public Rune CreateRune(int index, int classId, bool isInit)
    {
        if (classId == -1)
        {
            if (isInit)
            {
                classId = GetFRandom().RandomSelect<int, int>(initRuneWeights);
            }
            else
            {
                classId = GetFRandom().RandomSelect<int, int>(runeWeights);
            }
        }
        else if (classId == -2)
        {
            Dictionary<int, int> runeWeight = null;
            if (isInit)
            {
                // Copying keeps the shared table unchanged, so the cuts apply to this single draw.
                runeWeight = new Dictionary<int, int>(initRuneWeights);
            }
            else
            {
                runeWeight = new Dictionary<int, int>(runeWeights);
            }
            // 遍历4个方向：上下左右
            UnsetRuneWeight(Singleton<RuneMgr>.Instance.GetIndexByDir(index, ALLDIR.TOP), runeList, runeWeight);
            UnsetRuneWeight(Singleton<RuneMgr>.Instance.GetIndexByDir(index, ALLDIR.BOTTOM), runeList, runeWeight);
            UnsetRuneWeight(Singleton<RuneMgr>.Instance.GetIndexByDir(index, ALLDIR.LEFT), runeList, runeWeight);
            UnsetRuneWeight(Singleton<RuneMgr>.Instance.GetIndexByDir(index, ALLDIR.RIGHT), runeList, runeWeight);

            classId = GetFRandom().RandomSelect<int, int>(runeWeight);
        }
        else if (classId == -3)
        {
            classId = this.initCreateRuneList[index];
        }

        Rune rune = LoadObjectMgr.Instance.CloneObject<Rune>(classId);
        rune.id = this.GetFRuneIdGenMgr().allocateId(rune);
        rune.pos = index;

        this.runeList[index] = rune;

        return rune;
    }

    public bool IsRefreshRune
    {
        get
        {
            return isRefreshRune;
        }
        set
        {
            isRefreshRune = value;
        }
    }

    /// <summary>
    /// Pairs the arrays by position into a new table. A repeated class id makes Dictionary.Add
    /// throw, and _weights must be at least as long as _classIds.
    /// </summary>
    public void SetRuneWeights(int[] _classIds, int[] _weights)
    {
        this.runeWeights = new Dictionary<int, int>();
        for (int i = 0; i < _classIds.Length; i++)
        {
            this.runeWeights.Add(_classIds[i], _weights[i]);
        }
    }

    /// <summary>
    /// Returns the live table, not a copy.
    /// </summary>
    public Dictionary<int, int> GetRuneWeights()
    {
        return this.runeWeights;
    }

    /// <summary>
    /// Same pairing rules as SetRuneWeights, for the table used while the board is first filled.
    /// </summary>
    public void SetInitRuneWeights(int[] _classIds, int[] _weights)
    {
        this.initRuneWeights = new Dictionary<int, int>();
        for (int i = 0; i < _classIds.Length; i++)
        {
            this.initRuneWeights.Add(_classIds[i], _weights[i]);
        }
    }

    public Dictionary<int, int> GetInitRuneWeights()
    {
        return this.initRuneWeights;
    }

    /// <summary>
    /// Returns null for a missing key; combatInfo must already have been set by Init.
    /// </summary>
    public object ReadCombatInfo(string str)
    {
        if (combatInfo.ContainsKey(str))
        {
            return combatInfo[str];
        }
        return null;
    }

    public CombatStateType getState()
    {
        return combatState;
    }

    public bool IsInState(CombatStateType state)
    {
        return combatState == state;
    }

    /// <summary>
    /// Only entering Operating queues a DoBeginAction message, and it does so each time, even when
    /// the room is already Operating; every other state is set silently.
    /// </summary>
    public void SetState(CombatStateType state)
    {
        combatState = state;
        if (state == CombatStateType.Operating)
        {
            this.SendBeginAction();
        }
    }

    protected void SendBeginAction()
    {
        Hashtable hash = new Hashtable();
        hash["type"] = GameMessageType.DoBeginAction;
        CombatMgr.Instance.SetGameMessage(hash);
    }

    /// <summary>
    /// Queued by EndGame; pairs with the begin message sent when Operating is entered.
    /// </summary>
    protected void SendEndAction()
    {
        Hashtable hash = new Hashtable();
        hash["type"] = GameMessageType.DoEndAction;
        CombatMgr.Instance.SetGameMessage(hash);
    }
    #endregion

    /// <summary>
    /// 4*8方向碰撞信息
    /// </summary>
    private Dictionary<string, List<CollisionInfo>> allCollisionInfo;

    public Dictionary<string, List<CollisionInfo>> AllCollisionInfo
    {
        get
        {
            return allCollisionInfo;
        }
        set
        {
            allCollisionInfo = value;
        }
    }

    /// <summary>
    /// 当前棋盘棋子的状态
    /// </summary>
    private Dictionary<int, int> statusInChessboard;

    public Dictionary<int, int> StatusInChessboard
    {
        get
        {
            return statusInChessboard;
        }
        set
        {
            statusInChessboard = value;
        }
    }

    /// <summary>
    /// Uses Add, so giving a status to an index that already has one throws; in this class the
    /// table is only emptied in Dispose.
    /// </summary>
    public void SetStatusInChessboardByIndex(int index, int status)
    {
        statusInChessboard.Add(index, status);
    }

    /// <summary>
    /// 预备消除的棋子
    /// </summary>
    private Dictionary<int, List<int>> prepareRunes;

    public Dictionary<int, List<int>> PrepareRunes
    {
        get
        {
            return prepareRunes;
        }
        set
        {
            prepareRunes = value;
        }
    }

    /// <summary>
    /// 保存所有消除棋子
    /// </summary>
    private List<Rune> runeStatusList;

    public List<Rune> RuneStatusList
    {
        get
        {
            return runeStatusList;
        }
        set
        {
            runeStatusList = value;
        }
    }

    /// <summary>
    /// Winner from the last EndGame or deferred TryToEndGame; a zero from CheckEndGame means the
    /// game goes on.
    /// </summary>
    private int winerId;
    public int GetWinerId()
    {
        return this.winerId;
    }
    /// <summary>
    /// The base never ends a game; EndRound ends it on any non-zero result from an override.
    /// </summary>
    public virtual int CheckEndGame()
    {
        return 0;
    }

    /// <summary>
    /// Stores the send choice first, so EndGame and later steps see it.
    /// </summary>
    public void TryToEndGame(int id, bool isSendServer)
    {
        SendResultToServer = isSendServer;
        TryToEndGame(id);
    }

    /// <summary>
    /// While an operation runs, the end is only recorded: EndRound later sees forceEndGameFlag and
    /// calls EndGame with this id. In any other state the game ends at once.
    /// </summary>
    public void TryToEndGame(int id)
    {
        if (IsInState(CombatStateType.Operating))
        {
            forceEndGameFlag = true;
            winerId = id;
            return;
        }
        EndGame(id);
    }

    /// <summary>
    /// Stores the winner and enters EndGame, which sends no begin message because it is not
    /// Operating, then queues DoEndAction.
    /// </summary>
    public virtual void EndGame(int id)
    {
        winerId = id;
        SetState(CombatStateType.EndGame);
        LogManager.Instance.LogWarning("客户端判断战斗结束了，设置战斗状态为EndGame状态。");

        SendEndAction();
    }

    public void SendEndGame(Hashtable info)
    {
        Hashtable hash = new Hashtable();
        hash["type"] = GameMessageType.EndGame;
        hash["endInfo"] = info;
        CombatMgr.Instance.SetGameMessage(hash);
    }

    public virtual int GetCurId()
    {
        return curId;
    }

    #region Handle Operator
    /// <summary>
    /// Checks, in order, the WaitOperate state, that the operator is the current id, that both
    /// cells hold runes, that RuneMgr reports the cells as near, and that the id resolves to a
    /// combat character; any failure returns silently. Only then is the prompt timer cleared,
    /// Operating entered (queueing DoBeginAction), the switch logged and the swap handed to
    /// RuneMgr. pos1 and pos2 must lie in 0..63, as they index the board directly.
    /// </summary>
    public void SwitchRune(int operatorId, int pos1, int pos2)
    {
        if (!IsInState(CombatStateType.WaitOperate))
        {
            return;
        }
        if (operatorId != curId)
        {
            return;
        }
        Rune rune = this.runeList[pos1];
        Rune rune2 = this.runeList[pos2];
        if (rune == null || rune2 == null)
        {
            return;
        }
        if (!Singleton<RuneMgr>.Instance.IsNear(pos1, pos2))
        {
            return;
        }
        PId id = (PId)IdMgr.Instance.GetObjectById(operatorId);
        if (id == null)
        {
            return;
        }
        SgmrzCombatCharacter character = id.GetParents<SgmrzCombatCharacter>();
        if (character == null)
        {
            return;
        }
        this.ClearPromptTimer();
        SetState(CombatStateType.Operating);
        GetFCombatOperatorLog().RecordSwichRune(operatorId, pos1, pos2);
        Singleton<RuneMgr>.Instance.SwitchRune(this, operatorId, pos1, pos2);
    }

    /// <summary>
    /// Accepts the request only when the room is waiting, the operator is current, the general's
    /// parent is the operator's character, and the skill at skillPos exists and is active. Skills
    /// needing runes also need runeIndexs to have exactly that many entries, while a skill needing
    /// none accepts any runeIndexs, null included. The skill count rises only for SgmrzCombatPlayer
    /// operators, then Operating is entered and SkillMgr does the work.
    /// </summary>
    public void UseSkill(int operatorId, int generalId, int skillPos, int[] runeIndexs)
    {
        if (!IsInState(CombatStateType.WaitOperate))
        {
            return;
        }
        if (operatorId != curId)
        {
            return;
        }
        PId generalPId = (PId)IdMgr.Instance.GetObjectById(generalId);
        if (generalPId == null)
        {
            return;
        }
        SgmrzCombatGeneral general= generalPId.GetParents<SgmrzCombatGeneral>();
        // The same variable is reused to look up the operator's own PId.
        generalPId = (PId)IdMgr.Instance.GetObjectById(operatorId);
        if (generalPId == null)
        {
            return;
        }
        SgmrzCombatCharacter character = generalPId.GetParents<SgmrzCombatCharacter>();
        if (!general.Parent.Equals(character))
        {
            return;
        }
        CombatActiveSkill skill = general.GetSkillByPos<CombatActiveSkill>(skillPos);
        if (skill == null)
        {
            return;
        }
        if (!skill.getFActive().IsActive)
        {
            return;
        }
        if (skill.GetNeedRuneNum() > 0)
        {
            if (runeIndexs == null || skill.GetNeedRuneNum() != runeIndexs.Length)
            {
                return;
            }
        }
        if (character is SgmrzCombatPlayer)
        {
            this.useSkillCount++;
        }
        this.ClearPromptTimer();
        // 设置操作状态
        SetState(CombatStateType.Operating);

        Singleton<SkillMgr>.Instance.UseSkill(this, operatorId, generalId, skillPos, runeIndexs);
    }

    /// <summary>
    /// Only damage credited to the current id is applied, and non-positive amounts are dropped.
    /// damageType picks the animation type and the character hit: operation, own-skill,
    /// invalid-operation and timeout types hit the attacker itself, while skeleton, opponent-skill,
    /// poison and combo types hit the attacker's opponent. Any other type leaves damager null, and
    /// nothing happens.
    /// </summary>
    public void ReceiveDamage(int attackId, int damage, int damageType)
    {
        if (damage <= 0)
        {
            return;
        }
        if (attackId != curId)
        {
            return;
        }
        PId attackIdPId = (PId)IdMgr.Instance.GetObjectById(attackId);
        SgmrzCombatCharacter attacker = attackIdPId.GetParents<SgmrzCombatCharacter>(); 
        SgmrzCombatCharacter damager = null;
        int sendDamageType = 0;
        switch (damageType)
        {
            case GsConst.DAMAGE_TYPE_RUNE_OPERATE:
                sendDamageType = PlayerAniType.InvaildOperate;
                damager = attacker;
                break;
            case GsConst.DAMAGE_TYPE_SKILL_ME:
                sendDamageType = PlayerAniType.RuneAttack;
                damager = attacker;
                break;
            case GsConst.DAMAGE_TYPE_INVAILD_OPERATE:
                sendDamageType = PlayerAniType.RuneAttack;
                damager = attacker;
                break;
            case GsConst.DAMAGE_TYPE_TIME_OUT:
                sendDamageType = PlayerAniType.InvaildOperate;
                damager = attacker;
                break;
            case GsConst.DAMAGE_TYPE_SKELETON:
                sendDamageType = PlayerAniType.RuneAttack;
                attackIdPId = (PId)IdMgr.Instance.GetObjectById(attacker.OpponentId);
                damager = attackIdPId.GetParents<SgmrzCombatCharacter>();
                break;
            case GsConst.DAMAGE_TYPE_SKILL_OP:
                sendDamageType = PlayerAniType.RuneAttack;
                attackIdPId = (PId)IdMgr.Instance.GetObjectById(attacker.OpponentId);
                damager = attackIdPId.GetParents<SgmrzCombatCharacter>();
                break;
            case GsConst.DAMAGE_TYPE_POISON:
                sendDamageType = PlayerAniType.RuneAttack;
                attackIdPId = (PId)IdMgr.Instance.GetObjectById(attacker.OpponentId);
                damager = attackIdPId.GetParents<SgmrzCombatCharacter>();
                break;
            case GsConst.DAMAGE_TYPE_COMBO:
                sendDamageType = PlayerAniType.RuneAttack;
                attackIdPId = (PId)IdMgr.Instance.GetObjectById(attacker.OpponentId);
                damager = attackIdPId.GetParents<SgmrzCombatCharacter>();
                break;
            default:
                break;
        }
        if (damager == null)
        {
            return;
        }
        // The amount is parked on ReceiveDamage so status handling can change it, then read back
        // and reset to 0. For skeleton and opponent-skill damage the three listed statuses are
        // applied first. A result of 0 or less costs no life and queues no animation.
        damager.ReceiveDamage = damage;
        if (damageType == GsConst.DAMAGE_TYPE_SKELETON || damageType ==
            GsConst.DAMAGE_TYPE_SKILL_OP)
        {
            Singleton<CombatCharacterStatusMgr>.Instance.
            statusEffect(damager, new int[] { GsConst.STATUS_JSJG, GsConst.STATUS_SS, GsConst.STATUS_WS });
        }
        damage = damager.ReceiveDamage;
        damager.ReceiveDamage = 0;
        if (damage <= 0)
        {
            return;
        }
        // Life is clamped at 0: with life 30 and damage 45 it ends at 0, while the animation still
        // reports 45.
        damager.Life = Math.Max(0, damager.Life - damage);
        SendReciveDamage(sendDamageType, attackId, damager.Id, damage, damageType);
    }

    /// <summary>
    /// RuneAttack animations carry a per-target damage map, the damage type and the attacker's
    /// combo count; other types carry only the attacker id and the amount. attackId is the original
    /// attacker even when that character took the damage itself.
    /// </summary>
    protected void SendReciveDamage(int sendDamageType, int attackId, int opponentId, int damage, int damageType)
    {
        Hashtable hash = new Hashtable();
        hash["type"] = (int)sendDamageType;

        if (sendDamageType == PlayerAniType.RuneAttack)
        {
            PId idPId = (PId)IdMgr.Instance.GetObjectById(attackId);
            SgmrzCombatCharacter character= idPId.GetParents<SgmrzCombatCharacter>();
            hash["id"] = attackId;
            Dictionary<int, int> dic = new Dictionary<int, int>();
            dic.Add(opponentId, damage);
            hash["info"] = dic;
            hash["damageType"] = damageType;
            hash["comboIndex"] = character.getComboCount();//消除数量传给客户端
        }
        else
        {
            hash["id"] = attackId;
            hash["damage"] = damage;
        }
        CombatMgr.Instance.AddPlayerAni(hash);
    }

    /// <summary>
    /// Ignores non-positive amounts, ids not taking part in this combat and targets the status
    /// manager refuses. Life is capped at MaxLife: 80 of 100 plus 50 gives 100, yet the animation
    /// reports the requested 50, with curId as its source.
    /// </summary>
    public void Recover(int targetId, int recoverNum)
    {
        if (recoverNum <= 0)
        {
            return;
        }
        if (!CombatCharacterIdList.Contains(targetId))
        {
            return;
        }
        PId targetIdPId = (PId)IdMgr.Instance.GetObjectById(targetId);
        SgmrzCombatCharacter target = targetIdPId.GetParents<SgmrzCombatCharacter>();
        
        if (!Singleton<CombatCharacterStatusMgr>.Instance.checkCanRecover(target))
        {
            return;
        }
        target.Life = Math.Min(target.MaxLife, target.Life + recoverNum);
        SendRecover(curId, targetId, recoverNum);
    }

    protected void SendRecover(int id, int targetId, int recoverNum)
    {
        Hashtable hash = new Hashtable();
        hash["type"] = PlayerAniType.Recover;
        hash["id"] = id;
        hash["recoverId"] = targetId;
        hash["recover"] = recoverNum;
        CombatMgr.Instance.AddPlayerAni(hash);
    }

    /// <summary>
    /// Only queues the animation; MaxLife itself is not changed here.
    /// </summary>
    public void SendChangePlayerMaxLife(int targetId,int num)
    {
        Hashtable hash = new Hashtable();
        hash["type"] = PlayerAniType.ChangePlayerMaxLife;
        hash["id"] = curId;
        hash["damageId"] = targetId;
        hash["maxLife"] = num;
        CombatMgr.Instance.AddPlayerAni(hash);
    }

    /// <summary>
    /// Refreshes every active skill of each general against the character and this room, then sends
    /// the info with the current round. A character with no generals gets no refresh message.
    /// </summary>
    protected void RefreshPlayerSkillInfo(int id)
    {
        PId idPId = (PId)IdMgr.Instance.GetObjectById(id);
        SgmrzCombatCharacter character = idPId.GetParents<SgmrzCombatCharacter>(); 
        List<SgmrzCombatGeneral> generals = character.GetAllCombatGeneral();
        if (generals.Count == 0)
        {
            return;
        }
        foreach (SgmrzCombatGeneral general in generals)
        {
            var skillList = general.getAllSkill<CombatActiveSkill>();
            int skillCount = skillList.Count;
            if (skillCount <= 0)
            {
                continue;
            }
            foreach (CombatActiveSkill skill in skillList)
            {
                skill.getFActive().RefreshSkill(character, this);
            }
        }
        Singleton<SkillMgr>.Instance.SendRefreshSkillInfo(this, character.Id, generals, this.round);
    }

    /// <summary>
    /// Same as the three-argument form with refreshDlg set to true.
    /// </summary>
    public void AddPlayerPolar(Dictionary<string, int> addPolarMap, int id)
    {
        this.AddPlayerPolar(addPolarMap, id, true);
    }

    /// <summary>
    /// Adds each map entry to the character's polar values, queues the animation with the same map,
    /// then refreshes skill info. An id without a character changes nothing.
    /// </summary>
    public void AddPlayerPolar(Dictionary<string, int> addPolarMap, int id, bool refreshDlg)
    {

        PId idPId = (PId)IdMgr.Instance.GetObjectById(id);
        SgmrzCombatCharacter character = idPId.GetParents<SgmrzCombatCharacter>(); 
        if (character == null)
        {
            return;
        }
        foreach (var p in addPolarMap.Keys)
        {
            character.GetFPolar().AddPolar(p, addPolarMap[p]);
        }
        SendAddPolar(character.Id, addPolarMap, refreshDlg);
        RefreshPlayerSkillInfo(id);
    }

    protected void SendAddPolar(int playerId, Dictionary<string, int> addPolarMap, bool refreshDlg)
    {

        Hashtable hash = new Hashtable();
        hash["type"] = PlayerAniType.AddPolar;
        hash["id"] = playerId;
        hash["info"] = addPolarMap;
        hash["RefreshDlg"] = refreshDlg;
        CombatMgr.Instance.AddPlayerAni(hash);
    }

    /// <summary>
    /// Empties the polar map, sends the now-empty map, then refreshes skill info.
    /// </summary>
    public void ClearPlayerPolar(int id)
    {
        PId idPId = (PId)IdMgr.Instance.GetObjectById(id);
        SgmrzCombatCharacter character = idPId.GetParents<SgmrzCombatCharacter>(); 
        if (character == null)
        {
            return;
        }
        character.GetFPolar().CleanPolarMap();
        SendClearPolar(character);
        RefreshPlayerSkillInfo(id);
    }

    protected void SendClearPolar(SgmrzCombatCharacter player)
    {

        Hashtable hash = new Hashtable();
        hash["type"] = PlayerAniType.RefreshPolar;
        hash["id"] = player.Id;
        hash["polarValue"] = player.GetFPolar().PolarMap;
        CombatMgr.Instance.AddPlayerAni(hash);
    }

    #endregion

    #region "填写“碰撞集合”并根据碰撞消除棋子"


    /// <summary>
    /// 处理消除棋子业务逻辑,默认无相应操作
    /// </summary>
    public virtual void DataHandleWithDestoryRune(List<CollisionInfo> collisionList, Hashtable destoryRuneByIndex,
        int damage, bool addPolarFlag, bool skeletonDamageFlag)
    {

    }

    #endregion

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void InvaildMove()
    {

    }
    public int GetRound()
    {
        return this.round;
    }
    public int GetCombatType()
    {
        return this.combatType;
    }

    #region 战斗主角副本刷子

    /// <summary>
    /// Starts at 1; Init replaces it with the server's dungeonId.
    /// </summary>
    int dungeonLevel = 1;

    public void SetDungeonLevel(int var)
    {
        dungeonLevel = var;
    }

    public int GetDungeonLevel()
    {
        return dungeonLevel;
    }
    #endregion

    #region 战斗模块是否提示过加回合标志
    /// <summary>
    /// Only stored, read and reset in this class.
    /// </summary>
    bool tipedAddRound;
    public void SetTipedAddRound(bool flag)
    {
        this.tipedAddRound = flag;
    }
    public bool GetTipedAddRound()
    {
        return this.tipedAddRound;
    }
    public void ClearTipedAddRound()
    {
        this.tipedAddRound = false;
    }
    #endregion

    /// <summary>
    /// Returns the version written by Init; virtual, so subclasses can return their own.
    /// </summary>
    public virtual string GetCombatVer()
    {
        return this.combatVer;
    }

    string combatVer = String.Empty;



    #region getter by type
    /// <summary>
    /// Returns the first listed character that is an SgmrzCombatPlayer, skipping ids that no longer
    /// resolve. Returns null for a missing or empty list or when there is no match.
    /// </summary>
    public SgmrzCombatPlayer GetCombatPlayer()
    {
        if (CombatCharacterIdList == null || CombatCharacterIdList.Count == 0)
        {
            return null;
        }
        foreach (int id in CombatCharacterIdList)
        {
            PId objPId = (PId)IdMgr.Instance.GetObjectById(id);
            if (objPId == null)
            {
                continue;
            }
            SgmrzCombatCharacter combatCharacter= objPId.GetParents<SgmrzCombatCharacter>();
            if (combatCharacter is SgmrzCombatPlayer)
            {
                return (SgmrzCombatPlayer)combatCharacter;
            }
        }
        return null;
    }

    /// <summary>
    /// Same scan as GetCombatPlayer, matching SgmrzCombatMonster instead.
    /// </summary>
    public SgmrzCombatMonster GetCombatMonster()
    {
        if (CombatCharacterIdList == null || CombatCharacterIdList.Count == 0)
        {
            return null;
        }
        foreach (int id in CombatCharacterIdList)
        {
            PId objPId = (PId)IdMgr.Instance.GetObjectById(id);
            if (objPId == null)
            {
                continue;
            }
            SgmrzCombatCharacter combatCharacter = objPId.GetParents<SgmrzCombatCharacter>(); 
            if (combatCharacter is SgmrzCombatMonster)
            {
                return (SgmrzCombatMonster)combatCharacter;
            }
        }
        return null;
    }

    #endregion

    /// <summary>
    /// Only stored and read in this class.
    /// </summary>
    public void SetClientCombatResult(int var)
    {
        this.clientCombatResult = var;
    }
    public int GetClientCombatResult()
    {
        return this.clientCombatResult;
    }

    /// <summary>
    /// The base reports -1; subclasses can override.
    /// </summary>
    public virtual int GetRegisterRefreshPos()
    {
        return -1;
    }

    /// <summary>
    /// -1 means no timer is held.
    /// </summary>
    protected long promptTimerId = -1;

    /// <summary>
    /// Runs before each accepted operation and at round end; deletes the timer only when an id is
    /// held.
    /// </summary>
    public void ClearPromptTimer()
    {
        if (this.promptTimerId != -1)
        {
            TimerUtil.DeleteTimer(this.promptTimerId);
        }
    }

    public void SetCombatVerifyPara(CombatVerifyParaImpl para)
    {
        this.verifyPara = para;
    }
    public CombatVerifyParaImpl GetVerifyPara()
    {
        return this.verifyPara;
    }
    public void SetGetReusltFlag(bool flag)
    {
        this.getResultFlag = flag;
    }

    public bool GetGetReusltFlag()
    {
        return this.getResultFlag;
    }

    public int GetUseSkillCount()
    {
        return this.useSkillCount;
    }

    public int GetFourRuneDestroyCount()
    {
        return this.fourRuneDestroyCount;
    }
    public int GetMaxComboCount()
    {
        return this.maxComboCount;
    }
    public int GetBombCount()
    {
        return this.bombCount;
    }

    /// <summary>
    /// Reset to -1 by Init.
    /// </summary>
    protected int runeCreatePara;

    public int GetRuneCreatePara()
    {
        return runeCreatePara;
    }

    protected List<AddPolarInfo> addPolarList;
}

/// <summary>
/// Pairs a polar name with a signed value and a rune list; a new instance starts with an empty
/// name, no list and a value of 0.
/// </summary>
public class AddPolarInfo
{
    public string polar;

    public List<int> runeList;

    public int polarValue;

    public AddPolarInfo()
    {
        this.polar = string.Empty;
        this.runeList = null;
        this.polarValue = 0;
    }

    /// <summary>
    /// Positive values get a plus sign and all others a minus sign: 5 gives +5, -3 gives -3 and 0
    /// gives -0.
    /// </summary>
    public string PolarValueStr
    {
        get
        {
            if (this.polarValue > 0)
            {
                return string.Format("+{0}", this.polarValue);
            }
            else
            {
                return string.Format("-{0}", Math.Abs(this.polarValue));
            }
        }
    }
}
