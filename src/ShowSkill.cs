/*
 * Holds a display copy of a skill's data, taken from either an ActiveSkill or a CombatActiveSkill,
 * and decides whether a rune may be selected for it. Both constructors copy the name, level,
 * description, class id, forbidden rune string and required polar values. Only the combat
 * constructor also fills in cooldown, active flag and rune count. The polar map is copied in and
 * handed out as a fresh copy, so callers cannot change the stored map through the getter.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class ShowSkill
{
    private int _cd;
    private bool _isActive;
    private string _skillObjName;
    private int _needRuneNum;
    private string _desc;
    private string _name;
    private int _ownerId;
    private int _classId;
    private int _level;
    private Dictionary<string, int> _NeedPolarVar;
    private bool _canTouch;
    private string _forbiddenSelectRuneClassid; 
    
    public ShowSkill(ActiveSkill skill)
    {
        this.name = skill.GetName();
        // Entries are copied one by one instead of sharing the skill's dictionary; a null or empty
        // source leaves this map empty.
        _NeedPolarVar = new Dictionary<string, int>();

        Dictionary<string, int> needppvar = skill.NeedPolarValue;
        if (needppvar != null && needppvar.Count != 0)
        {
            foreach (string key in needppvar.Keys)
            {
                _NeedPolarVar.Add(key, needppvar[key]);
            }
        }

        // This constructor leaves cd, isActive and needRuneNum at 0 or false, so CanSelectRune
        // returns false for every skill built from an ActiveSkill.
        this.level = skill.Level;
        this.desc = skill.Desc;
        this._classId = skill.ClassId;
        _forbiddenSelectRuneClassid = skill.GetForbiddenSelectRuneClassId();
    }

    public ShowSkill(CombatActiveSkill skill)
    {
        this.name = skill.GetName();
        _NeedPolarVar = new Dictionary<string, int>();

        Dictionary<string, int> needppvar = skill.NeedPolarValue;
        if (needppvar != null && needppvar.Count != 0)
        {
            foreach (string key in needppvar.Keys)
            {
                _NeedPolarVar.Add(key, needppvar[key]);
            }
        }

        this.level = skill.Level;
        this.desc = skill.Desc;
        this._classId = skill.ClassId;

        this.cd = skill.getFActive().Cd;
        this.isActive = skill.getFActive().IsActive;
        this.needRuneNum = skill.GetNeedRuneNum();
        _forbiddenSelectRuneClassid = skill.GetForbiddenSelectRuneClassId();
    }

    public void Destroy()
    {
        _NeedPolarVar.Clear();
    }

    public string skillObjName
    {
        get { return _skillObjName; }
        set { _skillObjName = value; }
    }

    public int cd
    {
        get { return _cd; }
        set { _cd = value; }
    }
    public bool isActive
    {
        get { return _isActive; }
        set { _isActive = value; }
    }

    public int needRuneNum
    {
        get { return _needRuneNum; }
        set { _needRuneNum = value; }
    }

    public string name
    {
        get { return _name; }
        set { _name = value; }
    }

    public string desc
    {
        get { return _desc; }
        set { _desc = value; }
    }

    public int level
    {
        get { return _level; }
        set { _level = value; }

    }

    public Dictionary<string, int> NeedPolarVar
    {
        // Each read allocates a new copy; once the setter has stored null, a read throws
        // ArgumentNullException.
        get { return new Dictionary<string, int>(_NeedPolarVar); }
        set { _NeedPolarVar = value; }

    }

    public int ownerId
    {
        get { return _ownerId; }
        set { _ownerId = value; }
    }


    public int classId
    {
        get { return _classId; }
        set { _classId = value; }
    }


    public bool canTouch
    {
        get { return _canTouch; }
        set { _canTouch = value; }
    }
    /// <summary>
    /// Returns false when the skill takes no runes, or when the rune class id stands as a whole
    /// number in the forbidden string.
    /// </summary>
    public bool CanSelectRune(int runeClassId)
    {
        if (needRuneNum==0)
        {
            return false;
        }

        // The \b markers need a word boundary on both sides. With the forbidden text "12,305", id
        // 12 matches and the method returns false, while id 30 does not match inside 305.
        if (System.Text.RegularExpressions.Regex.IsMatch(_forbiddenSelectRuneClassid, "\\b" + runeClassId + "\\b"))
        {
            return false;
        }

        return true;
    }    
}
