/// <summary>
/// Holds an opponent record: gid, iid, name, icon and level, a win flag and a dungeonId; every
/// member has both a getter and a setter.
/// </summary>
public interface FightScoreEnemyInfoInf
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
    int dungeonId
    {
        get;
        set;
    }
}
