/*
 * Runs a two-sided, turn-based rune-matching battle between the local player's hero and an
 * opponent described by the server. Init builds both sides, copies the server's character ids into
 * CombatCharacterIdList and links each character to the other through OpponentId. StartCombat then
 * picks the first mover at random and sends the start, id, player and first-round messages. Each
 * move goes through DataHandleWithDestoryRune, which turns cleared runes into energy per polar
 * plus damage. EndRound then checks for a death, decides whether the same side keeps the turn and
 * advances the round counter. maxCountInRound carries the turn's longest match from
 * DataHandleWithDestoryRune to CheckChangePlayer, which zeroes it.
 */
using System;
using U2D.DesignPattern;
using System.Collections;
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;
using U2D.Model.Feature.Common;

public class PkCombat : BaseCombatRoom
{
    /// <summary>
    /// Longest single match length seen during the current turn. DataHandleWithDestoryRune raises
    /// it, SetMaxCountInRound can overwrite it, and CheckChangePlayer reads it and zeroes it at
    /// each EndRound.
    /// </summary>
    private int maxCountInRound;
    /// <summary>
    /// Energy gained per polar name by the latest DataHandleWithDestoryRune call. Each call
    /// replaces it with a new dictionary, and AddPolarMap exposes it. It is null until the first
    /// call.
    /// </summary>
    private Dictionary<string, int> addPolarMap;

    public PkCombat(int classId)
        : base(classId)
    {
        combatType = 1;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

	/// <summary>
    /// 根据战斗信息初始化战斗室
    /// </summary>
    /// <returns></returns>
    public override bool Init(Hashtable _combatInfo)
    {
		base.Init(_combatInfo);
        CombatImpl serverInfo = (CombatImpl)combatInfo["infoFromServer"];
        // Attaches the server's combat id to this room as its PId component before either
        // combatant is created.
        AddComponent<PId>(serverInfo.combatId);
        //初始化己方
        if (!CreateHero())
        {
            return false;
        }
		//初始化敌方
        if (!CreateMonster())
        {
            return false;
        }
        // The server's idArr is appended in order, and the rest of the room addresses the two
        // sides as entries [0] and [1]. Fewer than two ids makes the indexing below throw.
        CombatImpl _combatInfo1 = (CombatImpl)combatInfo["infoFromServer"];
        int[] sgmrzCombatCharacterIdList = _combatInfo1.idArr;
        for (int i = 0; i < sgmrzCombatCharacterIdList.Length; i++)
        {
            CombatCharacterIdList.Add(sgmrzCombatCharacterIdList[i]);
        }
        // Each id is resolved to its PId and then to the owning SgmrzCombatCharacter, and the two
        // characters point at each other. EndRound hands the turn over through OpponentId, and
        // CheckEndGame names the winner through it.
        PId combatcharacter1 = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[0]);
        SgmrzCombatCharacter combatCharactive1 = (SgmrzCombatCharacter)combatcharacter1.GetParents<SgmrzCombatCharacter>();
        combatCharactive1.OpponentId = CombatCharacterIdList[1];


        PId combatcharacter2 = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[1]);
        SgmrzCombatCharacter combatCharactive2 = (SgmrzCombatCharacter)combatcharacter2.GetParents<SgmrzCombatCharacter>();
        combatCharactive2.OpponentId = CombatCharacterIdList[0];
        //初始化福珠权重
        RuneMgr.Instance.dealWithRuneWeight(this);
        return true;
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    public override void StartCombat()
    {
        base.StartCombat();
        // A result of 1 gives the first listed character the opening turn; any other result gives
        // it to the second. firstId is kept so that EndRound can count a round each time the turn
        // returns to it.
        if (GetFRandom().Random(2) == 1)
        {
            firstId = CombatCharacterIdList[0];
        }
        else
        {
            firstId = CombatCharacterIdList[1];
        }

        curId = firstId;
        //发送开始游戏
        SendStartGame();
        //发送双方的数据
        SendIdInfo();
        //发送相关人物的状态
        SendPlayerInfo();
        //初始化宝石们
        RuneMgr.Instance.InitRune(true, (Hashtable)ReadCombatInfo("initRune"), this);
        // The opening round is announced with isChange true, after the rune board has been
        // initialised.
        SendStartNewRound(curId, true);
    }

