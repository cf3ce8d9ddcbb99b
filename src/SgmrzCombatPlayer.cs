/*
 * The local player's side in combat. Its stats are copied from the current player held by MeMgr,
 * and the constructor adds the FBattlePoint, FCon and FEconomy components on top of the base
 * combat components. InitFromServer copies stats through initWithoutGenerals, then adds generals
 * from the table. The guide set-ups build a level 1 player, add at most one general made from a
 * locally filled CombatGeneralImpl, and finish with ReInit, which replaces life, attack and
 * trueMaxLife with UtilFormula results.
 */
using U2D.Model.Clone;
using U2D.Model;
using U2D.Model.Feature.Common;
using UnityEngine;
using U2D.DesignPattern;
using System.Collections;

public class SgmrzCombatPlayer : SgmrzCombatCharacter
{
    #region 玩家相关

    private string account;                                         //账户

    private string gid;

    #endregion

    public SgmrzCombatPlayer(int _classId)
        : base(_classId)
    {
        this.AddComponent<FBattlePoint>();
        this.AddComponent<FCon>();
        this.AddComponent<FEconomy>();
    }

    public override void Dispose()
    {
        // Base disposal runs first, removing the generals and the combat components; only then are
        // the three player components removed.
        base.Dispose();
        this.RemoveComponent<FBattlePoint>();
        this.RemoveComponent<FCon>();
        this.RemoveComponent<FEconomy>();
    }

    #region Data Method

    public string Account
    {
        get { return account; }
        set { account = value; }
    }

    public string Gid
    {
        get { return gid; }
        set { gid = value; }
    }

    public string GetIcon()
    {
        // Reads the icon of the current player from MeMgr, not of this instance.
        return Singleton<MeMgr>.Instance.GetMe().Icon;
    }

    public string GetPortrait()
    {
        return this.GetDataObject<PlayerData>().Portrait;
    }
    #endregion

    #region Feature Method

    public FBattlePoint GetFBattlePoint()
    {
        return this.GetComponent<FBattlePoint>();
    }

    public FCon GetFCon()
    {
        return this.GetComponent<FCon>();
    }

    public FEconomy GetFEconomy()
    {
        return this.GetComponent<FEconomy>();
    }
    #endregion

    public override void UpdateByLevelUp()
    {
    }

    #region Helper Method

    public void ReInit()
    {
        life = UtilFormula.calcCombatPlayerLife(this);
        maxLife = life;
        attack = UtilFormula.calcCombatPlayerAttack(this);
        trueMaxLife = life;
    }

    public void initWithoutGenerals(Hashtable table)
    {
        // The id must be stored in the table as a boxed int, or the cast throws.
        this.AddComponent<PId>(new object[] { (int)table["id"] });

        // Every stat comes from MeMgr's current player, not from the table. ReInit is not called,
        // so life and attack stay as copied and trueMaxLife keeps its previous value.
        SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
        Account = me.Account;
        Gid = me.Gid;
        Name = me.Name;
        Life = me.Life;
        MaxLife = me.MaxLife;
        MaxLevel = me.MaxLevel;
        Attack = me.Attack;
        Level = me.Level;

        GetFBattlePoint().BattlePoint = me.GetFBattlePoint().BattlePoint;

        GetFCon().Con = me.GetFCon().Con;

        GetFEconomy().Cash = me.GetFEconomy().Cash;
        GetFEconomy().GoldCoin = me.GetFEconomy().GoldCoin;
    }

    public void InitFromServer(Hashtable table)
    {
        this.initWithoutGenerals(table);

        // Without a generalInfos entry the player fights with no generals; when present, the entry
        // must be a CombatGeneralImpl[].
        if (table.ContainsKey("generalInfos"))
        {
            CombatGeneralImpl[] generalInfos = (CombatGeneralImpl[])table["generalInfos"];
            for (int i = 0; i < generalInfos.Length; i++)
            {
                CombatGeneralImpl generalInfo = generalInfos[i];
                SgmrzCombatGeneral general = new SgmrzCombatGeneral(generalInfo.classId);
                general.InitFromServer(generalInfo, i);
                this.AddCombatGeneral(general);
            }
        }
    }

    #region 问路引导

    /// <summary>
    /// 初始化引导玩家信息1-号角旁边
    /// </summary>
    public void InitGuidePlayerInfo1(int id)
    {
        this.Level = 1;
        this.AddComponent<PId>(new object[] { id });

        // Only level and id are set before ReInit derives life, attack and trueMaxLife.
        this.ReInit();
    }

    /// <summary>
    /// 初始化引导玩家信息2-拟人没有招将
    /// </summary>
    public void InitGuidePlayerInfo2(int playerId, int generalId)
    {
        this.Level = 1;
        this.AddComponent<PId>(new object[] { playerId });
        // Builds the general's server record locally, then feeds it through the same
        // InitFromServer path as real data, at index 0.
        CombatGeneralImpl generalInfo = new CombatGeneralImpl();
        generalInfo.star = 1;
        generalInfo.level = 1;
        generalInfo.skillLevel = 1;
        generalInfo.skillNoCostRoundPolar = null;
        generalInfo.classId = 4021;
        generalInfo.id = generalId;
        SgmrzCombatGeneral general = new SgmrzCombatGeneral(generalInfo.classId);
        general.InitFromServer(generalInfo, 0);
        this.AddCombatGeneral(general);

        this.ReInit();
    }

    /// <summary>
    /// 初始化引导玩家信息3-有招将士气低
    /// </summary>
    public void InitGuidePlayerInfo3(int playerId, int generalId)
    {
        this.Level = 1;
        this.AddComponent<PId>(new object[] { playerId });

        //Level = 5
        CombatGeneralImpl generalInfo = new CombatGeneralImpl();
        generalInfo.star = 1;
        generalInfo.level = 5;
        generalInfo.skillLevel = 1;
        generalInfo.skillNoCostRoundPolar = null;
        generalInfo.classId = 4021;
        generalInfo.id = generalId;
        SgmrzCombatGeneral general = new SgmrzCombatGeneral(generalInfo.classId);
        general.InitFromServer(generalInfo, 0);
        this.AddCombatGeneral(general);
        // ReInit comes after the general is added, so the stats are recomputed with the general in
        // place.
        this.ReInit();
    }

    #endregion

    #endregion
}
