/*
 * Drives a two-page enemy selection screen for shadow combat, filled from ShadowCombatMgr and
 * redrawn whenever the dispatcher reports enemy, player or combat-info changes. Each page shows up
 * to four enemy buttons; a refresh slides a freshly filled page in while the old one slides out,
 * and clicks are ignored until the slide ends. A clicked slot is turned into an enemy Gid through
 * indexToGid and confirmed in a dialog before the challenge is sent. Repeating timers keep the
 * countdowns current and flash a box banner, and Cleanup deletes those timers and returns the box
 * atlas leased from DynamicAtlasMgr.
 */
using UnityEngine;
using System;
using System.Collections ;
using System.Collections.Generic ;
using U2D.ViewModel;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.Communication;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using U2D.Util;
using Sprite = U2D.ViewModel.Dlgs.Ctrls.Sprite;

public class ShadowCombatDlg : EmbedDlg
{	
	/// <summary>
	/// Slot number from 1 to 4, set by the enemy click handlers and read by TryToEnterCombat to
	/// look up the Gid.
	/// </summary>
	private int selectIndex ;
	private GameObject imgs ;
	private Sprite failedImg ;
	/// <summary>
	/// -1 means no timer is running; Cleanup compares against -1 before deleting.
	/// </summary>
	private long updateTimerId = -1;

