/*
 * Starts the application. Main configures the screen, logging, SDKs and frame rate, and hooks two
 * callbacks onto MgrSchedule. RegisterMgrs runs at the pre-init stage and adds the manager
 * singletons to the schedule. PostMgrInit runs at the post-init stage, installing
 * SgmrzComponentSet for dialogs and copying the sound manager's volume into NGUI. Each callback
 * removes itself on its first run, so neither fires twice. The command-target context is
 * configured in Main before either hook is attached.
 */
using UnityEngine;

public class Entry : U2D.Kernel.AppListener
{
	public Entry()
	{
	}

	public override void Main()
	{
		// -1 is Unity's SleepTimeout.NeverSleep, so the screen stays on while the app runs.
		Screen.sleepTimeout = -1;
		tk2dxNS.tk2dx.Startup();
		InitCmdTargetConfig();
		// These are only subscribed here; MgrSchedule calls them later.
		U2D.Kernel.MgrSchedule.mgrPreInit += RegisterMgrs;
		U2D.Kernel.MgrSchedule.mgrPostInit += PostMgrInit;
		// Two log sinks are appended. The level chosen below applies to the shared LogManager
		// singleton and so to both sinks.
		U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.Append(new U2D.Mgrs.Log.ConsoleAppend());
		U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.Append(new U2D.Mgrs.Log.CommandLineAppend());
		// iOS and Android builds log only errors; every other platform, including the editor, logs
		// at DEBUG.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.SetLogLevel(U2D.Mgrs.Log.LogManager.LogLevel.ERROR);
		}
		else
		{
			U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.SetLogLevel(U2D.Mgrs.Log.LogManager.LogLevel.DEBUG);
		}
		U2D.LoadRes.LoadResMgr.SimuLowerPerformance = false;
		((CSharpInterpreter)Object.FindObjectOfType(typeof(CSharpInterpreter))).enabled = false;
		// SDK setup and the Bugsnag error-reporting startup run after logging is configured.
		SdkHelper.InitSdk();
		BugsnagHelper.Startup();
		// Caps the frame rate at 30 frames per second.
		Application.targetFrameRate = 30;
	}

	private void RegisterMgrs()
	{
		// Logs the Chinese heading "register managers:".
		U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.Log("注册管理器:");
		// Unsubscribes first, so a later pre-init event does not register the same singletons
		// again.
		U2D.Kernel.MgrSchedule.mgrPreInit -= RegisterMgrs;
		// Each entry is the Singleton<T>.Instance of its type, so the schedule holds the same
		// objects the rest of the code reaches through Singleton<T>.
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<SeqMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<U2D.Mgrs.IdMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<U2D.Mgrs.SoundMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<U2D.Mgrs.EchoMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ActivityMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<AiTacticMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<AudioClipMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<BenefitMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<BanWordMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<BroadcastMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<CombatCharacterStatusMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<CombatMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<CombatRoomMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<CommunicateMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ConfigMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<DailyInfoMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<DailyTaskMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<DugeonSelectMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ExpAndConMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<FarmMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<FightScoreCombatMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<FriendMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GameConfigMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GameMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ItemMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GeneralMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GeneralEvolutionMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GeneralStrengthMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<DugeonConfigMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GuideMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GuideCombat1Mgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GuideCombat2Mgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GuideCombat3Mgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GuideEnterCombat1Mgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GuideEnterCombat2Mgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GuideEnterCombat3Mgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GuideLhlsMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<InventoryMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<LoadLevelMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<LoginMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<MeMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<MessageMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<MiBaoMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<PassiveSkillMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<RecruitMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ReLoginMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<RuneMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<RunePolarMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ScoreMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<SettingMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ShadowCombatMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ShowGeneralMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ShowItemMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ShowRuneMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<SmallTipsMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<SkillAIRateMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<SkillMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<SpecialEffectMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<TipsMessageMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<VipMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<GmCmdMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<PushMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<LotteryMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<BookMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ShowBookMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<TalkingDataMgr>.Instance);
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<DynamicAtlasMgr>.Instance);
		// The list ends here. A new manager must be added inside this method, because the handler
		// detaches after its first call.
		U2D.Kernel.MgrSchedule.AddMgr(U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance);
	}

	private void PostMgrInit()
	{
		// Detaches first, so the component set is installed only once.
		U2D.Kernel.MgrSchedule.mgrPostInit -= PostMgrInit;
		// Installs SgmrzComponentSet, whose constructor registers the ObjectDrag factory.
		U2D.ViewModel.ViewMgrs.DlgMgr.InitComponents(new SgmrzComponentSet());
		// The volume is copied to NGUI only when sound is enabled and the two values differ; with
		// sound off, NGUI keeps its current volume.
		if (U2D.DesignPattern.Singleton<U2D.Mgrs.SoundMgr>.Instance.soundEnabled && U2D.DesignPattern.Singleton<U2D.Mgrs.SoundMgr>.Instance.soundVolume != NGUITools.soundVolume)
		{
			NGUITools.soundVolume = U2D.DesignPattern.Singleton<U2D.Mgrs.SoundMgr>.Instance.soundVolume;
		}
	}

	private void InitCmdTargetConfig()
	{
		// The context is built once and passed to CmdTarget.Initialize. The create strategy is the
		// shared singleton, not a new instance.
		U2D.ViewModel.Dlgs.Ctrls.CmdTargetContext context = new U2D.ViewModel.Dlgs.Ctrls.CmdTargetContext
		{
			DisableCtrlEvent = true,
			InitCreateStrategy = U2D.DesignPattern.Singleton<InternalSgmrzDlgCreateStrategy>.Instance
		};
		U2D.ViewModel.Dlgs.Ctrls.CmdTarget.Initialize(context);
	}
}
