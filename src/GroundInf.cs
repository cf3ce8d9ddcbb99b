/// <summary>
/// Describes one farm plot: its index, the flags isPlanting, canPlant, isWaitGet and isBeSteal, and
/// the integers plantLeftTime, cropId, damageType, count and fruitNum; FarmInf holds these as its
/// grounds array.
/// </summary>
public interface GroundInf
{
    int index
    {
        get;
        set;
    }
    bool isPlanting
    {
        get;
        set;
    }
    bool canPlant
    {
        get;
        set;
    }
    bool isWaitGet
    {
        get;
        set;
    }
    int plantLeftTime
    {
        get;
        set;
    }
    int cropId
    {
        get;
        set;
    }
    int damageType
    {
        get;
        set;
    }
    int count
    {
        get;
        set;
    }
    bool isBeSteal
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
