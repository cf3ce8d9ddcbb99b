/// <summary>
/// Read-write contract pairing an integer type with an integer amount.
/// </summary>
public interface DailyInfoInf
{
    int type
    {
        get;
        set;
    }

    int amount
    {
        get;
        set;
    }

}
