/*
 * Runs a dungeon battle in which the local hero always moves first against a monster given by the
 * server. Init builds both sides, links them as opponents and stores the dungeon's star info from
 * config under "dungeonStar". Turns follow an extra-move rule for long matches and banked free
 * moves, and monster turns are driven by AiTacticMgr from StartNewRound. DataHandleWithDestoryRune
 * turns cleared runes into energy and damage. It also fills addPolarList with records of gained
 * polars and their rune ids, and counts player moves with 4+ matches. EndGame sets the client
 * result and either sends it to the server for verification or queues it for resend while
 * disconnected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Model.Feature.Common;
using U2D.ViewModel.ViewMgrs;

public class YzzDungeon : BaseDungeon
{
    /// <summary>
    /// Longest match length in the current turn, set by DataHandleWithDestoryRune and zeroed by
    /// CheckChangePlayer.
    /// </summary>
    private int maxCountInRound;
    private CombatImpl combatInfoFormServer;
    /// <summary>
    /// Position returned by ReLoginMgr when the result is queued for resend; GetRegisterRefreshPos
    /// exposes it.
    /// </summary>
    private int registerPos;

    public YzzDungeon(int classId)
        : base(classId)
    {
        combatType = 8;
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
        // A failed base initialisation stops Init before any combatant is built.
        if (!base.Init(_combatInfo))
        {
            return false;
        }
        if (!CreateHero())
        {
            return false;
        }
        if (!CreateMonster())
        {
            return false;
        }
        // CombatCharacterIdList must hold two ids by this point; CreateMonster appends the
        // monster's id. The sides are linked through OpponentId for turn passing and for naming
        // the winner.
        PId combatcharacter1 = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[0]);
        SgmrzCombatCharacter combatCharactive1 = (SgmrzCombatCharacter)combatcharacter1.GetParents<SgmrzCombatCharacter>();
        combatCharactive1.OpponentId = CombatCharacterIdList[1];

        PId combatcharacter2 = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[1]);
        SgmrzCombatCharacter combatCharactive2 = (SgmrzCombatCharacter)combatcharacter2.GetParents<SgmrzCombatCharacter>();
        combatCharactive2.OpponentId = CombatCharacterIdList[0];

        combatInfoFormServer = (CombatImpl)combatInfo["infoFromServer"];
        // The config key is the text "2" followed by the server's dungeonId; for example,
        // dungeonId 15 gives "215".
        string dungeonId = 2.ToString() + combatInfoFormServer.dungeonId;
        Hashtable dungeonStarInfo = DugeonConfigMgr.Instance.readCongfigInfo(dungeonId);
        combatInfo["dungeonStar"] = dungeonStarInfo["dungeonStar"];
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
        // The hero at entry [0] always opens, and firstId marks where each round begins.
        firstId = CombatCharacterIdList[0];
        curId = firstId;
        
        //发送开始游戏
        SendStartGame();
        //发送双方的数据
        SendIdInfo();
        //发送相关人物的状态
        SendPlayerInfo();
        //初始化宝石们
        RuneMgr.Instance.InitRune(true, (Hashtable)ReadCombatInfo("initRune"), this);
        SendStartNewRound(curId, true);
    }

    public override void StartNewRound()
    {
        // The base runs first, then an operation snapshot is recorded for the side about to move.
        base.StartNewRound();
        GetFCombatOperatorLog().RecordAllWhenStartNewRound(this);
        PId curid = (PId)IdMgr.Instance.GetObjectById(curId);
        SgmrzCombatCharacter oldCombatCharacter = curid.GetParents<SgmrzCombatCharacter>();
        // Status rounds are reduced and statusEffect {1, 4} is applied only when the turn has
        // really changed, not on an extra move by the same side.
        if (isTrueStartRound)
        {
            CombatCharacterStatusMgr.Instance.reduceStatusRound(oldCombatCharacter);
            CombatCharacterStatusMgr.Instance.statusEffect(oldCombatCharacter, new int[]{1, 4});
        }
        //每养一次战检查是否战斗结束
        int winnerId = 0;
        // The end check comes before the AI call, so a side that has lost does not act.
        if ((winnerId = CheckEndGame()) != 0)
        {
            EndGame(winnerId);
            return;
        }
        // The monster's moves are issued by AiTacticMgr; the player's side gets no call here.
        if (oldCombatCharacter is SgmrzCombatMonster)
        {
            AiTacticMgr.Instance.NpcTactic(oldCombatCharacter);
        }

    }



    /// <summary>
    /// 回合结束结算处理
    /// </summary>
    public override void EndRound()
    {
        base.EndRound();
        if (IsInState(CombatStateType.EndGame))
        {
            return;
        }
        PId curid = (PId)IdMgr.Instance.GetObjectById(curId);
        SgmrzCombatCharacter oldCombatCharacter = curid.GetParents<SgmrzCombatCharacter>();
        // maxComboCount keeps the highest combo the player reached in any turn. It is read before
        // ClearComboCount wipes the turn's count.
        if (oldCombatCharacter is SgmrzCombatPlayer && oldCombatCharacter.getComboCount() > maxComboCount)
        {
            maxComboCount = oldCombatCharacter.getComboCount();
        }
        oldCombatCharacter.ClearComboCount();
        ClearTipedAddRound();
        isTrueStartRound = true;
        //另一方没死亡交换顺序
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

        // A round is counted each time the turn returns to the hero.
        if (isTrueStartRound && firstId == curId)
        {
            round++;
        }
        SendEndAction();
        SendStartNewRound(curId, true);

    }


    public override void EndGame(int id)
    {
        // Returns early once the game has ended, so repeated calls do nothing.
        if (IsInState(CombatStateType.EndGame))
        {
            return;
        }
        base.EndGame(id);
        GetFCombatOperatorLog().RecordGameOver(GetWinerId());
        string[] operLog = null;
        CombatVerifyParaImpl para = new CombatVerifyParaImpl();
        SgmrzCombatPlayer me = GetCombatPlayer();
        int winerId = GetWinerId();
        // The result is -1 when there is no winner (id 0) or the winner is not the hero. On a win
        // it is 1, and the player's operation log is copied into an array in list order.
        if (id == 0 || winerId != me.Id)
        {
            SetClientCombatResult(-1);
        }
        else
        {
            SetClientCombatResult(1);
            LinkedList<string> optStrList = GetFPlayerOperatorLog().GetOperatorLogList();
            if (optStrList != null)
            {
                operLog = new string[optStrList.Count];
                int pos = 0;
                foreach (string s in optStrList)
                {
                    operLog[pos++] = s;
                }
            }
            else
            {
                operLog = null;
            }
        }
        // With no winner, the monster's id is reported as winnerId.
        if (id == 0)
        {
            SgmrzCombatMonster monster = GetCombatMonster();
            winerId = monster.Id;
        }
        // When results are not reported, the room is ended locally with the client result and
        // nothing is sent.
        if (!SendResultToServer)
        {
            CombatRoomMgr.Instance.ForceEndGame(false, GetClientCombatResult());
            return;
        }

        //把战斗胜败存储到战斗Para，上传到服务器，用来验证战斗
        para.result = GetClientCombatResult();
        para.winnerId = winerId;
        para.combatVer = GetCombatVer();
        para.combatId = this.Id;
        para.combatType = GetCombatType();
        SetCombatVerifyPara(para);
        // The result timer is started before the message is sent or queued.
        CombatRoomMgr.Instance.SetGetCombatResultTimer();
        // While connected, message 10181 is sent with the verify data and log. Otherwise the same
        // message is registered to be sent again after login, and its position is kept.
        if (!CommunicateMgr.Instance.IsDisconnect())
        {
            LogManager.Instance.LogWarning("发送战斗结果检测序列给服务器检测。");
            CombatRoomMgr.Instance.TryShowLoadingDlg();
            CommunicateMgr.Instance.SendMessage(10181, para, operLog);
        }
        else
        {

            LogManager.Instance.LogWarning("战斗结束发现与服务器断开连接，重新连接服务器。");
            registerPos = ReLoginMgr.Instance.RegisterRefreshMsg(10181, para, operLog);
        }

    }

    /// <summary>
    /// Returns the opponent of the first listed character whose Life is 0 or below, or 0 while both
    /// live or when a character cannot be resolved.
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
    /// Returns false, which keeps the turn, only when maxCountInRound exceeds 3, and zeroes it on
    /// both paths.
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

    /// <summary>
    /// Banks one free move and ends the round, so the same side moves again.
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

    #region 消除福珠相关处理
    /// <summary>
    /// 队福珠的消除进行处理,产生技能消除时增加的能量
    /// </summary>
    /// <param name="collisionList"></param>
    /// <param name="damage"></param>
    /// <param name="addPolarFlag"></param>
    /// <param name="skeletonDamageFlag"></param>
    public override void DataHandleWithDestoryRune(List<CollisionInfo> collisionList, Hashtable destoryRuneByIndex, int damage, bool addPolarFlag, bool skeletonDamageFlag)
    {
        // The energy map is local to this call, and addPolarList is rebuilt from empty on each
        // call.
        Dictionary<string,int> addPolarMap=new Dictionary<string,int>();
        Hashtable runeMap = new Hashtable();
        addPolarList = new List<AddPolarInfo>();
        Rune rune;
        int maxCount = 0;
        int addEnergy;
        string curPolar;
        int index;
        int length;
        int dir;
        int normalAttackValue = 0;//来自普通攻击附加的伤害
        runeMap = (Hashtable)destoryRuneByIndex.Clone();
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
                int tempIndex=index;
                int zCount = 0;
                int aCount = 0;
                maxCount = Math.Max(maxCount, length);
                double wjyRate = 1;
                // Every match line gets a record, attack lines included; an attack line's
                // polarValue stays 0. runeList collects the ids of the non-null runes walked.
                AddPolarInfo addPolar = new AddPolarInfo();
                addPolar.polar = curPolar;
                addPolar.polarValue = 0;
                addPolar.runeList = new List<int>();
                addPolarList.Add(addPolar);
                
                for(int i = 0 ; i < length ; i++)
                {
                    rune = GetRuneList()[tempIndex];
                    if (rune == null)
                    {
                        tempIndex = RuneMgr.Instance.GetIndexByDir(tempIndex, dir);
                        continue;
                    }
                    runeMap.Remove(tempIndex);
                    if (addPolar != null)
                    {
                        addPolar.runeList.Add(rune.id);
                    }
                    if (rune.polar.Equals("attack"))
                    {
                        if (rune.runeType.Equals("attack_A"))
                        {
                            zCount++;
                        }
                        else if (rune.runeType.Equals("attack_B"))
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
                if (curPolar.Equals("attack"))
                {
                    normalAttackValue += UtilFormula.calcSkeletonDamage(sc, aCount, zCount);
                }
                else
                {
                    // The energy is summed per polar in addPolarMap, while polarValue holds only
                    // this line's own amount.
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
                    addPolar.polarValue = addEnergy;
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
                AddPolarInfo temp = new AddPolarInfo();
                temp.polar = curPolar;
                temp.runeList = new List<int>();
                temp.runeList.Add(rune.id);
                addPolarList.Add(temp);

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
                temp.polarValue = addEnergy;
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
                AddPolarInfo temp = new AddPolarInfo();
                temp.polar = rune.polar;
                temp.runeList = new List<int>();
                temp.runeList.Add(rune.id);
                addPolarList.Add(temp);
            }
        }

        if (collisionList != null )
        {
            sc.addComboCount(1);
        }
        //加攻击
        if (addPolarFlag && addPolarMap.Count > 0)
        {
            AddPlayerPolar(addPolarMap, curId,false);
        }
        if (skeletonDamageFlag)
        {
            damage += normalAttackValue;
        }
        // Unlike the energy step, no combo-based bonus is added; only the given damage and, when
        // enabled, the attack-rune damage are passed on.
        ReceiveDamage(curId, damage, 1);
        if (maxCount > maxCountInRound)
        {
            maxCountInRound = maxCount;
        }
        // Counts each call in which the player's longest line reached 4 or more, so several long
        // cascades in one turn each count.
        if (maxCount >= 4 && sc is SgmrzCombatPlayer)
        {
            fourRuneDestroyCount++;
        }

    }
    #endregion
    /// <summary>
    /// The monster is built at the level sent by the server, re-initialised, and its id is appended
    /// to CombatCharacterIdList before it joins the room. A missing monster entry makes Init fail.
    /// </summary>
    protected override bool CreateMonster()
    {
        SgmrzCombatMonster monster = null;
        CombatImpl combatinfo = (CombatImpl)combatInfo["infoFromServer"];
        CombatMonsterImpl monsterinfo = (CombatMonsterImpl)combatinfo.monster;
        if (monsterinfo == null)
        {
            return false;
        }

        monster = new SgmrzCombatMonster(monsterinfo.classId);
        monster.Name = monsterinfo.name;
        monster.InitFromPlayer(monsterinfo, monsterinfo.level);
        monster.ReInit();
        CombatCharacterIdList.Add(monster.Id);
        monster.MoveObject(this);
        return true;
    }

    public override int GetRegisterRefreshPos()
    {
        return registerPos;
    }
}
