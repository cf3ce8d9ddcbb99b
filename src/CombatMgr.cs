/*
 * Runs the combat screen as a singleton manager. It builds the fight dialogs and sounds, sends
 * typed game, rune and player messages on to dialogs or to ShowRuneMgr, and winds down a finished
 * battle. Most message handlers do not act at once; they add actions to a new parallel sequence
 * from SeqMgr, and the input handlers ignore clicks and drags while SeqMgr is not empty. Instance
 * flags link the phases: Create guards with isCreating and its coroutine sets isCreated, ReStart
 * clears gameOver and isStart only after creation, GameOver runs once until ReStart, and
 * DoBeginAction and DoEndAction must alternate. Dialogs are driven through DlgMgr.SendMsg with a
 * dialog name, a command and up to two arguments, and the coroutines are started on
 * U2DHelper.Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.Model.Feature.Common;
using U2D.Util;

/// <summary>
/// One shared instance comes from BaseMgrSingleton; its state lives in the private flags below and
/// is reset by Init.
/// </summary>
public class CombatMgr : BaseMgrSingleton<CombatMgr>
{
    /// <summary>
    /// Set by DoBeginAction and cleared by DoEndAction; a second DoBeginAction before the matching
    /// DoEndAction throws.
    /// </summary>
    private bool isInReceiveAction = false;//用于保存接收数据信息
    /// <summary>
    /// Once true, GameOver, CheckMyRound, OnClick and OnRightClick return early; only Init or
    /// ReStart set it back to false.
    /// </summary>
    private bool gameOver = false;
    /// <summary>
    /// Makes StartNewRound call SingleSprite.StartCombat on the first round only; ReStart clears it
    /// so the next battle starts the sprites again.
    /// </summary>
    private bool isStart = false;
    /// <summary>
    /// Set at the end of CoroutineCreate; Destroy and ReStart do nothing while it is false.
    /// </summary>
    private bool isCreated = false;
    /// <summary>
    /// Set by Create before the coroutine starts and cleared only by Destroy or Init, so repeated
    /// Create calls in between start no second build.
    /// </summary>
    private bool isCreating = false;
    public tk2dSpriteAnimator bombMagic = null;

    //是否已经完成准备阶段
    private bool isReadyForCombat = false;
    /// <summary>
    /// Goes false when DealBeforeCreateNewCombat starts and true only after its coroutine has
    /// closed old dialogs and made sure the fight dialogs exist; callers can poll it.
    /// </summary>
    public bool IsReadyForCombat { get { return this.isReadyForCombat; } }
    public bool IsCreated { get { return this.isCreated; } }

    public CombatMgr()
    {
    }

    /// <summary>
    /// Clears every flag before base.Init so a re-initialized instance starts like a fresh one.
    /// </summary>
    public override void Init()
    {
        this.isInReceiveAction = false;
        this.gameOver = false;
        this.isStart = false;
        this.isCreated = false;
        this.isCreating = false;
        this.isReadyForCombat = false;

        base.Init();
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get { return true; }
    }

    /// <summary>
    /// Prepares rune display and single sprites, then swaps the "Background" sprite to the fight
    /// image while leaving it disabled.
    /// </summary>
    public void PreCreate()
    {
        ShowRuneMgr.Instance.InitBeforeCombat();

        // SingleSprite.Instance is checked for null here, so this step is skipped when that
        // instance does not exist yet.
        if(null != SingleSprite.Instance)
        {
            SingleSprite.Instance.CreateSomeSingleSprite();
        } // end if

        U2DBaseSprite backgroundSprite = tk2dxNS.tk2dx.FindSprite<U2DBaseSprite>("Background");
        if(null != backgroundSprite)
        {
            backgroundSprite.SetSprite(GlobalFunction.GetAtlasSpriteCllectionData("Background", "FightBack"), "slc_BackImg");
            // The new image is set but the sprite stays hidden; enabling it is left to other code.
            tk2dxNS.tk2dx.SetSpriteEnable(backgroundSprite, false);
        } // end if
    }

    /// <summary>
    /// Entry point for building the combat UI; the actual work runs as a coroutine across frames.
    /// </summary>
    public void Create()
    {
        if (this.isCreating)
        {
            return;
        }

        this.isCreating = true;
        U2DHelper.Instance.StartCoroutine(this.CoroutineCreate());
    }

    //进入协程开始创建战斗用到的所有UI界面
    public IEnumerator CoroutineCreate()
    {
        {
            // Waits until the fight dialog is loaded, then hides it at once so it stays invisible
            // until the whole build is done.
            yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("FightDlg"));
            DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.SetVisible, false, 0);//创建 但设置不可现实 待创建完成后打开对话框

            yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatPlayerInfoDlg"));
            // The player-info dialog is told to build its combat parts before being hidden, so its
            // content is ready when it is shown later.
            DlgMgr.SendMsg(CombatPlayerInfoDlg.Name, null, CombatPlayerInfoDlg.CMD.DO_SOME_THING, "CreateDlgWhenEnterCombat", null);
            DlgMgr.SendMsg(CombatPlayerInfoDlg.Name, null, CombatPlayerInfoDlg.CMD.SetVisible, false, 0);//创建 但设置不可现实 待创建完成后打开对话框

            // Sounds are loaded after both dialogs; isCreated goes true only after these steps, so
            // ReStart and Destroy see a complete build.
            this.TryToLoadAudioClip();

            isCreated = true;
            
        } // end 
    }

    /// <summary>
    /// Reverses Create's flags so a later Create builds again; it does nothing if the build never
    /// completed.
    /// </summary>
    public void Destroy()
    {
        if(!isCreated)
        {
            return;
        } // end if

        isCreated = false;
        this.isCreating = false;
    }

    /// <summary>
    /// Loads each combat sound only when SoundMgr cannot find it yet, so calling this again does
    /// not reload clips.
    /// </summary>
    public void TryToLoadAudioClip()
    {
        if (null == SoundMgr.Instance.FindAudioClip("move-bomb-rune"))
        {
            AudioClipUtil.LoadAudioClip("move-bomb-rune");
        }
        if (null == SoundMgr.Instance.FindAudioClip("move-rune"))
        {
            AudioClipUtil.LoadAudioClip("move-rune");
        }
        if (null == SoundMgr.Instance.FindAudioClip("bomb"))
        {
            AudioClipUtil.LoadAudioClip("bomb");
        }
        if (null == SoundMgr.Instance.FindAudioClip("fight-victory"))
        {
            // The victory and failure clips are loaded with the OGG Vorbis type; the other three
            // use the call without a type.
            AudioClipUtil.LoadAudioClip("fight-victory", UnityEngine.AudioType.OGGVORBIS);
        }
        if (null == SoundMgr.Instance.FindAudioClip("fight-failure"))
        {
            AudioClipUtil.LoadAudioClip("fight-failure", UnityEngine.AudioType.OGGVORBIS);
        }
    }

    /// <summary>
    /// Runs as a queued action at the end of StartNewRound; the table argument is not read here.
    /// </summary>
    public void AfterStartNewRound(Hashtable table)
    {
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        // The room is used without a null check, so a room must exist when a round starts.
        room.StartNewRound(); // 切换回合时调用
        // 清除等待释放的技能
        SkillMgr.Instance.ResetWaitSkillId();
        // 设置是否允许撤退
        if (DlgMgr.SendMsg(CombatPlayerInfoDlg.Name, String.Empty, CombatPlayerInfoDlg.CMD.IS_VISIBLE, 0, 0).GetValue<bool>())
        {
            // The flee and cast buttons are only refreshed when their dialogs report visible,
            // which avoids messaging dialogs that are hidden.
            DlgMgr.SendMsg(CombatPlayerInfoDlg.Name, string.Empty, CombatPlayerInfoDlg.CMD.DO_SOME_THING, "SetFleeBtnState", null);
        }

        // 设置是否允许释放技能
        if (DlgMgr.SendMsg(CombatGeneralInfoDlg.Name, string.Empty, CombatGeneralInfoDlg.CMD.IS_VISIBLE, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg(CombatGeneralInfoDlg.Name, string.Empty, CombatGeneralInfoDlg.CMD.DO_SOME_THING, "SetCastBtnState", null);
        }
    }

    /// <summary>
    /// Marks the start of a received action sequence and refreshes the flee and cast buttons the
    /// same way AfterStartNewRound does.
    /// </summary>
    public void DoBeginAction()
    {
        if (isInReceiveAction)
        {
            // Overlapping sequences are refused with an exception rather than merged; DoEndAction
            // must come first.
            throw new Exception("正在接受一个完整的序列，禁止开启下一个序列");
        }
        isInReceiveAction = true;
        // 设置是否允许撤退
        if (DlgMgr.SendMsg(CombatPlayerInfoDlg.Name, string.Empty, CombatPlayerInfoDlg.CMD.IS_VISIBLE, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg(CombatPlayerInfoDlg.Name, string.Empty, CombatPlayerInfoDlg.CMD.DO_SOME_THING, "SetFleeBtnState", null);
        }
        // 设置是否允许释放技能
        if (DlgMgr.SendMsg(CombatGeneralInfoDlg.Name, string.Empty, CombatGeneralInfoDlg.CMD.IS_VISIBLE, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg(CombatGeneralInfoDlg.Name, string.Empty, CombatGeneralInfoDlg.CMD.DO_SOME_THING, "SetCastBtnState", null);
        }
    }

    /// <summary>
    /// Closes the sequence opened by DoBeginAction so the next one is accepted.
    /// </summary>
    public void DoEndAction()
    {
        isInReceiveAction = false;
    }

    /// <summary>
    /// Queued as the last of the three GameOver actions; hands the end info to the result
    /// coroutine.
    /// </summary>
    public void AfterGameOver(Hashtable table)
    {
        U2DHelper.Instance.StartCoroutine(this.OpenCombatBonusDlg(table));
    }

    private IEnumerator OpenCombatBonusDlg(Hashtable table)
    {
        // Start time for the wait below; the loop gives up when GetTime has moved on by more than
        // 5 from this value.
        long startTime = GlobalFunction.GetTime();
        while (true)
        {
            // 1. 检查动画是否完毕
            bool result = DlgMgr.SendMsg(FightDlg.Name, string.Empty, FightDlg.CMD.IS_ANI_OVER, 0, 0).GetValue<bool>();
            // Leaves the loop when the fight dialog reports its animation over or when the wait
            // has run too long, whichever comes first.
            if (result  //超时后动画还没播放完,则不等了,直接关闭当前战斗界面
                || (GlobalFunction.GetTime() - startTime) > 5)
            {
                // 因为战斗界面设置动画时涉及到延时方式较多,需要等一帧结束后动画信息才被设置为完毕
                yield return new WaitForEndOfFrame();
                break;
            }
            // Yielding 0 lets one frame pass before asking the dialog again.
            yield return 0;
        }

        // The result dialog is shown unless the table sets "showCombatBonusDlg" to false; a
        // missing key counts as true.
        bool showCombatBonusDlg = true;
        if (table.ContainsKey("showCombatBonusDlg"))
        {
            // The value is cast straight to bool, so the key must hold a boxed bool.
            showCombatBonusDlg = (bool)table["showCombatBonusDlg"];
        }

        if (showCombatBonusDlg)
        {
            //1. CombatBonus 是否为开启状态,如果是开启状态,则直接发送刷新消息
            bool result = DlgMgr.SendMsg(CombatBonusDlg.Name, null, CombatBonusDlg.CMD.IS_VISIBLE, 0, 0).GetValue<bool>();
            // The dialog is loaded only when it is not already visible; either way it then gets
            // the result table.
            if (!result)
            {
                //2. 协程创建对话框
                yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatBonusDlg"));
            }

            //3. Dlg 打开的状态下, 给CombatBonus 发送设置战斗结果信息 
            DlgMgr.SendMsg(CombatBonusDlg.Name, null, CombatBonusDlg.CMD.DO_SOME_THING, "SetCombatResult", table);
        }
        else
        {
            // With no "cleanFightDlg" key, or with it set to true, the game goes back to the
            // dialogs from before the battle; only an explicit false skips that.
            if (!table.ContainsKey("cleanFightDlg") || (bool)table["cleanFightDlg"])
            {
                U2DHelper.Instance.StartCoroutine(ReturnToDlgBeforeCombat());
            }
        }
    }

    /// <summary>
    /// 工程完整处理抛给战斗模块
    /// </summary>
    public void DealBeforeCreateNewCombat()
    {
        // Cleared before the coroutine starts, so anyone polling IsReadyForCombat waits for the
        // coroutine to finish.
        isReadyForCombat = false;
        U2DHelper.Instance.StartCoroutine(this.CoroutineDealBeforeCreateNewCombat());
    }

    /// <summary>
    /// 战斗模块New战斗开始之前处理
    /// </summary>
    public IEnumerator CoroutineDealBeforeCreateNewCombat()
    {
        // A room still open from a previous battle is ended first, then the coroutine waits frame
        // by frame until SeqMgr has no sequences left.
        if (CombatRoomMgr.Instance.GetRoom() != null)
        {
            // Ends the game with 0 and false as arguments before the new battle is set up.
            CombatRoomMgr.Instance.GetRoom().TryToEndGame(0, false);
            while (!SeqMgr.Instance.IsEmpty())
            {
                yield return 0;
            }
        }

        // 关闭战斗奖励界面
        if (DlgMgr.SendMsg(CombatBonusDlg.Name, null, CombatBonusDlg.CMD.IS_VISIBLE, 0, 0).GetValue<bool>())
        {
            // Old result and level-up dialogs are closed so they do not cover the new battle.
            DlgMgr.SendMsg(CombatBonusDlg.Name, null, CombatBonusDlg.CMD.CLOSE, 0, 0);
        }

        //　关闭玩家的升级对话框
        if (DlgMgr.SendMsg(PlayerlevelUpDlg.Name, null, PlayerlevelUpDlg.CMD.IS_VISIBLE, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg(PlayerlevelUpDlg.Name, null, PlayerlevelUpDlg.CMD.CLOSE, 0, 0);
        }

        Dialog dlg = DlgMgr.GetCmdTarget<Dialog>(FightDlg.Name);
        // The fight dialog is loaded only if it is missing or not yet initialized, so an existing
        // one is reused.
        if (dlg == null || !dlg.IsInit)
        {
            yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("FightDlg"));
        }

        Dialog combatPlayerDlg = DlgMgr.GetCmdTarget<Dialog>(CombatPlayerInfoDlg.Name);
        // Same check for the player-info dialog; when it has to be loaded, it is also told to
        // build its combat parts.
        if (combatPlayerDlg == null || !combatPlayerDlg.IsInit)
        {
               yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatPlayerInfoDlg"));
               DlgMgr.SendMsg(CombatPlayerInfoDlg.Name, null, CombatPlayerInfoDlg.CMD.DO_SOME_THING, "CreateDlgWhenEnterCombat", null);
        }


        // Set only after every step above has finished, including any dialog loading.
        isReadyForCombat = true;
    }

    /// <summary>
    /// Turns both hero and monster attack flags off on the fight dialog; the table argument is
    /// ignored.
    /// </summary>
    public void HideAttackFlag(Hashtable table)
    {
        Hashtable hash = new Hashtable();
        hash["heroFlag"] = false;
        hash["monsterFlag"] = false;
        DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "ShowAttackFlag", hash);
    }

    public void SetFailuerImgGray(Hashtable table)
    {
        // Passes the "result" entry, cast to int, as the first argument of the FLEE command; the
        // key must hold a boxed int.
        DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.FLEE, (int)table["result"], 0);
    }

    public void DealWithAddFriend(Hashtable table)
    {
        // "combatType" must hold a boxed int; that value is given to FightScoreCombatMgr when the
        // battle ends.
        int combatType = (int)table["combatType"];
        FightScoreCombatMgr.Instance.AddFriendWhenCombatFinish(combatType);
    }

    /// <summary>
    /// Handles the end of a game once: it queues hiding the attack flags, updating the flee image,
    /// and then AfterGameOver, all with the same info table.
    /// </summary>
    public void GameOver(Hashtable info)
    {
        if (gameOver)
        {
            return;
        }
        // The three actions go into one parallel sequence with the fixed ids -1, -2 and -3.
        ParSequence parSeq = SeqMgr.Instance.StartNewParSeq();
        //让血条隐藏
        parSeq.Add(-1, new ActionChangeData(HideAttackFlag, info));
        //设置撤退失败后重绘按钮
        parSeq.Add(-2, new ActionChangeData(SetFailuerImgGray, info));
        parSeq.Add(-3, new ActionChangeData(AfterGameOver, info));

        // Set after queuing, so a second EndGame message before ReStart is ignored.
        gameOver = true;
    }

    /// <summary>
    /// Handles a new-round message: plays the turn-change animation, queues guide steps, sets the
    /// attack flags, and finally queues AfterStartNewRound.
    /// </summary>
    private void StartNewRound(Hashtable playerInfo)
    {
        if (!isStart)
        {
            // Only the first round after ReStart or Init starts the single-sprite combat effects.
            SingleSprite.Instance.StartCombat();
            isStart = true;
        }

        // "id" must be a boxed int; the same id is used for the attack-flag, delay and after-round
        // actions below.
        int id = (int)playerInfo["id"];

        // Parsing ToString of the value accepts a stored bool or a string "True"/"False"; any
        // other text throws a FormatException.
        if (bool.Parse(playerInfo["isChange"].ToString()))
        {
            //变换回合，判断自己是否是回合所属方
            if (CombatRoomMgr.Instance.IsMyRound())
            {
                //自己回合开战动画
                SingleSprite.Instance.MyTurn();
            }
            else
            {
                SingleSprite.Instance.OtherTurn();
            }
        }
        // Each of the three guides checks the combat type and its own finished flag, so at most
        // the matching one adds anything.
        this.GuideCombat1();
        this.GuideCombat2();
        this.GuideCombat3();

        ParSequence parSeq = SeqMgr.Instance.StartNewParSeq();
        Hashtable table = new Hashtable();
        // The attack flag change is queued in its own sequence after any guide sequences added
        // above.
        parSeq.Add(id, new ActionChangeData(AfterChangeAttackFlag, table));

        if (CombatRoomMgr.Instance.IsMyRound())
        {
            // The rune, skill-tip and rune-skill guides are queued only on the player's own round.
            GuideDestroyRune();
            GuideUseSkillTips();
            GuideUseRuneSkill();
        }
        //延迟0.5-2秒后操作 让用户看到自己回合结束,对方回合开始
        if (!CombatRoomMgr.Instance.IsMyRound()) 
        {
            ParSequence parSeqDelay = SeqMgr.Instance.StartNewParSeq();
            // On the opponent's round a pause of 500 plus a random amount is queued, in
            // milliseconds according to the comment above; for example a RandomNum result of 700
            // gives a pause of 1200.
            parSeqDelay.Add(id, new DelayAction(500+(long)GlobalFunction.RandomNum(1500)));
        }
        ParSequence parSeq2 = SeqMgr.Instance.StartNewParSeq();
        Hashtable table1 = new Hashtable();
        table1["id"] = playerInfo["id"];
        // Only the id is passed on to AfterStartNewRound; the rest of the round info is not.
        parSeq2.Add(id, new ActionChangeData(AfterStartNewRound, table1));
    }

    /// <summary>
    /// First combat guide: skipped once "guideCombat1" is finished or when the room's type is not
    /// COMBAT_TYPE_G1; otherwise it queues the player or the enemy guide by whose round it is.
    /// </summary>
    private void GuideCombat1()
    {
        if (GuideMgr.Instance.IsFinishGuideByType("guideCombat1"))
        {
            return;
        }
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if (room.GetCombatType() != GlobalConst.COMBAT_TYPE_G1)
        {
            return;
        }
        if (CombatRoomMgr.Instance.IsMyRound())
        {
            ParSequence parSeq1 = SeqMgr.Instance.StartNewParSeq();
            Hashtable table1 = new Hashtable();
            // ActionGuide gets the step to run, its table, the finish test and a table for that
            // test; here the finish test returns true at once.
            parSeq1.Add(-1, new ActionGuide(GuideCombat1PlayerSeq, table1, FinishGuideCombat1PlayerSeq, null));
        }
        else
        {
            ParSequence parSeq1 = SeqMgr.Instance.StartNewParSeq();
            Hashtable table1 = new Hashtable();
            // The enemy guide's finish test asks GuideCombat1Mgr whether the enemy round guide is
            // done, instead of returning true.
            parSeq1.Add(-1, new ActionGuide(GuideCombat1EnemyOperSeq, table1, FinishGuideCombat1EnemyOperSeq, null));
        }
    }

    private void GuideCombat1PlayerSeq(Hashtable table)
    {
        GuideCombat1Mgr.Instance.Gc1TryGuideOperRound();
        GuideCombat1Mgr.Instance.Gc1TryGuideSkeleton2Tips();
    }

    bool FinishGuideCombat1PlayerSeq(Hashtable table)
    {
        return true;
    }

    private void GuideCombat1EnemyOperSeq(Hashtable table)
    {
        GuideCombat1Mgr.Instance.Gc1TryGuideEnemyRound();    
    }
    bool FinishGuideCombat1EnemyOperSeq(Hashtable table)
    {
        return GuideCombat1Mgr.Instance.IsFinishEnemyRoundGuide();
    }

    /// <summary>
    /// Second combat guide: only for COMBAT_TYPE_G2 and only on the player's own round; nothing is
    /// queued for the enemy round.
    /// </summary>
    private void GuideCombat2()
    {
        if (GuideMgr.Instance.IsFinishGuideByType("guideCombat2"))
        {
            return;
        }
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if (room.GetCombatType() != GlobalConst.COMBAT_TYPE_G2)
        {
            return;
        }
        if (CombatRoomMgr.Instance.IsMyRound())
        {
            ParSequence parSeq1 = SeqMgr.Instance.StartNewParSeq();
            Hashtable table1 = new Hashtable();
            parSeq1.Add(-1, new ActionGuide(GuideCombat2PlayerSeq, table1, FinishGuideCombat2PlayerSeq, null));
        }
    }

    private void GuideCombat2PlayerSeq(Hashtable table)
    {
        GuideCombat2Mgr.Instance.Gc2TryIntroGeneral();
        GuideCombat2Mgr.Instance.Gc2TryFourRuneTips();

        // The skill tips are shown only when some general has an active skill in slot zero.
        if (this.CanUseSkill())
        {
            GuideCombat2Mgr.Instance.Gc2TryUseSkillTips();
            GuideCombat2Mgr.Instance.Gc2TryUseSkillAgainTips();
        }
    }

    bool FinishGuideCombat2PlayerSeq(Hashtable table)
    {
        return true;
    }
    
    /// <summary>
    /// Returns true as soon as one general of the player has a skill of type CombatActiveSkill in
    /// slot zero that is active; false when there is no room, no player, or no such general.
    /// </summary>
    private bool CanUseSkill()
    {
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if (room == null) { return false; }

        SgmrzCombatPlayer player = room.GetCombatPlayer();
        if (player == null) { return false; }

        List<SgmrzCombatGeneral> allCombatGeneralList = player.GetAllCombatGeneral();
        foreach (SgmrzCombatGeneral combatGeneral in allCombatGeneralList)
        {
            if (combatGeneral == null) { continue; }

            CombatActiveSkill combatSkill = combatGeneral.GetSkillByPos<CombatActiveSkill>((int)SgmrzCombatGeneral.SkillNum.zero);
            if (combatSkill == null) { continue; }
            if (!combatSkill.getFActive().IsActive) { continue; }

            return true;
        }

        return false;
    }

    /// 3. 指导世界怪物
    private void GuideCombat3()
    {
        // Third combat guide, keyed by "guideComabt3": only for COMBAT_TYPE_G3 and only on the
        // player's own round.
        if (GuideMgr.Instance.IsFinishGuideByType("guideComabt3"))
        {
            return;
        }
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if (room.GetCombatType() != GlobalConst.COMBAT_TYPE_G3)
        {
            return;
        }
        if (CombatRoomMgr.Instance.IsMyRound())
        {
            ParSequence parSeq1 = SeqMgr.Instance.StartNewParSeq();
            Hashtable table1 = new Hashtable();
            parSeq1.Add(-1, new ActionGuide(GuideCombat3PlayerSeq, table1, FinishGuideCombat3PlayerSeq, null));
        }
    }

    /// <summary>
    /// The click-skill tip is only shown when CanUseSkill finds a usable skill when this runs.
    /// </summary>
    private void GuideCombat3PlayerSeq(Hashtable table)
    {
        if (this.CanUseSkill())
        {
            GuideCombat3Mgr.Instance.Gc3TryClickSkill();
        }
    }

    bool FinishGuideCombat3PlayerSeq(Hashtable table)
    {
        return true;
    }

    /// <summary>
    /// Queues the rune-skill guide for the first general whose active slot-zero skill needs at
    /// least one rune; skipped once "cancelSkill" is finished.
    /// </summary>
    private void GuideUseRuneSkill()
    {
        if (GuideMgr.Instance.IsFinishGuideByType("cancelSkill"))
        {
            return;
        }
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if (room == null) { return; }

        SgmrzCombatPlayer player = room.GetCombatPlayer();
        if (player == null) { return; }

        List<SgmrzCombatGeneral> allCombatGeneralList = player.GetAllCombatGeneral();
        foreach (SgmrzCombatGeneral combatGeneral in allCombatGeneralList)
        {
            if (combatGeneral == null) { continue; }

            CombatActiveSkill combatSkill = combatGeneral.GetSkillByPos<CombatActiveSkill>((int)SgmrzCombatGeneral.SkillNum.zero);
            if (combatSkill == null) { continue; }
            if (!combatSkill.getFActive().IsActive) { continue; }
            // Skills that need zero or fewer runes are skipped, since this guide is about skills
            // that wait for runes.
            if (combatSkill.GetNeedRuneNum() <= 0) { continue; }

            string objName = SkillMgr.Instance.GetObjectNameByShowGeneralId(combatGeneral.Id);
            ParSequence parSeq1 = SeqMgr.Instance.StartNewParSeq();
            Hashtable hash1 = new Hashtable();
            hash1["objName"] = objName;
            // The object name of the general is stored in the table; the shown step method does
            // not read it.
            parSeq1.Add(-1, new ActionGuide(this.GuideUseRuneSkillSeq, hash1, this.FinishGuideUseRuneSkill, null));

            // Returns after the first match, so at most one guide is queued per round.
            return;
        }
    }

    /// <summary>
    /// Queues a skill tip for the first general with an active slot-zero skill, using the tip type
    /// GuideMgr reports as current; nothing is queued when that type is null.
    /// </summary>
    private void GuideUseSkillTips()
    {
        string type = GuideMgr.Instance.GetCurGtSkill();
        if (type == null) { return; }

        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if (room == null) { return; }

        SgmrzCombatPlayer player = room.GetCombatPlayer();
        if (player == null) { return; }

        List<SgmrzCombatGeneral> allCombatGeneralList = player.GetAllCombatGeneral();
        foreach (SgmrzCombatGeneral combatGeneral in allCombatGeneralList)
        {
            if (combatGeneral == null) { continue; }

            CombatActiveSkill combatSkill = combatGeneral.GetSkillByPos<CombatActiveSkill>((int)SgmrzCombatGeneral.SkillNum.zero);
            if (combatSkill == null) { continue; }
            if (!combatSkill.getFActive().IsActive) { continue; }

            string objName = SkillMgr.Instance.GetObjectNameByShowGeneralId(combatGeneral.Id);
            ParSequence parSeq1 = SeqMgr.Instance.StartNewParSeq();
            Hashtable hash1 = new Hashtable();
            hash1["objName"] = objName;
            hash1["type"] = type;
            parSeq1.Add(-1, new ActionGuide(this.GuideUseSkillTipsSeq, hash1, this.FinishGuideUseSkill, null));

            return;
        }
    }

    /// <summary>
    /// Queues the round-operation guide unless "operRound" is finished; both tables hold whose
    /// round it was when queued, not when the step runs.
    /// </summary>
    private void GuideOperRound()
    {
        if (GuideMgr.Instance.IsFinishGuideByType("operRound"))
        {
            return;
        }
        ParSequence parSeq1 = SeqMgr.Instance.StartNewParSeq();
        Hashtable table1 = new Hashtable();
        table1["me"] = CombatRoomMgr.Instance.IsMyRound();
        Hashtable table2 = new Hashtable();
        table2["me"] = CombatRoomMgr.Instance.IsMyRound();
        parSeq1.Add(-1, new ActionGuide(GuideOperRoundSeq, table1, FinishGuideOperRound, table2));
    }

    void GuideOperRoundSeq(Hashtable table)
    {
        bool me = (bool)table["me"];
        GuideMgr.Instance.tryToGuideOperRound(me);
    }

    bool FinishGuideOperRound(Hashtable table)
    {
        bool me = (bool)table["me"];
        return GuideMgr.Instance.isEndCurOperRound(me);
    }

    private void GuideDestroyRune()
    {
        // Skipped only when all four rune guides are finished; if any one is open, all four
        // try-methods run and decide for themselves.
        if (GuideMgr.Instance.IsFinishGuideByType("collectPolar") &&
            GuideMgr.Instance.IsFinishGuideByType("destroyFourRune") &&
            GuideMgr.Instance.IsFinishGuideByType("destroyUniversal") &&
            GuideMgr.Instance.IsFinishGuideByType("destroySkeleton"))
        {
            return;
        }

        ParSequence parSeq1 = SeqMgr.Instance.StartNewParSeq();
        Hashtable table1 = new Hashtable();
        parSeq1.Add(-1, new ActionGuide(GuideDestroyRuneSeq, table1, FinishGuideDestroyRune, null));
    }

    private void GuideDestroyRuneSeq(Hashtable table)
    {
        GuideMgr.Instance.TryGuideCollectPolar();
        GuideMgr.Instance.GuideFourRuneDestroyTips();
        GuideMgr.Instance.GuideSkeletonDestroyTips();
        GuideMgr.Instance.TryGuideUniversalRune();
    }

    bool FinishGuideDestroyRune(Hashtable table)
    {
        return true;
    }

    /// <summary>
    /// "type" holds the tip type stored by GuideUseSkillTips.
    /// </summary>
    private void GuideUseSkillTipsSeq(Hashtable table)
    {
        string type = (string)table["type"];
        GuideMgr.Instance.GuideUseSkillTips(type);
    }

    bool FinishGuideUseSkill(Hashtable table)
    {
        return true;
    }

    private void GuideUseRuneSkillSeq(Hashtable table)
    {
        GuideMgr.Instance.GuideUseRuneSkillTips();
    }

    bool FinishGuideUseRuneSkill(Hashtable table)
    {
        return true;
    }

    /// <summary>
    /// Shows the hero flag on the player's own round and the monster flag otherwise, and records in
    /// IsMyAttack who attacks.
    /// </summary>
    public void AfterChangeAttackFlag(Hashtable table)
    {
        if (CombatRoomMgr.Instance.IsMyRound())
        {
            Hashtable hash = new Hashtable();
            hash["heroFlag"] = true;
            hash["monsterFlag"] = false;
            DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "ShowAttackFlag", hash);
            // IsMyAttack, set here, is what CheckMyRound and DragRune check, so dragging stays
            // blocked until this queued action has run.
            CombatRoomMgr.Instance.IsMyAttack = true;
        }
        else
        {
            Hashtable hash = new Hashtable();
            hash["heroFlag"] = false;
            hash["monsterFlag"] = true;
            DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "ShowAttackFlag", hash);
            CombatRoomMgr.Instance.IsMyAttack = false;
        }
    }

    /// <summary>
    /// On a press outside the player's attack, shows the other-turn tip for the rune; on release
    /// the tip is hidden in every case.
    /// </summary>
    public void CheckMyRound(ShowRune rune, bool press)
    {
        if (gameOver)
        {
            return;
        }
        //如果不是自己回合到pres的时候要打印提示
        if (press && !CombatRoomMgr.Instance.IsMyAttack)
        {
            SingleSprite.Instance.ShowOtherTurnTip(rune);
        }
        else if (!press)
        {//不管是啥都要消除
            SingleSprite.Instance.HideOtherTurnTip();
        }
    }

    /// <summary>
    /// Clicks are passed on only when the game is running and SeqMgr has nothing queued.
    /// </summary>
    public void OnClick(ShowRune rune)
    {
        if (gameOver)
        {
            return;
        }
        if (!SeqMgr.Instance.IsEmpty())
        {
            return;
        }
        ShowRuneMgr.Instance.OnClick(rune);
    }

    public void OnRightClick(ShowRune rune)
    {
        if (gameOver)
        {
            return;
        }
        if (!SeqMgr.Instance.IsEmpty())
        {
            return;
        }
        // Right clicks go through only when it is not the player's round, the opposite of
        // UseSkill.
        if (CombatRoomMgr.Instance.IsMyRound())
        {
            return;
        }
        ShowRuneMgr.Instance.OnRightClick(rune);
    }

    //使用技能后处理界面状态改变序列
    public void ExecuteRefreshAfterUseSkill(Hashtable table)
    {
        DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "RefreshAfterUseSkill", table);
    }

    /// <summary>
    /// Queues the refresh of the fight dialog under the table's "id", so it runs in sequence order
    /// rather than at once; the next three pairs work the same way.
    /// </summary>
    public void RefreshAfterUseSkill(Hashtable table)
    {
        ParSequence parSeq = SeqMgr.Instance.StartNewParSeq();
        parSeq.Add((int)table["id"], new ActionChangeData(ExecuteRefreshAfterUseSkill, table));
    }

    //刷新单个技能
    public void ExecuteRefreshSingleSkill(Hashtable table)
    {
        DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "RefreshSingleSkill", table);
    }

    public void RefreshSingleSkill(Hashtable table)
    {
        ParSequence parSeq = SeqMgr.Instance.StartNewParSeq();
        parSeq.Add((int)table["id"], new ActionChangeData(ExecuteRefreshSingleSkill, table));
    }

    //刷新所有技能
    public void ExecuteRefreshAllSkill(Hashtable table)
    {
        DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "RefreshAllSkill", table);
    }

    public void RefreshAllSkill(Hashtable table)
    {
        ParSequence parSeq = SeqMgr.Instance.StartNewParSeq();
        parSeq.Add((int)table["id"], new ActionChangeData(ExecuteRefreshAllSkill, table));
    }

    //刷新符石背景
    public void ExecuteRefreshPlayerPolar(Hashtable table)
    {
        DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "RefreshPlayerPolar", table);
    }

    public void RefreshPlayerPolar(Hashtable table)
    {
        ParSequence parSeq = SeqMgr.Instance.StartNewParSeq();
        parSeq.Add((int)table["id"], new ActionChangeData(ExecuteRefreshPlayerPolar, table));
    }

    /// <summary>
    /// Lets ShowRuneMgr handle the time-out first, then tells the fight dialog with the same table.
    /// </summary>
    public void TimeOutResult(Hashtable table)
    {
        ShowRuneMgr.Instance.DealWithOverTime();
        DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "DealWithOverTime", table);
    }

    /// <summary>
    /// Resets the battle flags for a new game but keeps the created UI; it does nothing before
    /// creation finishes.
    /// </summary>
    public void ReStart()
    {
        if (!isCreated)
        {
            return;
        }
        gameOver = false;
        isStart = false;
    }

    /// <summary>
    /// Uses a general's skill on the player's own round; a skill that needs runes is only marked as
    /// waiting instead of being cast.
    /// </summary>
    public void UseSkill(ShowGeneral general)
    {
        //如果不是自己的回合就不能使用技能
        if (!CombatRoomMgr.Instance.IsMyRound())
        {
            return;
        }
        //把general找到自己的技能
        PId gePID = (PId)IdMgr.Instance.GetObjectById(general.gameId);
        // A null id object is taken as the general being gone, and nothing happens.
        if (gePID == null)
        {// 可能已经死亡
            return;
        }
        SgmrzCombatGeneral combatGeneral = gePID.GetParents<SgmrzCombatGeneral>();
        // Only slot 0, where the active skill sits, is looked up.
        CombatActiveSkill skill = combatGeneral.GetSkillByPos<CombatActiveSkill>(0);
        if (skill == null)
        {//如果找不到技能//技能都在主动技能那里
            return;
        }
        if (!skill.getFActive().IsActive)
        {//当技能不可主动释放的情况下不可使用
            return;
        }
        if (skill.GetNeedRuneNum() > 0)
        {
            // Records the general as waiting; the skill is cast later by other code once the runes
            // are chosen.
            SkillMgr.Instance.SetWaitSkillId(general.gameId);
            return;
        }
        // Casts at once with index 0 and no extra data, then clears any waiting skill ids in
        // ShowRuneMgr.
        CombatRoomMgr.Instance.UseSkill(general.gameId, 0, null);
        //如果是技能出发同时外面有小键盘要重置
        ShowRuneMgr.Instance.ClearWaitSkillIds();
    }

    /// <summary>
    /// Dispatches a rune animation by the int in "type"; unknown types fall to default and do
    /// nothing.
    /// </summary>
    public void AddRuneAni(Hashtable table)
    {
        int type = (int)table["type"];

        switch (type)
        {
            case RuneAniType.ChangeRuneInfo:
                {
                    // "info" must hold a list of dictionaries from int to Hashtable; it is passed
                    // on with both flags false.
                    List<Dictionary<int, Hashtable>> infos = (List<Dictionary<int, Hashtable>>)table["info"];
                    ShowRuneMgr.Instance.MoveRuneEx(infos, false,false);
                }
                break;
            case RuneAniType.ChangeBomb:
                ShowRuneMgr.Instance.ChangeBomb(table);
                break;
            case RuneAniType.ChangeLaser:
                ShowRuneMgr.Instance.ChangeLaser(table);
                break;
            case RuneAniType.StatusByRune:
                ShowRuneMgr.Instance.AddStatusByRune(table);
                break;
            case RuneAniType.RefreshStatusByIndex:
                ShowRuneMgr.Instance.RefreshStatusByIndex(table);
                break;
            case RuneAniType.CheckRuneInfo:
                ShowRuneMgr.Instance.CheckRuneInfo(table);
                break;
            case RuneAniType.TipMessage:
                ShowRuneMgr.Instance.TipMessage(table);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Dispatches a player animation by the int in "type"; most cases message the fight dialog, the
    /// refresh cases queue via the methods above, and several types break without any action.
    /// </summary>
    public void AddPlayerAni(Hashtable table)
    {
        int type = (int)table["type"];

        switch (type)
        {
            case PlayerAniType.AddPolar:
                //修改玩家怒气值
                DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "AddAnger", table); ;
                break;
            case PlayerAniType.RuneAttack:
                //处理玩家动画
                DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "AttackAni", table); ;
                break;
            case PlayerAniType.InvaildOperate:
                //处理单个武将展示
                DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "DealWithDamage", table); ;
                break;
            // These four cases go through the queued helpers, so they need an int "id" in the
            // table.
            case PlayerAniType.RefreshAfterUseSkill:
                RefreshAfterUseSkill(table);
                break;
            case PlayerAniType.RefreshSingleSkill:
                RefreshSingleSkill(table);
                break;
            case PlayerAniType.RefreshAllSkill:
                RefreshAllSkill(table);
                break;
            case PlayerAniType.OverTime:
                TimeOutResult(table);
                break;
            case PlayerAniType.RefreshPolar:
                RefreshPlayerPolar(table);
                break;
            case PlayerAniType.SetPlayerInfo:
                DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "SetPlayerInitInfo", table);
                break;
            case PlayerAniType.Recover:
                DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "DealWithRecover", table);
                break;
            case PlayerAniType.UpdatePlayer: ///设置玩家hp
                break;
            case PlayerAniType.UpdateMonster:///改变怒气值
                break;
            case PlayerAniType.RefreshCard: ////增加玩家buff
                break;
            case PlayerAniType.AddScore:  ///改变战斗数据信息
                DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "AddScore", table);
                break;
            case PlayerAniType.Arm://设置护盾
                DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "RefreshArm", table);
                break;
            case PlayerAniType.CurEnergy://设置能量护盾
                DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "RefreshEnergy", table);
                break;
            case PlayerAniType.SetMonsterInfo://玩家死亡
                break;
            case PlayerAniType.SetHeroInfo://玩家战力值改变
                break;
            case PlayerAniType.RefreshItemAfterUse://丢弃指定功能id的buff
                break;
            case PlayerAniType.ChangePlayerMaxLife://最大生命值改变
                DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "ChangePlayerMaxLife", table);
                break;
        }
    }

    //设置gamemessage
    public void SetGameMessage(Hashtable table)
    {
        // Dispatches a game message by the int in "type"; types that match no case are ignored.
        int type = (int)table["type"];

        switch (type)
        {
            //重新进入战斗，对战斗界面进行重新初始化
            case GameMessageType.StartGame:
                ReStart();
                break;
            // EndGame reads its own table from "endInfo" and hands that one, not the outer table,
            // to GameOver.
            case GameMessageType.EndGame:
                //战斗结束公用方法 
                GameOver((Hashtable)table["endInfo"]);
                break;
            case GameMessageType.DoBeginAction:
                DoBeginAction();
                break;
            case GameMessageType.DoEndAction:
                DoEndAction();
                break;
            case GameMessageType.StartNewRound:
                StartNewRound(table);
                break;
            case GameMessageType.SetCombatRound:
                //轮数显示
                SetCombatRound(table);
                break;
        }
    }

    //设置玩家武将和技能信息
    public void PlayerIdInfo(Hashtable table)
    {
        // Passes the table as it is to the fight dialog's "PlayerIdInfo" handler.
        DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "PlayerIdInfo", table);
    }

    public void SetCombatRound(Hashtable table)
    {
    }

    //拖动符石
    public void DragRune(ShowRune fromRune, int dir)
    {
        // Drag toward a direction: ignored while anything is queued or while IsMyAttack is false;
        // "to" carries the direction.
        if (!SeqMgr.Instance.IsEmpty())
        {
            return;
        }
        if (!CombatRoomMgr.Instance.IsMyAttack)
        {
            return;
        }
        
        Hashtable table = new Hashtable();
        table["fromRune"] = fromRune;
        table["to"] = dir;

        ShowRuneMgr.Instance.DoDragRuneEx(table);
    }

    /// <summary>
    /// Drag onto a target rune: same checks, but the table holds "toRune" and a different
    /// ShowRuneMgr method is called.
    /// </summary>
    public void DragRune(ShowRune fromRune, ShowRune toRune)
    {
        if (!SeqMgr.Instance.IsEmpty())
        {
            return;
        }
        if (!CombatRoomMgr.Instance.IsMyAttack)
        {
            return;
        }
        Hashtable table = new Hashtable();
        table["fromRune"] = fromRune;
        table["toRune"] = toRune;

        ShowRuneMgr.Instance.DoDragRune(table);
    }
    
    /// <summary>
    /// The move hint is held back while a guide is running so it does not overlap the guide.
    /// </summary>
    public void MoveRunePrompt(string indexStr)
    {
        if (GuideMgr.Instance.HasGuideExecute())
        {
            return;
        }
        ShowRuneMgr.Instance.PromptMoveRune(indexStr);
    }
    
    /// <summary>
    /// Leaves combat: switches to the normal state, waits for the frame to end, lets CombatRoomMgr
    /// go back to the earlier dialog, then cleans up and opens a finished daily task.
    /// </summary>
    public IEnumerator ReturnToDlgBeforeCombat()
    {
        // The state change comes first and the frame is left to finish before the room returns to
        // the earlier dialog.
        GameMgr.Instance.ChangeState(GameMgr.ScenesState.SS_NORMAL_STATE);
        yield return new WaitForEndOfFrame();

        // Cleanup waits for this coroutine, so the fight dialog's "GameOver" and the rune cleanup
        // come after the earlier dialog is restored.
        yield return U2DHelper.Instance.StartCoroutine(CombatRoomMgr.Instance.CoroutineBackToDlgBeforeCombat());
        //发送战斗结束消息
        DlgMgr.SendMsg(FightDlg.Name, null, FightDlg.CMD.DO_SOME_THING, "GameOver", new Hashtable());
        //处理符石清理工作
        ShowRuneMgr.Instance.GameOver();
        // The room is ended only after the fight dialog and runes have been told the game is over.
        CombatRoomMgr.Instance.EndGame();
        //把之前的界面打开
        GameMgr.Instance.SetUIVisible();

        //如果有完成的任务 则执行完成任务界面
        int index = DailyTaskMgr.Instance.GetFinishIndex();
        // -1 means no finished task; otherwise the index is cleared before the dialog opens, so it
        // opens only once for that task.
        if (index != -1)
        {
            DailyTaskMgr.Instance.ClearFinishIndex();
            DailyTaskMgr.Instance.OpenDailyTaskDlg(index);
        }
    }
}
