/*
 * Runs the turn-based duel between the hero and a server-defined monster, and reports the outcome
 * to the server for checking. Init builds both characters, hero first, so CombatCharacterIdList
 * holds hero then monster; combat types that play no game here are skipped.
 * DataHandleWithDestoryRune turns destroyed runes into polar energy and damage for the current
 * character. It also records the longest match, which CheckChangePlayer reads in EndRound to
 * decide whether the turn passes. EndGame packs the result with the operator log and sends it, or
 * queues it with ReLoginMgr while disconnected.
 */
using System;
using System.Collections;
using System.Collections.Generic ;
using U2D.Mgrs ;
using U2D.Model ;
using U2D.Model.Feature.Common ;
using U2D.ViewModel.ViewMgrs ;
using U2D.DesignPattern ;
using U2D.Mgrs.Log;

public class DjwsDungeon : BaseDungeon {
    /// <summary>
    /// Holds the longest run of equal runes in the current turn. DataHandleWithDestoryRune and
    /// SetMaxCountInRound write it, and CheckChangePlayer resets it.
    /// </summary>
    int maxCountInRound ;
    /// <summary>
    /// Holds the slot ReLoginMgr returns when the result message is queued during a disconnect;
    /// GetRegisterRefreshPos returns it.
    /// </summary>
    protected int registerPos ;

    Dictionary<string, int> addPolarMap ;

    public DjwsDungeon(int classId): base(classId) {
        combatType = GlobalConst.COMBAT_TYPE_DJWS ;
    }

    public override void Dispose() {
        base.Dispose() ;
    }

    public override bool Init(Hashtable _combatInfo) {
        if (!base.Init(_combatInfo))
            return false ;

        // 不玩游戏
        if (combatType == GlobalConst.COMBAT_TYPE_MIBAO  || 
                combatType == GlobalConst.COMBAT_TYPE_JDZH || 
                combatType == GlobalConst.COMBAT_TYPE_ZJQC || 
                combatType == GlobalConst.COMBAT_TYPE_LHLS || 
                combatType == GlobalConst.COMBAT_TYPE_G1 || 
                combatType == GlobalConst.COMBAT_TYPE_G2 ||
                combatType == GlobalConst.COMBAT_TYPE_G3) {
            // These types return success without creating characters or setting rune weights.
            return true ;
        }

        if (!CreateHero())
            return false ;
        if (!CreateMonster())
            return false ;

        // Each character's OpponentId points at the other. EndRound uses it to pass the turn, and
        // CheckEndGame uses it to name the winner.
        PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(CombatCharacterIdList [0]) ;
        SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;
        character.OpponentId = CombatCharacterIdList [1] ;
        pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(CombatCharacterIdList [1]) ;
        character = pid.GetParents<SgmrzCombatCharacter>() ;
        character.OpponentId = CombatCharacterIdList [0] ;

        // For this type the rune creation parameter depends on dungeon level: −1 above level 20,
        // −2 at 20 or below. It is set before dealWithRuneWeight receives this combat.
        if (combatType == GlobalConst.COMBAT_TYPE_DJWS) {
            if (GetDungeonLevel() > 20)
                runeCreatePara = -1 ;
            else
                runeCreatePara = -2 ;
        }
        Singleton<RuneMgr>.Instance.dealWithRuneWeight(this) ;
        return true ;
    }

    public override void StartCombat() {
        base.StartCombat();

        // Guide combats start their own flow, so the shared start is skipped for them.
        if (combatType == GlobalConst.COMBAT_TYPE_G1 || combatType == GlobalConst.COMBAT_TYPE_G2)
            return ;

        // firstId marks whose turn starts a full round; EndRound counts a round each time the turn
        // returns to it.
        firstId = CombatCharacterIdList[0] ;
        curId = firstId ;

        SendStartGame();
        SendIdInfo();
        SendPlayerInfo();

        Singleton<RuneMgr>.Instance.InitRune(true, (Hashtable)ReadCombatInfo("initRune"), this);
        SendStartNewRound(curId, true);
    }

