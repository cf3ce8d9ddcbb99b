/// <summary>
/// One ranking row: rank, name and an integer para.
/// </summary>
public interface RankInfoInf
{
    int rank
    {
        get;
        set;
    }
    string name
    {
        get;
        set;
    }
    int para
    {
        get;
        set;
    }
}
