/// <summary>
/// Declares exactly the members of FullDailyTaskInf with the same names and types, yet the two
/// interfaces are unrelated, so an implementer of one can't be passed where the other is expected.
/// </summary>
public interface PartialDailyTaskInf
{
    int taskIndex
    {
        get;
        set;
    }
    int taskStar
    {
        get;
        set;
    }
    int junLing
    {
        get;
        set;
    }
    long receiveTime
    {
        get;
        set;
    }
    string taskBonus
    {
        get;
        set;
    }
    int maxTimes
    {
        get;
        set;
    }
    int curTimes
    {
        get;
        set;
    }
    string taskDesc
    {
        get;
        set;
    }
    int isEnd
    {
        get;
        set;
    }
    string taskName
    {
        get;
        set;
    }
}
