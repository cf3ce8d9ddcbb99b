/*
 * Runs an energy race against a timed enemy. The hero's Life starts at init_energy, and the game
 * is won when it reaches init_energy plus enemy_energy. Rune matches reported through
 * DataHandleWithDestoryRune build a pending energy total, which EndRound applies with a
 * multiplier. Meanwhile a self-rearming timer in tryToAttack drains Life at random intervals.
 * Either path can end the game; when Life runs out during an operation, endGameFlag defers the
 * loss to the next EndRound.
 */
using System;
using System.Collections;
using System.Collections.Generic ;
using System.Threading ;
using U2D.Mgrs ;
using U2D.Model ;
using U2D.Model.Feature.Common ;
using U2D.ViewModel.ViewMgrs ;
using U2D.DesignPattern ;
using U2D.Util ;

public class CcshDungeon : BaseDungeon {
    long attackTimerId ;
    int playerLevel = 10 ;
    int monster_level = 10 ;
    float ratio = 0.5f ;
    int playTime ;
    bool endGameFlag ;
    int destroyTimes ;
    int addedEnergy ;
    int maxEnergy ;
    FightDlg fightDlg ;

    public CcshDungeon(int classId): base(classId) {
        combatType = GlobalConst.COMBAT_TYPE_CCSH ;
    }

    public override void Dispose() {
        base.Dispose() ;
        // attackTimerId is set only in StartCombat; deleting an id that was never set does nothing.
        TimerUtil.DeleteTimer(attackTimerId) ;
    }

    public override void StartCombat() {
        base.StartCombat();
        if (!CreateHero())
            return ;
        if (!CreateMonster())
            return ;

        PId player1Pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(CombatCharacterIdList[0]) ;
        SgmrzCombatCharacter player = player1Pid.GetParents<SgmrzCombatCharacter>() ;
        player.OpponentId = CombatCharacterIdList[1] ;

        PId player2Pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(CombatCharacterIdList[1]) ;
        SgmrzCombatCharacter monster = player2Pid.GetParents<SgmrzCombatCharacter>() ;
        monster.OpponentId = CombatCharacterIdList[0] ;
        curId = CombatCharacterIdList[0] ;


        SendStartGame();
        SendIdInfo();
        SendPlayerInfo();
        Singleton<RuneMgr>.Instance.InitRune(true, (Hashtable)ReadCombatInfo("initRune"), this);
        SendStartNewRound(curId, true);

        // Example: init_energy "100" and enemy_energy "200" start Life at 100 and set maxEnergy to
        // 300, the win line EndRound tests. Both values are read as strings, so a missing key or
        // non-numeric text throws here.
        player.Life = int.Parse((string)ReadCombatInfo("init_energy")) ;
        maxEnergy = int.Parse((string)ReadCombatInfo("init_energy")) + int.Parse((string)ReadCombatInfo("enemy_energy")) ;
        // updateEnergy uses fightDlg from here on, so it needs the FightDlg found at this point.
        fightDlg = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget("FightDlg") as FightDlg ;
        updateEnergy(player.Life, maxEnergy) ;
        // The first attack comes after 1 to 3 seconds; the period of 0 makes it one-shot, and
        // tryToAttack re-arms it each time.
        attackTimerId = TimerUtil.SetTimer((GetFRandom().Random(3) + 1) * 1000, 0, tryToAttack, null) ;
    }

    /// <summary>
    /// An invalid move simply ends the round, which applies whatever energy was gathered so far.
    /// </summary>
    public override void InvaildMove() {
        EndRound();
    }

