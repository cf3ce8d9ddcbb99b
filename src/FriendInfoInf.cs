/// <summary>
/// Holds one friend entry: gid, iid, name, icon and level, online and stranger flags, and the
/// combat generals as a FriendGeneralInf array.
/// </summary>
public interface FriendInfoInf
{
    int level
    {
        get;
        set;
    }
    string name
    {
        get;
        set;
    }
    string iid
    {
        get;
        set;
    }
    string icon
    {
        get;
        set;
    }
    FriendGeneralInf[] combatGenerals
    {
        get;
        set;
    }
    bool isOnline
    {
        get;
        set;
    }
    bool isStranger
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
