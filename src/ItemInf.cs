/// <summary>
/// An item record: id, classId and amount, all settable integers.
/// </summary>
public interface ItemInf
{
    int id
    {
        get;
        set;
    }
    int classId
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