	/// <summary>
	/// Both pages bind the same four handlers, so a handler knows the slot number but not the page;
	/// the Gid lookup relies on indexToGid describing only the visible page. The three hooks
	/// registered here must be removed in Dispose, or the dispatcher would keep calling this dialog
	/// after it is gone.
	/// </summary>
	public ShadowCombatDlg(string name, CmdTarget parent) : base(name, parent)
	{
		AddMsg( UICtlMsg.BN_CLICKED, "RefreshBtn", OnRefreshBtn);
		AddMsg( UICtlMsg.BN_CLICKED, "BoxBtn", OnClickTreasureBox);
		AddMsg( UICtlMsg.BN_CLICKED, "ChanllengePointBtn", OnAddChanllengePoint);
		AddMsg( UICtlMsg.BN_CLICKED, "FuChouBtn", OnFuChouBtn);
		AddMsg( UICtlMsg.BN_CLICKED, "ZhanGongRankBtn", OnZhanGongRankBtn);
		
		AddCoroutineMsg( UICtlMsg.BN_CLICKED, "BackBtn", OnReturnBtn);
		AddMsg( UICtlMsg.BN_CLICKED, "Panel/0/Enemy1", OnClickEnemy1);
		AddMsg( UICtlMsg.BN_CLICKED, "Panel/0/Enemy2", OnClickEnemy2);
		AddMsg( UICtlMsg.BN_CLICKED, "Panel/0/Enemy3", OnClickEnemy3);
		AddMsg( UICtlMsg.BN_CLICKED, "Panel/0/Enemy4", OnClickEnemy4);
		AddMsg( UICtlMsg.BN_CLICKED, "Panel/1/Enemy1", OnClickEnemy1);
		AddMsg( UICtlMsg.BN_CLICKED, "Panel/1/Enemy2", OnClickEnemy2);
		AddMsg( UICtlMsg.BN_CLICKED, "Panel/1/Enemy3", OnClickEnemy3);
		AddMsg( UICtlMsg.BN_CLICKED, "Panel/1/Enemy4", OnClickEnemy4);
		
		MessageDispatcher.RegisterHook(MessageCode.MSG_SHADOW_ENEMY_CODE,OnHookRefresh);
		MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHookRefresh);
		MessageDispatcher.RegisterHook(MessageCode.MSG_SHADOW_COMBAT_INFO_CODE,OnHookRefresh);
	}
	
	public override void Dispose()
	{
		MessageDispatcher.UnregisterHook(MessageCode.MSG_SHADOW_ENEMY_CODE,OnHookRefresh);
		MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHookRefresh);
		MessageDispatcher.UnregisterHook(MessageCode.MSG_SHADOW_COMBAT_INFO_CODE,OnHookRefresh);
		
		base.Dispose();
	}
	
	/// <summary>
	/// Setup order matters: every Enemy slot is hidden first, so that SetDlgInfo(false) shows only
	/// the slots that have data. The "get-item" clip is loaded here because CoroutineShowBonus
	/// plays it later. The update timer starts before the first banner cycle.
	/// </summary>
	public override bool Create()
	{
		if (!base.Create())
		{
			return false;
		}
		
		CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));
		AddUISound();
		AddBtnTween();
		AudioClipUtil.LoadAudioClip("get-item", AudioType.WAV  );
		HideFailImg();
		HideEnemyImg();
		
		// Fills the current page directly, without the slide, because nothing is on screen yet.
		SetDlgInfo(false);
		
		InitUpdateTimer();	
		
		SendMsg("BoxStreamerAni", UICtlMsg.CM_SET_VISIBLED, false, 0);
		StartShowTimer();
		
		
		GlobalFunction.TweenOpenDlg(this);
		return true;
	}
	
	private void AddUISound()
	{
		AudioClipUtil.AddUISound("ShadowCombatDlg", "RefreshBtn", "button_click");	
		AudioClipUtil.AddUISound("ShadowCombatDlg", "BoxBtn", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "BackBtn", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "ChanllengePointBtn", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "FuChouBtn", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "ZhanGongRankBtn", "button_click");
		
		AudioClipUtil.AddUISound("ShadowCombatDlg", "Panel/0/Enemy1", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "Panel/0/Enemy2", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "Panel/0/Enemy3", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "Panel/0/Enemy4", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "Panel/1/Enemy1", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "Panel/1/Enemy2", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "Panel/1/Enemy3", "button_click");
		AudioClipUtil.AddUISound("ShadowCombatDlg", "Panel/1/Enemy4", "button_click");
	}
	
	private void AddBtnTween()
	{
		UITweenUtil.AddButtonTween(GetCmdTarget("RefreshBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("BoxBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("BackBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("ChanllengePointBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("FuChouBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("ZhanGongRankBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/0/Enemy1"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/0/Enemy2"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/0/Enemy3"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/0/Enemy4"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/1/Enemy1"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/1/Enemy2"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/1/Enemy3"));
		UITweenUtil.AddButtonTween(GetCmdTarget("Panel/1/Enemy4"));
	}
	
	/// <summary>
	/// Each timer id is reset to -1 after it is deleted, so a second Cleanup does not delete it
	/// twice. The atlas is handed back under the same key and owner that ApplyFor used. indexToGid
	/// is cleared so a stale Gid cannot be challenged after the dialog is reopened.
	/// </summary>
	public override void Cleanup(CtlContext ctx)
	{
		if (updateTimerId != -1)
		{
			TimerUtil.DeleteTimer(updateTimerId);
			updateTimerId = -1;
		}
		
		if (showStreamerBoxTimerId != -1)
		{
			TimerUtil.DeleteTimer(showStreamerBoxTimerId);
			showStreamerBoxTimerId = -1;
		}
		
		if (hideStreamerBoxTimerId != -1)
		{
			TimerUtil.DeleteTimer(hideStreamerBoxTimerId);
			hideStreamerBoxTimerId = -1;
		}	
		
		isMoving = false;
		curShowIndex = 0;
		
		Singleton<DynamicAtlasMgr>.Instance.Back( "yingzizhan_box", "ShadowCombatDlg");
		DestroyLightSprite();
		indexToGid.Clear();
		
		base.Cleanup(ctx);
	}
	
	/// <summary>
	/// Fail markers follow the pattern "Panel/p/Enemyn/Failn ( Sprite )", with the slot number
	/// repeated. For example, i = 2 hides Panel/0/Enemy3/Fail3 and Panel/1/Enemy3/Fail3.
	/// </summary>
	private void HideFailImg()
	{
		string msgPath = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			msgPath = string.Format("Panel/0/Enemy{0}/Fail{1} ( Sprite )", i + 1, i + 1);	
			SendMsg(msgPath, UICtlMsg.CM_SET_VISIBLED, false, 0);
			
			msgPath = string.Format("Panel/1/Enemy{0}/Fail{1} ( Sprite )", i + 1, i + 1);	
			SendMsg(msgPath, UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
	}
	
	private void HideEnemyImg()
	{
		for (int i = 1; i <= 4; i++)
		{
			SetNullEnemyInfo(0, i);
			SetNullEnemyInfo(1, i);
		}
	}
	
	private void DestroyLightSprite()
	{
		string lightMagicPath = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			lightMagicPath = string.Format("LightSprite{0}", i + 1);
			
			CmdTarget lightMagicObj = GetCmdTarget(lightMagicPath);
			if (null != lightMagicObj)
			{
				lightMagicObj.Dispose();
			}
		}
	}
	
	/// <summary>
	/// Hides the whole enemy button, including its labels and fail marker, for a slot that has no
	/// enemy.
	/// </summary>
	private void SetNullEnemyInfo(int showIndex, int index)
	{
		SendMsg(string.Format("Panel/{0}/Enemy{1}", showIndex, index), UICtlMsg.CM_SET_VISIBLED, false, 0);
	}
	
	/// <summary>
	/// The icon is first turned into a player image name, and three specific names pick their own
	/// idle button image; any other name, an unmatched one included, falls back to
	/// "ibtn_Enemy1_idle".
	/// </summary>
	private string GetIconToImg(string icon)
	{
		string playerImgName = GeneralMgr.Instance.GetPlayerImgName(icon, 1);
		string imgName = string.Empty;
		if (playerImgName.Equals("SunQuan"))
		{
			imgName = "ibtn_Enemy2_idle";	
		}
		else if (playerImgName.Equals("CaoCao"))
		{
			imgName = "ibtn_Enemy3_idle";
		}
		else if (playerImgName.Equals("LiuBei"))
		{
			imgName = "ibtn_Enemy1_idle";
		}
		else 
		{
			imgName = "ibtn_Enemy1_idle";
		}
		
		return imgName;
	}
	
	/// <summary>
	/// curShowIndex is 0 or 1 and names the visible page. isMoving is true while a slide runs, and
	/// enemy clicks are dropped during that time. isOpening keeps the back button from starting a
	/// second dialog switch.
	/// </summary>
	private int curShowIndex = 0;
	private bool isMoving = false;
	private bool isOpening = false;
	
	/// <summary>
	/// After either path, the counters, countdowns and box state are refreshed as well, because an
	/// enemy change can come together with new win and point values.
	/// </summary>
	private void SetDlgInfo(bool isDoAni)
	{
		if (isDoAni)
		{
			DoRefreshAni();
		}
		else
		{
			RefreshWithOutAni();
		}
		
		UpdateDataInfo();
	}
	
	/// <summary>
	/// Puts the current page at the origin and fills it, and hides the other page ((0 + 1) % 2 = 1,
	/// (1 + 1) % 2 = 0). No flag is changed, so a slide that is running keeps its own completion
	/// callback.
	/// </summary>
	private void RefreshWithOutAni()
	{
		string showPagePath = string.Format("Panel/{0}", curShowIndex);
		CmdTarget showPage = GetCmdTarget(showPagePath);
		showPage.Visibled = true;
		showPage.Pos = new Vector2(0, 0);
		
		setEnemyInfo(curShowIndex);
		
		string hidePagePath = string.Format("Panel/{0}", (curShowIndex + 1) % 2);
		CmdTarget hidePage = GetCmdTarget(hidePagePath);
		hidePage.Visibled = false;
	}
	
	/// <summary>
	/// Maps slot number 1 to 4 to the enemy Gid on the visible page. It is rebuilt from scratch on
	/// every fill.
	/// </summary>
	private Dictionary<int, string> indexToGid = new Dictionary<int, string>();	
	/// <summary>
	/// Enemies take slots in list order, starting at 1. For each enemy the normal, hover and
	/// pressed images are set to one idle image, and the level, name and ZhanGong labels are
	/// filled. The fail marker is shown when IsWin reports true for that Gid. With two enemies,
	/// slots 1 and 2 are filled and the trailing loop hides slots 3 and 4.
	/// </summary>
	private void setEnemyInfo(int showIndex)
	{
		indexToGid.Clear();
		List<ShadowInfo> enemyList = Singleton<ShadowCombatMgr>.Instance.GetEnemyList();
		string pagePath = string.Format("Panel/{0}", showIndex);
		
		int index = 1;
		foreach (ShadowInfo attackInfo in enemyList)
		{
			string imgName = GetIconToImg(attackInfo.Icon);
			SendMsg(string.Format("{0}/Enemy{1}", pagePath, index), UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg(string.Format("{0}/Enemy{1}", pagePath, index), UICtlMsg.BM_SET_NORMAL_IMG, imgName, 0);
			SendMsg(string.Format("{0}/Enemy{1}", pagePath, index), UICtlMsg.BM_SET_HOVER_IMG, imgName, 0);
			SendMsg(string.Format("{0}/Enemy{1}", pagePath, index), UICtlMsg.BM_SET_PRESSED_IMG, imgName, 0);
		
			SendMsg(string.Format("{0}/Enemy{1}/LV{2}", pagePath, index, index), UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg(string.Format("{0}/Enemy{1}/LV{2}", pagePath, index, index), UICtlMsg.CM_SET_TEXT, attackInfo.Level.ToString(), 0);
		
			SendMsg(string.Format("{0}/Enemy{1}/Name{2}", pagePath, index, index), UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg(string.Format("{0}/Enemy{1}/Name{2}", pagePath, index, index), UICtlMsg.CM_SET_TEXT, attackInfo.name, 0);
			
			SendMsg(string.Format("{0}/Enemy{1}/ZhanGong{2}", pagePath, index, index), UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg(string.Format("{0}/Enemy{1}/ZhanGong{2}", pagePath, index, index), UICtlMsg.CM_SET_TEXT, attackInfo.ZhanGong.ToString(), 0);
			
			if (Singleton<ShadowCombatMgr>.Instance.IsWin(attackInfo.Gid))
			{
				SendMsg(string.Format("{0}/Enemy{1}/Fail{2} ( Sprite )", pagePath, index, index), UICtlMsg.CM_SET_VISIBLED, true, 0);
			}
			else
			{
				SendMsg(string.Format("{0}/Enemy{1}/Fail{2} ( Sprite )", pagePath, index, index), UICtlMsg.CM_SET_VISIBLED, false, 0);
			}
		
			indexToGid[index] = attackInfo.Gid;
			index += 1;
		}
		
		for (; index <= 4; index++)
		{
			SetNullEnemyInfo(showIndex, index);
		}
	}
	
	/// <summary>
	/// The index is toggled before setEnemyInfo, so the incoming page is the one that gets filled
	/// and indexToGid matches it. The new page starts at x = -960 and the old page moves from 0 to
	/// 960 over 0.5. Only the outgoing tween's callback clears isMoving and hides the old page,
	/// which keeps enemy clicks blocked until both pages are in place.
	/// </summary>
	private void DoRefreshAni()
	{
		string showPagePath = string.Format("Panel/{0}", (curShowIndex + 1) % 2);
		CmdTarget showPage = GetCmdTarget(showPagePath);
		
		string hidePagePath = string.Format("Panel/{0}", curShowIndex);
		CmdTarget hidePage = GetCmdTarget(hidePagePath);
		
		curShowIndex = (curShowIndex + 1) % 2;
		showPage.Visibled = true;
		showPage.Pos = new Vector2(-960, 0);
		
		setEnemyInfo(curShowIndex);
		
		isMoving = true;
		UITweenUtil.TweenUIPosition(showPage, new TweenParam<Vector2>(new Vector2(-960, 0), new Vector2(0, 0), 0.5f, 0, null));
		UITweenUtil.TweenUIPosition(hidePage, new TweenParam<Vector2>(new Vector2(0, 0), new Vector2(960, 0), 0.5f, 0, delegate(CmdTarget sender){
			isMoving = false;
			hidePage.Visibled = false;
		}));	
	}
	
	/// <summary>
	/// This only asks the manager to refresh. The screen changes later, when MSG_SHADOW_ENEMY_CODE
	/// arrives through OnHookRefresh.
	/// </summary>
	public CtlMsgObject OnRefreshBtn(object param, object paramEx)
	{
		Singleton<ShadowCombatMgr>.Instance.RefreshEnemy();
		return null;	
	}
	
	/// <summary>
	/// Each countdown is the stored target time minus GetTime, and it is hidden once it is zero or
	/// below. For example, 125 seconds left shows "2:05". The slider value is points / 4.0, so 3
	/// points gives 0.75. When wins reach 4 and the box is not yet opened, the box sprite is shown
	/// and its animation is restarted; otherwise the sprite is hidden.
	/// </summary>
	private void UpdateDataInfo()
	{
		long curTime = GlobalFunction.GetTime();
		long refreshTime = Singleton<ShadowCombatMgr>.Instance.GetNextCanRefreshTime();
		
		int offSecs =	(int)(refreshTime - curTime);
		if (offSecs <= 0)
		{
			SendMsg("RefreshLeftTime", UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
		else
		{
			SendMsg("RefreshLeftTime", UICtlMsg.CM_SET_VISIBLED, true, 0);
			int mintues = offSecs/60;
			int seconds = offSecs%60;
		
			string timeFormat = string.Format("{0}:{1:D2}", mintues, seconds);
			SendMsg("RefreshLeftTime", UICtlMsg.CM_SET_TEXT, timeFormat, 0);
		}
		
		int changllengePoint = Singleton<ShadowCombatMgr>.Instance.GetChallengePoint();
		long refreshChallengeTime = Singleton<ShadowCombatMgr>.Instance.GetNextRefreshChallengeTime();
		offSecs = (int)(refreshChallengeTime - curTime);
		ShowChangllengePoint(changllengePoint, offSecs);
		
		SendMsg("Con_ChanllengePointPro", UICtlMsg.SLM_SET_VALUE, changllengePoint / 4.0f, 0);
		int zhanGong = MeMgr.Instance.GetMe().ZhanGong;
		SendMsg("ZhanGong", UICtlMsg.CM_SET_TEXT, zhanGong.ToString(), 0);
	
		int winNum = Singleton<ShadowCombatMgr>.Instance.GetWinNum();
		string winNumText = string.Format("{0}/{1}", winNum, 4);
		SendMsg("FightNum", UICtlMsg.CM_SET_TEXT, winNumText, 0);
		
		if (winNum >= 4 && !Singleton<ShadowCombatMgr>.Instance.GetOpenTreasureBoxFlag())
		{
			CmdTarget.StopCoroutine("ShowBoxMagic");
			CmdTarget.StartCoroutine(ShowBoxMagic());
			SendMsg("BoxSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
		}
		else
		{
			SendMsg("BoxSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
	}
	
	/// <summary>
	/// Prepares the box sprite's frame animation, switched off at 10 frames per second, and then
	/// leases the box atlas. When the atlas is ready, the callback starts ShowBoxImg, passing
	/// !isDirect as needLoad. A failed load is only logged.
	/// </summary>
	private IEnumerator ShowBoxMagic()
	{
		CmdTarget spriteOb = GetCmdTarget("BoxSprite ( Sprite )");
		if (null == spriteOb)
		{
			yield break;	
		}	
		
		UISpriteAnimation ani = spriteOb.GetComponent<UISpriteAnimation>();
		if (null == ani)
		{
			ani = spriteOb.AddComponent<UISpriteAnimation>();
		}	
		ani.enabled = false;
		ani.framesPerSecond = 10;
		
		
		Singleton<DynamicAtlasMgr>.Instance.ApplyFor( "yingzizhan_box", 
			"ShadowCombatDlg", 
			delegate(bool isDirect)
			{
				CmdTarget.StartCoroutine( ShowBoxImg(!isDirect) );
			},
			delegate()
			{
				Singleton<LogManager>.Instance.Log("ShadowCombatDlg 加载宝箱图集失败");
			});	
	}
	
	/// <summary>
	/// The dialog may have closed or not yet be initialised by the time the atlas arrives, so that
	/// is checked first. When the atlas was supplied directly, the method waits for the end of the
	/// frame before using it. The atlas object is then taken from the manager, and the animation is
	/// enabled only after the sprite is given that atlas, with its scale set to 500.
	/// </summary>
	public IEnumerator ShowBoxImg(bool needLoad)
	{	
		if (!IsInit || !Visibled)
		{
			yield break;
		}
		
		if (!needLoad)
		{
			yield return new WaitForEndOfFrame();
		}
		
		GameObject atlasOb = Singleton<DynamicAtlasMgr>.Instance.Take("yingzizhan_box");
		if (null == atlasOb)
		{
			yield break;
		}
		
		CmdTarget spriteOb = GetCmdTarget("BoxSprite ( Sprite )");
		if (null == spriteOb)
		{
			yield break;	
		}	
		
		UISpriteAnimation ani = spriteOb.GetComponent<UISpriteAnimation>();
		if (null == ani)
		{
			ani = spriteOb.AddComponent<UISpriteAnimation>();
		}	
		ani.enabled = false;
		ani.framesPerSecond = 10;
		
		UISprite sprite = spriteOb.GetComponent<UISprite>();	
		UIAtlas atlas = atlasOb.GetComponent<UIAtlas>();
		
		if (null == sprite
			|| null == atlas
			|| null == ani)
		{
			yield break;	
		}	
		
		sprite.transform.localScale = new Vector3(500.0f, 500.0f, 1.0f);
		sprite.atlas = atlas;
		ani.enabled = true;
	}

	/// <summary>
	/// The point text is always shown as "n/4". The recovery countdown appears only while time
	/// remains, in the same m:ss format, so 59 seconds reads "0:59".
	/// </summary>
	private void ShowChangllengePoint(int changllengPoint, int offSecs)
	{
		string changllengePointText = changllengPoint.ToString() + "/" + 4.ToString();
		if (offSecs <= 0)
		{
			SendMsg("ChanllengePoint", UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg("ChanllengePoint", UICtlMsg.CM_SET_TEXT, changllengePointText, 0);
			SendMsg("RecoverLeftTime", UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
		else
		{
			int mintues = offSecs/60;
			int seconds = offSecs%60;
			string timeFormat = string.Format("{0}:{1:D2}", mintues, seconds);
			SendMsg("ChanllengePoint", UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg("ChanllengePoint", UICtlMsg.CM_SET_TEXT, changllengePointText, 0);
			SendMsg("RecoverLeftTime", UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg("RecoverLeftTime", UICtlMsg.CM_SET_TEXT, timeFormat, 0);
		}
	}
	
	private long showStreamerBoxTimerId = -1;
	private long hideStreamerBoxTimerId = -1;
	
	/// <summary>
	/// Calls UpdateTimeAndChallengePoint repeatedly. That method redraws only the two countdowns
	/// and the point text, not the win count, slider or box.
	/// </summary>
	private void InitUpdateTimer()
	{
		updateTimerId = TimerUtil.SetTimer(0, 500, UpdateTimeAndChallengePoint, null);
	}
	
	/// <summary>
	/// The show and hide callbacks each schedule the other, so the banner keeps cycling until
	/// Cleanup deletes whichever timer is pending. Each new schedule overwrites the stored id.
	/// </summary>
	private void StartShowTimer()
	{
		showStreamerBoxTimerId = TimerUtil.SetTimer(5000, 0, ShowStreamerBox, null);
	}
	
	/// <summary>
	/// The next hide is scheduled first, so the cycle continues even after wins reach 4, when the
	/// banner is no longer made visible.
	/// </summary>
	private void ShowStreamerBox(object state)
	{
		StartHideTimer();
		
		int winNum = Singleton<ShadowCombatMgr>.Instance.GetWinNum();
		if (winNum < 4)
		{
			SendMsg("BoxStreamerAni", UICtlMsg.CM_SET_VISIBLED, true, 0);
		}
	}
	
	private void StartHideTimer()
	{
		hideStreamerBoxTimerId = TimerUtil.SetTimer(1000, 0, HideStreamerBox, null);
	}
	
	/// <summary>
	/// The next show is scheduled again before the banner is hidden, closing the loop with
	/// ShowStreamerBox.
	/// </summary>
	private void HideStreamerBox(object state)
	{
		StartShowTimer();
		SendMsg("BoxStreamerAni", UICtlMsg.CM_SET_VISIBLED, false, 0);
	}
	
	/// <summary>
	/// Same countdown logic as UpdateDataInfo, repeated on every timer tick.
	/// </summary>
	public void UpdateTimeAndChallengePoint(object state)
	{
		long refreshTime = Singleton<ShadowCombatMgr>.Instance.GetNextCanRefreshTime();
		long curTime = GlobalFunction.GetTime();
		int offSecs =	(int)(refreshTime - curTime);
		if (offSecs <= 0)
		{
			SendMsg("RefreshLeftTime", UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
		else
		{
			int mintues = offSecs/60;
			int seconds = offSecs%60;
			string timeFormat = string.Format("{0}:{1:D2}", mintues, seconds);
		
			SendMsg("RefreshLeftTime", UICtlMsg.CM_SET_VISIBLED, true, 0);
			SendMsg("RefreshLeftTime", UICtlMsg.CM_SET_TEXT, timeFormat, 0);
		}
		
		long refreshChallengeTime = Singleton<ShadowCombatMgr>.Instance.GetNextRefreshChallengeTime();
		offSecs = (int)(refreshChallengeTime - curTime);
		int changllengePoint = Singleton<ShadowCombatMgr>.Instance.GetChallengePoint();
		ShowChangllengePoint(changllengePoint, offSecs);
	}
	
	public CtlMsgObject OnClickEnemy1(object param, object paramEx)
	{
		if (isMoving)
		{
			return null;	
		}	
		
		selectIndex = 1;
		TryToEnterCombat();
		return null;
	}
	
	public CtlMsgObject OnClickEnemy2(object param, object paramEx)
	{
		if (isMoving)
		{
			return null;	
		}
	
		selectIndex = 2;
		TryToEnterCombat();
		return null;
	}
	
	public CtlMsgObject OnClickEnemy3(object param, object paramEx)
	{
		if (isMoving)
		{
			return null;	
		}
	
		selectIndex = 3;
		TryToEnterCombat();
		return null;
	}
	
	public CtlMsgObject OnClickEnemy4(object param, object paramEx)
	{
		if (isMoving)
		{
			return null;	
		}
	
		selectIndex = 4;
		TryToEnterCombat();
		return null;
	}
	
	/// <summary>
	/// An empty slot has no entry, so TryGetValue leaves selectGid null and the method returns. The
	/// manager gets the final say through CanEnterShadowCombat. The Gid travels in a Hashtable so
	/// the confirm callback can read it later.
	/// </summary>
	private void TryToEnterCombat()
	{
		string selectGid = string.Empty;
		indexToGid.TryGetValue(selectIndex, out selectGid);
		if (string.IsNullOrEmpty(selectGid))
		{		
			return;	
		}
		
		if (!Singleton<ShadowCombatMgr>.Instance.CanEnterShadowCombat(selectGid, false))
		{
			return;	
		}
		
		Hashtable table = new Hashtable();
		table["selectGid"] = selectGid;
		
		string cfmDlgText = "你确定要挑战该玩家?";
		GlobalFunction.ShowCfmDlg(cfmDlgText, CfmEnterCombat, table);
	}
	
	/// <summary>
	/// The confirm dialog can outlive this screen, so a hidden dialog only shows a prompt and does
	/// not start the challenge. This dialog's name is stored before the challenge so the combat
	/// room can return to it afterwards.
	/// </summary>
	public void CfmEnterCombat(Hashtable table)
	{
		if (!Visibled)
		{
			GlobalFunction.Prompt("你已离开影子战界面，挑战失败", 1);
			return;
		}
		
		string selectGid = (string)table["selectGid"];
		
		Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat(name);
		Singleton<ShadowCombatMgr>.Instance.ChallengeEnemy(selectGid);	
	}
	
	public CtlMsgObject OnClickTreasureBox(object param, object paramEx)
	{
		Singleton<ShadowCombatMgr>.Instance.OpenTreasureBox();	
		return null;
	}
	
	/// <summary>
	/// Updates are skipped while the dialog is hidden. Info and player changes redraw only the
	/// counters. An enemy-list change slides a new page in once the dialog is initialised; before
	/// that it fills the page directly.
	/// </summary>
	private void OnHookRefresh(int msgNo)
	{
		if (!Visibled)
		{	
			return;
		}
		
		if (msgNo == MessageCode.MSG_SHADOW_COMBAT_INFO_CODE
			|| msgNo == MessageCode.MSG_UPDATE_PLAYER_INFO_CODE)
		{
			UpdateDataInfo();	
		}
		else if (msgNo == MessageCode.MSG_SHADOW_ENEMY_CODE)
		{	
			if (IsInit)
			{
				SetDlgInfo(true);
			}
			else
			{
				SetDlgInfo(false);
			}
		}
	}
	
	/// <summary>
	/// The bonus effect waits until the box atlas is leased, because that effect uses the same
	/// atlas that Cleanup returns. A failed lease only logs a warning.
	/// </summary>
	public void ShowBonus( object bonusInfo )
	{
		if (!IsInit || !Visibled)
		{
			return;	
		}
		
		Singleton<DynamicAtlasMgr>.Instance.ApplyFor( "yingzizhan_box", 
			"ShadowCombatDlg", 
			delegate(bool isDirect)
			{
				CmdTarget.StartCoroutine( CoroutineShowBonus(bonusInfo) );
			},
			delegate()
			{
				Singleton<LogManager>.Instance.LogWarning("ShadowCombatDlg 加载宝箱图集失败");
			});	
	}
	
	/// <summary>
	/// Waits one frame end before playing the bonus effect and the "get-item" clip that Create
	/// loaded.
	/// </summary>
	private IEnumerator CoroutineShowBonus( object bonusInfo )
	{	
		yield return new WaitForEndOfFrame();	
		GlobalFunction.BonusMagic( this, bonusInfo );
		AudioClipUtil.PlaySound("get-item");
	}
	
	/// <summary>
	/// isOpening stops repeated clicks from starting a second switch while the first is running.
	/// MainDlg is opened with this dialog's name, and MainLoginDlg is opened only after that
	/// coroutine has finished.
	/// </summary>
	public IEnumerator OnReturnBtn(object param, object paramEx)
	{
		if (isOpening)
		{
			yield break;	
		}	
		
		isOpening = true;
		
		yield return CmdTarget.StartCoroutine( LoadUtil.CoroutineTryOpenDlg("MainDlg", name) ); 
		yield return CmdTarget.StartCoroutine( LoadUtil.CoroutineTryOpenDlg("MainLoginDlg", string.Empty) ); 
		
		isOpening = false;
	}
	
	public CtlMsgObject OnAddChanllengePoint(object param, object paramEx)
	{
		Singleton<ShadowCombatMgr>.Instance.AddChallengePoint();	
		return null;	
	}
	
	/// <summary>
	/// Sends the revenge-list request directly to the server instead of going through
	/// ShadowCombatMgr. The constructor binds no button to it.
	/// </summary>
	public CtlMsgObject GetRevengeList(object param, object paramEx)
	{
		Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_GET_YZZ_REVENGE_LIST_CODE);
		return null;
	}
    public CtlMsgObject OnFuChouBtn(object param, object paramEx)
    {
        Singleton<ShadowCombatMgr>.Instance.TryOpenFuChouDlg();
        return null;
    }
    public CtlMsgObject OnZhanGongRankBtn(object param, object paramEx)
    {
        Singleton<ShadowCombatMgr>.Instance.TryOpenZhanGongRankDlg();
        return null;
    }
}
