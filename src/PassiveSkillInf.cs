/// <summary>
/// A passive skill slot: index, classId and an active flag.
/// </summary>
public interface PassiveSkillInf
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
    bool active
    {
        get;
        set;
    }
}
