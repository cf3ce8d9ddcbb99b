/// <summary>
/// One lottery entry: a classId and a canSelect flag.
/// </summary>
public interface LotteryInfoInf
{
    int classId
    {
        get;
        set;
    }
    bool canSelect
    {
        get;
        set;
    }
}
