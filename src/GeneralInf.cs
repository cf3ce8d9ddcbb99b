/// <summary>
/// Describes a general: id, index and classId, stats such as maxLife, attack, level, star and exp,
/// skills as SkillInf entries, and the flags isCombat, isNew and isLock with an integer combatPos;
/// unlike FriendGeneralInf, it carries full SkillInf objects.
/// </summary>
public interface GeneralInf
{
    int id
    {
        get;
        set;
    }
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
    int maxLife
    {
        get;
        set;
    }
    int attack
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
    bool isCombat
    {
        get;
        set;
    }

    bool isNew
    {
        get;
        set;
    }
    bool isLock
    {
        get;
        set;
    }
    SkillInf[] skillList
    {
        get;
        set;
    }
    int exp
    {
        get;
        set;
    }
    int combatPos
    {
        get;
        set;
    }
}
