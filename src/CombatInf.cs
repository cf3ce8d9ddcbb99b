/// <summary>
/// Read-write contract describing a combat: combatId, a long seed, player and monster sides,
/// dungeonId, combatMode and the idArr array.
/// </summary>
public interface CombatInf
{
    int combatId
    {
        get;
        set;
    }

    long seed
    {
        get;
        set;
    }

    CombatPlayerInf player
    {
        get;
        set;
    }

    CombatMonsterInf monster
    {
        get;
        set;
    }

    int dungeonId
    {
        get;
        set;
    }

    int combatMode
    {
        get;
        set;
    }

    int[] idArr
    {
        get;
        set;
    }

}
