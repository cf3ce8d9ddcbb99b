/// <summary>
/// Read-write contract pairing an integer copyId with an integer combatId.
/// </summary>
public interface CopyGeneralInf
{
    int copyId
    {
        get;
        set;
    }

    int combatId
    {
        get;
        set;
    }

}
