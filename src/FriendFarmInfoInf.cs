/// <summary>
/// Summarizes a friend's farm by name, gid and farm level, with two booleans, canGet and canWater.
/// </summary>
public interface FriendFarmInfoInf
{
    string name
    {
        get;
        set;
    }
    int farmLevel
    {
        get;
        set;
    }
    bool canGet
    {
        get;
        set;
    }
    bool canWater
    {
        get;
        set;
    }
    string gid
    {
        get;
        set;
    }
}
