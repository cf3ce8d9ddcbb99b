/*
 * Adds what a fighter needs in battle to the base character: a name, an opponent id, damage taken,
 * a list of combat generals, per-round skill records, and combo and bomb counters. The constructor
 * attaches the FCombatCharacterStatus and FPolar components and creates the general list. Dispose
 * disposes every general, drops the list and removes those components. Generals enter through
 * AddCombatGeneral, either one at a time or by parsing a text spec in SetCombatGeneral, and leave
 * through RemoveCombatGeneral, so each MoveObject call is paired with list membership.
 */
using System.Collections.Generic;
using U2D.Model.Clone;
using U2D.Model;
using U2D.Model.Feature.Common;
using System;
using U2D.DesignPattern;

public abstract class SgmrzCombatCharacter : SgmrzBaseCharacter
{
    private string name;                                            //名字

    private int opponentId;                                         //对手ID

    private int receiveDamage;                                      //受到伤害

    #region 连击相关

    /// <summary>
    /// 没有出手的随机卡数量
    /// </summary>
    private int comboCount;

    #endregion

    /// <summary>
    /// 可以吃卡的上限
    /// </summary>
    protected int trueMaxLife;


    /// <summary>
    /// 将领列表
    /// </summary>
    private List<SgmrzCombatGeneral> combatGeneralList;     

    /// <summary>
    /// 每回合使用技能类型
    /// </summary>
    private Dictionary<int, string> usedSkillDict = new Dictionary<int, string>();

    /// <summary>
    /// 剩余炸弹卡数
    /// </summary>
    private int bombCount ;
    
    public SgmrzCombatCharacter(int _classId)
        : base(_classId)
	{
        this.AddComponent<FCombatCharacterStatus>();
        this.AddComponent<FPolar>();

        this.combatGeneralList = new List<SgmrzCombatGeneral>();
	}

    public override void Dispose()
    {
        if( this.combatGeneralList != null )
        {
            // Disposes from an array copy so the loop is not disturbed if a general's Dispose
            // changes the list.
            SgmrzCombatGeneral[] combats = combatGeneralList.ToArray();
            foreach (SgmrzCombatGeneral combat in combats)
            {
                combat.Dispose();
            }
            this.combatGeneralList.Clear();
            // After this the list is null, so GetAllCombatGeneral returns null and adding or
            // removing a general would throw a NullReferenceException.
            this.combatGeneralList = null;
        }
        this.RemoveComponent<FPolar>();
        this.RemoveComponent<FCombatCharacterStatus>();
        this.RemoveComponent<PId>();

        base.Dispose();
    }

    #region Data Method

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public int OpponentId
    {
        get { return opponentId; }
        set { opponentId = value; }
    }

    public int ReceiveDamage
    {
        get { return receiveDamage; }
        set { receiveDamage = value; }
    }

    /// <summary>
    /// There is no setter here; the value stays 0 until a subclass ReInit copies the computed life
    /// into it.
    /// </summary>
    public int TrueMaxLife
    {
        get { return trueMaxLife; }
    }



    /// <summary>
    /// 添加回合使用技能
    /// </summary>
    /// <param name="round">回合轮数</param>
    /// <param name="generalType">技能将领类型</param>
    public void AddUsedSkill(int round,string generalType)
    {
        // Indexer assignment overwrites, so a second call for the same round replaces the earlier
        // general type instead of throwing.
        usedSkillDict[round] = generalType ;
    }

    /// <summary>
    /// 通过回合轮列获得技能类型
    /// </summary>
    public string GetUsedSkillbyRound(int round)
    {
        // A round with no record yields an empty string rather than null or an exception.
        if (usedSkillDict.ContainsKey(round))
        {
            return usedSkillDict[round];
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion

    #region Feature Method

    public FPolar GetFPolar()
    {
        return this.GetComponent<FPolar>();
    }

    public FCombatCharacterStatus GetFCombatCharacterStatus()
    {
        return this.GetComponent<FCombatCharacterStatus>();
    }

    #endregion

    #region Helper Method

    public List<SgmrzCombatGeneral> GetAllCombatGeneral()
    {
        // Returns the live list, not a copy, so changes made through it skip the MoveObject and
        // LeaveObject calls.
        return combatGeneralList;
    }

    public void RemoveAllCombatGeneral()
    {
        // Walks an array copy because RemoveCombatGeneral removes from combatGeneralList, which
        // would shift the indices of the list being walked.
        SgmrzCombatGeneral[] combats = combatGeneralList.ToArray();
        for (int i = 0; i < combats.Length; i++)
        {
            RemoveCombatGeneral(combats[i]);
        }

        combatGeneralList.Clear();
    }

    public void AddCombatGeneral(SgmrzCombatGeneral general)
    {
        // MoveObject(this) runs before the list add, and RemoveCombatGeneral mirrors this by
        // calling LeaveObject before the removal.
        general.MoveObject(this);
        combatGeneralList.Add(general);
    }

    public void RemoveCombatGeneral(SgmrzCombatGeneral general)
    {
        general.LeaveObject();
        combatGeneralList.Remove(general);
    }

    public void SetCombatGeneral(string txt)
    {
        // Each comma-separated entry is a level, the marker 级, a star, the marker 星, then a
        // general name. For example, "3级2星X" splits to ["3", "2星X"], giving level 3, and then to
        // ["2", "X"], giving star 2 and the name X.
        string[] strs = txt.Split(new char[] { ',' });
        foreach (string str in strs)
        {
            int level;
            int star;
            string[] levelstrs = str.Split(new string[] { "级" }, System.StringSplitOptions.None);
            // Entries without exactly one level marker, or with a level of 0 or less, are skipped.
            // A non-numeric level is not skipped: int.Parse throws a FormatException, and the
            // remaining entries are not processed.
            if (levelstrs.Length != 2 || (level = int.Parse(levelstrs[0])) <= 0)
            {
                continue;
            }

            string[] starsttrs = levelstrs[1].Split(new string[] { "星" }, System.StringSplitOptions.None);

            if (starsttrs.Length != 2 || (star = int.Parse(starsttrs[0])) <= 0)
            {
                continue;
            }

            int classId = Singleton<GeneralMgr>.Instance.getClassIdByName(starsttrs[1]);
            // A name GeneralMgr does not know gives class id 0, and that entry is dropped.
            if (classId == 0)
            {
                continue;
            }

            SgmrzCombatGeneral general = new SgmrzCombatGeneral(classId);
            if (general == null)
            {
                continue;
            }

            general.Level = level;
            general.Star = star;
            
            this.AddCombatGeneral(general);
        }
    }

    public void addComboCount(int count)
    {
        // Accumulates until ClearComboCount resets it. No bounds are checked, so a negative count
        // lowers the total.
        this.comboCount += count;
    }

    public int getComboCount()
    {
        return this.comboCount;
    }

    public void ClearComboCount()
    {
        this.comboCount = 0;
    }

    public void addBombCount(int count)
    {
        // The bomb count only accumulates here; nothing in this class resets it.
        this.bombCount += count;
    }

    public int GetBombCount()
    {
        return this.bombCount;
    }
    #endregion
}
