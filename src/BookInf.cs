/// <summary>
/// Read-write contract giving a book an id, a classId and a level.
/// </summary>
public interface BookInf
{
    int classId
    {
        get; set;
    }

    int level
    {
        get; set;
    }

    int id
    {
        get; set;
    }
}
