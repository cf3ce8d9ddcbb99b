/// <summary>
/// Describes a daily task: index, name, description, star, bonus string, curTimes and maxTimes,
/// junLing, a long receiveTime and an integer isEnd; it has the same members as
/// PartialDailyTaskInf.
/// </summary>
public interface FullDailyTaskInf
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
