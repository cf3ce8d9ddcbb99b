/*
 * Plays a staged end-of-combat score reveal. SetInfo gets five part scores, their maximums and a
 * star count from ScoreMgr for the current combat room, then starts a chain in which each step's
 * tween-completion callback calls the next step: top images, background panels, score bars one by
 * one, the total score, stars and a final badge. Each step checks isFashFinish when it starts.
 * After a click on the cover image sets that flag, later steps set their final states directly
 * instead of tweening. Cleanup clears the flag, and the close button can return to the dialog
 * shown before combat.
 */
using System.Collections;

using UnityEngine;

using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.DesignPattern;
using U2D.Util;
using U2D.Mgrs;


public class ShowScoreDlg : Dialog
{
    /// <summary>
    /// Tween durations shared by the steps. 1 is for slides, panel fades and copy fades, 2 for the
    /// opening fade and the total-score copy growth, 3 for pop-ins and label fade-ins, and 4 for
    /// the short background shakes.
    /// </summary>
    float AniDurationTime1 = 0.3f;
    float AniDurationTime2 = 0.5f;
    float AniDurationTime3 = 0.1f;
    float AniDurationTime4 = 0.02f;

    /// <summary>
    /// When true, closing the dialog also starts the coroutine that returns to the dialog shown
    /// before combat.
    /// </summary>
    bool cleanFightDlg;
    /// <summary>
    /// Picks the ChaoYue badge at the end when the total is not exactly 120.
    /// </summary>
    bool isChaoYue;
    /// <summary>
    /// Five part scores in a fixed order; index 0 feeds Score1_pgsb and Scroe1, index 1 feeds
    /// Score2_pgsb and Scroe2, and so on.
    /// </summary>
    int[] scores;
    /// <summary>
    /// Per-index maximums that divide the matching score to set each bar's fill.
    /// </summary>
    int[] maxScores;
    int totalScore;
    /// <summary>
    /// Index of the score bar being revealed; StartAni3 advances it after each ShowScoreAni call.
    /// </summary>
    int curShowScoreIndex;
    int starNum;
    /// <summary>
    /// 1-based star index; StartAni4 shows stars until it passes starNum.
    /// </summary>
    int curShowStarIndex;
    /// <summary>
    /// Set by StopAni on a cover click and read at the start of each step, so tweens already
    /// running still finish and only later steps skip theirs.
    /// </summary>
    bool isFashFinish;  //是否直接显示结束页面
    /// <summary>
    /// Completion flag per score bar. A bar with zero score finishes at once, while the others wait
    /// on a number tween, so endScoreAni goes on to the total only when all five flags are true.
    /// </summary>
    bool[] showScoreEnd = new bool[5];

