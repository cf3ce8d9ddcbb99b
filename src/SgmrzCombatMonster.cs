/*
 * A combat opponent built from another player's data, from a general, or as a fixed guide enemy.
 * fromType records the source (1 for a player, 0 for a general) and decides where GetIcon and
 * GetPortrait read images: the stored icon and PlayerData for players, GeneralData otherwise.
 * ReInit replaces life, max life, attack and trueMaxLife with UtilFormula results. Init paths that
 * call it at the end therefore discard any life or attack copied earlier.
 */
using U2D.Model.Clone;
using U2D.Model;
using U2D.Model.Feature.Common;
using U2D.DesignPattern;
using System.Collections;

public class SgmrzCombatMonster : SgmrzCombatCharacter
{
    #region  相关信息
    //Common
    private int star;                                                               //星级
    #endregion

   
	private int fromType = 0;													//0 by general 1 by player
    
    private string icon;

    public SgmrzCombatMonster(int _classId)
		:base(_classId)
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    #region Data Method

    public int Star
	{
        get { return star; }
        set { star = value; }
	}

	public int FromType
	{
		get { return fromType; }
		set { fromType = value; }
	}

    public void SetIcon(string _icon)
    {
        this.icon = _icon;
    }

    public string GetIcon()
    {
        // For player-sourced monsters the icon comes from SetIcon; any other fromType value falls
        // back to the GeneralData icon.
        if (FromType == 1)
        {
            return icon;
        }
        else
        {
            return this.GetDataObject<GeneralData>().Icon;
        }
    }

    public string GetPortrait()
    {
        if (FromType == 1)
        {
            return this.GetDataObject<PlayerData>().Portrait;
        }

        return this.GetDataObject<GeneralData>().Portrait;
    }


    public int GetBasicLifeEffect()
    {
        return this.GetDataObject<GeneralData>().BasicLifeEffect;
    }

    /// <summary>
    /// 获取武官极值攻击力
    /// </summary>
    public int GetBasicAttackEffect()
    {
        return this.GetDataObject<GeneralData>().BasicAttackEffect;
    }

    #endregion

    public override void UpdateByLevelUp()
    {
    }

    #region Feature Method

    public void ReInit()
    {
        // maxLife and trueMaxLife both take the computed life, so the monster starts at full life.
        life = UtilFormula.calcCombatMonsterLife(this);
        maxLife = life;
        attack = UtilFormula.calcCombatMonsterAttack(this);
        trueMaxLife = life;
    }

    /// <summary>
    /// 根据玩家初始化
    /// </summary>
    public void InitFromPlayer(PlayerImpl info, CombatGeneralImpl[] generalInfos)
    {
        fromType = 1;
        this.AddComponent<PId>(new object[] { info.id });
        this.SetIcon(info.icon);
        // Attack, Life and MaxLife set here are overwritten by the ReInit call at the end, while
        // Exp, ExpToNextLevel, Level and MaxLevel survive it.
        this.Attack = info.attack;
        this.Exp = info.exp;
        this.ExpToNextLevel = info.expToNextLevel;
        this.Level = info.level;
        this.Life = info.life;
        this.MaxLevel = info.maxLevel;
        this.MaxLife = info.maxLife;

        // A null generalInfos throws here, because this overload has no null check, unlike the
        // CombatMonsterImpl overload.
        for (int i = 0; i < generalInfos.Length; i++)
        {
            CombatGeneralImpl generalInfo = generalInfos[i];
            SgmrzCombatGeneral general = new SgmrzCombatGeneral(generalInfo.classId);
            general.InitFromServer(generalInfo,i);
            this.AddCombatGeneral(general);
        }

        ReInit();
    }

    /// <summary>
    /// 根据玩家初始化
    /// </summary>
    public void InitFromPlayer(CombatMonsterImpl monsterInfo,int level)
    {
        fromType = 1;
        this.AddComponent<PId>(new object[] { monsterInfo.combatId });
        // This overload writes the level field directly, which skips UpdateByLevelUp. It never
        // calls ReInit, so life, attack and trueMaxLife keep whatever values they already had.
        this.level = level;
        this.SetIcon(monsterInfo.icon);

        CombatGeneralImpl[] generalInfos = (CombatGeneralImpl[])monsterInfo.combatGeneralList;
        // A null or empty general list is accepted and leaves the monster with no generals.
        if (generalInfos != null && generalInfos.Length > 0)
        {
            for (int i = 0; i < generalInfos.Length; i++)
            {
                CombatGeneralImpl generalInfo = generalInfos[i];
                SgmrzCombatGeneral general = new SgmrzCombatGeneral(generalInfo.classId);
                general.InitFromServer(generalInfo, i);
                this.AddCombatGeneral(general);
            }
        }
    }


    /// <summary>
    /// 根据将领初始化
    /// </summary>
    public void InitFromGeneral(Hashtable table,int combatType)
    {
        fromType = 0;
        this.AddComponent<PId>(new object[] { table["id"] });
        // The casts need the table to hold a boxed int under "level" and a CombatGeneralImpl[]
        // under "generalInfos"; any other type throws InvalidCastException.
        this.level = (int)table["level"];
        // Star is derived from the level through GeneralEvolutionMgr rather than read from the
        // table.
        star = Singleton<GeneralEvolutionMgr>.Instance.GetGeneralStarByLevel(level);
        if (table.ContainsKey("generalInfos"))
        {
            CombatGeneralImpl[] generalInfos = (CombatGeneralImpl[])table["generalInfos"]; 
            for (int i = 0; i < generalInfos.Length; i++)
            {
                CombatGeneralImpl generalInfo = generalInfos[i];
                SgmrzCombatGeneral general = new SgmrzCombatGeneral(generalInfo.classId);
                // Combat type 2 gives every general the same fixed name before its server init.
                if (combatType == 2)
                {
                    general.Name = "副将";
                }
                general.InitMonsterGeneralFromServer(generalInfo, i);
                this.AddCombatGeneral(general);
            }
        }

        // Runs after level, star and generals are in place, so the formulas are given the finished
        // monster.
        ReInit();
    }

     /// <summary>
    /// 初始化引导怪物
    /// </summary>
    public void InitGuideMonster(int type, int mId)
    {
        // Type 13 and any unlisted type give 84 life, and types 14 and 15 give 70. No formula runs
        // here, and trueMaxLife is not set.
        int life = 84;
        switch (type)
        {
            case 13:            //斥候刺杀
                life = 84;
                break;
            case 14:            //斥候偷袭
                life = 70;
                break;
            case 15:            //侦察
                life = 70;
                break;
            default:
                break;
        }
        
        this.Life = life;
        this.MaxLife = this.Life;
        this.Level = 1;
        this.Attack = 1;
        this.Star = 1;
        this.AddComponent<PId>(new object[] { mId });
        fromType = 0;
    }

    #endregion
}
