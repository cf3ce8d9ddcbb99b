/// <summary>
/// Describes a farm: its level and experience progress, ground plots as GroundInf entries, an owner
/// by name and gid, a SentryInf, and FarmOperLogInf log entries.
/// </summary>
public interface FarmInf
{
    int level
    {
        get;
        set;
    }
    int exp
    {
        get;
        set;
    }
    int expToNextLevel
    {
        get;
        set;
    }
    GroundInf[] grounds
    {
        get;
        set;
    }
    string ownerName
    {
        get;
        set;
    }
    SentryInf sentry
    {
        get;
        set;
    }
    string ownerGid
    {
        get;
        set;
    }
    FarmOperLogInf[] logs
    {
        get;
        set;
    }
}
