/// <summary>
/// Read-write contract of verification inputs: combatType, combatId, result, winnerId, a combatVer
/// string and the onlyGetResult flag.
/// </summary>
public interface CombatVerifyParaInf
{
    int combatType
    {
        get;
        set;
    }

    int combatId
    {
        get;
        set;
    }

    int result
    {
        get;
        set;
    }

    int winnerId
    {
        get;
        set;
    }

    string combatVer
    {
        get;
        set;
    }

    bool onlyGetResult
    {
        get;
        set;
    }

}
