/*
 * Turns server data into a combat-ready general and keeps its derived values in step.
 * InitFromServer and InitMonsterGeneralFromServer set the id, star, level and index. When the
 * general's data row names a skill, they attach one CombatActiveSkill at position 0 with its level
 * and polar requirements; only the player version also copies combatPos. reInit recomputes life,
 * attack, max life, experience to next level and max level from UtilFormula and
 * GeneralEvolutionMgr, then refreshes each active skill's description and polar needs against
 * those values.
 */
using System.Collections.Generic;
using U2D.Model.Clone;
using U2D.Model;
using U2D.Model.Feature.Common;
using U2D.DesignPattern;

public class SgmrzCombatGeneral : SgmrzGeneral
{
    /// <summary>
    /// Skill positions of a general (GetSkillByPos).
    /// </summary>
    public enum SkillNum
    {
        zero = 0,
    }

    public SgmrzCombatGeneral(int classId)
        : base(classId)
    {

    }

    public override void Dispose()
    {
        this.RemoveComponent<PId>();
        base.Dispose();
    }

    #region Feature Method

    public void reInit()
    {
        // Life is computed first and maxLife is copied from it, so every reInit leaves the general
        // at full life.
        life = UtilFormula.calcGeneralLife(this);
        attack = UtilFormula.calcGeneralAttack(this);
        maxLife = life;

        expToNextLevel = UtilFormula.calcGeneralExpToNextLevel(level,this.GetQuality());
        maxLevel = Singleton<GeneralEvolutionMgr>.Instance.GetMaxLevelByStarAndQuality(star, this.GetQuality());

        List<CombatActiveSkill> skillList = this.getAllSkill<CombatActiveSkill>();
        if (skillList != null && skillList.Count > 0)
        {
            foreach (CombatActiveSkill skill in skillList)
            {
                skill.UpdateDesc(this);
                skill.UpdateNeedPolarValue(this);
            }
        }
    }

    public void InitFromServer(CombatGeneralImpl info,int _index)
    {
        this.AddComponent<PId>(new object[] { info.id });
        this.Star = info.star;
        this.Level = info.level;

        this.Index = _index;
        this.combatPos = info.combatPos;

        // A Skill id of 0 in the general's data means no skill is attached.
        int skillId = this.GetDataObject<GeneralData>().Skill;
        if (skillId != 0)
        {
            CombatActiveSkill skill = new CombatActiveSkill(skillId);
            skill.Level = info.skillLevel;
            skill.Pos = 0;

            skill.NoCostRoundPolar = info.skillNoCostRoundPolar;
            // Polar needs sent by the server replace whatever the new skill already holds: the
            // skill is cleared first, then SetNeedPolarValue runs once per entry, in order.
            PolarInfoImpl[] pol = (PolarInfoImpl[])info.needPolar;
            if (pol!=null)
            {
                skill.ClearNeedPolarValue();
                for (int i = 0; i < pol.Length; i++)
                {
                    PolarInfoImpl dol = pol[i];
                    skill.SetNeedPolarValue(dol.polar, dol.value);
                }
            }
            this.AddSkill<CombatActiveSkill>(skill);
        }
    }

    public void InitMonsterGeneralFromServer(CombatGeneralImpl info, int _index)
    {
        this.AddComponent<PId>(new object[] { info.id });
        this.Star = info.star;
        this.Level = info.level;

        this.Index = _index;

        int skillId = this.GetDataObject<GeneralData>().Skill;
        if (skillId != 0)
        {
            CombatActiveSkill skill = new CombatActiveSkill(skillId);
            skill.Level = info.skillLevel;
            skill.Pos = 0;

            skill.NoCostRoundPolar = info.skillNoCostRoundPolar;
            // Unlike InitFromServer, the skill is attached before its polar needs are filled in,
            // and combatPos is not copied.
            this.AddSkill<CombatActiveSkill>(skill);
            PolarInfoImpl[] pol = (PolarInfoImpl[])info.needPolar;
            if (pol!=null)
            {
                skill.ClearNeedPolarValue();
                for (int i = 0; i < pol.Length; i++)
                {
                    PolarInfoImpl dol = pol[i];
                    skill.SetNeedPolarValue(dol.polar, dol.value);
                }
            }
           
        }
    }

    #endregion
}