    public override void StartNewRound() {
        base.StartNewRound() ;
        if (combatType == GlobalConst.COMBAT_TYPE_G1 || 
                combatType == GlobalConst.COMBAT_TYPE_G2 ||
                combatType == GlobalConst.COMBAT_TYPE_G3)
            return ;

        GetFCombatOperatorLog().RecordAllWhenStartNewRound(this) ;

        PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(curId) ;
        SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;

        // Statuses tick down and the BBCY and LYRX effects apply only on a true start. That is
        // when the turn really passed to this character, not when a long match or a free round
        // kept it.
        if (isTrueStartRound) {
            Singleton<CombatCharacterStatusMgr>.Instance.reduceStatusRound(character) ;
            Singleton<CombatCharacterStatusMgr>.Instance.statusEffect(character, new int[]{ GsConst.STATUS_BBCY, GsConst.STATUS_LYRX}) ;
        }

        int ret = 0 ;
        // The end check follows the status step and precedes the AI step, so an ended game never
        // hands a move to NpcTactic.
        if ((ret = CheckEndGame()) != 0) {
            EndGame(ret) ;
            return ;
        }

        if (character is SgmrzCombatMonster) {
            Singleton<AiTacticMgr>.Instance.NpcTactic(character) ;
        }
    }

    public override void EndRound() {
        base.EndRound();
        // base.EndRound may already have ended the game, and then nothing more happens.
        if (IsInState(CombatStateType.EndGame))
            return ;

        PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(curId) ;
        SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;
        // maxComboCount keeps the best combo reached by a player character. The combo count is
        // then cleared for whoever just moved.
        if (character is SgmrzCombatPlayer && character.getComboCount() > maxComboCount) {
            maxComboCount = character.getComboCount() ;
        }
        character.ClearComboCount() ;
        ClearTipedAddRound() ;

        isTrueStartRound = true ;
        // CheckChangePlayer runs first in this test, so maxCountInRound is reset even when a free
        // round keeps the turn. Example: a match of 5 makes CheckChangePlayer false, so the same
        // character moves again, the start is not true and statuses do not tick. A NoCostRound of
        // 2 drops to 1 and never goes below 0.
        if (!CheckChangePlayer() || NoCostRound > 0) {
            isTrueStartRound = false ;
            NoCostRound = Math.Max(NoCostRound - 1, 0);
            SendEndAction() ;
            SendStartNewRound(curId, false);
            return ;
        }

        // The turn passes to the opponent. round goes up only when the turn comes back to firstId,
        // so one round is one move by each side.
        curId = character.OpponentId ;
        if (isTrueStartRound && firstId == curId) {
            round ++ ;
        }

        SendEndAction() ;
        SendStartNewRound(curId, true);
    }

