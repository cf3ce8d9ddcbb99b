/*
 * Scores a finished combat room on several criteria, turns a score into stars, and keeps the
 * latest rank list for display. Each Calc method reads one statistic from BaseCombatRoom and
 * returns points, and getMaxScores lists ceilings that sum to 120. Init and Dispose pair the
 * rank-message callback. OnMsgDjwsRank stores the values that GetMyRank and GetRankArr return.
 */
using U2D.Mgrs;
using U2D.Communication;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;
using UnityEngine;


public class ScoreMgr : BaseMgrSingleton<ScoreMgr>
{
    private int myRank;
    private RankInfoImpl[] rankArr;

    public override void Init()
    {
        base.Init();
        MessageDispatcher.RegisterCallback(MessageCode.MSG_DJWS_RANK_CODE, OnMsgDjwsRank);
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_DJWS_RANK_CODE, OnMsgDjwsRank);
        base.Dispose();
    }

    public int[] getMaxScores(BaseCombatRoom room)
    {
        int[] maxScores = new int[5];
        maxScores[0] = 50;
        maxScores[1] = 50;
        maxScores[2] = 10;
        maxScores[3] = 5;
        maxScores[4] = 5;
        return maxScores;
    }

    public int GetStarNum(int score)
    {
        // A score of 90 or more gives 3 stars, 60–89 gives 2, 1–59 gives 1, and anything lower
        // gives 0.
        if (score >= 90)
            return 3;
        if (score >= 60)
            return 2;
        if (score >= 1)
            return 1;
        return 0;
    }

    /// <summary>
    /// 剩余生命值分数
    /// </summary>
    public int CalcLeftLifeScore(BaseCombatRoom room)
    {
        SgmrzCombatPlayer player = room.GetCombatPlayer();
        int curLife = player.Life;
        int maxLife = player.TrueMaxLife;

        int percentLeft = Mathf.CeilToInt((curLife * 100) / maxLife);
        int score = 0;
        // The percentage is already whole from integer division. Each full 5 percent missing costs
        // 2 points. For example, 73 percent leaves 27, 27 / 5 = 5, and 50 - 10 = 40. Full life
        // scores 50.
        score = 50 - ((100 - percentLeft) / 5) * 2;

        return score;
    }

    /// <summary>
    /// 总回合数分数
    /// 4回合及回合数以内满分、每多出1回合，降低1分，最多降低30分。
    /// </summary>
    public int CalcTotalRoundScore(BaseCombatRoom room)
    {
        int curRound = room.GetRound();
        int cacheScore = 0;
        // Round 10 gives 50 - 6 = 44. The loss caps at 30, so from round 34 on the score stays at
        // 20.
        cacheScore = 50 - Mathf.Min(Mathf.Max(0, curRound - 4), 30);

        return cacheScore;
    }

    /// <summary>
    /// 使用技能率的分数
    /// </summary>
    public int CalcUseSkillRateScore(BaseCombatRoom room)
    {
        int curRound = room.GetRound();
        int usedSkillCount = room.GetUseSkillCount();

        int score = 0;
        // This is rounds per skill use, rounded up. Nine rounds with 2 uses gives ceil(4.5) = 5
        // and a score of 6. With no uses the ratio counts as 7, which gives the lowest score of 4.
        int ratio = usedSkillCount > 0 ? Mathf.CeilToInt((float)curRound / (float)usedSkillCount) : 7;
        score = 10 - (Mathf.Min(ratio, 7) - 1);

        return score;
    }

    /// <summary>
    /// 4连掉珠数分数
    /// 4连掉珠数分数	出现（有使其四合一破坏）5分，未出现0分
    /// </summary>
    public int CalcFourRuneDestroyScore(BaseCombatRoom room)
    {
        int fourRuneDestroyCount = room.GetFourRuneDestroyCount();

        return fourRuneDestroyCount > 0 ? 5 : 0;
    }

    public int CalcBombCount(BaseCombatRoom room)
    {
        int bombCount = room.GetBombCount();

        return bombCount > 0 ? 5 : 0;
    }

    public int CalcMaxComboCount(BaseCombatRoom room)
    {
        int maxComboCount = room.GetMaxComboCount();
        int lvl = room.GetDungeonLevel();
        int score = 0;
        // Up to level 10, combos of 1, 2 and 3 earn 5, 8 and 10 points. Higher levels need 2, 3
        // and 4.
        if (lvl <= 10)
        {
            if (maxComboCount >= 3)
                score = 10;
            else if (maxComboCount >= 2)
                score = 8;
            else if (maxComboCount >= 1)
                score = 5;
            else
                score = 0;
        }
        else
        {
            if (maxComboCount >= 4)
                score = 10;
            else if (maxComboCount >= 3)
                score = 8;
            else if (maxComboCount >= 2)
                score = 5;
            else
                score = 0;
        }

        return score;
    }

    //接受排行信息
    public void OnMsgDjwsRank(Channel channel, int msgNo, object[] args)
    {
        // args[0] must be the int rank and args[1] the RankInfoImpl array, or these casts throw.
        myRank = (int)args[0];
        rankArr = (RankInfoImpl[])args[1];

        // No rows (an empty list) or a first row without a score: nobody is ranked.
        if (rankArr.Length == 0 || rankArr[0].para == 0)
        {
            GlobalFunction.Prompt("当前没有排名信息。", 2);
            return;
        }
        // The dialog is asked to call ShowRankInfo only when real rankings arrived. The stored
        // values stay readable through the getters either way.
        DlgMgr.SendMsg("EnterCombatDlg", null, UICtlMsg.CM_CALL_METHOD, "ShowRankInfo", null);
    }

    public int GetMyRank()
    {
        return myRank;
    }

    public RankInfoImpl[] GetRankArr()
    {
        return rankArr;
    }
}
