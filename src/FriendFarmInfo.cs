/// <summary>
/// Plain data holder copying a friend's farm summary (id, name, level, and whether harvesting or
/// watering is allowed) from the server message.
/// </summary>
public class FriendFarmInfo
{
    public string name;
    public int farmLevel;
    public bool canGet;
    public bool canWater;
    public string gid;
    public FriendFarmInfo()
    {
        
    }

    public void Init(FriendFarmInfoImpl impl)
    {
        gid = impl.gid;
        name = impl.name;
        farmLevel = impl.farmLevel;
        canGet = impl.canGet;
        canWater = impl.canWater;
    }
}
