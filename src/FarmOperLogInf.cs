/// <summary>
/// One farm log entry: an integer type, a name, a cash amount, and a fruit id with its number.
/// </summary>
public interface FarmOperLogInf
{
    int type
    {
        get;
        set;
    }
    string name
    {
        get;
        set;
    }
    int cash
    {
        get;
        set;
    }
    int fruitId
    {
        get;
        set;
    }
    int fruitNum
    {
        get;
        set;
    }
}
