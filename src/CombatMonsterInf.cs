/// <summary>
/// Read-write contract for the monster side: combatId, classId, level, name and icon strings, and a
/// CombatGeneralInf array.
/// </summary>
public interface CombatMonsterInf
{
    int combatId
    {
        get;
        set;
    }

    int classId
    {
        get;
        set;
    }

    string name
    {
        get;
        set;
    }

    CombatGeneralInf[] combatGeneralList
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

}
