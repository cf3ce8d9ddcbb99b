/// <summary>
/// Like RankInfoInf, but zhanGong takes the place of para.
/// </summary>
public interface TopInfoInf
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
    int zhanGong
    {
        get;
        set;
    }
}