    public override void StartNewRound()
    {
        // Calls made in any state other than WaitStart are ignored.
        if (!IsInState(CombatStateType.WaitStart))
        {
            return;
        }
        GetFCombatOperatorLog().RecordAllWhenStartNewRound(this);
        RuneMgr.Instance.CheckRuneRefresh(this);
        PId character = (PId)IdMgr.Instance.GetObjectById(curId);
        SgmrzCombatCharacter combatCharacter = character.GetParents<SgmrzCombatCharacter>();
        // isTrueStartRound is false when the last EndRound kept the turn with the same side. In
        // that case status rounds are not reduced, and statusEffect with the id list {1, 4} is not
        // applied again for the extra move.
        if (isTrueStartRound)
        {
            CombatCharacterStatusMgr.Instance.reduceStatusRound(combatCharacter);
            CombatCharacterStatusMgr.Instance.statusEffect(combatCharacter, new int[] { 1, 4 });
        }
        //每养一次战检查是否战斗结束
        int winnerId = 0;
        // Status effects can lower Life, so the end of the game is checked here as well as in
        // EndRound.
        if ((winnerId = CheckEndGame()) != 0)
        {
            EndGame(winnerId);
        }
    }

    /// <summary>
    /// 回合结束结算处理
    /// </summary>
    public override void EndRound()
    {
        // base.EndRound may already have ended the game, and in that case nothing else runs.
        base.EndRound();
        if (IsInState(CombatStateType.EndGame))
        {
            return;
        }
        PId curid = (PId)IdMgr.Instance.GetObjectById(curId);
        SgmrzCombatCharacter oldCombatCharacter = curid.GetParents<SgmrzCombatCharacter>();
        // The combo count belongs to the turn that just finished, so it is cleared before the turn
        // can pass.
        oldCombatCharacter.ClearComboCount();
        int winnerId = 0;
        if ((winnerId = CheckEndGame()) != 0)
        {
            EndGame(winnerId);
            return;
        }

        if (IsInState(CombatStateType.EndGame))
        {
            return;
        }
        ClearTipedAddRound();
        isTrueStartRound = true;
        // CheckChangePlayer is evaluated first and always zeroes maxCountInRound. The same side
        // moves again when its longest match exceeded 3, or when NoCostRound holds a banked free
        // move; each such move uses one free move, and the count never drops below 0. Example: a
        // 4-match sets maxCountInRound to 4, so CheckChangePlayer returns false and curId gets a
        // new round with isChange false.
        if (!CheckChangePlayer() || NoCostRound > 0)
        {
            isTrueStartRound = false;
            NoCostRound = Math.Max(NoCostRound - 1, 0);
            SendEndAction();
            SendStartNewRound(curId, false);
            return;
        }
        //更换下一个顺序
        curId = oldCombatCharacter.OpponentId;
        // round grows only when the turn comes back to firstId, so one round means that both sides
        // have moved.
        if (isTrueStartRound && firstId == curId)
        {
            round++;
        }
        SendEndAction();
        SendStartNewRound(curId, true);
    }

