/// <summary>
/// Holds the player profile as settable properties: gid, iid, name and icon, level with maxLevel
/// and exp toward expToNextLevel, stats such as maxLife, attack, defense, maxPolar and fightScore,
/// and several currencies and point pools. Each regenerating value pairs with a countdown: life
/// with leftUpdateTime, campaignPoint with leftUpdateCampaignTime, autoFightCount with
/// leftUpdateAutoFightTime, actionPoint with leftUpdateActionPoint, and LotteryFreeTimes with
/// LotteryLeftRefreshTime. djwsScores is an array of DjwsScoreInfoInf level and score pairs.
/// </summary>
public interface PlayerInf
{
    int id
    {
        get;
        set;
    }
    int con
    {
        get;
        set;
    }
    //体力总值
    int maxLife
    {
        get;
        set;
    }
    //当前体力
    int life
    {
        get;
        set;
    }
    //最大斗志
    int maxPolar
    {
        get;
        set;
    }
    int level
    {
        get;
        set;
    }
    //上限等级
    int maxLevel
    {
        get;
        set;
    }

    int attack
    {
        get;
        set;
    }

    int exp
    {
        get;
        set;
    }
    //下个等级所需经验
    int expToNextLevel
    {
        get;
        set;
    }
    //最新的副本Id
    int dungeonId
    {
        get;
        set;
    }
    //军需
    int cash
    {
        get;
        set;
    }
    //贡献
    int goldCoin
    {
        get;
        set;
    }
    //玩家玉玺编号
    string iid
    {
        get;
        set;
    }
    //玩家昵称
    string name
    {
        get;
        set;
    }
    //体力自动恢复剩余时间
    int leftUpdateTime
    {
        get;
        set;
    }
    int fightScore
    {
        get;
        set;
    }
    int prestige
    {
        get;
        set;
    }
    //徽章
    int campaignPoint
    {
        get;
        set;
    }
    //徽章自动恢复时间
    int leftUpdateCampaignTime
    {
        get;
        set;
    }
    int defense
    {
        get;
        set;
    }
    int gmLevel
    {
        get;
        set;
    }
    string gid
    {
        get;
        set;
    }
    int combatGeneralNum
    {
        get;
        set;
    }
    //头像
    string icon
    {
        get;
        set;
    }
    int materialCapacity
    {
        get;
        set;
    }
    //自动战斗次数
    int autoFightCount
    {
        get;
        set;
    }
    //自动战斗次数自动恢复剩余时间
    int leftUpdateAutoFightTime
    {
        get;
        set;
    }
    //战功
    int zhanGong
    {
        get;
        set;
    }
    //行动力
    int actionPoint
    {
        get;
        set;
    }
    //行动力自动恢复剩余时间
    int leftUpdateActionPoint
    {
        get;
        set;
    }
    //vip等级
    int vipLevel
    {
        get;
        set;
    }
    //当前vip等级的经验
    int vipExp
    {
        get;
        set;
    }
    //斗将问鼎道具分数
    DjwsScoreInfoInf[] djwsScores
    {
        get;
        set;
    }
    //免费抽将次数
    int LotteryFreeTimes
    {
        get;
        set;
    }
    //免费抽将次数到下一个刷新时间的秒数
    int LotteryLeftRefreshTime
    {
        get;
        set;
    }
}
