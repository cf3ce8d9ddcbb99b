/*
 * Holds a general's own state (star, flags, list position, custom name, skills) and reads every
 * fixed stat from the GeneralData it gets through GetDataObject. An instance is filled either by
 * InitFromSever from a server record or by InitDummyGeneral from a level and star, and both finish
 * by adding skills through AddSkill. Star changes, level-ups and skill additions all go through
 * UtilFormula, so life, attack, maxLife and expToNextLevel follow level, star and quality. The
 * general owns its ActiveSkill objects: RemoveSkill and Dispose dispose them.
 */
using System;
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.Model.Feature.Common;
using U2D.DesignPattern;

/// <summary>
/// 武将对象
/// </summary>
public class SgmrzGeneral : SgmrzBaseCharacter
{
    /// <summary>
    /// 武将星等
    /// </summary>
    protected int star;
    /// <summary>
    /// 是否已上阵，true已上阵，false未上阵
    /// </summary>
    private bool isCombat;
    /// <summary>
    /// 是否锁定，true已锁定，false未锁定
    /// </summary>
    private bool isLock;
    /// <summary>
    /// 是否是新的武将，true新，false不新
    /// </summary>
    private bool isNew;
    /// <summary>
    /// 在武将列表中的位置
    /// </summary>
    private int index;
    /// <summary>
    /// 属于该武将的技能列表
    /// </summary>
    private List<ActiveSkill> skillList;
    /// <summary>
    /// 变身兑换点，XML中没有该属性，不需要外部提供
    /// </summary>
    private int tranformCash;
    /// <summary>
    /// 名称，游戏内可以重命名的武将
    /// </summary>
    private string name;

    public SgmrzGeneral(int classId)
        : base(classId)
    {
        // The list is created here so that AddSkill and the skill loops can run without a null
        // check until Dispose sets it to null.
        skillList = new List<ActiveSkill>();
    }

    public override void Dispose()
    {
        if (skillList != null)
        {
            // The loop runs over a copy, so a skill's Dispose that changes skillList cannot break
            // the iteration; the list is then cleared and released.
            ActiveSkill[] tmp = skillList.ToArray();
            for (int i = 0; i < tmp.Length; ++i)
            {
                tmp[i].Dispose();
            }
            skillList.Clear();
            skillList = null;
        }
        base.Dispose();
    }

    /// <summary>
    /// 武将的星数
    /// </summary>
    public int Star
    {
        get { return this.star; }
        set 
        {
            // Only a real change recalculates stats. Setting the same star, including 0 on a fresh
            // object, leaves life, attack and the skills untouched.
            if (this.star != value)
            {
                this.star = value;
                this.UpdateByStarUp();
            }
        }
    }

    /// <summary>
    /// 是否已上阵
    /// </summary>
    public bool IsCombat
    {
        get { return this.isCombat; }
        set { this.isCombat = value; }
    }

    /// <summary>
    /// 是否锁定
    /// </summary>
    public bool IsLock
    {
        get { return this.isLock; }
        set { this.isLock = value; }
    }

    /// <summary>
    /// 是否新的
    /// </summary>
    public bool IsNew
    {
        get { return this.isNew; }
        set { this.isNew = value; }
    }

    /// <summary>
    /// 索引指向武将在武将列表中的位置
    /// </summary>
    public int Index
    {
        get { return this.index; }
        set { this.index = value; }
    }

    /// <summary>
    /// 变身兑换点
    /// </summary>
    public int TranformCash
    {
        get { return this.tranformCash; }
        set { this.tranformCash = value; }
    }

    public string Name
    {
        get
        {
            // A custom name is used only when it is non-null and has at least one character;
            // otherwise the name comes from GeneralData.
            if (name!=null && name.Length > 0)
                return name;
            return this.GetDataObject<GeneralData>().Name;
        }
        set { this.name = value; }
    }

    public int GetBasicLifeEffect()
    {
        return this.GetDataObject<GeneralData>().BasicLifeEffect;
    }

    public int GetBasicAttackEffect()
    {
        return this.GetDataObject<GeneralData>().BasicAttackEffect;
    }

    public string GetPolar()
    {
        return this.GetDataObject<GeneralData>().Polar;
    }

    public string GetIcon()
    {
        return this.GetDataObject<GeneralData>().Icon;
    }

    public int GetQuality()
    { 
        return this.GetDataObject<GeneralData>().Quality;
       }

    public string GetPortrait()
    { 
        return this.GetDataObject<GeneralData>().Portrait;
    }

    public string GetGeneralType()
    {
        return this.GetDataObject<GeneralData>().GeneralType;
    }

    public string GetIconContainer()
    {
        return this.GetDataObject<GeneralData>().IconContainer;
    }

    public int GetMaxStar()
    {
        return this.GetDataObject<GeneralData>().MaxStar;
    }

    public int GetSubType()
    {
        return this.GetDataObject<GeneralData>().SubType;
    }

    public string GetIconAtlas()
    {
        return this.GetDataObject<GeneralData>().IconAtlas;
    }

    public string GetCardAtlas()
    {
        // The card atlas name is the icon atlas name with the suffix _c, so IconAtlas "heroes"
        // gives "heroes_c".
        return this.GetDataObject<GeneralData>().IconAtlas + "_c";
    }

    public string GetGeneralAttribType()
    {
        return this.GetDataObject<GeneralData>().GeneralAttribType;
    }

    public List<T> getAllSkill<T>() where T : ActiveSkill
    {
        // The result has one entry per skill, in list order. A skill that is not a T becomes null
        // through the as cast instead of being skipped.
        List<T> skills = new List<T>();
        foreach (ActiveSkill skill in skillList)
        {
            skills.Add(skill as T);
        }
        return skills;
    }

