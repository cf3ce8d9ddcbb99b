/*
 * Runs a race to a score instead of a fight: both sides' Life is reset to 0 and then used as their
 * score. Each of the player's moves adds points for its match lengths. A System.Threading.Timer
 * adds fixed points to the opponent every addTime seconds on a thread-pool thread. The first side
 * to reach needEnergy wins, and both EndRound and the timer callback can detect this, so EndGame
 * is serialised by a lock. StartCombat must run before the timer callback or CheckEndGame is used,
 * since they depend on monsterId.
 */
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using System.Threading;

public class QtdlDungeon : BaseDungeon
{
    private Timer addTimer;//增加能量的计时器
    private PId monsterId;    //怪物Id
    /// <summary>
    /// Seconds between opponent score ticks. combatInfo["addTime"], when present, replaces it and
    /// must hold a boxed int.
    /// </summary>
    private int addTime = 10; //添加能量时间
    private int needEnergy = 3000;//所需的分数
    /// <summary>
    /// Points added per tick. At 100 points every 10 s, the opponent alone reaches 3000 after 30
    /// ticks, which is 300 s.
    /// </summary>
    private int monsterAddEnergy = 100;//增加的分数;
    /// <summary>
    /// Base points for a 3-match; longer matches scale from it in DataHandleWithDestoryRune.
    /// </summary>
    private int addEnergy = 30;    //消除得分
    private readonly object endLock = new object();
    /// <summary>
    /// Set inside endLock by the first EndGame call, so later calls return at once.
    /// </summary>
    private bool gameEnded;
    public QtdlDungeon(int classId)
        : base(classId)
    {
        combatType = 4;
    }

    public override void Dispose()
    {
        base.Dispose();
        // Stops further timer callbacks once the room is disposed.
        if (addTimer != null)
        {
            addTimer.Dispose();
        }
    }

    public override void StartCombat()
    {
        base.StartCombat();
        if (!CreateHero())
        {
            return;
        }
        if (!CreateMonster())
        {
            return;
        }
        // Entry [0] is the player and entry [1] the opponent, and curId stays on the player for
        // the whole game.
        PId combatCharactiveId = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[0]);
        SgmrzCombatCharacter combatCharactive = combatCharactiveId.GetParents<SgmrzCombatCharacter>();
        combatCharactive.OpponentId = CombatCharacterIdList[1];

        monsterId = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[1]);
        SgmrzCombatCharacter monster = monsterId.GetParents<SgmrzCombatCharacter>();
        monster.OpponentId = CombatCharacterIdList[0];
        curId = CombatCharacterIdList[0];

        SendStartGame();
        SendIdInfo();
        SendPlayerInfo();
        RuneMgr.Instance.InitRune(true, (Hashtable)ReadCombatInfo("initRune"), this);
        // Life is reused as the score, so both sides start from 0.
        combatCharactive.Life = 0;
        monster.Life = 0;
        if (combatInfo.ContainsKey("addTime"))
        {
            addTime = (int)combatInfo["addTime"];
        }
        // The first tick comes after addTime seconds and then repeats every addTime seconds; the
        // values are in milliseconds.
        addTimer = new Timer(addMonsterEnergy, null, addTime * 1000, addTime * 1000);
    }

    public void addMonsterEnergy(object ob)
    {
        int winnerId;
        SgmrzCombatCharacter monster = monsterId.GetParents<SgmrzCombatCharacter>();
        monster.Life = monster.Life + monsterAddEnergy;
        UpdateMonster(monster.Life);
        // Runs on a timer thread. It does not end the game while a move is in the Operating state;
        // the next EndRound's CheckEndGame catches the result instead.
        if ((winnerId = CheckEndGame()) != 0 && !IsInState(CombatStateType.Operating))
        {
            EndGame(winnerId);
        }
    }

    /// <summary>
    /// The timer thread and the main thread (base.EndRound and EndRound) may both end the game;
    /// only the first call ends it.
    /// </summary>
    public override void EndGame(int id)
    {
        lock (endLock)
        {
            if (gameEnded)
            {
                return;
            }
            gameEnded = true;
            base.EndGame(id);
        }
    }

    private void UpdatePlayer(int energy)
    {
        Hashtable info = new Hashtable();
        info["id"] = curId;
        info["energy"] = energy;
    }

    private void UpdateMonster(int energy)
    {
        Hashtable info = new Hashtable();
        info["id"] = monsterId.id;
        info["energy"] = energy;
    }

    public override void InvaildMove()
    {
        EndRound();
    }

    public override int CheckEndGame()
    {
        PId pid = (PId)IdMgr.Instance.GetObjectById(curId);
        SgmrzCombatCharacter tempCombatCharacter = pid.GetParents<SgmrzCombatCharacter>();
        SgmrzCombatCharacter monster = monsterId.GetParents<SgmrzCombatCharacter>();
        // The player is checked first, so if both sides reach needEnergy, curId wins.
        if (tempCombatCharacter.Life >= needEnergy)
        {
            return curId;
        }
        if (monster.Life >= needEnergy)
        {
            return monster.Id;
        }
        return 0;
    }

    public override void StartNewRound()
    {

    }

    public override void EndRound()
    {
        base.EndRound();
        //回合制副本
        round++;
        int winnerId;
        if ((winnerId = CheckEndGame()) != 0)
        {
            EndGame(winnerId);
        }
        else
        {
            SendEndAction();
            SendStartNewRound(curId, false);
        }
    }

    public override void DataHandleWithDestoryRune(List<CollisionInfo> collisionList, Hashtable destoryRuneByIndex, int damage, bool addPolarFlag, bool skeletonDamageFlag)
    {
        int tempAdd;
        int energy = 0;
        PId pid = (PId)IdMgr.Instance.GetObjectById(curId);
        SgmrzCombatCharacter tempCombatCharacter = pid.GetParents<SgmrzCombatCharacter>();
        energy = tempCombatCharacter.Life;
        // Only match lengths matter; damage, the flags and destoryRuneByIndex are not used.
        // collisionList must be non-null. Example: lines of 3, 4 and 5 add 30 + 45 + 60 = 135 to
        // the current score, and lines shorter than 3 add nothing.
        foreach (CollisionInfo info in collisionList)
        {
            int length = info.count;
            if (length < 3)
            {
                continue;
            }
            else if (length == 3)
            {
                tempAdd = addEnergy;
            }
            else if (length == 4)
            {
                tempAdd = (int)(1.5 * addEnergy);
            }
            else
            {
                tempAdd = 2 * addEnergy;
            }
            energy = energy + tempAdd;
        }
        tempCombatCharacter.Life = energy;
        UpdatePlayer(tempCombatCharacter.Life);
    }
}
