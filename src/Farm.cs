/*
 * Holds one farm's client-side state, built from server FarmImpl messages: owner, level and
 * experience, a dictionary of Ground plots, an optional Sentry, and the operation logs. Init fills
 * a new farm, and UpdateFarm applies partial updates and returns per-property flags that tell
 * listeners what changed. Every log entry goes through addLog, which caps the history and then
 * rebuilds ShowLogList, the same logs split into display pages by BuildDesc and GetStringLines.
 * Dispose clears and nulls the collections, so it must be the last call made on a farm.
 */
using System;
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.DesignPattern;

public class Farm
{
    /// <summary>
    /// Keyed by each Ground's Index. Dictionary.Add throws if Init or UpdateFarm meets a repeated
    /// index.
    /// </summary>
    private Dictionary<int, Ground> groundDict;
    int exp;
    int expToNextLevel;
    int level;
    string ownerGid;
    string ownerName;

    private List<string> logList;          // 日志全部记录
    /// <summary>
    /// Page strings built from logList by BuildDesc and replaced in full on every addLog.
    /// </summary>
    private List<string> showLogList;
    private Sentry _sentry;
    /// <summary>
    /// Characters per display row and page height used by BuildDesc. A page holds up to MAXROW+1
    /// rows.
    /// </summary>
    const int SHOWNUMINROW = 20;
    const int MAXROW = 7;

    public Farm()
    {
        groundDict = new Dictionary<int, Ground>();
        logList = new List<string>();
        showLogList = new List<string>();
    }
    public void Dispose()
    {
        if (groundDict != null)
        {
            groundDict.Clear();
            groundDict = null;
        }
        if (logList != null)
        {
            logList.Clear();
            logList = null;
        }
        if(showLogList != null)
        {
            showLogList.Clear();
            showLogList = null;
        }
        _sentry = null;
    }

    /// <summary>
    /// Expects a new Farm. Grounds are added rather than replaced, and logs are appended. Calling
    /// Init twice duplicates the logs and throws on repeated ground indexes.
    /// </summary>
    public void Init(FarmImpl impl)
    {
        exp = impl.exp;
        expToNextLevel = impl.expToNextLevel;
        level = impl.level;
        ownerGid = impl.ownerGid;
        ownerName = impl.ownerName;

        //ground
        GroundImpl[] groundList = (GroundImpl[])impl.grounds;
        foreach (var item in groundList)
        {
            Ground ground = new Ground(this);
            ground.Init(item);
            (groundDict as Dictionary<int, Ground>).Add(ground.Index, ground);
        }
        // Sentry
        SentryImpl sentryImpl = (SentryImpl)impl.sentry;
        // A sentry is created only when the message carries one with a nonzero classId. Otherwise
        // _sentry stays null.
        if (sentryImpl != null && sentryImpl.classId != 0)
        {
            sentry = LoadObjectMgr.Instance.CloneObject<Sentry>(sentryImpl.classId);
            sentry.Init(sentryImpl);
        }

        FarmOperLogImpl[] logImpls = (FarmOperLogImpl[])impl.logs;
        if(logImpls != null && logImpls.Length > 0)
        {
            for (int i = 0; i < logImpls.Length; ++i)
            {
                FarmOperLogImpl itemInfo = logImpls[i];
                FarmOperLog item = new FarmOperLog();
                item.Init(itemInfo);
                addLog(item.getLog());
            }
        }
    }

    /// <summary>
    /// Applies only the fields the message carries. Returns a bool array of length
    /// FARM_PROPERTY_COUNT, indexed by FarmPropertyValue, with IS_NOTIFY where listeners should
    /// refresh. Several scalar fields share the UPDATE_FIRST_EXCEPT_LOG flag, and a changed
    /// ownerGid sets no flag.
    /// </summary>
    public bool[] UpdateFarm(FarmImpl impl)
    {
        bool[] farmUpdateNotifyInfo = new bool[Definer.FARM_PROPERTY_COUNT];
        for (int notNotifyIndex = 0; notNotifyIndex < Definer.FARM_PROPERTY_COUNT; ++notNotifyIndex)
        {
            farmUpdateNotifyInfo[notNotifyIndex] = Definer.IS_NOT_NOTIFY;
        }
        if (impl.hasExp())
        {
            farmUpdateNotifyInfo[FarmPropertyValue.UPDATE_FIRST_EXCEPT_LOG] = Definer.IS_NOTIFY;
            Exp = impl.exp;
        }
        if (impl.hasExpToNextLevel())
        {
            farmUpdateNotifyInfo[FarmPropertyValue.UPDATE_FIRST_EXCEPT_LOG] = Definer.IS_NOTIFY;
            ExpToNextLevel = impl.expToNextLevel;
        }
        if (impl.hasLevel())
        {
            // The comparison runs before Level is assigned, so the level-up animation flag is set
            // only when the new level is higher. A change from 4 to 5 sets it; 5 to 5 or 5 to 3
            // does not.
            if(level < impl.level)
            {
                farmUpdateNotifyInfo[FarmPropertyValue.ANIMATIONLEVELUPDATE] = Definer.IS_NOTIFY;
            }
            farmUpdateNotifyInfo[FarmPropertyValue.UPDATE_FIRST_EXCEPT_LOG] = Definer.IS_NOTIFY;
            Level = impl.level;
        }
        if (impl.hasOwnerGid())
        {
            ownerGid = impl.ownerGid;
        }
        if (impl.hasOwnerName())
        {
            farmUpdateNotifyInfo[FarmPropertyValue.UPDATE_FIRST_EXCEPT_LOG] = Definer.IS_NOTIFY;
            OwnerName = impl.ownerName;
        }

        if (impl.hasGrounds())
        {
            farmUpdateNotifyInfo[FarmPropertyValue.GROUND_UPDATE] = Definer.IS_NOTIFY;
            // Grounds are replaced wholesale, so Ground objects fetched earlier are no longer in
            // the dictionary.
            groundDict.Clear();
            GroundImpl[] groundList = (GroundImpl[])impl.grounds;
            foreach (var item in groundList)
            {
                Ground ground = new Ground(this);
                ground.Init(item);
                (groundDict as Dictionary<int, Ground>).Add(ground.Index, ground);
            }
        }
        //log
        if (impl.hasLogs())
        {
            farmUpdateNotifyInfo[FarmPropertyValue.LOGS_UPDATE] = Definer.IS_NOTIFY;
            // Clearing first makes the message's logs replace the history. addLog then rebuilds
            // the pages after each entry.
            logList.Clear();
            FarmOperLogImpl[] logImpls = (FarmOperLogImpl[])impl.logs;
            if (logImpls != null && logImpls.Length > 0)
            {
                for (int i = 0; i < logImpls.Length; ++i)
                {
                    FarmOperLogImpl itemInfo = logImpls[i];
                    FarmOperLog item = new FarmOperLog();
                    item.Init(itemInfo);
                    addLog(item.getLog());
                }
            }
        }
        //sentry
        if (impl.hasSentry())
        {
            farmUpdateNotifyInfo[FarmPropertyValue.SENTRY_UPDATE] = Definer.IS_NOTIFY;
            SentryImpl sentryImpl = (SentryImpl)impl.sentry;
            // A nonzero classId disposes the old Sentry and swaps in a newly cloned one. Zero
            // means the sentry was removed.
            if (sentryImpl.classId != 0)
            {
                if (sentry != null)
                    sentry.Dispose();
                sentry = LoadObjectMgr.Instance.CloneObject<Sentry>(sentryImpl.classId);
                sentry.Init(sentryImpl);
            }
            else
            {
                // 取消哨兵
                if (sentry != null)
                {
                    sentry.Dispose();
                    sentry = null;
                }
            }

        }
        return farmUpdateNotifyInfo;
    }


