/// <summary>
/// Carries a friend's general: classId, level, star and skillLevel as integers, plus
/// skillNoCostRoundPolar kept as a string.
/// </summary>
public interface FriendGeneralInf
{
    int classId
    {
        get;
        set;
    }
    int level
    {
        get;
        set;
    }
    int star
    {
        get;
        set;
    }
    int skillLevel
    {
        get;
        set;
    }
    string skillNoCostRoundPolar
    {
        get;
        set;
    }
}
