/// <summary>
/// Sentry record: a long leftTime plus the integers classId, catchRate and countRatio.
/// </summary>
public interface SentryInf
{
    long leftTime
    {
        get;
        set;
    }
    int classId
    {
        get;
        set;
    }
    int catchRate
    {
        get;
        set;
    }
    int countRatio
    {
        get;
        set;
    }
}