    public int Exp
    {
        get
        {
            return exp;
        }
        set
        {
            exp = value;
        }
    }
    public int ExpToNextLevel
    {
        get
        {
            return expToNextLevel;
        }
        set
        {
            expToNextLevel = value;
        }
    }
    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }
    public string OwnerGid
    {
        get
        {
            return ownerGid;
        }
        set
        {
            ownerGid = value;
        }
    }
    public string OwnerName
    {
        get
        {
            return ownerName;
        }
        set
        {
            ownerName = value;
        }
    }
    public Dictionary<int, Ground> GroundDict
    {
        get
        {
            return groundDict;
        }
    }
    /// <summary>
    /// Returns null for an unknown index instead of throwing.
    /// </summary>
    public Ground GetGroundByIndex(int index)
    {
        if(groundDict.ContainsKey(index))
        {
            return groundDict[index];
        }
        return null;
    }

    /// <summary>
    /// Returns null and leaves the dictionary unchanged when the index is already taken. The key is
    /// the index argument, not ground.Index.
    /// </summary>
    public Ground AddGroundByIndex(int index, Ground ground)
    {
        if (groundDict.ContainsKey(index))
        {
            return null;
        }
        groundDict.Add(index, ground);
        return ground;
    }
    public List<string> LogList
    {
        get
        {
            return logList;
        }
    }
    public List<string> ShowLogList
    {
        get
        {
            return showLogList;
        }
    }
    /// <summary>
    /// Keeps at most 10 entries: the oldest is dropped before an 11th is appended. The display
    /// pages are then rebuilt from the whole list.
    /// </summary>
    public void addLog(string log)
    {
        if (this.logList.Count >= 10)
        {
            this.logList.RemoveAt(0);
        }
        logList.Add(log);
        BuildDesc(this.logList);
    }
    /// <summary>
    /// Estimates the display rows for one log entry. Each '#' counts as two characters of markup
    /// that are not shown, and the rest is divided by SHOWNUMINROW, rounding up. For example, 45
    /// characters with two '#' leave 41, and (41+19)/20 gives 3 rows. An empty string gives 0.
    /// </summary>
    private int GetStringLines(string str)
    {
        string[] strList = str.Split('#');
        int replaceLen = (strList.Length - 1) * 2;
        int fixLength = str.Length - replaceLen;
        int lines = (fixLength + SHOWNUMINROW - 1) / SHOWNUMINROW;
        return lines;
    }
    /// <summary>
    /// Packs entries into pages. Each entry takes its own rows plus one for the blank line left by
    /// its trailing pair of newlines.
    /// </summary>
    private void BuildDesc(List<string> textList)
    {
        showLogList.Clear();
        string temp = string.Empty;
        int row = 0;
        for (int i = 0; i < textList.Count; i++)
        {
            string desc = textList[i];
            int descLine = GetStringLines(desc) + 1;
            // A new page starts when the entry would pass MAXROW+1 rows. With 3-row entries (4
            // including the gap), the running total goes 4, 8, then 12 > 8, so two entries fit on
            // a page. If the first entry on a page is already taller than the limit, an empty page
            // is pushed first.
            if (row + descLine > (MAXROW+1))
            {
                showLogList.Add(temp);
                temp = string.Empty;
                row = 0;
            }
            temp += GlobalFunction.ReplaceTextColor(desc) + "\n\n";
            row += descLine;
        }

        // The last page is always added, so an empty log list still yields one empty page.
        showLogList.Add(temp);
    }
    public Sentry sentry
    {
        get
        {
            return _sentry;
        }
        set
        {
            _sentry = value;
        }
    }
}