    /// <summary>
    /// Runs on the main thread from TimerUtil, as EndRound does, so the two never change Life at
    /// the same time.
    /// </summary>
    public void tryToAttack(System.Object ob) {
        // A game already won or lost takes no more attacks, and the timer is not re-armed.
        if (IsInState(CombatStateType.EndGame))
            return ;
        PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(CombatCharacterIdList [0]) ;
        SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;
        if (character == null)
            return ;
        // Worked example: calcDamage 100 gives (int)(2 × 100 × 0.5 × (10 / 20 + 1)) = 150.
        // monster_level and ratio are fixed fields, so only the random part varies.
        float calcDamage = 40 + GetFRandom().Random(81) ;
        int damage = (int)(2 * calcDamage * ratio * (monster_level / 20.0f + 1)) ;

        // Life is floored at 0 before it is stored and shown.
        int life = Math.Max(character.Life - damage, 0) ;
        character.Life = life ;
        updateEnergy(life, maxEnergy) ;
        if (life <= 0) {
            // While the player is mid-operation, the loss is only flagged, and the next EndRound
            // ends the game with result false; otherwise the game ends now. In both cases the
            // timer stays stopped.
            if (IsInState(CombatStateType.Operating)) {
                endGameFlag = true ;
                return ;
            }
            else
                EndGame(false) ;
            return ;
        }
        attackTimerId = TimerUtil.SetTimer((GetFRandom().Random(3) + 1) * 1000, 0, tryToAttack, null) ;
    }

    /// <summary>
    /// true ends the game with curId as winner. false names the second id in CombatCharacterIdList,
    /// the hero's opponent set in StartCombat.
    /// </summary>
    void EndGame(bool ret) {
        if (ret) {
            base.EndGame(curId) ;
            return ;
        }
        base.EndGame(CombatCharacterIdList[1]) ;
    }

    public override void EndRound() {
        base.EndRound();
        bool result = false ;
        PId characterPid = (PId)Singleton<IdMgr>.Instance.GetObjectById(curId) ;
        SgmrzCombatCharacter character = characterPid.GetParents<SgmrzCombatCharacter>() ;
        // With no character, the round ends the game with result false.
        if (character == null) {
            endGameFlag = true ;
        } else {
            int curPower  = character.Life ;

            // Energy from this round's matches is scaled by 1.5 for each extra match event and by
            // 1 + playerLevel / 20. Example: one match of 4 runes leaves addedEnergy 200 and
            // destroyTimes 1, so 200 × 1.5^0 × 1.5 = 300 is added.
            addedEnergy = (int)(addedEnergy * Math.Pow(1.5, destroyTimes - 1) * (1 + playerLevel / 20.0f)) ;
            curPower += addedEnergy ;
            character.Life = curPower ;
            updateEnergy(curPower, maxEnergy) ;
            // Both counters reset so the next round starts from zero.
            destroyTimes = 0 ;
            addedEnergy = 0 ;

            if (character.Life <= 0) {
                result = false ;
                endGameFlag = true ;
            }
            // Reaching maxEnergy wins. The flag may also already be set by tryToAttack.
            if (character.Life >= maxEnergy) {
                result = true ;
                endGameFlag = true ;
            }
        }

        round++ ;
        if (endGameFlag) {
            EndGame(result) ;
        } else {
            SendEndAction() ;
            SendStartNewRound(curId, false);
        }
    }

    public override void DataHandleWithDestoryRune(List<CollisionInfo> collisionList,
                    Hashtable destoryRuneByIndex, 
                    int damage, 
                    bool addPolarFlag, 
                    bool skeletonDamageFlag) {

        // destroyTimes counts calls in the round. Each collision adds 10 × count × max(5 × (count
        // − 3), 1): a 3-run gives 30, a 4-run 200, a 5-run 500.
        destroyTimes ++ ;
        foreach (CollisionInfo info in collisionList) {
            int tempcount = info.count;
            addedEnergy += 10 * tempcount * Math.Max(5 * (tempcount - 3), 1);
        }
    }

    void updateEnergy(int curEnergy, int maxEnergy) {
        Hashtable msgInfo = new Hashtable() ;
        msgInfo["type"] = PlayerAniType.CurEnergy ;
        msgInfo["id"] = curId ;
        msgInfo["curEnergy"] = curEnergy ;
        msgInfo["maxEnergy"] = maxEnergy ;

        fightDlg.RefreshEnergy(msgInfo);
    }
}
