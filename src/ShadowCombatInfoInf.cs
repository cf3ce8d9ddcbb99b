/// <summary>
/// Holds shadow combat state: challengePoint, leftRefreshChallengePoint and leftRefreshEnemy, a
/// winList of strings, an openBoxFlag, ItemInf items and generalIds.
/// </summary>
public interface ShadowCombatInfoInf
{
    int challengePoint
    {
        get;
        set;
    }
    int leftRefreshEnemy
    {
        get;
        set;
    }
    int leftRefreshChallengePoint
    {
        get;
        set;
    }
    string[] winList
    {
        get;
        set;
    }
    bool openBoxFlag
    {
        get;
        set;
    }
    ItemInf[] items
    {
        get;
        set;
    }
    int[] generalIds
    {
        get;
        set;
    }
}
