/*
 * Base stat holder for combat characters: attack, life, level, experience and combat position sit
 * in protected fields that subclasses write directly, and the public properties give plain access
 * to them. Changing Level through its property calls the abstract UpdateByLevelUp hook, so a
 * subclass can react to a new level.
 */
using U2D.Model.Clone;
using U2D.Model;
using U2D.Model.Feature.Common;

public abstract class SgmrzBaseCharacter : Basic
{
    protected int attack;                       //攻击力
    protected int life;                    //生命值
    protected int maxLife;										//最大生命值

	protected int level = 0;									//等级
    protected int maxLevel = 0;									//最大等级
    protected int exp = 0;                                      //经验
    protected int expToNextLevel = 0;                           //下一阶段所需经验

    protected int combatPos;                                    //战斗位置

    public SgmrzBaseCharacter(int classId)
        : base(classId)
    {
        
    }

    public override void Dispose()
    {
        this.RemoveComponent<PId>();
        base.Dispose();
    }
    
    #region Data Method

    public int Attack
    {
        get { return attack; }
        set { attack = value; }
    }

    public int Life
    {
        get { return life; }
        set { life = value; }
    }

    public int MaxLife
    {
        get { return maxLife; }
        set { maxLife = value; }
    }

    public int Level
    {
        get { return level; }
        set 
        {
            // The hook runs only on a real change. Setting Level to its current value does
            // nothing, and assigning the level field directly, as subclasses sometimes do, skips
            // the hook entirely.
            if (level != value)
            {
                level = value;
                UpdateByLevelUp();
            }
        }
    }

    public int MaxLevel
    {
        get { return maxLevel; }
        set { maxLevel = value; }
    }

    public int Exp
    {
        get { return exp; }
        set { exp = value; }
    }

    public int ExpToNextLevel
    {
        get { return expToNextLevel; }
        set { expToNextLevel = value; }
    }

    public int CombatPos
    {
        get { return combatPos; }
        set { combatPos = value; }
    }

    #endregion

    #region Helper Method

    /// <summary>
    /// Called by the Level setter after the new value is stored, so implementations already see the
    /// updated level.
    /// </summary>
    public abstract void UpdateByLevelUp();
    
    #endregion
}