    /// <summary>
    /// special don't catch any exception
    /// </summary>
    public T GetSkillByPos<T>(int pos) where T : ActiveSkill
    {
        // Returns the first skill whose Pos matches, cast with as, so a match of another type also
        // gives null, and so does no match at all.
        foreach (ActiveSkill skill in skillList)
        {
            if (skill.Pos == pos)
                return skill as T;
        }
        return null;
    }

    public void AddSkill<T>(T skill) where T : ActiveSkill
    {
        // The skill is attached to this general and its polar needs are recomputed before it joins
        // the list. Its description is built last, so it reflects this general's current stats.
        skill.MoveObject(this);
        skill.UpdateNeedPolarValue(this);
        skillList.Add(skill);
        skill.UpdateDesc(this);
    }

    public void RemoveSkill<T>(T skill) where T : ActiveSkill
    {
        // The skill is detached, removed and disposed in that order, so the caller must not use it
        // afterwards.
        skill.LeaveObject();
        skillList.Remove(skill);
        skill.Dispose();
    }

    public override void UpdateByLevelUp()
    {
        // maxLife is reset to the newly computed life, so a level-up leaves the general at full
        // life. Skills only rebuild their descriptions here.
        this.life = UtilFormula.calcGeneralLife(this);
        this.attack = UtilFormula.calcGeneralAttack(this);
        this.maxLife = this.life;
        this.expToNextLevel = UtilFormula.calcGeneralExpToNextLevel(level, GetQuality());
        if (null != this.skillList && this.skillList.Count > 0)
        {
            foreach (ActiveSkill skill in skillList)
            {
                skill.UpdateDesc(this);
            }
        }
    }

    public void UpdateByStarUp()
    {
        // This is the same recalculation as a level-up, but each skill also recomputes its polar
        // need before its description is rebuilt, which a level-up does not do.
        this.life = UtilFormula.calcGeneralLife(this);
        this.attack = UtilFormula.calcGeneralAttack(this);
        this.maxLife = this.life;
        this.expToNextLevel = UtilFormula.calcGeneralExpToNextLevel(level, GetQuality());
        if (null != this.skillList && this.skillList.Count > 0)
        {
            foreach (ActiveSkill skill in skillList)
            {
                skill.UpdateNeedPolarValue(this);
                skill.UpdateDesc(this);
            }
        }
    }


    public void InitDummyGeneral(int _level, int _star)
    {
        // The fields are written directly and bypass the Star setter, so UpdateByStarUp does not
        // run. Life, attack and maxLife are computed here instead, and expToNextLevel is left
        // unset.
        this.level = _level;
        this.star = _star;
        this.life = UtilFormula.calcGeneralLife(this);
        this.attack = UtilFormula.calcGeneralAttack(this);
        this.maxLife = this.life;
        this.MaxLevel = GeneralEvolutionMgr.Instance.GetMaxLevelByStarAndQuality(star, GetQuality());
        int skillUid = this.GetDataObject<GeneralData>().Skill;
        // The single skill comes from the skill id in GeneralData. It is cloned through
        // LoadObjectMgr and forced to level 1.
        ActiveSkill skill = LoadObjectMgr.Instance.CloneObject<ActiveSkill>(skillUid);
        skill.Level = 1;
        if (GetQuality() == 4 || GetQuality() == 5)
        {
            Dictionary<string, int> needPolarValue = skill.NeedPolarValue;
            string highestNeedPolar = string.Empty;
            int highestNum = 0;
            // For quality 4 or 5 the polar with the largest need becomes NoCostRoundPolar. Because
            // the test is a strict <, the first key met keeps a tie: with {A:3, B:5, C:5} and B
            // reached before C, the result is B. If every need is 0, or there are none,
            // highestNeedPolar keeps its initial value.
            foreach (string polarKey in needPolarValue.Keys)
            {
                if (highestNum < needPolarValue[polarKey])
                {
                    highestNum = needPolarValue[polarKey];
                    highestNeedPolar = polarKey;
                }
            }
            skill.NoCostRoundPolar = highestNeedPolar;
        } 
        
        AddSkill<ActiveSkill>(skill);
    }

    public void InitFromSever(GeneralImpl info)
    {
        // Star is applied before Level, so the recalculation in the Star setter uses the level the
        // object held at that moment. MaxLevel and tranformCash are derived after both are set.
        this.AddComponent<PId>(info.id);
        this.Index = info.index;
        this.Star = info.star;
        this.Level = info.level;
        this.IsCombat = info.isCombat;
        this.IsNew = info.isNew;
        this.IsLock = info.isLock;
        this.MaxLevel = GeneralEvolutionMgr.Instance.GetMaxLevelByStarAndQuality(star, GetQuality());
        this.tranformCash = UtilFormula.calcGeneralTransformCash(this);
        this.Exp = info.exp;
        // 上阵位置
        this.CombatPos = info.combatPos;
        //Read Skill from Server
        SkillImpl[] skillImpls = (SkillImpl[])info.skillList;
        // Skills are added last, so the AddSkill step for each skill sees the final star and
        // stats. A missing or empty list leaves the general with no skills.
        if (skillImpls != null && skillImpls.Length > 0)
        {
            for (int i = 0; i < skillImpls.Length; ++i)
            {
                SkillImpl skillImpl = skillImpls[i];
                ActiveSkill skill = LoadObjectMgr.Instance.CloneObject<ActiveSkill>(skillImpl.classId);
                skill.InitFromServer(skillImpl);
                this.AddSkill<ActiveSkill>(skill);
            }
        }
    }
}
