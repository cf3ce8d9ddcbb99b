/*
 * Models the player character. The constructor attaches six components and a passive-skill list,
 * and InitFromServer copies a PlayerImpl record into fields and into those components, then passes
 * lottery data to LotteryMgr. Dispose removes the components and disposes the skills before the
 * base cleanup. The Get* accessors return those components, so they depend on the constructor
 * having added them. A level-up recomputes life and attack from level alone.
 */
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.Model.Feature.Common;
using U2D.DesignPattern;
using U2D.Util;

/// <summary>
/// 玩家角色类，属性与其他角色类不同
/// </summary>
public class SgmrzPlayer : SgmrzBaseCharacter
{

    private string account;
    private string gid;
    private string name;
    private int roomId;
    /// <summary>
    /// The value starts at 1, and the DungeonId setter compares new values against it to decide
    /// whether showDungeonId moves.
    /// </summary>
    private int dungeonId = 1;
    // 需要展示的章节
    private int showDungeonId;
    /// <summary>
    /// 技能列表
    /// </summary>
    private List<PassiveSkill> skillList;
    private string iid;
    private int gmLevel;
    private int combatGeneralNum;

    private string icon;
    private int materialCapacity;
    private int zhanGong;
    private int vipLevel;
    private int vipExp;

    public SgmrzPlayer(int _classId)
        : base(_classId)
    {
        // InitFromServer writes straight into these components through the Get* accessors, so it
        // depends on them being added here.
        this.AddComponent<FBattlePoint>();
        this.AddComponent<FCon>();
        this.AddComponent<FEconomy>();
        this.AddComponent<FAttrib>();
        this.AddComponent<FMiBao>();
        this.AddComponent<FFarm>();
        skillList = new List<PassiveSkill>();
    }

    public override void Dispose()
    {
        this.RemoveComponent<FBattlePoint>();
        this.RemoveComponent<FCon>();
        this.RemoveComponent<FEconomy>();
        this.RemoveComponent<FAttrib>();
        this.RemoveComponent<FMiBao>();
        this.RemoveComponent<FFarm>();
        if (skillList != null)
        {
            // Disposing from a copy keeps the loop valid if a skill's Dispose changes skillList.
            PassiveSkill[] tmp = skillList.ToArray();
            for (int i = 0; i < tmp.Length; ++i)
            {
                tmp[i].Dispose();
            }
            skillList.Clear();
            skillList = null;
        }
        base.Dispose();
    }

    public string Account
    {
        get { return this.account; }
        set { this.account = value; }
    }

