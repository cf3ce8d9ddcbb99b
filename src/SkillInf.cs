/// <summary>
/// Describes one skill: index, classId, level, cd, isActive and needRuneNum, with needPolar as
/// PolarInfoInf pairs and noCostRoundPolar kept as a string, the same form FriendGeneralInf uses.
/// </summary>
public interface SkillInf
{
    int index
    {
        get;
        set;
    }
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
    int cd
    {
        get;
        set;
    }
    bool isActive
    {
        get;
        set;
    }
    int needRuneNum
    {
        get;
        set;
    }
    PolarInfoInf[] needPolar
    {
        get;
        set;
    }
    string noCostRoundPolar
    {
        get;
        set;
    }
}