    /// <summary>
    /// Walks the list in order and returns the OpponentId of the first character whose Life is 0 or
    /// below; that id is the winner. It returns 0 while both sides live, or as soon as a character
    /// cannot be resolved. If both are at 0 or below, the first listed character's opponent wins.
    /// </summary>
    public override int CheckEndGame()
    {
        foreach (int sgmrzCombatCharacterId in CombatCharacterIdList)
        {
            PId combatcharacter = (PId)IdMgr.Instance.GetObjectById(sgmrzCombatCharacterId);
            SgmrzCombatCharacter combatCharactive = combatcharacter.GetParents<SgmrzCombatCharacter>();
            if (combatCharactive == null)
            {
                return 0;
            }
            if (combatCharactive.Life <= 0)
            {
                return combatCharactive.OpponentId;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns false, meaning the same side keeps the turn, only for a match longer than 3. The
    /// counter is zeroed on both paths so that the next turn starts from 0.
    /// </summary>
    public bool CheckChangePlayer()
    {
        if (maxCountInRound > 3)
        {
            maxCountInRound = 0;
            return false;
        }
        maxCountInRound = 0;
        return true;
    }

    protected void SendStartGame()
    {
        Hashtable info = new Hashtable();
        info["type"] = 3;
        CombatMgr.Instance.SetGameMessage(info);
    }

    protected void SendIdInfo()
    {
        DlgMgr.SendMsg("FightDlg", (string)null, 3, true, 0);
        SgmrzCombatPlayer sgmrzplayer = GetCombatPlayer();
        SgmrzCombatMonster sgmrzplayer1 = GetCombatMonster();
        Hashtable info = new Hashtable();
        info["heroId"] = sgmrzplayer.Id;
        info["monsterId"] = sgmrzplayer1.Id;
        CombatMgr.Instance.PlayerIdInfo(info);
    }

    /// <summary>
    /// Sends one message per character, in list order.
    /// </summary>
    protected void SendPlayerInfo()
    {
        //发送人物头像、福珠权限
        foreach (int characterId in CombatCharacterIdList)
        {
            Hashtable info = new Hashtable();
            info["type"] = 12;
            info["id"] = characterId;
            CombatMgr.Instance.AddPlayerAni(info);
        }
    }

    /// <summary>
    /// changeFlag reports whether the turn passed to the other side. EndRound sends false for an
    /// extra move by the same side.
    /// </summary>
    protected void SendStartNewRound(int id, bool changeFlag)
    {
        Hashtable info = new Hashtable();
        info["type"] = 6;
        info["id"] = id;
        info["isChange"] = changeFlag;
        CombatMgr.Instance.SetGameMessage(info);
    }

    /// <summary>
    /// Banks one free move and then ends the round, so EndRound's NoCostRound check keeps the turn
    /// with the same side. Example: NoCostRound goes from 0 to 1, EndRound lowers it back to 0, and
    /// curId stays the same.
    /// </summary>
    public override void InvaildMove()
    {
        NoCostRound++;
        EndRound();
    }

    public int GetMaxCountInRound()
    {
        return maxCountInRound;
    }

    public void SetMaxCountInRound(int count)
    {
        maxCountInRound = count;
    }

    public override void DataHandleWithDestoryRune(List<CollisionInfo> collisionList, Hashtable destoryRuneByIndex, int damage, bool addPolarFlag, bool skeletonDamageFlag)
    {
        addPolarMap = new Dictionary<string, int>();
        Hashtable runeMap = new Hashtable();
        Rune rune;
        int maxCount = 0;
        int addEnergy;
        string curPolar;
        int index;
        int length;
        int dir;
        int normalAttackValue = 0;//来自普通攻击附加的伤害       
        int effectCount = 0; //效果数
        // The copy holds every destroyed rune keyed by board index. Runes walked along match lines
        // are removed from it, leaving only runes destroyed outside any line for the second loop,
        // while the caller's table is left unchanged.
        runeMap = (Hashtable)destoryRuneByIndex.Clone();
        // The acting side is curId; its character supplies the stats for calcSkeletonDamage and
        // receives the combo count.
        PId pid = (PId)IdMgr.Instance.GetObjectById(curId);
        SgmrzCombatCharacter sc = (SgmrzCombatCharacter)pid.GetParents<SgmrzCombatCharacter>();
        if (sc == null)
        {
            return;
        }
        if (collisionList != null && collisionList.Count > 0)
        {

            foreach (CollisionInfo info in collisionList)
            {
                index = info.index;
                length = info.count;
                dir = info.dir;
                curPolar = info.polar;
                int tempIndex = index;
                int zCount = 0;
                int aCount = 0;
                maxCount = Math.Max(maxCount, length);
                // Product of the rates of every universal rune in this line; it stays 1 when the
                // line has none.
                double wjyRate = 1;
                // The walk starts at info.index and steps count times along dir. A null cell is
                // skipped but still stepped past.
                for(int i = 0 ; i < length ; i++)
                {
                    // Each entry of the line is looked up by board index, so length counts the
                    // whole line, including empty cells.
                    rune = GetRuneList()[tempIndex];
                    if (rune == null)
                    {
                        tempIndex = RuneMgr.Instance.GetIndexByDir(tempIndex, dir);
                        continue;
                    }
                    runeMap.Remove(tempIndex);
                    // attack_A runes count into zCount and attack_B runes into aCount, and the two
                    // counts are passed to calcSkeletonDamage as (aCount, zCount).
                    if (rune.polar.Equals("attack"))
                    {
                        if (rune.runeType.Equals("attack_A"))
                        {
                            zCount++;
                        }
                        else if(rune.runeType.Equals("attack_B"))
                        {
                            aCount++;
                        }


                    }
                    //检测万灵珠
                    else if (rune.polar.Equals("universal"))
                    {
                        wjyRate *= rune.getWjyRate();
                    }
                    tempIndex = RuneMgr.Instance.GetIndexByDir(tempIndex, dir);
                }
                // An "attack" line becomes damage. Any other polar becomes energy from
                // calcRuneEnergy(length, wjyRate), summed under its polar, and its length counts
                // toward effectCount. Example: a 3-line and a 4-line of the same polar share one
                // key, and effectCount grows by 7.
                if (curPolar.Equals("attack"))
                {
                    normalAttackValue += UtilFormula.calcSkeletonDamage(sc, aCount, zCount);
                }
                else
                {
                    effectCount += length;
                    addEnergy = (int)(UtilFormula.calcRuneEnergy(length, wjyRate));
                    if (addPolarMap.ContainsKey(curPolar))
                    {
                        int oldValue = addPolarMap[curPolar];
                        addPolarMap[curPolar] = oldValue + addEnergy;
                    }
                    else
                    {
                        addPolarMap.Add(curPolar, addEnergy);
                    }
                }

            }

        }
        //隔行消除福珠
        foreach (int key in runeMap.Keys)
        {
            rune = GetRuneList()[key];
            if (rune == null)
            {
                continue;
            }

            //加幻影珠
            if (rune.runeType.Equals("addpolar"))
            {
                curPolar = rune.polar;
                double wjyRate = 1;
                if (curPolar.Equals("universal"))
                {
                    curPolar = GsConst.POlAR_LIST[GetFRandom().Random(GsConst.POlAR_LIST.Length)];
                    wjyRate = rune.getWjyRate();
                }
                addEnergy = (int)(UtilFormula.calcRuneEnergy(1, wjyRate));
                if (addPolarMap.ContainsKey(curPolar))
                {
                    int oldValue = addPolarMap[curPolar];
                    addPolarMap[curPolar] = oldValue + addEnergy;
                }
                else
                {
                    addPolarMap.Add(curPolar, addEnergy);
                }
            }
            else if (rune.polar.Equals("attack"))
            {
                //加攻击珠伤害
                if (rune.runeType.Equals("attack_A"))
                {
                    normalAttackValue += UtilFormula.calcSkeletonDamage(sc, 0, 1);

                }
                else if (rune.runeType.Equals("attack_B"))
                {
                    normalAttackValue += UtilFormula.calcSkeletonDamage(sc, 1, 0);
                }
            }
        }

        // Any non-null list, even an empty one, adds one to the combo count, so every cascade in a
        // turn counts.
        if (collisionList != null)
        {
            sc.addComboCount(1);
        }
        //加攻击
        if (addPolarFlag && addPolarMap.Count > 0)
        {
            AddPlayerPolar(addPolarMap, curId);
        }
        if (skeletonDamageFlag)
        {
            damage += normalAttackValue;
        }
        // Combo bonus: the combo count, already incremented above, times effectCount. Example: a
        // third cascade with effectCount 7 adds 3 × 7 = 21.
        damage += sc.getComboCount() * effectCount;
        ReceiveDamage(curId, damage, 1);
        // Keeps the longest match across all cascades of the turn for CheckChangePlayer.
        if (maxCount > maxCountInRound)
        {
            maxCountInRound = maxCount;
        }

    }

    public Dictionary<string, int> AddPolarMap
    {
        get { return addPolarMap; }
    }

    /// <summary>
    /// 初始化玩家
    /// </summary>
    /// <returns></returns>
    protected bool CreateHero()
    {
        // The hero's class comes from the local player, and the id and general list come from the
        // server's player entry. A missing player entry makes Init fail.
        SgmrzCombatPlayer hero = new SgmrzCombatPlayer(MeMgr.Instance.GetMe().ClassId);
        CombatImpl combatinfo = (CombatImpl)combatInfo["infoFromServer"];
        CombatPlayerImpl player = (CombatPlayerImpl)combatinfo.player;
        if (player == null)
        {
            return false;
        }
        Hashtable heroInitInfo = new Hashtable();
        heroInitInfo["id"] = player.combatId;
        // generalInfos is set only when the server sent a list.
        if (player.combatGeneralList != null)
        {
            heroInitInfo["generalInfos"] = player.combatGeneralList;
        }
        hero.InitFromServer(heroInitInfo);
        hero.MoveObject(this);
        return true;
    }

    /// <summary>
    /// 初始化怪物
    /// </summary>
    /// <returns></returns>
    protected bool CreateMonster()
    {
        SgmrzCombatMonster monster = null;
        CombatImpl combatinfo = (CombatImpl)combatInfo["infoFromServer"];
        CombatMonsterImpl monsterinfo = (CombatMonsterImpl)combatinfo.monster;
        if (monsterinfo == null)
        {
            return false;
        }

        // Built from the server's monster entry at the room's dungeon level. A missing entry makes
        // Init fail.
        monster = new SgmrzCombatMonster(monsterinfo.classId);
        monster.Name = monsterinfo.name;
        monster.InitFromPlayer(monsterinfo, GetDungeonLevel());
        monster.MoveObject(this);
        return true;
    }

}
