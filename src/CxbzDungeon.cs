/*
 * Plays a fixed-life duel in which only Fire and Water matches count. Fire hurts the monster and
 * costs the hero the same Life, while Water heals the monster. Both sides start at 15000 Life, and
 * the round budget comes from leftRound. Each EndRound adjusts that budget by the round's longest
 * match before CheckEndGame decides the result. StartCombat must run first, since it sets
 * monsterId, which the other methods read.
 */
using System.Collections;
using System.Collections.Generic ;
using U2D.Mgrs ;
using U2D.Model ;
using U2D.Model.Feature.Common ;
using U2D.ViewModel.ViewMgrs ;
using U2D.DesignPattern ;

public class CxbzDungeon : BaseDungeon {
    int leftRound = 100 ;
    int monsterLife = 15000 ;
    int playerLife = 15000 ;
    int runeAttack = 10 ;
    int maxCount ;
    PId monsterId ;

    public CxbzDungeon(int classId): base(classId) {
        combatType = GlobalConst.COMBAT_TYPE_CXBZ ;
    }

    public override void Dispose() {
        base.Dispose() ;
    }

    public override void StartCombat() {
        base.StartCombat();
        if (!CreateHero())
            return ;
        if (!CreateMonster())
            return ;

        PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(CombatCharacterIdList [0]) ;
        SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;
        character.OpponentId = CombatCharacterIdList [1] ;

        monsterId = (PId)Singleton<IdMgr>.Instance.GetObjectById(CombatCharacterIdList [1]) ;
        SgmrzCombatCharacter monster = monsterId.GetParents<SgmrzCombatCharacter>() ;
        monster.OpponentId = CombatCharacterIdList [0] ;
        curId = CombatCharacterIdList [0] ;


        SendStartGame();
        SendIdInfo();
        SendPlayerInfo();
        Singleton<RuneMgr>.Instance.InitRune(true, (Hashtable)ReadCombatInfo("initRune"), this);
        SendStartNewRound(curId, true);

        // A leftRound value in combatInfo must be a boxed int, since it is unboxed directly;
        // otherwise the default of 100 stays. Both Lives are set after the start messages have
        // gone out.
        if (combatInfo.ContainsKey("leftRound")) 
            leftRound = (int)combatInfo ["leftRound"]; 
        character.Life = playerLife ;
        monster.Life = monsterLife ;
    }

    public override void InvaildMove() {
        EndRound();
    }

    public override int CheckEndGame() {
        // The monster's death is tested first, so the hero wins even if their own Life or the
        // round budget also ran out that round. A non-zero result is the winner's id; 0 means play
        // on.
        SgmrzCombatCharacter monster = monsterId.GetParents<SgmrzCombatCharacter>() ;
        if (monster.Life <= 0)
            return curId ;

        PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(curId) ;
        SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;
        if (character == null)
            return monster.Id ;

        if (character.Life <= 0)
            return monster.Id ;

        if (leftRound <= 0)
            return monster.Id ;

        return 0 ;
    }

    public override void EndRound() {
        base.EndRound();

        // The round's longest match sets the budget: 5 or more runes earns a round back, exactly 4
        // keeps it level, and anything shorter spends one. Example: leftRound 10 and a best match
        // of 3 gives 9.
        if (maxCount >= 5) 
            leftRound ++ ; 
        else if (maxCount == 4) {}
        else
            leftRound -- ;

        // maxCount is reset here so each round is judged on its own matches.
        maxCount = 0 ;
        round ++ ;

        Hashtable msgInfo = new Hashtable() ;
        msgInfo["type"] = GameMessageType.SetCombatRound ;
        // Both values are sent as they are: the remaining rounds as leftRound, and the
        // maximum as leftRound.
        msgInfo["round"] = leftRound ;
        msgInfo["maxRound"] = leftRound ;
        Singleton<CombatMgr>.Instance.SetGameMessage(msgInfo);

        int ret = 0 ;
        if ((ret = CheckEndGame()) != 0) {
            EndGame(ret) ;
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

        PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(curId) ;
        SgmrzCombatCharacter character = pid.GetParents<SgmrzCombatCharacter>() ;
        SgmrzCombatCharacter monster = monsterId.GetParents<SgmrzCombatCharacter>() ;
        int damageToMonster = 0 ;
        int damageToPlayer = 0 ;

        foreach (CollisionInfo info in collisionList) {
            int tempcount = info.count;
            string tempPolar = info.polar ;

            // Tracks the round's longest match for EndRound; every polar counts toward it,
            // including those that deal no damage.
            if (maxCount < tempcount) {
                maxCount = tempcount ;
            }

            // Example: a Fire match of 3 gives damageToMonster 30 and damageToPlayer −30, so both
            // sides lose 30 Life.
            if (tempPolar == "Fire") {
                damageToMonster += runeAttack * tempcount ;
                damageToPlayer -= runeAttack * tempcount ;
            }

            if (tempPolar == "Water") {
                // Water raises the monster's Life, since the negative damage is subtracted below.
                damageToMonster -= runeAttack * tempcount ;
            }
        }

        // Both Lives are clamped to the range from 0 to their starting values, playerLife and
        // monsterLife.
        character.Life += damageToPlayer ;
        if (character.Life < 0)
            character.Life = 0 ;
        if (character.Life > playerLife)
            character.Life = playerLife ;

        monster.Life -= damageToMonster ;
        if (monster.Life < 0)
            monster.Life = 0 ;
        if (monster.Life > monsterLife)
            monster.Life = monsterLife ;

    }
}
