/*
 * Runs a timed puzzle combat. StartCombat sets up a hero and a monster as opponents, starts the
 * first round, and arms a TimerUtil timer that calls TryToEndGame when playTime runs out. During a
 * round, DataHandleWithDestoryRune turns non-soldier matches into soldier runes and adds soldier
 * matches to score. EndRound converts that into totalScore, extends the deadline when a long match
 * earned extra time, and then either ends the game or starts the next round. score, destroyTimes
 * and addTime are per-round counters that EndRound resets.
 */
using System.Collections;
using System.Collections.Generic;
using U2D.Model;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using System.Threading;
using U2D.Util;

public class ZbmmDungeon : BaseDungeon
{
    /// <summary>
    /// Default game length, replaced by MsgProperty.PLAYTIME when the combat info has it. It uses
    /// the same unit as GlobalFunction.GetTime and endTime.
    /// </summary>
    int playTime = 90;
    long endTimerId;
    /// <summary>
    /// Absolute deadline. The end timer is rescheduled from it whenever time is added.
    /// </summary>
    long endTime;
    /// <summary>
    /// When set, EndRound counts added time from now instead of extending the old deadline, and
    /// ends the game after the round.
    /// </summary>
    bool endGameFlag;
    int score = 0;
    int totalScore = 0;
    int destroyTimes = 0;
    int addTime = 0;
    public ZbmmDungeon(int classId) :base(classId)
    {
        combatType = GlobalConst.COMBAT_TYPE_ZBMM;
    }