    public override void EndGame(int id) {
        // A second call after the game has ended does nothing, so the result is handled once.
        if (IsInState(CombatStateType.EndGame))
            return ;

        base.EndGame(id);

        int playerId = Singleton<CombatRoomMgr>.Instance.GetMyCombatPlayerId() ;
        PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(playerId) ;
        SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;

        // bombCount comes from this client's own combat player, found through CombatRoomMgr,
        // whichever side won.
        bombCount = character.GetBombCount() ;

        // These types stop after the base end and the bomb count, with no game-over log, result or
        // server message.
        if (combatType == GlobalConst.COMBAT_TYPE_MIBAO || 
                combatType == GlobalConst.COMBAT_TYPE_ZJQC || 
                combatType == GlobalConst.COMBAT_TYPE_JDZH ||
                combatType == GlobalConst.COMBAT_TYPE_LHLS)
            return ;

        GetFCombatOperatorLog().RecordGameOver(GetWinerId()) ;

        string[] operatorLogList ;

        CombatVerifyParaImpl cvp = new CombatVerifyParaImpl() ;
        SgmrzCombatPlayer player = GetCombatPlayer() ;
        int winnerId = GetWinerId() ;

        // A loss, or an id of 0, sends no operator log. On a win the log is copied from the linked
        // list into an array in its order, or left null when there is none.
        if (id == 0 || winnerId != player.Id) {
            SetClientCombatResult(GlobalConst.COMBAT_RESULT_FAILED) ;
            operatorLogList = null ;
        } else {
            SetClientCombatResult(GlobalConst.COMBAT_RESULT_WIN) ;
            LinkedList<string> linkedList = GetFPlayerOperatorLog().GetOperatorLogList() ;

            if (linkedList != null) {
                operatorLogList = new string[linkedList.Count] ;
                int i = 0 ;
                foreach (string evry in linkedList) {
                    operatorLogList [i++] = evry ;
                }
            } else {
                operatorLogList = null ;
            }
        }

        // Without SendResultToServer the room ends locally with the client's own result, and
        // nothing is built or sent.
        if (!SendResultToServer) {
            Singleton<CombatRoomMgr>.Instance.ForceEndGame(false, GetClientCombatResult()) ;
            return ;
        }

        cvp.result = GetClientCombatResult() ;
        cvp.winnerId = winnerId ;
        cvp.combatVer = GetCombatVer() ;
        cvp.combatId  = Id ;
        cvp.combatType = GetCombatType() ;
        SetCombatVerifyPara(cvp) ;

        // SetGetCombatResultTimer is called before the branch, so it runs whether the message is
        // sent now or queued.
        Singleton<CombatRoomMgr>.Instance.SetGetCombatResultTimer() ;
        // When connected, the check request goes out now with cvp and the log. Otherwise the same
        // payload is registered with ReLoginMgr, and the returned position is kept in registerPos.
        if (!Singleton<CommunicateMgr>.Instance.IsDisconnect()) {
            Singleton<LogManager>.Instance.LogWarning("发送战斗结果检测序列给服务器检测。");
            Singleton<CombatRoomMgr>.Instance.TryShowLoadingDlg() ;
            Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_CHECK_COMBAT_RESULT_CODE, new System.Object[]{cvp, operatorLogList}) ;
        } else {
            Singleton<LogManager>.Instance.LogWarning("战斗结束发现与服务器断开连接，重新连接服务器。");
            registerPos = Singleton<ReLoginMgr>.Instance.RegisterRefreshMsg(MessageCode.CMD_CHECK_COMBAT_RESULT_CODE, new System.Object[]{cvp, operatorLogList}) ;
        }
    }

    public override int CheckEndGame() {
        // Characters are checked in list order, hero first; the first with Life at or below 0
        // makes its opponent the winner. A missing character returns 0 at once, so no later entry
        // is checked.
        foreach (int entry in CombatCharacterIdList) {
            PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(entry) ;
            SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;
            if (character == null) {
                return 0 ;
            }
            if (character.Life <= 0)
                return character.OpponentId ;
        }
        return 0 ;
    }

    public bool CheckChangePlayer() {
        // A match longer than 3 keeps the turn. The counter is reset on both branches, so every
        // turn starts from 0.
        if (maxCountInRound > 3) {
            maxCountInRound = 0 ; 
            return false ;
        }
        maxCountInRound = 0 ;
        return true ;
    }

    public override void InvaildMove() {
        // An invalid move gains a free round, so EndRound keeps the turn with the same character
        // instead of passing it.
        NoCostRound ++ ;
        EndRound() ;
    }

    public int GetMaxCountInRound() {
        return maxCountInRound ;
    }

    public void SetMaxCountInRound(int count) {
        maxCountInRound = count ;
    }

    public override void DataHandleWithDestoryRune(List<CollisionInfo> collisionList,
                    Hashtable destoryRuneByIndex, 
                    int damage, 
                    bool addPolarFlag, 
                    bool skeletonDamageFlag) {

        // addPolarMap sums energy per polar for this call. addPolarList is replaced on each call,
        // with one entry per collision line and per leftover addpolar or attack rune.
        Dictionary<string, int> addPolarMap = new Dictionary<string, int>() ;
        Hashtable hashTemp = new Hashtable() ;
        addPolarList = new List<AddPolarInfo>() ;
        Rune rune ;
        int maxSameRuneCount = 0 ;
        int polarValue ;
        string polar ;
        int i, count, dir, j, index, runeCount, number ;
        int skeletonDamage = 0 ;
        // hashTemp starts as a copy of every destroyed rune by board index. Runes on a collision
        // line are removed from it below, so what remains are runes destroyed outside any line.
        // Its keys are cast to int in the later loop.
        hashTemp = (Hashtable)destoryRuneByIndex.Clone() ;

        PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(curId) ;
        SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;

        // With no current character, nothing is counted and no damage is dealt.
        if (character == null)
            return ;

        if (collisionList != null && collisionList.Count > 0) {
            foreach (CollisionInfo info in collisionList) {
                index = info.index;
                count = info.count;
                dir = info.dir;
                polar = info.polar;
                i = index;
                runeCount = 0;
                number = 0;

                // maxSameRuneCount is the longest line in this call. It later raises
                // maxCountInRound, which decides in EndRound whether the turn passes.
                maxSameRuneCount = Math.Max(maxSameRuneCount, count) ;
                if (count >= 4 && character is SgmrzCombatPlayer) {
                    fourRuneDestroyCount++;
                }

                double addPolar = 1 ;
                AddPolarInfo addPolarInfo = null;
                addPolarInfo = new AddPolarInfo();
                addPolarInfo.polar = polar;
                addPolarInfo.polarValue = 0;
                addPolarInfo.runeList = new List<int>();
                addPolarList.Add(addPolarInfo);
                // Walks count cells from index in direction dir. An empty cell is stepped over,
                // but it still uses one of the count steps and adds nothing.
                for (j = 0; j < count; j++) {
                    rune = GetRuneList()[i];
                    if (rune == null) {
                        i = Singleton<RuneMgr>.Instance.GetIndexByDir(i, dir);
                        continue ;
                    }
                    hashTemp.Remove(i);

                    if (addPolarInfo != null) {
                        addPolarInfo.runeList.Add(rune.id);
                    }
                    // On a line, attack_A runes go to runeCount and attack_B runes to number. Each
                    // universal rune multiplies the line's energy rate by its getWjyRate.
                    if (rune.polar.Equals("attack")) {
                        if (rune.runeType.Equals("attack_A")) {
                            runeCount ++ ;
                        } else if (rune.runeType.Equals("attack_B")) {
                            number ++;
                        }
                    } else if (rune.polar.Equals("universal")) {
                        addPolar *= rune.getWjyRate();
                    }
                    i = Singleton<RuneMgr>.Instance.GetIndexByDir(i, dir);
                }
                // Attack lines add skeleton damage, with the attack_B count passed before the
                // attack_A count. Other lines add calcRuneEnergy(count, rate) to their polar's
                // total. Example: two lines of the same polar worth 20 and 30 leave that polar at
                // 50.
                if (polar.Equals("attack")) {
                    skeletonDamage += UtilFormula.calcSkeletonDamage(character, number, runeCount);
                } else {
                    polarValue = UtilFormula.calcRuneEnergy(count, addPolar);
                    addPolarInfo.polarValue = polarValue;
                    if (addPolarMap.ContainsKey(polar)) {
                        int value = addPolarMap[polar];
                        addPolarMap[polar] = value + polarValue;
                    } else {
                        addPolarMap.Add(polar, polarValue);
                    }
                }
            }
        } 

        foreach (int entry in hashTemp.Keys) {
            rune = GetRuneList()[entry];
            if (rune == null)
                continue ;

            // A leftover addpolar rune adds one rune's energy to its own polar; a universal one
            // picks a random polar from POlAR_LIST and uses its own rate. A leftover attack rune
            // adds one rune's skeleton damage and gets an entry with no polarValue set. Other
            // leftovers add nothing.
            if (rune.runeType.Equals("addpolar")) {
                polar = rune.polar;
                double ratio = 1 ;
                if (polar.Equals("universal")) {
                    polar = GsConst.POlAR_LIST[GetFRandom().Random(GsConst.POlAR_LIST.Length)];
                    ratio = rune.getWjyRate();
                }

                AddPolarInfo addPolarInfo = new AddPolarInfo();
                addPolarInfo.polar = polar;
                addPolarInfo.runeList = new List<int>();
                addPolarInfo.runeList.Add(rune.id);
                addPolarList.Add(addPolarInfo);

                polarValue = UtilFormula.calcRuneEnergy(1, ratio);
                if (addPolarMap.ContainsKey(polar)) {
                    int value = addPolarMap[polar];
                    addPolarMap[polar] = value + polarValue;
                } else {
                    addPolarMap.Add(polar, polarValue);
                }
                addPolarInfo.polarValue = polarValue;
            } else if (rune.polar.Equals("attack")) {
                if (rune.runeType.Equals("attack_A")) {
                    skeletonDamage += UtilFormula.calcSkeletonDamage(character, 0, 1);
                } else if (rune.runeType.Equals("attack_B")) {
                    skeletonDamage += UtilFormula.calcSkeletonDamage(character, 1, 0);
                }
                AddPolarInfo addPolarInfo = new AddPolarInfo();
                addPolarInfo.polar = rune.polar;
                addPolarInfo.runeList = new List<int>();
                addPolarInfo.runeList.Add(rune.id);
                addPolarList.Add(addPolarInfo);
            }
        } 

        // Any non-null collision list, even an empty one, adds one to the combo count.
        if (collisionList != null) { 
            character.addComboCount(1);
        }
        // Energy is granted only when the caller allows it and at least one polar gained some.
        // Skeleton damage joins damage only when skeletonDamageFlag is set, and ReceiveDamage runs
        // in every case once a character exists.
        if (addPolarFlag && addPolarMap.Count > 0) {
            AddPlayerPolar(addPolarMap, curId, false);
        }
        if (skeletonDamageFlag) {
            damage += skeletonDamage;
        }
        ReceiveDamage(curId, damage, 1);
        if (maxSameRuneCount > maxCountInRound)
            maxCountInRound = maxSameRuneCount ;
    }

    /// <summary>
    /// Fails when the server data has no monster or combatInfo has no non-zero "monster" id. These
    /// checks come before anything is added, so CombatCharacterIdList then holds only the hero.
    /// </summary>
    protected override bool CreateMonster() {
        SgmrzCombatMonster cm = null ;

        CombatImpl infoFromServer = (CombatImpl)combatInfo["infoFromServer"] ;
        CombatMonsterImpl monster = (CombatMonsterImpl)infoFromServer.monster ;
        if (monster == null)
            return false ;

        if (!combatInfo.ContainsKey("monster"))
            return false ;

        int monsterId = (int)combatInfo["monster"] ;
        if (monsterId == 0)
            return false ;

        cm = new SgmrzCombatMonster(monsterId) ;
        cm.Name = monster.name ;

        Hashtable data = new Hashtable() ;
        // monsterLevel takes priority over dungeonLevel. Both go through ToString, so either a
        // string or a number parses; with neither, no level is passed.
        if (combatInfo.ContainsKey("monsterLevel"))
            data["level"] = int.Parse(combatInfo["monsterLevel"].ToString()) ;
        else if (combatInfo.ContainsKey("dungeonLevel"))
            data["level"] = int.Parse(combatInfo["dungeonLevel"].ToString()) ;

        data["id"] = monster.combatId ;
        if (monster.combatGeneralList != null)
            data["generalInfos"] = monster.combatGeneralList ;

        cm.InitFromGeneral(data, GetCombatType());
        cm.ReInit();

        // Life and MaxLife both grow by extraLife, so the gap between them stays the same.
        // Example: 800 of 1000 with extraLife 200 becomes 1000 of 1200.
        if (combatInfo.ContainsKey("extraLife")) {
            int extraLife = int.Parse(combatInfo["extraLife"].ToString()) ;
            cm.MaxLife = cm.MaxLife + extraLife ;
            cm.Life = cm.Life + extraLife ;
        }

        // Added after the hero, so the monster sits at index 1 of CombatCharacterIdList.
        CombatCharacterIdList.Add(cm.Id) ;
        cm.MoveObject(this) ;
        return true ;
    }

    public override int GetRegisterRefreshPos() { 
        return registerPos ;
    }
}
