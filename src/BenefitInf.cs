/// <summary>
/// Read-write contract pairing name and type strings with the integers num and maxNum.
/// </summary>
public interface BenefitInf
{
    string name
    {
        get;
        set;
    }

    string type
    {
        get;
        set;
    }

    int num
    {
        get;
        set;
    }

    int maxNum
    {
        get;
        set;
    }

}