    public override void Dispose()
    {
        base.Dispose();
        // Deleting an id that was never set does nothing.
        TimerUtil.DeleteTimer(endTimerId);
    }
    public override void StartCombat()
    {
        base.StartCombat();
        if(!CreateHero())
        {
            return;
        }
        if(!CreateMonster())
        {
            return;
        }
        // Index 0 is the hero and index 1 the monster, so the list must hold both. Each side's
        // OpponentId points at the other.
        var heroIdObject = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[0]);
        var heroIdParentsObject = heroIdObject.GetParents<SgmrzCombatCharacter>();
        heroIdParentsObject.OpponentId = CombatCharacterIdList[1];
        var monsterIdObject = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[1]);
        var monsterparentsObject = monsterIdObject.GetParents<SgmrzCombatCharacter>();
        monsterparentsObject.OpponentId = CombatCharacterIdList[0];
        // The hero takes the first turn, and its id is also the state passed to the end timer.
        curId = CombatCharacterIdList[0];
        SendStartGame();
        SendIdInfo();
        SendPlayerInfo();
        RuneMgr.Instance.InitRune(true, (Hashtable)ReadCombatInfo(MsgProperty.INITRUNE),this);
        SendStartNewRound(curId, true);
        score = 0;
        // The server's play time overrides the default only when present. endTime and the timer
        // are both derived from the final value.
        if(combatInfo.ContainsKey(MsgProperty.PLAYTIME))
        {
            playTime = (int)combatInfo[MsgProperty.PLAYTIME];
        }
        endTime = GlobalFunction.GetTime() + playTime;
        // One-shot TimerUtil timer: it fires once after playTime seconds on the main thread, as
        // EndRound runs, and passes curId as its state.
        endTimerId = TimerUtil.SetTimer(playTime * 1000, 0, new TimerCallback(TryToEndGame), curId);
    }
    /// <summary>
    /// Adapts TimerCallback's object state to the base int overload. The state is the boxed curId
    /// given when the timer was set.
    /// </summary>
    public void TryToEndGame(object id)
    {
        base.TryToEndGame((int)id);
    }
    /// <summary>
    /// An invalid move simply ends the round, so the round's score is still settled.
    /// </summary>
    public override void InvaildMove()
    {
        EndRound();
    }
    /// <summary>
    /// Runs after each move: base.EndRound runs first, and nothing more happens if the game has
    /// already ended.
    /// </summary>
    public override void EndRound()
    {
        base.EndRound();
        if (IsInState(CombatStateType.EndGame))
            return;

        // IdMgr holds the character's PId, whose parent is the combat character.
        SgmrzCombatCharacter hero = ((PId)IdMgr.Instance.GetObjectById(curId)).GetParents<SgmrzCombatCharacter>();
        if(score > 0)
        {
            // The round's raw score and the number of destroy passes are combined with the hero's
            // stats into the points actually added.
            int scorePlus = UtilFormula.calcZbmmAllArm(destroyTimes, score, hero);
            totalScore += scorePlus;
            Hashtable info = new Hashtable();
            info[MsgProperty.TYPE] = PlayerAniType.AddScore;
            info[MsgProperty.SCORE] = scorePlus;
            CombatMgr.Instance.AddPlayerAni(info);
        }
        score = 0;
        destroyTimes = 0;
        //处理时间
        if(addTime > 0)
        {
            string addTimeInfo = string.Empty;
            if(addTime == Definer.ZBMM_ADDTIME_20)
            {
                addTimeInfo = "特殊棋子";
            }
            addTimeInfo += "5连消，增加" + addTime + "秒关卡时间。\n";
            // With the end flag set, the extra time counts from now: addTime 10 at now = 500 gives
            // endTime 510. Otherwise it is added to the old deadline, so 480 becomes 490.
            if(endGameFlag)
            {
                endTime = GlobalFunction.GetTime() + addTime;
                endGameFlag = false;
            }
            else
            {
                endTime += addTime;
            }
            
            // The old timer is deleted before a new one is set for the remaining span in
            // milliseconds, so only one end timer is pending.
            TimerUtil.DeleteTimer(endTimerId);
            endTimerId = TimerUtil.SetTimer((endTime - GlobalFunction.GetTime())*1000, 0, new TimerCallback(TryToEndGame), curId);
        }
        round++;
        // Cleared after use so a bonus is applied once per round. score and destroyTimes were
        // already reset above.
        addTime = 0;
        if(endGameFlag)
        {
            EndGame(curId);
        }
        else
        {
            SendEndAction();
            SendStartNewRound(curId, false);
        }
    }
    /// <summary>
    /// Called once per destroy pass, and destroyTimes counts the passes in the round. A match of
    /// non-soldier runes leaves one soldier rune behind: a match of 3 gives infantry, and 4 or more
    /// gives cavalry. A match of soldier runes scores points instead.
    /// </summary>
    public override void DataHandleWithDestoryRune(List<CollisionInfo> collisionList, Hashtable destoryRuneByIndex, int damage, bool addPolarFlag, bool skeletonDamageFlag)
    {
        Rune createRune;
        int count = 0;
        int index;
        List<Rune> delSoldiersList = new List<Rune>();
        destroyTimes++;
        foreach (var info in collisionList)
        {
            count = info.count;
            string polar = info.polar;
            if(polar != KeysConst.Polar.SOLDIERS)
            {
                switch(count)
                {
                    case 3:
                        {
                            createRune = CreateSoldiers(SoldierClassId.INFONTRY, info);
                        }
                        break;
                    case 4:
                        {
                            createRune = CreateSoldiers(SoldierClassId.CAVALRY, info);
                        }
                        break;
                    default:
                        {
                            createRune = CreateSoldiers(SoldierClassId.CAVALRY, info);
                            // Grants ZBMM_ADDTIME_10 only while addTime still equals
                            // ZBMM_ADDTIME_0, so it never replaces a ZBMM_ADDTIME_20 already
                            // earned this round.
                            if(addTime == Definer.ZBMM_ADDTIME_0)
                            {
                                addTime = Definer.ZBMM_ADDTIME_10;
                            }
                        }
                        break;
                }
                // CreateSoldiers can return null when every cell is empty or already a soldier, so
                // only a created rune is added to this list.
                if (createRune != null)
                {
                    delSoldiersList.Add(createRune);
                }
            }
            else
            {
                score += DealWithScore(info);
                // A soldier match of 5 or more always sets ZBMM_ADDTIME_20, overwriting any
                // smaller pending bonus.
                if(count >= 5)
                {
                    addTime = Definer.ZBMM_ADDTIME_20;
                }
            }
        }
        // Converted runes lose their status effects and are taken out of destoryRuneByIndex, so
        // they stay on the board instead of being destroyed with the rest of the match.
        if (delSoldiersList.Count > 0)
        {
            foreach (var delInfo in delSoldiersList)
            {
                SpecialEffectMgr.Instance.DeleteStatus(delInfo);
                index = delInfo.pos;
                destoryRuneByIndex.Remove(index);
            }
        }

    }
    /// <summary>
    /// Walks the match's count cells from its start along dir, tallying cavalry and infantry
    /// runes.
    /// </summary>
    int DealWithScore(CollisionInfo info)
    {
        int index = 1;
        int cavalry = 0;
        int infortyCount = 0;

        int count = info.count;
        int runeIndex = info.index;
        int dir = info.dir;
        Rune[] runeList = GetRuneList();
        // Empty cells still advance the walk, so the tally covers exactly count positions.
        for(index = 0; index < count; ++index)
        {
            Rune rune = null;
            if((rune = runeList[runeIndex]) != null)
            {
                if(rune.runeType == RuneTypeProperty.CAVALRY)
                {
                    cavalry++;
                }
                else if(rune.runeType == RuneTypeProperty.INFONTRY)
                {
                    infortyCount++;
                }
            }
            runeIndex = RuneMgr.Instance.GetIndexByDir(runeIndex, dir);
        }
        return UtilFormula.calcZbmmBasicArm(infortyCount, cavalry);
    }
    /// <summary>
    /// Picks one rune in the match, turns it into a soldier of classId and returns it. For a RIGHT
    /// match it first steps count-1 cells to the far end, then walks back LEFT. For a BOTTOM match
    /// it walks down from the start. Empty and soldier cells are skipped, and the walk stops once
    /// index reaches count. Any other direction returns null.
    /// </summary>
    Rune CreateSoldiers(int classId, CollisionInfo info)
    {
        int index = 1;
        int count = info.count;
        int runeIndex = info.index;
        int dir = info.dir;
        Rune[] runeList = GetRuneList();
        if (dir == ALLDIR.RIGHT)
        {
            for (index = 1; index <= count - 1; ++index)
            {
                runeIndex = RuneMgr.Instance.GetIndexByDir(runeIndex, dir);
            }
            index = 1;
            do
            {
                Rune rune = null;
                if((rune = runeList[runeIndex]) == null || rune.polar ==  KeysConst.Polar.SOLDIERS)
                {
                    runeIndex = RuneMgr.Instance.GetIndexByDir(runeIndex, ALLDIR.LEFT);
                    index++;
                }
                else
                {
                    rune.changeRune(classId);
                    return rune;
                }
                if(index >= count)
                {
                    break;
                }

            } while (true);
        }
        else if(dir == ALLDIR.BOTTOM)
        {
            index = 1;
            do
            {
                Rune rune = null;
                if ((rune = runeList[runeIndex]) == null || rune.polar == KeysConst.Polar.SOLDIERS)
                {
                    runeIndex = RuneMgr.Instance.GetIndexByDir(runeIndex, dir);
                    index++;
                }
                else
                {
                    rune.changeRune(classId);
                    return rune;
                }
                if (index >= count)
                {
                    break;
                }

            } while (true);

        }
        return null;
    }

}
