/// <summary>
/// Read-write contract for the player side: a combatId and its CombatGeneralInf array.
/// </summary>
public interface CombatPlayerInf
{
    int combatId
    {
        get;
        set;
    }

    CombatGeneralInf[] combatGeneralList
    {
        get;
        set;
    }

}
