/*
 * Queues the shared atlases, number font, fight sprite animation, fight background and attack-flag
 * texture for the level's batch download, skipping any that are already present. When the batch
 * completes, it builds the number sprite collection, sets the default sprite animation, opens the
 * opening dialogs and moves the game into normal or fight state. OnStart runs inside the base
 * Start before the download begins. OnLoadComplete runs before the base class clears the batch and
 * removes the loading dialog.
 */
using System.Collections;
using U2D.DesignPattern;
using U2D.LoadRes;
using U2D.LoadRes.Context;
using UnityEngine;

public class GameLoader : LevelLoader
{
	#region 重载的方法
	protected override void OnStart()
	{
		// Each asset is queued only when Take returns null for its name, and that same name
		// becomes the name of the instantiated clone.
		GameObject PortraitAtlas = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
		if (null == PortraitAtlas)
		{
			AddLoader(new NGUIPrefabLoadContext("PortraitAtlas", LoadUtil.GetResourcePath("/Atlas/PortraitAtlas.unity3d")));
		}

		GameObject itemAtlas = Singleton<ProjectObjectMgr>.Instance.Take("itemAtlas");
		if (null == itemAtlas)
		{
			AddLoader(new NGUIPrefabLoadContext("itemAtlas", LoadUtil.GetResourcePath("/Atlas/itemAtlas.unity3d")));
		}

		GameObject FightAtlas = Singleton<ProjectObjectMgr>.Instance.Take("FightAtlas");
		if (null == FightAtlas)
		{
			AddLoader(new NGUIPrefabLoadContext("FightAtlas", LoadUtil.GetResourcePath("/Atlas/FightAtlas.unity3d")));
		}

		GameObject Numbers = Singleton<ProjectObjectMgr>.Instance.Take("Numbers");
		if (null == Numbers)
		{
			AddLoader(new NGUIPrefabLoadContext("Numbers", LoadUtil.GetResourcePath("/Numbers/Numbers.unity3d")));
		}

		GameObject FightSpriteAnimation = Singleton<ProjectObjectMgr>.Instance.Take("FightSpriteAnimation");
		if (null == FightSpriteAnimation)
		{
			AddLoader(new tk2dSpriteAnimationLoadContext("FightSpriteAnimation", LoadUtil.GetResourcePath("/SpriteAnimation/FightSpriteAnimation.unity3d")));
		}

		GameObject FightBack = Singleton<ProjectObjectMgr>.Instance.Take("FightBack");
		if (null == FightBack)
		{
			AddLoader(new NGUIPrefabLoadContext("FightBack", LoadUtil.GetResourcePath("/Atlas/FightBack.unity3d")));
		}

		// This texture is checked in the resource cache, because NamedTextureLoadContext registers
		// it there under this key.
		if (!U2dLoadResCache.Instance.IsResourceExist("AttackFlag"))
		{
			AddLoader(new NamedTextureLoadContext("AttackFlag", LoadUtil.GetResourcePath("/UI/00020.png")));
		}
	}


	protected override IEnumerator OnLoadComplete(ILoadContext ctx)
	{
        
		// Finds the clone named Numbers made by NGUIPrefabLoadContext; if it is absent, no number
		// collection or U2DNumber prefabs are created. The explicit size works out to 320 by 640.
		GameObject numberAtlas = GameObject.Find("Numbers");
		if (null != numberAtlas)
		{
			U2DSpriteCollectionData spriteCollection = tk2dxNS.tk2dx.CreateSpriteCollectionData(numberAtlas.GetComponent<UIAtlas>(), tk2dSpriteCollectionSize.Explicit(640 * 0.5f, 1280 * 0.5f));
			spriteCollection.name = "NumberCollectionData";

			tk2dxNS.tk2dx.PreFabricate<U2DNumber>("NumberPrefab", 20, 20);
			tk2dxNS.tk2dx.PreFabricate<U2DNumber>("RoundNum", 5, 5);
			tk2dxNS.tk2dx.PreFabricate<U2DNumber>("SmallAngerNum", 20, 20);
		}

		// FightSpriteAnimation is the name under which tk2dSpriteAnimationLoadContext registers
		// its clone with tk2dx.
		tk2dxNS.tk2dx.DefaultSpriteAnimation = tk2dxNS.tk2dx.FindSpriteAnimation("FightSpriteAnimation");
		Singleton<CombatMgr>.Instance.PreCreate();

		// Each dialog coroutine is awaited in turn, so BackImg1Dlg opens only after GongXiangDlg
		// has finished.
		yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("GongXiangDlg", string.Empty));
		yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("BackImg1Dlg", string.Empty));
		U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("LoadingDlg", null, 3, false, 0);
		// Any scene state other than normal or fight changes nothing here. MainDlg is awaited
		// before MainLoginDlg is opened through it, and both steps are skipped when GetMe returns
		// null.
		if (GameMgr.ScenesState.SS_NORMAL_STATE == Singleton<GameMgr>.Instance.SceneState)
		{
			Singleton<GameMgr>.Instance.SwitchToNormalState(true);

			if (null != Singleton<MeMgr>.Instance.GetMe())
			{
				Singleton<MeMgr>.Instance.CheckNameVaild();
				yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("MainDlg", string.Empty));
				MainDlg.OpenDlg("MainLoginDlg");
			}
		}
		else if (GameMgr.ScenesState.SS_FIGHT_STATE == Singleton<GameMgr>.Instance.SceneState)
		{
			Singleton<GameMgr>.Instance.SwitchToFightState();
		}
	}
	#endregion
}
