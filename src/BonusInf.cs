/// <summary>
/// Read-write property contract grouping six integer amounts, an ItemInf array, integer id arrays
/// for generals and books, and the isChaoYue flag; it declares no methods.
/// </summary>
public interface BonusInf
{
    int exp
    {
        get;
        set;
    }

    int cash
    {
        get;
        set;
    }

    ItemInf[] items
    {
        get;
        set;
    }

    int[] generalIds
    {
        get;
        set;
    }

    int goldCoin
    {
        get;
        set;
    }

    int fightScore
    {
        get;
        set;
    }

    int showMsg
    {
        get;
        set;
    }

    int zhanGong
    {
        get;
        set;
    }

    bool isChaoYue
    {
        get;
        set;
    }

    int[] bookIds
    {
        get;
        set;
    }

}