    public string Gid
    {
        get { return this.gid; }
        set { this.gid = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public int RoomId
    {
        get { return this.roomId; }
        set { this.roomId = value; }
    }

    public int DungeonId
    {
        get { return this.dungeonId; }
        set { 
            // Only a raise moves showDungeonId, and it goes to one past the new value: going from
            // 3 to 4 sets it to 5. Lowering the value or setting the same one leaves it unchanged.
            if(value>dungeonId){
                showDungeonId = value+1;
            }
            this.dungeonId = value; 
        }
    }

    public int ShowDungeonId
    {
        get { return showDungeonId; }
        set { showDungeonId = value; }
    }

    public string Iid
    {
        get { return this.iid; }
        set { this.iid = value; }
    }

    public int GMLevel
    {
        get { return this.gmLevel; }
        set { this.gmLevel = value; }
    }

    public int CombatGeneralNum
    {
        get { return this.combatGeneralNum; }
        set { this.combatGeneralNum = value; }
    }

    public string Icon
    {
        get { return this.icon; }
        set { this.icon = value; }
    }

    public int MaterialCapacity
    {
        get { return this.materialCapacity; }
        set { this.materialCapacity = value; }
    }

    public int ZhanGong
    {
        get { return this.zhanGong; }
        set { this.zhanGong = value; }
    }

    public int VipExp
    {
        get { return this.vipExp; }
        set { this.vipExp = value; }
    }

    public int VipLevel
    {
        get { return this.vipLevel; }
        set { this.vipLevel = value; }
    }

    public List<PassiveSkill> GetAllSkill()
    {
        // Returns the live list rather than a copy, so a caller's changes affect the player. It is
        // null after Dispose.
        return skillList;
    }

    /// <summary>
    /// 是否正在副本战斗中
    /// </summary>
    /// <returns></returns>
    public bool IsInCombat()
    {
        // A roomId of 0 means the player is not in a dungeon fight; any other value, including a
        // negative one, counts as in combat.
        return 0 == roomId ? false : true;
    }

    public string GetPortrait()
    {
        return GeneralMgr.Instance.ChangePlayerIconName(icon);
    }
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
    public FAttrib GetFAttrib()
    {
        return this.GetComponent<FAttrib>();
    }
    public FMiBao GetFMiBao()
    {
        return this.GetComponent<FMiBao>();
    }
    public FFarm GetFFarm()
    {
        return this.GetComponent<FFarm>();
    }

    public override void UpdateByLevelUp()
    {
        // Life and attack here depend only on level, and maxLife is reset to the new life.
        this.life = UtilFormula.calcPlayerBasicLife(level);
        this.attack = UtilFormula.calcPlayerBasicAttack(level);
        this.maxLife = this.life;
    }

    public void InitFromServer(PlayerImpl info)
    {
        this.AddComponent<PId>(info.id);
        this.Attack = info.attack;
        this.Exp = info.exp;
        this.ExpToNextLevel = info.expToNextLevel;
        this.Level = info.level;
        this.Life = info.life;
        this.MaxLevel = info.maxLevel;
        this.MaxLife = info.maxLife;
        // dungeonId is assigned to the field, not the property, so showDungeonId is not
        // recalculated from server data.
        this.dungeonId = info.dungeonId;
        this.Iid = info.iid;
        this.Name = info.name;
        this.gid = info.gid;
        this.combatGeneralNum = info.combatGeneralNum;
        this.icon = info.icon;
        this.materialCapacity = info.materialCapacity;
        this.GetFCon().Con = info.con;
        this.GetFCon().LeftUpdateTime = info.leftUpdateTime;
        this.GetFEconomy().Cash = info.cash;
        this.GetFEconomy().GoldCoin = info.goldCoin;
        this.GetFAttrib().FightScore = info.fightScore;
        this.GetFAttrib().Prestige = info.prestige;
        this.GetFMiBao().defense = info.defense;
        this.GetFMiBao().campaignPoint = info.campaignPoint;
        this.GetFMiBao().leftUpdateCampaignTime = info.leftUpdateCampaignTime;
        this.GetFAttrib().AutoFightCount = info.autoFightCount;
        this.GetFAttrib().LeftUpdateTime = info.leftUpdateAutoFightTime;
        this.GetFFarm().ActionPoint = info.actionPoint;
        this.GetFFarm().LeftUpdateTime = info.leftUpdateActionPoint;
        // gmLevel is overwritten only when the record carries it. Otherwise the previous value
        // stays, which is 0 on a new player.
        if (info.hasGmLevel())
            this.gmLevel = info.gmLevel;
        zhanGong = info.zhanGong;
        vipExp = info.vipExp;
        vipLevel = info.vipLevel;

        // Scores are passed on only when present and non-empty, so an empty array keeps the
        // existing scores.
        if (info.djwsScores != null && info.djwsScores.Length > 0)
        {
            GetFAttrib().UpdateDjwsScore((DjwsScoreInfoImpl[])info.djwsScores);
        }

        // 抽奖免费特权
        LotteryMgr.Instance.setFreeTimes(info.LotteryFreeTimes);
        // Lottery state is kept in the LotteryMgr singleton, not on the player, so each call
        // replaces it for the whole program.
        LotteryMgr.Instance.SetNextRefreshTime(info.LotteryLeftRefreshTime);

        TrapUtil.Trap("InitPlayer");
    }
}
