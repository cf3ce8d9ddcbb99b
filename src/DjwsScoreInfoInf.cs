/// <summary>
/// Pairs a level with a score as two read-write integers.
/// </summary>
public interface DjwsScoreInfoInf
{
    int level
    {
        get;
        set;
    }
    int score
    {
        get;
        set;
    }
}
