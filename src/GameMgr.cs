/*
 * Tracks which scene state the game is in, loads the matching level through LoadLevelMgr, shows or
 * hides the NGUI UI roots and a background sprite, fits the UI and main cameras to a 960x640 area,
 * and plays background music. Init sets the state to SS_NONE and hooks MgrSchedule.mgrPostInit,
 * whose handler registers every dialog type with DlgMgr. ChangeState stores the new state before
 * calling the switch methods, because they read sceneState to decide what is visible. The music
 * coroutines share curPlaySoundName: each new request overwrites it, and older requests check it
 * after every wait so that only the latest one plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using U2D.DesignPattern;
using U2D.Kernel;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Util;
using U2D.ViewModel;
using U2D.ViewModel.ViewMgrs;

/// <summary>
/// 游戏状态管理器
/// </summary>
public class GameMgr : BaseMgrSingleton<GameMgr>
{
    #region 常量定义

    public enum ScenesState
    {
        SS_NONE,
        SS_LOGIN_STATE,
        SS_NORMAL_STATE,
        SS_FIGHT_STATE
    }

    #endregion

    #region 成员变量

    /// <summary>
    /// Set by ChangeState before any level load or UI switch starts, and read by SetUIVisible and
    /// SwitchToNormalState to pick which roots are active.
    /// </summary>
    private ScenesState sceneState;                    // 场景状态

    /// <summary>
    /// Name of the most recently requested background music; a coroutine that finds a different
    /// name here after a wait drops its own request.
    /// </summary>
    private string curPlaySoundName = string.Empty;

    #endregion

    #region 属性设置

    public ScenesState SceneState
    {
        get
        {
            return sceneState;
        }
    }

    public bool IsLevelLoaded
    {
        get;
        set;
    }

    #endregion

    #region 构造析构

    public GameMgr()
    {
    }

    #endregion

    #region 公有方法

    /// <summary>
    /// Dialog registration is hooked to mgrPostInit instead of being done here, so it runs when
    /// that event fires rather than during Init.
    /// </summary>
    public override void Init()
    {
        base.Init();

        sceneState = ScenesState.SS_NONE;

        MgrSchedule.mgrPostInit += LoadLoginSence;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public void ChangeState(ScenesState state)
    {
        this.ChangeState(state, false);
    }

    /// <summary>
    /// Asking for the current state does nothing unless forceChange is true. For the normal and
    /// fight states, the switch method only runs when the "Game" level is already loaded; otherwise
    /// this call only starts the load. Example: in SS_NORMAL_STATE with "Game" loaded,
    /// ChangeState(SS_FIGHT_STATE) sets sceneState to fight and calls SwitchToFightState.
    /// </summary>
    public void ChangeState(ScenesState state, bool forceChange)
    {
        if (sceneState == state
            && !forceChange)
        {
            return;
        }

        sceneState = state;
        switch (state)
        {
            case ScenesState.SS_LOGIN_STATE:
                {
                    // forceChange is passed on to the level loader only for the login state.
                    Singleton<LoadLevelMgr>.Instance.StartLoadLevel("Login", forceChange);
                    break;
                }
            case ScenesState.SS_NORMAL_STATE:
                {
                    // The else-if repeats the same check inverted, so it acts as a plain else.
                    if (!Singleton<LoadLevelMgr>.Instance.IsLevelLoaded("Game"))
                    {
                        Singleton<LoadLevelMgr>.Instance.StartLoadLevel("Game");                      
                    }
                    else if (Singleton<LoadLevelMgr>.Instance.IsLevelLoaded("Game"))
                    {
                        SwitchToNormalState();
                    }

                    break;
                }
            case ScenesState.SS_FIGHT_STATE:
                {
                    if (!Singleton<LoadLevelMgr>.Instance.IsLevelLoaded("Game"))
                    {
                        Singleton<LoadLevelMgr>.Instance.StartLoadLevel("Game");                       
                    }
                    else if (Singleton<LoadLevelMgr>.Instance.IsLevelLoaded("Game"))
                    {
                        SwitchToFightState();
                    }

                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// In the fight state only the fight root is active, and in the normal state only the normal,
    /// 3D and back roots are active. In login or none, all four are hidden. ClipCamera runs after
    /// each matching root, so it can run several times in one call.
    /// </summary>
    public void SetUIVisible()
    {
        foreach (UIRoot root in UIRoot.list)
        {
            try
            {
                if ("Fight UI Root (2D)" == root.name)
                {
                    NGUITools.SetActive(root.gameObject, ScenesState.SS_FIGHT_STATE == sceneState);
                    this.ClipCamera();
                }
                else if ("Normal UI Root (2D)" == root.name
                    || "UI Root (3D)" == root.name
                    || "Back UI Root (2D)" == root.name)
                {
                    NGUITools.SetActive(root.gameObject, ScenesState.SS_NORMAL_STATE == sceneState);
                    this.ClipCamera();
                }
            }
            catch (Exception ex)
            {
                // A failure on one root is logged as a warning, and the loop goes on to the
                // remaining roots.
                LogManager.Instance.LogWarning(ex.Message);
            }
        }

        U2DSprite sprite = tk2dxNS.tk2dx.FindSprite<U2DSprite>("Background");
        if (null != sprite)
        {
            // The "Background" sprite is enabled only in the fight state. If no sprite has that
            // name, this step is skipped.
            tk2dxNS.tk2dx.SetSpriteEnable(sprite, ScenesState.SS_FIGHT_STATE == sceneState);
        }

        CommonUtil.TryFreeMemory();
    }

    public void SwitchToNormalState()
    {
        SwitchToNormalState(false);
    }

    /// <summary>
    /// Combat is destroyed first. The normal roots are activated only if sceneState is already
    /// SS_NORMAL_STATE, so calling this in any other state hides them. With hideFightUI, the fight
    /// root stays active only in the fight state, and the background sprite is always disabled.
    /// </summary>
    public void SwitchToNormalState(bool hideFightUI)
    {
        // 销毁战斗管理
        CombatMgr.Instance.Destroy();

        // 设置UI相关
        foreach (UIRoot root in UIRoot.list)
        {
            if ("Normal UI Root (2D)" == root.name
                || "UI Root (3D)" == root.name
                || "Back UI Root (2D)" == root.name)
            {
                NGUITools.SetActive(root.gameObject, ScenesState.SS_NORMAL_STATE == sceneState);
                this.ClipCamera();
            }
            else if (hideFightUI && "Fight UI Root (2D)" == root.name)
            {
                NGUITools.SetActive(root.gameObject, ScenesState.SS_FIGHT_STATE == sceneState);
                U2DSprite sprite = tk2dxNS.tk2dx.FindSprite<U2DSprite>("Background");
                if (null != sprite)
                {
                    tk2dxNS.tk2dx.SetSpriteEnable(sprite, false);
                }
            }
        }

        // Reports the state change with the current SceneState value.
        TrapUtil.Trap("Game.ChangeState", SceneState);

        // 播放背景音乐
        this.PlayBgSound("background");
    }

    /// <summary>
    /// The first root named "Fight UI Root (2D)" is activated without checking sceneState, and the
    /// loop stops there. The normal roots are left as they are. The combat manager is created after
    /// the UI, then the fight music starts.
    /// </summary>
    public void SwitchToFightState()
    {
        // 设置UI相关
        foreach (UIRoot root in UIRoot.list)
        {
            if ("Fight UI Root (2D)" == root.name)
            {
                NGUITools.SetActive(root.gameObject, true);
                this.ClipCamera();

                break;
            }
        }

        // 创建战斗管理器
        CombatMgr.Instance.Create();

        TrapUtil.Trap("Game.ChangeState", SceneState);

        // 播放背景音乐
        this.PlayBgSound("fight");
    }

    /// <summary>
    /// For each UI root that has a child camera, except the 3D root, the camera is first reset to
    /// the full screen. That reset matters because WorldToScreenPoint depends on the current
    /// pixelRect. The root-local corners (-480,-320) and (480,320) are then projected to screen
    /// pixels, and the camera is limited to that rectangle. Example: if those corners land at
    /// (80,0) and (1200,640), pixelRect becomes Rect(80,0,1120,640).
    /// </summary>
    public void ClipCamera()
    {
        foreach (UIRoot root in UIRoot.list)
        {
            Camera camera = root.GetComponentInChildren<Camera>();
            if (null == camera
                || "UI Root (3D)" == root.name)
            {
                continue;
            }

            camera.pixelRect = new Rect(0, 0, Screen.width, Screen.height);
            Vector3 bottomLeft = root.transform.TransformPoint(new Vector3(-480, -320, 0));
            Vector3 topRight = root.transform.TransformPoint(new Vector3(480, 320, 0));
            Vector3 bottomLeftScreen = camera.WorldToScreenPoint(bottomLeft);
            Vector3 topRightScreen = camera.WorldToScreenPoint(topRight);
            camera.pixelRect = new Rect(bottomLeftScreen.x, bottomLeftScreen.y, topRightScreen.x - bottomLeftScreen.x, topRightScreen.y - bottomLeftScreen.y);
        }

        // The same fitting is done for the main camera, except the ±(480,320) offsets are applied
        // in world space around the camera position instead of through a root transform.
        Camera mainCamera = Singleton<ProjectObjectMgr>.Instance.Take("tk2dCamera").camera;
        mainCamera.pixelRect = new Rect(0, 0, Screen.width, Screen.height);
        Vector3 mainBottomLeft = mainCamera.transform.position - new Vector3(480, 320, 0);
        Vector3 mainTopRight = mainCamera.transform.position + new Vector3(480, 320, 0);
        Vector3 mainBottomLeftScreen = mainCamera.WorldToScreenPoint(mainBottomLeft);
        Vector3 mainTopRightScreen = mainCamera.WorldToScreenPoint(mainTopRight);
        mainCamera.pixelRect = new Rect(mainBottomLeftScreen.x, mainBottomLeftScreen.y, mainTopRightScreen.x - mainBottomLeftScreen.x, mainTopRightScreen.y - mainBottomLeftScreen.y);
    }

    public void PlayBgSound(string soundName)
    {
        PlayBgSound(soundName, true);
    }

    /// <summary>
    /// The coroutine runs on U2DHelper.Instance. Looping defaults to true in the one-argument
    /// overload.
    /// </summary>
    public void PlayBgSound(string soundName, bool loop)
    {
        U2DHelper.Instance.StartCoroutine(this.CoroutinePlayBgSound(soundName, loop));
    }

    /// <summary>
    /// Plays onceSoundName a single time, then loops loopSoundName.
    /// </summary>
    public void PlayBgSound(string onceSoundName, string loopSoundName)
    {
        U2DHelper.Instance.StartCoroutine(this.CoroutinePlayBgSound(onceSoundName, loopSoundName));
    }

    /// <summary>
    /// First waits until the one-shot sound is loaded and started. It stops if a newer request has
    /// replaced curPlaySoundName in the meantime. Then it waits for the clip's length and starts
    /// the loop only if the one-shot is still current. If the clip cannot be found, the loop never
    /// starts.
    /// </summary>
    private IEnumerator CoroutinePlayBgSound(string onceSoundName, string loopSoundName)
    {
        yield return U2DHelper.Instance.StartCoroutine(this.CoroutinePlayBgSound(onceSoundName, false));

        if (curPlaySoundName != onceSoundName)
        {
            yield break;
        }

        AudioClip audioClip = SoundMgr.Instance.FindAudioClip(onceSoundName);
        if (null != audioClip)
        {
            yield return new WaitForSeconds(audioClip.length);
            if (curPlaySoundName == onceSoundName)
            {
                U2DHelper.Instance.StartCoroutine(this.CoroutinePlayBgSound(loopSoundName, true));
            }
        }
    }

    /// <summary>
    /// The name is recorded before loading, so a newer request made during the load wins. Example:
    /// "background" starts loading, then "fight" is requested. When the background load finishes,
    /// curPlaySoundName is "fight", so background is not played.
    /// </summary>
    private IEnumerator CoroutinePlayBgSound(string soundName, bool loop)
    {
        curPlaySoundName = soundName;

        if (null == SoundMgr.Instance.FindAudioClip(soundName))
        {
            // The clip is loaded as MPEG only when SoundMgr does not already have it.
            yield return U2DHelper.Instance.StartCoroutine(AudioClipUtil.CoroutineLoadAudioClip(soundName, AudioType.MPEG));
        }

        if (curPlaySoundName == soundName)
        {
            SoundMgr.Instance.SetBgm(soundName);
            SoundMgr.Instance.PlayBgm(loop);
        }
    }
    /// <summary>
    /// On resume (pause false) while the loaded level is "Game", the SDK pause screen is shown
    /// before the base handling runs.
    /// </summary>
    public override void Pause(bool pause)
    {
        if (!pause && Application.loadedLevelName == "Game")
        {
            SdkHelper.ShowPauseSdk();
        }

        base.Pause(pause);
    }
    /// <summary>
    /// Unsubscribes itself first, so the dialogs are registered only once even if mgrPostInit fires
    /// again.
    /// </summary>
    private void LoadLoginSence()
    {
        MgrSchedule.mgrPostInit -= LoadLoginSence;

        CreateDlgInstance();
    }

    /// <summary>
    /// Registers each dialog name with its class in DlgMgr. Names need not match type names:
    /// "LoginDlg" maps to RuneLoginDlg, and "BackImg1Dlg" maps to BackImgDlg.
    /// </summary>
    private void CreateDlgInstance()
    {
        DlgMgr.Instance.NewDlgInstance("ActivityDlg", typeof(ActivityDlg));
        DlgMgr.Instance.NewDlgInstance("ActivityInfoDlg", typeof(ActivityInfoDlg));
        DlgMgr.Instance.NewDlgInstance("ActivityTipsDlg", typeof(ActivityTipsDlg));
        DlgMgr.Instance.NewDlgInstance("AddConDlg", typeof(AddConDlg));
        DlgMgr.Instance.NewDlgInstance("BenefitDlg", typeof(BenefitDlg));               
        DlgMgr.Instance.NewDlgInstance("CastSkillTipDlg", typeof(CastSkillTipDlg));
        DlgMgr.Instance.NewDlgInstance("ChallengeDlg", typeof(ChallengeDlg));
        DlgMgr.Instance.NewDlgInstance("CheckpointDlg", typeof(CheckpointDlg));
        DlgMgr.Instance.NewDlgInstance("ChargeDlg", typeof(ChargeDlg));
        DlgMgr.Instance.NewDlgInstance("CombatGeneralDlg", typeof(CombatGeneralDlg));
        DlgMgr.Instance.NewDlgInstance("CombatGeneralInfoDlg", typeof(CombatGeneralInfoDlg)); 
        DlgMgr.Instance.NewDlgInstance("CombatGeneralSettingDlg", typeof(CombatGeneralSettingDlg));
        DlgMgr.Instance.NewDlgInstance("CombatPlayerInfoDlg", typeof(CombatPlayerInfoDlg));
        DlgMgr.Instance.NewDlgInstance("ConfigDlg", typeof(ConfigDlg));
        DlgMgr.Instance.NewDlgInstance("ConfirmDlg", typeof(ConfirmDlg));
        DlgMgr.Instance.NewDlgInstance("ConfirmWithInputDlg", typeof(ConfirmWithInputDlg));
        DlgMgr.Instance.NewDlgInstance("DailyTaskDlg", typeof(DailyTaskDlg));
        DlgMgr.Instance.NewDlgInstance("FarmDlg", typeof(FarmDlg));
        DlgMgr.Instance.NewDlgInstance("FightDlg", typeof(FightDlg));
        DlgMgr.Instance.NewDlgInstance("FightScoreCombatDlg", typeof(FightScoreCombatDlg));
        DlgMgr.Instance.NewDlgInstance("FindFriendDlg", typeof(FindFriendDlg));
        DlgMgr.Instance.NewDlgInstance("FriendDlg", typeof(FriendDlg));
        DlgMgr.Instance.NewDlgInstance("FriendTalkDlg", typeof(FriendTalkDlg));
        DlgMgr.Instance.NewDlgInstance("FuChouDlg", typeof(FuChouDlg));
        DlgMgr.Instance.NewDlgInstance("GameObjectListDlg", typeof(GameObjectListDlg));
        DlgMgr.Instance.NewDlgInstance("GeneralActionDlg", typeof(GeneralActionDlg));
        DlgMgr.Instance.NewDlgInstance("GeneralEvolutionDlg", typeof(GeneralEvolutionDlg));
        DlgMgr.Instance.NewDlgInstance("GeneralInfoDlg", typeof(GeneralInfoDlg));
        DlgMgr.Instance.NewDlgInstance("GeneralListDlg", typeof(GeneralListDlg));
        DlgMgr.Instance.NewDlgInstance("GeneralStrengthDlg", typeof(GeneralStrengthDlg));
        DlgMgr.Instance.NewDlgInstance("GongXiangDlg", typeof(GongXiangDlg));
        DlgMgr.Instance.NewDlgInstance("GuideCheckpointDlg", typeof(GuideCheckpointDlg));
        DlgMgr.Instance.NewDlgInstance("GuideClickDlg", typeof(GuideClickDlg));
        DlgMgr.Instance.NewDlgInstance("LotteryDlg", typeof(LotteryDlg));
        DlgMgr.Instance.NewDlgInstance("MainDlg", typeof(MainDlg));
        DlgMgr.Instance.NewDlgInstance("MainLoginDlg", typeof(MainLoginDlg));
        DlgMgr.Instance.NewDlgInstance("MDShowBtnDlg", typeof(MDShowBtnDlg));
        DlgMgr.Instance.NewDlgInstance("MessageDlg", typeof(MessageDlg));
        DlgMgr.Instance.NewDlgInstance("MiBaoCombatDlg", typeof(MiBaoCombatDlg));
        DlgMgr.Instance.NewDlgInstance("MiBaoDlg", typeof(MiBaoDlg));
        DlgMgr.Instance.NewDlgInstance("OrderDlg", typeof(OrderDlg));
        DlgMgr.Instance.NewDlgInstance("PlayerlevelUpDlg", typeof(PlayerlevelUpDlg));
        DlgMgr.Instance.NewDlgInstance("ReConnectDlg", typeof(ReConnectDlg));
        DlgMgr.Instance.NewDlgInstance("LoginDlg", typeof(RuneLoginDlg));
        DlgMgr.Instance.NewDlgInstance("SetNameDlg", typeof(SetNameDlg));
        DlgMgr.Instance.NewDlgInstance("ShadowCombatDlg", typeof(ShadowCombatDlg));
        DlgMgr.Instance.NewDlgInstance("ShopDlg", typeof(ShopDlg));
        DlgMgr.Instance.NewDlgInstance("SmallTipsDlg", typeof(SmallTipsDlg));
        DlgMgr.Instance.NewDlgInstance("SystemMessageDlg", typeof(SystemMessageDlg));
        DlgMgr.Instance.NewDlgInstance("SettingDlg", typeof(SettingDlg));
        DlgMgr.Instance.NewDlgInstance("TuJianDlg", typeof(TuJianDlg));
        DlgMgr.Instance.NewDlgInstance("LoadingDlg", typeof(LoadingDlg));
        DlgMgr.Instance.NewDlgInstance("VipDescDlg", typeof(VipDescDlg));
        DlgMgr.Instance.NewDlgInstance("VipMainDlg", typeof(VipMainDlg));
        DlgMgr.Instance.NewDlgInstance("WaitServerDataDlg", typeof(WaitServerDataDlg));
        DlgMgr.Instance.NewDlgInstance("ZhanGongRankDlg", typeof(ZhanGongRankDlg));
        DlgMgr.Instance.NewDlgInstance("CombatBonusDlg", typeof(CombatBonusDlg)); 
        DlgMgr.Instance.NewDlgInstance("ShowScoreDlg", typeof(ShowScoreDlg));
		DlgMgr.Instance.NewDlgInstance("EnterCombatDlg", typeof(EnterCombatDlg));
        DlgMgr.Instance.NewDlgInstance("BackImg1Dlg", typeof(BackImgDlg));
        DlgMgr.Instance.NewDlgInstance("GmCmdDlg", typeof(GmCmdDlg));
    }
    #endregion
}
