/*
 * Stores a player's counters (fight score, prestige, auto-fight count) and a per-level score map.
 * It also turns a remaining-time value into an absolute time for the next auto-fight refresh.
 * AfterAdd resets the counters and creates the map, so it must run before UpdateDjwsScore or the
 * level lookups.
 */
using UnityEngine;
using U2D.Model.Feature;
using System.Collections.Generic;

public class FAttrib : FComponent
{
    int fightScore;
    int prestige;
    int autoFightCount;
    int _leftUpdateTime;
    // 下次更新得到免费作战的时间
    long nextUpdateAutoFightTime;

    Dictionary<int, int> djwsScoreDict;

    public FAttrib(): base()
    {
    }

    public override void AfterAdd()
    {
        fightScore = 0;
        prestige = 0;
        autoFightCount = 0;
        _leftUpdateTime = 0;
        djwsScoreDict = new Dictionary<int, int>();
    }

    public override void Dispose()
    {
        if (null != djwsScoreDict)
        {
            djwsScoreDict.Clear();
        }
    }

    public int FightScore {
        get { return fightScore; }
        set { fightScore = value; }
    }

    public int Prestige {
        get { return prestige; }
        set { prestige = value; }
    }

    public int AutoFightCount {
        get { return autoFightCount; }
        set { autoFightCount = value; }
    }

    public int LeftUpdateTime {
        get { return _leftUpdateTime; }
        // Setting this also recomputes the absolute refresh time, so the stored remaining time and
        // the next refresh time are always updated together.
        set { _leftUpdateTime = value; UpdateNextTimeUpdateAutoFight(_leftUpdateTime); }
    }

    public void UpdateNextTimeUpdateAutoFight(int leftTime)
    {
        // Integer division drops the remainder: a leftTime of 2500 gives the current GetTime value
        // plus 2, and anything below 1000 adds nothing.
        nextUpdateAutoFightTime = GlobalFunction.GetTime() + leftTime / 1000;
    }

    public long GetNextTimeUpdateAutoFight()
    {
        return nextUpdateAutoFightTime;
    }

    public Dictionary<int, int> DjwsScoreDict {
        get { return djwsScoreDict; }
    }

    /// <summary>
    /// Each entry overwrites any stored score for the same level and leaves other levels untouched.
    /// An empty array changes nothing, and when a level appears twice the later entry wins.
    /// </summary>
    public void UpdateDjwsScore(DjwsScoreInfoImpl[] infos)
    {
        if (infos.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < infos.Length; ++i)
        {
            DjwsScoreInfoImpl info = infos[i];
            djwsScoreDict[info.level] = info.score;
        }
    }

    /// <summary>
    /// Levels that were never reported read as 0 rather than throwing.
    /// </summary>
    public int GetDjwsScoreByLevel(int level)
    {
        if (djwsScoreDict.ContainsKey(level))
        {
            return djwsScoreDict[level];
        }
        else
        {
            return 0;
        }
    }
}
