/*
 * Holds a snapshot of one general's display data. Two constructors fill it, one from a
 * SgmrzGeneral and one from a SgmrzCombatGeneral, and both copy the same set of values. Most
 * values are then plain read/write properties that UI code can update, such as level, star or lock
 * state. Icon container, max star, sub type and the two basic effects stay read-only after
 * construction. The first active skill, if there is one, is wrapped in a ShowSkill, and Destroy
 * releases the flag list and that skill.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ShowGeneral : ShowGoods
{
    string _portrait;
    string _objectName;
    int _maxlife;
    int _level;
    int _attack;
    int _star;
    int _exp;
    int _expToNextlevel;
    int _transformExp;
    int _maxlevel;
    int _maxStar;
    bool _combatGeneral;
    UIButton _btn;
    UIButton _mainBtn;
    bool _isLock;
    GameObject _ListItem;
    ShowSkill _skill;
    int _camp;
    string _compareName;
    /// <summary>
    /// Starts as an empty list, so callers can add flags without a null check until Destroy sets it
    /// to null.
    /// </summary>
    List<string> _generalFlags = new List<string>();
    /// <summary>
    /// Both constructors overwrite this default from the source general.
    /// </summary>
    bool _isNew = true;
    int _subType;
    string _generalAttribType;
    int _basicLifeEffect;
    int _basicAttackEffect;
    int _combatPos;
    int _index;
    string _iconContainer;


    /// <summary>
    /// Copies an out-of-combat general. Camp, transformExp, the two buttons and the list item are
    /// not set here; they keep their defaults until assigned through their properties.
    /// </summary>
    public ShowGeneral(SgmrzGeneral g)
    {
        _name = g.Name;
        _classId = g.ClassId;
        _icon = g.GetIcon();
        _level = g.Level;
        _maxlife = g.MaxLife;
        _attack = g.Attack;
        _star = g.Star;
        _gameId = g.Id;
        _combatGeneral = g.IsCombat;
        _isLock = g.IsLock;
        _isNew = g.IsNew;
        _transformCash = g.TranformCash;
        _quality = g.GetQuality();
        _compareName = g.GetGeneralType();
        _maxlevel = g.MaxLevel;
        _portrait = g.GetPortrait();
        _iconContainer = g.GetIconContainer();
        _exp = g.Exp;
        _expToNextlevel = g.ExpToNextLevel;
        _maxStar = g.GetMaxStar();
        _subType = g.GetSubType();
      
        List<ActiveSkill> SkillList = g.getAllSkill<ActiveSkill>();

        _combatPos = g.CombatPos;

        // When the skill list is null or empty, _skill stays null, so the skill property can be
        // null on any ShowGeneral.
        if (SkillList != null && SkillList.Count > 0)
        {
            _skill = new ShowSkill(g.getAllSkill<ActiveSkill>()[0]);
        }

        _index = g.Index;
        _generalAttribType = g.GetGeneralAttribType();
        _basicLifeEffect = g.GetBasicLifeEffect();
        _basicAttackEffect = g.GetBasicAttackEffect();

    }

    /// <summary>
    /// Same mapping for a general inside combat. The shown skill is the first CombatActiveSkill
    /// rather than an ActiveSkill, and the assignment order does not matter because no copy depends
    /// on another.
    /// </summary>
    public ShowGeneral(SgmrzCombatGeneral g)
    {
        _name = g.Name;
        _classId = g.ClassId;
        _icon = g.GetIcon();
        _level = g.Level;
        _maxlife = g.MaxLife;
        _attack = g.Attack;
        _star = g.Star;
        _gameId = g.Id;
        _combatGeneral = g.IsCombat;
        _isLock = g.IsLock;
        _isNew = g.IsNew;
        _transformCash = g.TranformCash;
        _quality = g.GetQuality();
        _compareName = g.GetGeneralType();
        _maxlevel = g.MaxLevel;
        _portrait = g.GetPortrait();
        _exp = g.Exp;
        _expToNextlevel = g.ExpToNextLevel;
        List<CombatActiveSkill> SkillList = g.getAllSkill<CombatActiveSkill>();
        _iconContainer = g.GetIconContainer();
        _maxStar = g.GetMaxStar();
        _subType = g.GetSubType();
        _combatPos = g.CombatPos;

        if (SkillList != null && SkillList.Count > 0)
        {
            _skill = new ShowSkill(g.getAllSkill<CombatActiveSkill>()[0]);
        }

        _index = g.Index;
        _generalAttribType = g.GetGeneralAttribType();
        _basicLifeEffect = g.GetBasicLifeEffect();
        _basicAttackEffect = g.GetBasicAttackEffect();
    }

    /// <summary>
    /// Clears the flag list and drops it, so generalFlags returns null afterwards, and resets
    /// gameId to 0. The skill is destroyed, but the _skill reference itself is left in place.
    /// </summary>
    public void Destroy()
    {
        if (_generalFlags != null)
        {
            _generalFlags.Clear();
            _generalFlags = null;
        }

        _gameId = 0;

        if (skill != null)
        {
            skill.Destroy();
        }
    }

    public int index {
        set { _index = value; }
        get { return _index; }
    }

    public bool isLock
    {
        set { _isLock = value; }
        get { return _isLock; }
    }

    public bool isNew
    {
        set { _isNew = value; }
        get { return _isNew; }
    }

    public int level {
        set { _level = value; }
        get { return _level; }
    }

    public int star
    {
        set { _star = value; }
        get { return _star; }
    }

    public UIButton mainBtn {
        set { _mainBtn = value; }
        get { return _mainBtn; }
    }

    public int transformExp
    {
        set { _transformExp = value; }
        get { return _transformExp; }
    }

    public bool combatGeneral
    {
        set { _combatGeneral = value; }
        get { return _combatGeneral; }
    }

    public ShowSkill skill {
        set { _skill = value; }
        get { return _skill; }
    }

    public int attack {
        set { _attack = value; }
        get { return _attack; }
    }

    public int maxlife {
        set { _maxlife = value; }
        get { return _maxlife; }
    }

    public int exp {
        set { _exp = value; }
        get { return _exp; }
    }

    public int expToNextLevel {
        set { _expToNextlevel = value; }
        get { return _expToNextlevel; }
    }

    public UIButton btn {
        set { _btn = value; }
        get { return _btn; }
    }

    public GameObject ListItem {
        set { _ListItem = value; }
        get { return _ListItem; }
    }

    /// <summary>
    /// The setter accepts null, and Destroy leaves the field null, so readers cannot assume a list
    /// is present.
    /// </summary>
    public List<string> generalFlags {
        set { _generalFlags = value; }
        get { return _generalFlags; }
    }

    public int camp
    {
        set { _camp = value; }
        get { return _camp; }
    }

    /// <summary>
    /// Filled from GetGeneralType at construction, not from the general's name.
    /// </summary>
    public string compareName
    {
        set { _compareName = value; }
        get { return _compareName; }
    }

    public int maxLevel
    {
        set { _maxlevel = value; }
        get { return _maxlevel; }
    }

    public string portrait
    {
        set { _portrait = value; }
        get { return _portrait; }
    }
    /// <summary>
    /// Read-only; only the constructors set it, from GetIconContainer.
    /// </summary>
    public string iconContainer
    {
        get { return _iconContainer; }
    }

    public int MaxStar
    {
        get { return _maxStar; }
    }

    public int subType
    {
        get { return _subType; }
    }

    public string GeneralAttribType
    {
        set { _generalAttribType = value; }
        get { return _generalAttribType; }
    }

    public int BasicLifeEffect
    {
        get { return _basicLifeEffect; }
    }

    public int BasicAttackEffect
    {
        get { return _basicAttackEffect; }
    }

    public int CombatPos
    {
        set { _combatPos = value; }
        get { return _combatPos; }
    }
}
