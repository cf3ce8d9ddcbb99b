/// <summary>
/// Pairs a string type with an integer count, both settable.
/// </summary>
public interface GuideInfoInf
{
    string type
    {
        get;
        set;
    }
    int count
    {
        get;
        set;
    }
}
