/// <summary>
/// Read-write contract for a general in combat: six integer values including combatPos, the
/// skillNoCostRoundPolar string, and a needPolar array of PolarInfoInf.
/// </summary>
public interface CombatGeneralInf
{
    int id
    {
        get;
        set;
    }

    int classId
    {
        get;
        set;
    }

    int level
    {
        get;
        set;
    }

    int star
    {
        get;
        set;
    }

    int skillLevel
    {
        get;
        set;
    }

    string skillNoCostRoundPolar
    {
        get;
        set;
    }

    PolarInfoInf[] needPolar
    {
        get;
        set;
    }

    int combatPos
    {
        get;
        set;
    }

}
