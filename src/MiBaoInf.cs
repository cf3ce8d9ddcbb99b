/// <summary>
/// Describes one MiBao entry: type, level and defense, with compose state held as composeLeftTime
/// plus the flags isComposing, isWaitGet and isCanCompose.
/// </summary>
public interface MiBaoInf
{
    int type
    {
        get;
        set;
    }
    int level
    {
        get;
        set;
    }
    int defense
    {
        get;
        set;

    }
    int composeLeftTime
    {
        get;
        set;
    }
    bool isComposing
    {
        get;
        set;
    }
    bool isWaitGet
    {
        get;
        set;
    }
    bool isCanCompose
    {
        get;
        set;
    }
}
