/// <summary>
/// One shadow opponent: gid, iid, name, icon, level, winFlag and zhanGong; it matches
/// FightScoreEnemyInfoInf except that zhanGong replaces dungeonId.
/// </summary>
public interface ShadowInfoInf
{
    string gid
    {
        get;
        set;
    }
    int level
    {
        get;
        set;
    }
    string icon
    {
        get;
        set;
    }
    string name
    {
        get;
        set;
    }
    bool winFlag
    {
        get;
        set;
    }
    string iid
    {
        get;
        set;
    }
    int zhanGong
    {
        get;
        set;
    }
}