    public ShowScoreDlg(string name, CmdTarget parent) : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
    }

    public override bool Create()
    {
        if (false == base.Create())
        {
            return false;
        }

        AddBtnTween();

        // Loads the two sounds played later during the score count-up and the star reveal.
        AudioClipUtil.LoadAudioClip("victory-num", AudioType.WAV);
        AudioClipUtil.LoadAudioClip("star-count", AudioType.WAV);

        AudioClipUtil.AddUISound(this.GetCmdTarget("CloseBtn"), "button_click");
        // 动态建立背景透明图片
        GlobalFunction.CreateCommonCoverImg(this);
        // A click on the cover image switches the rest of the animation to the immediate path
        // through StopAni.
        AddVoidMsg(UICtlMsg.BN_CLICKED, "CoverImg/CoverPrefab", StopAni);

        InitCtls();
        return true;
    }

    /// <summary>
    /// Hides every control that the reveal chain shows later, so each showing starts from an empty
    /// panel. The names must match the child names exactly, including the "Scroe" spelling.
    /// </summary>
    void InitCtls()
    {
        this.SendMsg("Back1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Back2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Back3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("BackImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("ChaoYue ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("ZuiJia ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("CloseBtn", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Score1_pgsb", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Score2_pgsb", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Score3_pgsb", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Score4_pgsb", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Score5_pgsb", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Scroe1", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Scroe2", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Scroe3", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Scroe4", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Scroe5", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("TotalScroe", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("ScroeImg1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("ScroeImg2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("ScroeImg3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("ScroeImg4 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("ScroeImg5 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Star1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Star2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("Star3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("TopImg1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        this.SendMsg("TopImg2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
    }

    /// <summary>
    /// The table must hold bool values under both keys, because the casts unbox them. The method
    /// computes all five scores, the total, the star count and the maximums from the current room,
    /// then starts the animation right away.
    /// </summary>
    public void SetInfo(Hashtable table)
    {
        this.cleanFightDlg = (bool)table["cleanFightDlg"];
        this.isChaoYue = (bool)table["isChaoYue"];
        this.scores = new int[5];
        CombatRoomMgr combatRoomMgr = Singleton<CombatRoomMgr>.Instance;
        BaseCombatRoom room = combatRoomMgr.GetRoom();
        ScoreMgr scoreMgr = Singleton<ScoreMgr>.Instance;
        this.scores[0] = scoreMgr.CalcLeftLifeScore(room);
        this.scores[1] = scoreMgr.CalcTotalRoundScore(room);
        this.scores[2] = scoreMgr.CalcUseSkillRateScore(room);
        this.scores[3] = scoreMgr.CalcFourRuneDestroyScore(room);
        this.scores[4] = scoreMgr.CalcBombCount(room);

        // For example, scores of 30, 25, 20, 15 and 10 give a total of 100, which GetStarNum turns
        // into the star count.
        this.totalScore = 0;
        for (int i = 0; i < this.scores.Length; i++)
        {
            this.totalScore += this.scores[i];
        }

        this.curShowScoreIndex = 0;
        this.starNum = Singleton<ScoreMgr>.Instance.GetStarNum(this.totalScore);

        // Needs at least five entries, because ShowScoreAni reads the entry at each score's index.
        this.maxScores = Singleton<ScoreMgr>.Instance.getMaxScores(room);
        StartShowAni();
    }


    /// <summary>
    /// Resets both top images to y 0 and shows them. On the normal path, TopImg1 fades from opaque
    /// to the tween util's minimum over AniDurationTime2 before StartAni1 runs. On the immediate
    /// path, StartAni1 runs at once.
    /// </summary>
    public void StartShowAni()
    {
        CmdTarget TopImg1 = this.GetCmdTarget("TopImg1 ( Sprite )");
        CmdTarget TopImg2 = this.GetCmdTarget("TopImg2 ( Sprite )");
        TopImg1.Visibled = true;
        TopImg2.Visibled = true;
        TopImg1.Pos = new Vector2(TopImg1.Pos.x, 0);
        TopImg2.Pos = new Vector2(TopImg2.Pos.x, 0);
        if (this.isFashFinish)
        {
            StartAni1(null);
        }
        else
        {
            UITweenUtil.TweenUIAlpha(TopImg1, new TweenParam<float>(1, UITweenUtil.SCALE_MIN_VALUE, AniDurationTime2, 0, StartAni1));
        }
    }

    /// <summary>
    /// Reveals the background and close button. The normal path slides TopImg1 and TopImg2 up to y
    /// 194 and 188, while CloseBtn and BackImg rise from 640 units below their current spots. Only
    /// the BackImg tween carries the callback to StartAni2, so it sets the pace. The immediate path
    /// places the top images directly and hides TopImg1.
    /// </summary>
    public void StartAni1(CmdTarget t)
    {
        CmdTarget TopImg1 = this.GetCmdTarget("TopImg1 ( Sprite )");
        CmdTarget TopImg2 = this.GetCmdTarget("TopImg2 ( Sprite )");
        CmdTarget BackImg = this.GetCmdTarget("BackImg ( Sprite )");
        CmdTarget CloseBtn = this.GetCmdTarget("CloseBtn");

        BackImg.Visibled = true;
        CloseBtn.Visibled = true;

        if (this.isFashFinish)
        {
            TopImg1.Pos = new Vector2(TopImg1.Pos.x, 194);
            TopImg1.Visibled = false;
            TopImg2.Pos = new Vector2(TopImg2.Pos.x, 188);
            StartAni2(null);
        }
        else
        {
            UITweenUtil.TweenUIPosition(TopImg1, new TweenParam<Vector2>(TopImg1.Pos, new Vector2(TopImg1.Pos.x, 194), AniDurationTime1));
            UITweenUtil.TweenUIPosition(TopImg2, new TweenParam<Vector2>(TopImg2.Pos, new Vector2(TopImg2.Pos.x, 188), AniDurationTime1));
            UITweenUtil.TweenUIPosition(CloseBtn, new TweenParam<Vector2>(new Vector2(CloseBtn.Pos.x, CloseBtn.Pos.y - 640), CloseBtn.Pos, AniDurationTime1));
            UITweenUtil.TweenUIPosition(BackImg, new TweenParam<Vector2>(new Vector2(BackImg.Pos.x, BackImg.Pos.y - 640), BackImg.Pos, AniDurationTime1, 0, StartAni2));
        }
    }

    /// <summary>
    /// Shows Back1 to Back3 and then the five score images. On the normal path each panel fades in
    /// only after the previous one finishes, through nested callbacks. Both paths clear
    /// showScoreEnd and reset curShowScoreIndex to 0 before StartAni3, so the bar chain starts from
    /// the first score.
    /// </summary>
    public void StartAni2(CmdTarget t)
    {
        CmdTarget BackImg_Sprite1 = this.GetCmdTarget("Back1 ( Sprite )");
        if (this.isFashFinish)
        {
            CmdTarget BackImg_Sprite2 = this.GetCmdTarget("Back2 ( Sprite )");
            CmdTarget BackImg_Sprite3 = this.GetCmdTarget("Back3 ( Sprite )");

            BackImg_Sprite1.Visibled = true;
            BackImg_Sprite2.Visibled = true;
            BackImg_Sprite3.Visibled = true;
            for (int i = 0; i < 5; i++)
            {
                showScoreEnd[i] = false;
                CmdTarget ScroeImg = this.GetCmdTarget(string.Format("ScroeImg{0} ( Sprite )", i + 1));
                ScroeImg.Visibled = true;
            }
            curShowScoreIndex = 0;
            StartAni3(null);
        }
        else
        {
            BackImg_Sprite1.Visibled = true;
            UITweenUtil.TweenUIAlpha(BackImg_Sprite1, new TweenParam<float>(UITweenUtil.SCALE_MIN_VALUE, 1, AniDurationTime1, 0, sender =>
            {
                CmdTarget BackImg_Sprite2 = this.GetCmdTarget("Back2 ( Sprite )");
                BackImg_Sprite2.Visibled = true;
                UITweenUtil.TweenUIAlpha(BackImg_Sprite2, new TweenParam<float>(UITweenUtil.SCALE_MIN_VALUE, 1, AniDurationTime1, 0, sender1 =>
                {
                    CmdTarget BackImg_Sprite3 = this.GetCmdTarget("Back3 ( Sprite )");
                    BackImg_Sprite3.Visibled = true;
                    UITweenUtil.TweenUIAlpha(BackImg_Sprite3, new TweenParam<float>(UITweenUtil.SCALE_MIN_VALUE, 1, AniDurationTime1, 0, sender2 =>
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            showScoreEnd[i] = false;
                            CmdTarget ScroeImg = this.GetCmdTarget(string.Format("ScroeImg{0} ( Sprite )", i + 1));
                            ScroeImg.Visibled = true;
                        }
                        curShowScoreIndex = 0;
                        StartAni3(null);
                    }));
                }));
            }));
        }
    }

    /// <summary>
    /// Reveals one score per call and recurses until curShowScoreIndex reaches scores.Length. The
    /// immediate path calls ShowScoreAni for all five at once. The normal path shows the label as a
    /// transparent "0", delays 0.015 per score point (a score of 20 delays 0.3), then fades it in.
    /// After that it starts the bar and moves on without waiting for the count, so bars can
    /// overlap.
    /// </summary>
    public void StartAni3(CmdTarget t)
    {
        if (this.isFashFinish)
        {
            ShowScoreAni(curShowScoreIndex);
            curShowScoreIndex++;
            if (curShowScoreIndex < scores.Length)
            {
                StartAni3(null);
            }
        }
        else
        {
            Label label = GetCmdTarget<Label>(string.Format("Scroe{0}", curShowScoreIndex + 1));
            label.Visibled = true;
            label.Text = "0";
            label.GetComponent<UILabel>().alpha = 0;
            float delayTime = 0.015f * scores[curShowScoreIndex];
            UITweenUtil.TweenUIAlpha(label, new TweenParam<float>(UITweenUtil.SCALE_MIN_VALUE, 1, AniDurationTime3, delayTime, sender =>
            {
                ShowScoreAni(curShowScoreIndex);
                curShowScoreIndex++;
                if (curShowScoreIndex < scores.Length)
                {
                    StartAni3(null);
                }
            }));
        }
    }

    private void ShowScoreAni(int index)
    {
        Slider pgsb = GetCmdTarget<Slider>(string.Format("Score{0}_pgsb", index + 1));
        Label label = GetCmdTarget<Label>(string.Format("Scroe{0}", index + 1));
        pgsb.Visibled = true;
        label.Visibled = true;
        pgsb.OnSetValue(0f);

        // Reads by curShowScoreIndex, which equals index on every call made from StartAni3.
        float score = scores[curShowScoreIndex];
        float maxScore = maxScores[curShowScoreIndex];

        // Sets the bar to score / maxScore (15 of 30 gives 0.5) and the label to the final value,
        // then reports completion.
        if (this.isFashFinish)
        {
            pgsb.OnSetValue(score / maxScore);
            label.Text = score.ToString();
            endScoreAni(index);
        }
        else
        {
            // Counts up over 0.03 per point, so a score of 20 takes 0.6. Each update sets the bar
            // to the interpolated score over maxScore and the label to its truncated value, and
            // onFinished reports completion. A score of zero or less skips the tween and reports
            // at once, so endScoreAni still receives all five calls.
            if (score > 0)
            {
                float duration = score * 0.03f;
                TweenNumber tween = TweenNumber.Begin(pgsb.GetComponent<Transform>().gameObject, duration, 0f, score);
                tween.onUpdateNumber = delegate(float factor, object f, object to)
                {
                    pgsb.OnSetValue(Mathf.Lerp(0, score, factor) / maxScore);
                    label.Text = ((int)Mathf.Lerp(0, score, factor)).ToString();
                };
                tween.onFinished = delegate(UITweener tween1)
                {
                    endScoreAni(index);
                };
                AudioClipUtil.PlaySound("victory-num");
            }
            else
            {
                endScoreAni(index);
            }
        }
    }

    /// <summary>
    /// Marks bar index as done and returns until all five flags are set, so the total appears only
    /// once, after the last bar finishes, whatever order the bars finish in. It then shows
    /// TotalScroe at 48 by 48 with the summed score.
    /// </summary>
    private void endScoreAni(int index)
    {
        showScoreEnd[index] = true;
        for (int i = 0; i < 5; i++)
        {
            if (showScoreEnd[i] == false)
            {
                return;
            }
        }

        Label totalScore = GetCmdTarget<Label>("TotalScroe");
        CmdTarget BackImg = this.GetCmdTarget("BackImg ( Sprite )");
        totalScore.Visibled = true;
        totalScore.Size = new Vector2(48, 48);
        totalScore.Text = this.totalScore.ToString();
        if (this.isFashFinish)
        {
            // Stars are numbered from 1, so the star chain starts at index 1.
            this.curShowStarIndex = 1;
            StartAni4(null);
        }
        else
        {
            // The total fades in while its scale shrinks from 640 to its size. Next, a second
            // control created from the same name fades out while growing to three times that size,
            // and the background shakes 5 units left and right. When the growth ends, the star
            // chain starts and the copy is disposed.
            Vector2 size = totalScore.Size;
            UITweenUtil.TweenUIAlpha(totalScore, new TweenParam<float>(UITweenUtil.SCALE_MIN_VALUE, 1, AniDurationTime3));
            UITweenUtil.TweenUIScale(totalScore, new TweenParam<Vector3>(new Vector3(640, 640, 1), new Vector3(size.x, size.y, 1), AniDurationTime3, 0, sender =>
            {
                CmdTarget totalScoreTmp = CreateCmdTarget("TotalScroe", this);
                totalScoreTmp.Size = size;
                totalScoreTmp.Pos = totalScore.Pos;
                UITweenUtil.TweenUIAlpha(totalScoreTmp, new TweenParam<float>(1, UITweenUtil.SCALE_MIN_VALUE, AniDurationTime1));
                UITweenUtil.TweenUIScale(totalScoreTmp, new TweenParam<Vector3>(new Vector3(totalScoreTmp.Size.x, totalScoreTmp.Size.y, 1), new Vector3(totalScoreTmp.Size.x * 3, totalScoreTmp.Size.y * 3, 1), AniDurationTime2, 0, sender1 =>
                {
                    this.curShowStarIndex = 1;
                    StartAni4(null);
                    totalScoreTmp.Dispose();
                }));
                UITweenUtil.TweenUIPosition(BackImg, new TweenParam3<Vector2>(new Vector2(BackImg.Pos.x - 5, BackImg.Pos.y), new Vector2(BackImg.Pos.x + 5, BackImg.Pos.y), BackImg.Pos, AniDurationTime3, AniDurationTime3), 1);
            }));
        }   
    }
    
    /// <summary>
    /// Shows one star per call, from Star1 upward, and passes to StartAni5 once curShowStarIndex
    /// exceeds starNum. With starNum 2 it shows Star1 and Star2; with 0 it goes straight to
    /// StartAni5. The index is advanced before any tween, so the callbacks use curShowStarIndex - 1
    /// to name the star just shown.
    /// </summary>
    public void StartAni4(CmdTarget t)
    {
        if (this.curShowStarIndex > this.starNum)
        {
            StartAni5(null);
            return;
        }
        CmdTarget BackImg = this.GetCmdTarget("BackImg ( Sprite )");
        CmdTarget star = this.GetCmdTarget(string.Format("Star{0} ( Sprite )", this.curShowStarIndex));
        star.Visibled = true;
        this.curShowStarIndex++;
        if (this.isFashFinish)
        {
            StartAni4(null);
        }
        else
        {
            // Uses the same pop, copy and shake as the total score, but the copy grows to twice
            // its size and the shake is shorter. The next star starts only after the copy's growth
            // ends, and the star sound plays as the pop begins.
            Vector2 size = star.Size;
            UITweenUtil.TweenUIAlpha(star, new TweenParam<float>(UITweenUtil.SCALE_MIN_VALUE, 1, AniDurationTime3));
            UITweenUtil.TweenUIScale(star, new TweenParam<Vector3>(new Vector3(640, 640, 1), new Vector3(size.x, size.y, 1), AniDurationTime3, 0, sender =>
            {
                CmdTarget starTmp = CreateCmdTarget(string.Format("Star{0} ( Sprite )", this.curShowStarIndex - 1), this);
                starTmp.Size = star.Size;
                starTmp.Pos = star.Pos;
                UITweenUtil.TweenUIAlpha(starTmp, new TweenParam<float>(1, UITweenUtil.SCALE_MIN_VALUE, AniDurationTime1));
                UITweenUtil.TweenUIScale(starTmp, new TweenParam<Vector3>(new Vector3(starTmp.Size.x, starTmp.Size.y, 1), new Vector3(starTmp.Size.x * 2, starTmp.Size.y * 2, 1), AniDurationTime1, 0, sender1 =>
                {
                    StartAni4(null);
                    starTmp.Dispose();
                }));
                UITweenUtil.TweenUIPosition(BackImg, new TweenParam3<Vector2>(new Vector2(BackImg.Pos.x - 5, BackImg.Pos.y), new Vector2(BackImg.Pos.x + 5, BackImg.Pos.y), BackImg.Pos, AniDurationTime4, AniDurationTime4), 1);
            }));
            SoundMgr.Instance.PlaySound("star-count");
        }
    }

    /// <summary>
    /// Shows ZuiJia when the total is exactly 120, otherwise ChaoYue when isChaoYue is set,
    /// otherwise nothing, which ends the chain. The immediate path only shows the sprite. The
    /// normal path pops it in from 640, grows a fading copy to twice its size and shakes the
    /// background by 8 units.
    /// </summary>
    public void StartAni5(CmdTarget t)
    {
        
        string name;
        CmdTarget sprite = null;
        if (this.totalScore == 120)
        {
            name = "ZuiJia ( Sprite )";
        }
        else if (this.isChaoYue)
        {
            name = "ChaoYue ( Sprite )";
        }
        else
        {
            return;
        }

        sprite = this.GetCmdTarget(name);

        CmdTarget BackImg = this.GetCmdTarget("BackImg ( Sprite )");
        sprite.Visibled = true;

        if (this.isFashFinish)
        {
            return;
        }
        Vector2 size = sprite.Size;
        UITweenUtil.TweenUIScale(sprite, new TweenParam<Vector3>(new Vector3(640, 640, 1), new Vector3(size.x, size.y, 1), AniDurationTime3, 0, sender =>
        {
            CmdTarget spriteTmp = CreateCmdTarget(name, this);
            spriteTmp.Size = sprite.Size;
            spriteTmp.Pos = sprite.Pos;
            UITweenUtil.TweenUIAlpha(spriteTmp, new TweenParam<float>(1, UITweenUtil.SCALE_MIN_VALUE, AniDurationTime1));
            UITweenUtil.TweenUIScale(spriteTmp, new TweenParam<Vector3>(new Vector3(spriteTmp.Size.x, spriteTmp.Size.y, 1), new Vector3(spriteTmp.Size.x * 2, spriteTmp.Size.y * 2, 1), AniDurationTime1, 0, sender1 =>
            {
                spriteTmp.Dispose();
            }));
            UITweenUtil.TweenUIPosition(BackImg, new TweenParam3<Vector2>(new Vector2(BackImg.Pos.x - 8, BackImg.Pos.y), new Vector2(BackImg.Pos.x + 8, BackImg.Pos.y), BackImg.Pos, AniDurationTime4, AniDurationTime4), 1);
        }));
    }

    private void AddBtnTween()
    {
        CmdTarget CloseBtn = this.GetCmdTarget("CloseBtn");
        UITweenUtil.AddButtonTween(CloseBtn);
    }


    /// <summary>
    /// Clears the immediate-path flag so the next showing animates again.
    /// </summary>
    public override void Cleanup(CtlContext ctx)
    {
        isFashFinish = false;
        base.Cleanup(ctx);
    }

    /// <summary>
    /// Sets the immediate-path flag first so that steps reached later skip their tweens, then
    /// cleans up. Only when cleanFightDlg was set does it start the return coroutine.
    /// </summary>
    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        this.StopAni(null, null);
        Cleanup();
        if (cleanFightDlg)
        {
            StartCoroutine(CombatMgr.Instance.ReturnToDlgBeforeCombat());
        }
        return null;
    }

	private void DisableTween(CmdTarget t)
	{
		UITweenUtil.DisabledUITween(t, typeof(TweenScale));
		UITweenUtil.DisabledUITween(t, typeof(TweenNumber));
        UITweenUtil.DisabledUITween(t, typeof(TweenAlpha));
        UITweenUtil.DisabledUITween(t, typeof(Tween2DPosition));
	}

    /// <summary>
    /// Only sets the flag, so current tweens finish and later steps skip theirs.
    /// </summary>
    private void StopAni(object param, object paramEx)
    {
        isFashFinish = true;
    }
}
