/// <summary>
/// Read-write contract of combat parameters: combatType, subCombatType, dungeonId, classId, a gid
/// string, and the isCheckResult and zhuiSha flags.
/// </summary>
public interface CombatParaInf
{
    int combatType
    {
        get;
        set;
    }

    int dungeonId
    {
        get;
        set;
    }

    string gid
    {
        get;
        set;
    }

    int classId
    {
        get;
        set;
    }

    int subCombatType
    {
        get;
        set;
    }

    bool isCheckResult
    {
        get;
        set;
    }

    bool zhuiSha
    {
        get;
        set;
    }

}
