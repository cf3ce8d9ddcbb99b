/*
 * Lets the player choose materials (vice generals, experience books or items) to feed a main
 * general, previews the result, then sends one strengthen request to the server. Selections live
 * in viceGeneralIds, bookIds and itemIds, and every add or remove also adjusts the running
 * totalExp and needCash. UpdateInfo turns those totals into a preview through SetExtraInfo, which
 * also sets canStength and refreshes the scrolling tip text. A paged ListView calls ShowGoods to
 * fill two alternating panels with row objects that are reused and kept in PreobDict. Create
 * (which runs InitData) must come before SetMainGeneral, and the message hooks added in the
 * constructor are removed again in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using U2D.Communication;
using U2D.Mgrs.Log;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Util;
using UnityEngine;
using U2D.DesignPattern;

/// <summary>
/// Embedded dialog whose three selection containers are created once in InitData and only cleared
/// afterwards, so their contents must be reset by Cleanup or ShowStrengthResult rather than by
/// replacing them.
/// </summary>
public class GeneralStrengthDlg : EmbedDlg
{
	private const string GENERAL_STRENGTH_SOUND = "general-strength";

	private GameObject imgs;

	private GameObject itemImgs;

	/// <summary>
	/// The three type constants match the literal 1, 2 and 3 used by GetBtnNameByType,
	/// GetShowGoodsListByType, HookMsgItemInfo and the groupBox check index read in OnShowTypeBtn.
	/// </summary>
	private const int GENERALTYPE = 1;

	private const int MATERIALTYPE = 2;

	private const int ITEMTYPE = 3;

	/// <summary>
	/// Starts on books (2); SetMainGeneral sets it back to 2, and Cleanup sets -1 so the next tab
	/// choice always counts as a change.
	/// </summary>
	private int showType = 2;

	/// <summary>
	/// Tween that slides the result sprite upward after a strengthen; OnMoveFinish hides the sprite
	/// and puts it back at its start position.
	/// </summary>
	private TweenPosition tipImg;

	private List<ShowGoods> allGoodsList;

	private int mainGeneralId;

	private List<int> viceGeneralIds;

	private List<int> bookIds;

	/// <summary>
	/// Maps item id to the chosen amount, unlike the two lists, which hold one entry per id.
	/// </summary>
	private Dictionary<int, int> itemIds;

	/// <summary>
	/// Key is the page parity (0 or 1), which is also the name of the child panel "Panel/0" or
	/// "Panel/1"; the value holds the row objects built for that panel, reused for every page of
	/// the same parity.
	/// </summary>
	private Dictionary<int, List<CmdTarget>> PreobDict;

	/// <summary>
	/// Raw sum of experience from all selections; UpdateInfo passes it through MiBaoMgr before
	/// display, but this field is not changed by that step.
	/// </summary>
	private int totalExp;

	/// <summary>
	/// Experience the main general can still take, from GeneralStrengthMgr; totalExp above it only
	/// triggers warnings and the overflow confirmation, never a refusal.
	/// </summary>
	private int canAddExp;

	/// <summary>
	/// Set only by SetExtraInfo, true when the preview shows gained experience; OnClickStrengthBtn
	/// does nothing while it is false.
	/// </summary>
	private bool canStength;

	/// <summary>
	/// The old* fields are a snapshot taken by setGeneralBasicInfo before a request, used by
	/// ShowStrengthResult as the start values of its number tweens.
	/// </summary>
	private int oldScore;

	private int oldLevel;

	private int oldLife;

	private int oldCash;

	private double oldSkillX;

	private double oldSkillY;

	/// <summary>
	/// Running cash cost: each general or book added adds calcGeneralStrengthNeedCash of its level
	/// and each removal subtracts the same amount; items add no cost.
	/// </summary>
	private int needCash;

	/// <summary>
	/// True only after OnSelectBtn fills the selection; it suppresses the overflow confirmation,
	/// and any manual row click resets it.
	/// </summary>
	private bool isAutoSelect;

	/// <summary>
	/// -1 means no timer has been set yet; Cleanup and HideStrengthAni delete the timer only when
	/// this is not -1.
	/// </summary>
	private long aniTimerId = -1;

	private Dictionary<string, string> TipsDict;

	/// <summary>
	/// Keys into TipsDict, rebuilt on every preview by dealWithShowTips and read by the running
	/// marquee in StartTextAni.
	/// </summary>
	private List<string> canShowTips;

	private string curshowTip = string.Empty;

	private ListView listView;

	/// <summary>
	/// Stops OnBackBtn from starting a second open while its coroutine is still waiting.
	/// </summary>
	private bool isOpening;

	/// <summary>
	/// Once set, the marquee reschedules itself from its tween callback, so dealWithShowTips only
	/// has to update canShowTips; Cleanup clears it so the next preview starts the loop again.
	/// </summary>
	private bool isStartTextAni;

	private static DynamicAtlasMgr.RecordFailed nr;

	public GeneralStrengthDlg(string name, CmdTarget parent)
		: base(name, parent)
	{
		// Handlers are keyed by control name; the return button uses a coroutine handler because
		// OnBackBtn waits for another dialog to open.
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "ReturnBtn", OnBackBtn);
		AddMsg(UICtlMsg.GBN_CHECKED, "groupBox", OnShowTypeBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "SelectBtn", OnSelectBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "UnselectBtn", OnUnSelectBtn);
		AddMsg(UICtlMsg.GS_GET_VICE, string.Empty, OnGetViceId);
		// Each hook here has a matching UnregisterHook in Dispose; a hook added here without one
		// would stay on the dispatcher after the dialog is disposed.
		MessageDispatcher.RegisterHook(10180, HookMsgRemoveGoods);
		MessageDispatcher.RegisterHook(10318, HookMsgRemoveGoods);
		MessageDispatcher.RegisterHook(10166, HookMsgUpdatePlayerInfo);
		MessageDispatcher.RegisterHook(10176, HookMsgUpdateAllGeneral);
		MessageDispatcher.RegisterHook(10314, HookMsgUpdateAllGeneral);
		MessageDispatcher.RegisterHook(10208, HookMsgItemInfo);
		MessageDispatcher.RegisterHook(10172, HookMsgItemInfo);
		MessageDispatcher.RegisterHook(10330, HookStrengthFail);
		MessageDispatcher.RegisterHook(10316, HookAddBook);
	}

	public override void Dispose()
	{
		MessageDispatcher.UnregisterHook(10180, HookMsgRemoveGoods);
		MessageDispatcher.UnregisterHook(10318, HookMsgRemoveGoods);
		MessageDispatcher.UnregisterHook(10166, HookMsgUpdatePlayerInfo);
		MessageDispatcher.UnregisterHook(10176, HookMsgUpdateAllGeneral);
		MessageDispatcher.UnregisterHook(10314, HookMsgUpdateAllGeneral);
		MessageDispatcher.UnregisterHook(10208, HookMsgItemInfo);
		MessageDispatcher.UnregisterHook(10172, HookMsgItemInfo);
		MessageDispatcher.UnregisterHook(10330, HookStrengthFail);
		MessageDispatcher.UnregisterHook(10316, HookAddBook);
		base.Dispose();
	}

	/// <summary>
	/// Order matters: the atlases must be fetched before InitData and SetMainGeneral read imgs and
	/// itemImgs, and InitData must run before anything touches listView or the tip lists.
	/// </summary>
	public override bool Create()
	{
		if (!base.Create())
		{
			return false;
		}
		imgs = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
		itemImgs = Singleton<ProjectObjectMgr>.Instance.Take("itemAtlas");
		AudioClipUtil.AddUISound("GeneralStrengthDlg", "ReturnBtn", "button_click");
		AudioClipUtil.AddUISound("GeneralStrengthDlg", "SelectBtn", "button_click");
		AudioClipUtil.AddUISound("GeneralStrengthDlg", "UnselectBtn", "button_click");
		UITweenUtil.AddButtonTween(GetCmdTarget("SelectBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("UnselectBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("ReturnBtn"));
		CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));
		// The clip is loaded only if SoundMgr does not already hold it, so opening the dialog
		// again reuses the loaded clip.
		if (null == Singleton<SoundMgr>.Instance.FindAudioClip("general-strength"))
		{
			AudioClipUtil.LoadAudioClip("general-strength", AudioType.MPEG);
		}
		InitData();
		SendMsg("SelectBtn", UICtlMsg.CM_SET_VISIBLED, true);
		SendMsg("UnselectBtn", UICtlMsg.CM_SET_VISIBLED, false);
		// The guide is triggered only after the open tween finishes, so its tips appear on a fully
		// shown dialog.
		GlobalFunction.TweenOpenDlg(this, delegate
		{
			TriggerGuide();
		});
		return true;
	}

	/// <summary>
	/// Any other value, such as the -1 set by Cleanup, gives an empty string, which OnShowTypeBtn
	/// uses to skip the slide-back of the old tab.
	/// </summary>
	private string GetBtnNameByType(int type)
	{
		if (type == 1)
		{
			return "GeneralBtn";
		}
		if (type == 3)
		{
			return "ItemBtn";
		}
		if (type == 2)
		{
			return "MaterialBtn";
		}
		return string.Empty;
	}

	/// <summary>
	/// Slides the button horizontally by movePos from where it is now; OnShowTypeBtn pairs -30 for
	/// the new tab with +30 for the old one, so each tab returns to its start.
	/// </summary>
	private void TweenSelect(string showButton, float movePos, float duration)
	{
		CmdTarget cmdTarget = GetCmdTarget(showButton);
		cmdTarget.TweenUIPosition(new TweenParam<Vector2>(cmdTarget.Pos, new Vector2(cmdTarget.Pos.x + movePos, cmdTarget.Pos.y), 0.1f, duration, null));
	}

	/// <summary>
	/// With times 0 the button is moved and then returned to unit scale with its scale tween
	/// disabled; otherwise it is moved and then breathes to 1.1 scale the given number of times.
	/// </summary>
	private void TweenMoveAndBreath(string btnName, float movePos, int times)
	{
		CmdTarget btn = GetCmdTarget(btnName);
		if (times == 0)
		{
			btn.TweenUIPosition(new TweenParam<Vector2>(btn.Pos, new Vector2(btn.Pos.x + movePos, btn.Pos.y), 0.1f, 0f, delegate
			{
				Transform component = btn.GetComponent<Transform>();
				component.localScale = new Vector3(1f, 1f, 1f);
				btn.DisabledUITween(typeof(TweenScale));
			}));
		}
		else
		{
			btn.TweenUIPosition(new TweenParam<Vector2>(btn.Pos, new Vector2(btn.Pos.x + movePos, btn.Pos.y), 0.1f, 0f, delegate
			{
				btn.TweenUIBreath(new TweenParam1<Vector3>(new Vector3(1.1f, 1.1f, 1.1f), 0.5f), times);
			}));
		}
	}

	public void TriggerGuide()
	{
		Singleton<GuideStrengthGeneralMgr>.Instance.GSGTrySgTips();
	}

	/// <summary>
	/// RemoveAllViceGeneral(false) empties the selections without touching rows, because
	/// ClearAllGenerals then disposes the rows anyway. The atlas returned here is the one requested
	/// by CanStrengthAni.
	/// </summary>
	public override void Cleanup(CtlContext ctx)
	{
		totalExp = 0;
		canAddExp = 0;
		mainGeneralId = -1;
		showType = -1;
		needCash = 0;
		RemoveAllViceGeneral(false);
		ClearAllGenerals();
		if (aniTimerId != -1)
		{
			TimerUtil.DeleteTimer(aniTimerId);
		}
		isStartTextAni = false;
		Singleton<DynamicAtlasMgr>.Instance.Back("RotationAtlas", "GeneralStrengthDlg");
		GlobalFunction.HideLoadingDlg(base.name);
		base.Cleanup(ctx);
	}

	/// <summary>
	/// With isNeedRefresh, each entry is removed through RemoveViceGeneral, RemoveBook or
	/// RemoveItem so that totalExp, needCash and row flags follow. A copy is iterated because those
	/// methods change the collection, which would throw during foreach. Without it, only the
	/// containers are cleared and totalExp keeps its value.
	/// </summary>
	private void RemoveAllViceGeneral(bool isNeedRefresh)
	{
		if (viceGeneralIds != null && viceGeneralIds.Count != 0)
		{
			if (isNeedRefresh)
			{
				List<int> list = new List<int>(viceGeneralIds);
				foreach (int item in list)
				{
					RemoveViceGeneral(item);
				}
			}
			viceGeneralIds.Clear();
		}
		if (bookIds != null && bookIds.Count != 0)
		{
			if (isNeedRefresh)
			{
				List<int> list2 = new List<int>(bookIds);
				foreach (int item2 in list2)
				{
					RemoveBook(item2);
				}
			}
			bookIds.Clear();
		}
		if (itemIds != null && itemIds.Count != 0)
		{
			if (isNeedRefresh)
			{
				Dictionary<int, int> dictionary = new Dictionary<int, int>(itemIds);
				foreach (KeyValuePair<int, int> item3 in dictionary)
				{
					RemoveItem(item3.Key);
				}
			}
			itemIds.Clear();
		}
		// Zeroed even on the refresh path, so any rounding left by the per-entry subtractions
		// cannot survive.
		needCash = 0;
	}

	/// <summary>
	/// Opens GeneralInfoDlg for the main general with a copy of the full general list; nothing
	/// happens when the main general is not found or an open is already in progress.
	/// </summary>
	public IEnumerator OnBackBtn(object param, object paramEx)
	{
		ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		if (general == null)
		{
			yield break;
		}
		if (isOpening)
		{
			yield break;
		}
		isOpening = true;
		Hashtable table = new Hashtable();
		table["general"] = general;
		table["generalList"] = new List<ShowGeneral>(Singleton<ShowGeneralMgr>.Instance.GetAllShowGeneralList());
		table["returnDlg"] = "GeneralListDlg";
		table["operatorId"] = true;
		Hashtable exeMethodInfo = new Hashtable();
		exeMethodInfo["methodName"] = "SetInfo";
		exeMethodInfo["param"] = table;
		yield return StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralInfoDlg", exeMethodInfo));
		isOpening = false;
	}

	/// <summary>
	/// Clicked through the portrait target that SetMainGeneral registers. Checks run in order:
	/// preview state, eligibility and cash, overflow confirmation, then snapshot and send.
	/// </summary>
	public CtlMsgObject OnClickStrengthBtn(object param, object paramEx)
	{
		if (!canStength)
		{
			return null;
		}
		Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsDoStrength();
		StringBuilder stringBuilder = new StringBuilder();
		if (!CanStrengthGenral(stringBuilder))
		{
			if (stringBuilder.Length != 0)
			{
				string text = stringBuilder.ToString();
				// This text is contained in the message CanStrengthGenral appends when needCash
				// exceeds cash, so a cash shortage opens the add-cash dialog instead of a plain
				// prompt.
				if (text.Contains("粮草不足"))
				{
					GlobalFunction.ShowAddCash();
				}
				else
				{
					GlobalFunction.Prompt(text);
				}
			}
			return null;
		}
		// Overflow is only confirmed for manual selections; if the player accepts, the confirm
		// dialog calls SendStrengthCmd directly.
		if (totalExp > canAddExp && !isAutoSelect)
		{
			string message = "本次强化能让武将达到当前星级最大等级，并会有部分经验溢出，溢出的经验将被系统回收，是否操作？";
			GlobalFunction.ShowCfmDlg(message, SendStrengthCmd, new Hashtable());
			return null;
		}
		ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		// The snapshot must be taken before sending, because the reply refreshes the general and
		// ShowStrengthResult compares against these values.
		setGeneralBasicInfo(general);
		SendStrengthCmd(null);
		return null;
	}

	/// <summary>
	/// Flattens itemIds into ItemImpl entries in dictionary order and sends them with the general
	/// and book ids; the table argument is not read. The loading dialog shown here is hidden by
	/// StrengthResult or HookStrengthFail.
	/// </summary>
	public void SendStrengthCmd(Hashtable table)
	{
		ItemImpl[] array = new ItemImpl[itemIds.Count];
		int num = 0;
		foreach (KeyValuePair<int, int> itemId in itemIds)
		{
			array[num] = new ItemImpl
			{
				id = itemId.Key,
				amount = itemId.Value
			};
			num++;
		}
		GlobalFunction.ShowLoadingDlg(name, true);
		Singleton<CommunicateMgr>.Instance.SendMessage(10109, mainGeneralId, viceGeneralIds.ToArray(), array, bookIds.ToArray());
	}

	/// <summary>
	/// The main general's own eligibility check is skipped when any item is selected. Example:
	/// needCash 300 with cash 250 appends the shortage message and returns false.
	/// </summary>
	public bool CanStrengthGenral(StringBuilder msg)
	{
		ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		if (general == null)
		{
			return false;
		}
		if (itemIds.Count < 1 && !Singleton<GeneralStrengthMgr>.Instance.MainGeneralCanStrength(general, msg))
		{
			return false;
		}
		if (!HasMaterial())
		{
			msg.Append("没有副武将或材料，无法强化！");
			return false;
		}
		if (needCash > Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash)
		{
			msg.Append("粮草不足!");
			return false;
		}
		return true;
	}

	/// <summary>
	/// True as soon as any one of the three selection containers holds an entry; a null container
	/// counts as empty.
	/// </summary>
	public bool HasMaterial()
	{
		if (viceGeneralIds != null && viceGeneralIds.Count > 0)
		{
			return true;
		}
		if (bookIds != null && bookIds.Count > 0)
		{
			return true;
		}
		if (itemIds != null && itemIds.Count > 0)
		{
			return true;
		}
		return false;
	}

	private void InitData()
	{
		if (viceGeneralIds == null)
		{
			viceGeneralIds = new List<int>();
		}
		if (bookIds == null)
		{
			bookIds = new List<int>();
		}
		if (itemIds == null)
		{
			itemIds = new Dictionary<int, int>();
		}
		// Rebuilt on every InitData, unlike the selection containers, so row objects from an
		// earlier open are never reused.
		PreobDict = new Dictionary<int, List<CmdTarget>>();
		SendMsg("q ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
		CmdTarget cmdTarget = GetCmdTarget("q ( Sprite )");
		// The tween stays disabled until ShowStrengthResult plays it; its finish callback hides
		// the sprite again.
		tipImg = cmdTarget.AddComponent<TweenPosition>();
		tipImg.style = UITweener.Style.Once;
		tipImg.eventReceiver = null;
		tipImg.callWhenFinished = null;
		tipImg.onFinished = OnMoveFinish;
		tipImg.enabled = false;
		InitTipDatas();
		listView = GetCmdTarget("Panel").GetComponent<ListView>();
		listView.onShowGoods = ShowGoods;
		// Three rows per page matches the row spacing in AddGoodsPreOb, which places rows at y 98,
		// -20 and -138.
		listView.ShowNumInPage = 3;
	}

	/// <summary>
	/// Tip keys are fixed here; dealWithShowTips may only add keys that exist in this table, since
	/// StartTextAni indexes it directly.
	/// </summary>
	private void InitTipDatas()
	{
		TipsDict = new Dictionary<string, string>();
		TipsDict.Add("noOperator", "点击“自动选择”，系统将自动选择最优强化策略");
		TipsDict.Add("canStrength", "点击武将头像即可完成强化，强化能提升武将能力");
		TipsDict.Add("noCash", "粮草不够强化，通过活动、福利、战役可以获得更多粮草");
		TipsDict.Add("noBook", "已消耗所有经验书，可通过战役自动战斗更快捷的获得经验书");
		TipsDict.Add("canEvolution", "该武将可通过进化操作，提升最大等级");
		canShowTips = new List<string>(TipsDict.Count);
		SendMsg("TipPanel/Tip1", UICtlMsg.CM_SET_TEXT, string.Empty);
		SendMsg("TipPanel/Tip2", UICtlMsg.CM_SET_TEXT, string.Empty);
	}

	/// <summary>
	/// Entry point after Create: stores the main general, resets experience, builds the portrait,
	/// switches to the book tab and resets the list. When the general is not found, only
	/// mainGeneralId changes.
	/// </summary>
	public void SetMainGeneral(int id)
	{
		mainGeneralId = id;
		ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		if (general == null)
		{
			return;
		}
		canAddExp = Singleton<GeneralStrengthMgr>.Instance.CalcGeneralCanAddExp(general);
		totalExp = 0;
		CmdTarget cmdTarget = GetCmdTarget("PlayerInfo");
		CmdTarget cmdTarget2 = cmdTarget.GetCmdTarget("TuJianInfo");
		// The portrait target is created under PlayerInfo only the first time; later calls reuse
		// it.
		if (cmdTarget2 == null)
		{
			cmdTarget2 = CreateCmdTarget("GongXiangDlg/TuJianInfo", cmdTarget);
		}
		cmdTarget2.SendMsg("Name", UICtlMsg.CM_SET_VISIBLED, false);
		cmdTarget2.SendMsg("PlayerImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>());
		cmdTarget2.SendMsg("PlayerImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, general.portrait);
		cmdTarget2.SendMsg("33 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, ChangeShowQualityImg(general.quality));
		cmdTarget2.AddComponent<BoxCollider>().size = new Vector3(147f, 148f, 0f);
		cmdTarget2.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, -0.005f);
		cmdTarget.AddMsg(3202, "TuJianInfo", OnClickStrengthBtn);
		SendMsg("Name", UICtlMsg.CM_SET_TEXT, GlobalFunction.GetGeneralNameDescByColor(general.quality, general.name));
		// Shows the first min(3, star) star sprites and hides the rest; star 2 shows Star1 and
		// Star2 and hides Star3, while star 5 shows all three.
		int num = 1;
		for (num = 1; num <= Math.Min(3, general.star); num++)
		{
			SendMsg($"Star{num} ( Sprite )", 3, true);
		}
		for (; num <= 3; num++)
		{
			SendMsg($"Star{num} ( Sprite )", 3, false);
		}
		// The strengthen marker fades in and repeats; SetExtraInfo then decides whether it is
		// visible.
		GetCmdTarget("PlayerInfo/Strength ( Sprite )").TweenUIAlpha(new TweenParam<float>(0f, 1f, 1f, 0f, null), -1);
		showType = 2;
		GetShowGoodsListByType();
		listView.Reset(allGoodsList.Count);
		SetExtraInfo(general, 0, 0, 0);
	}

	/// <summary>
	/// Maps quality 1 to 5 to a portrait frame sprite; any other quality gets the same frame as
	/// quality 1.
	/// </summary>
	private string ChangeShowQualityImg(int quality)
	{
		switch (quality)
		{
		case 1:
			return "link_e";
		case 4:
			return "link_d";
		case 2:
			return "link_a";
		case 3:
			return "link_b";
		case 5:
			return "link_c";
		default:
			return "link_e";
		}
	}

	/// <summary>
	/// Disposes every row object of both panels and empties the table, so the next ShowGoods builds
	/// new rows.
	/// </summary>
	private void ClearAllGenerals()
	{
		if (PreobDict == null || PreobDict.Count == 0)
		{
			return;
		}
		foreach (int key in PreobDict.Keys)
		{
			foreach (CmdTarget item in PreobDict[key])
			{
				if (item != null)
				{
					item.Dispose();
				}
			}
		}
		PreobDict.Clear();
	}

	/// <summary>
	/// Fills allGoodsList from the manager that matches showType; any other value leaves the
	/// previous list in place.
	/// </summary>
	public void GetShowGoodsListByType()
	{
		if (showType == 1)
		{
			allGoodsList = GetShowGoodsList(Singleton<ShowGeneralMgr>.Instance.GetStrengthGeneralList(mainGeneralId), null, null);
		}
		else if (showType == 2)
		{
			allGoodsList = GetShowGoodsList(null, Singleton<ShowBookMgr>.Instance.getShowBookList(), null);
		}
		else if (showType == 3)
		{
			allGoodsList = GetShowGoodsList(null, null, Singleton<ShowItemMgr>.Instance.GetStrengthGeneralItemList());
		}
	}

	/// <summary>
	/// Concatenates generals, then books, then items; a null or empty source adds nothing.
	/// </summary>
	private List<ShowGoods> GetShowGoodsList(List<ShowGeneral> gList, List<ShowBook> bookList, List<ShowItem> itemList)
	{
		List<ShowGoods> list = new List<ShowGoods>();
		if (gList != null && gList.Count > 0)
		{
			foreach (ShowGeneral g in gList)
			{
				list.Add(g);
			}
		}
		if (bookList != null && bookList.Count > 0)
		{
			foreach (ShowBook book in bookList)
			{
				list.Add(book);
			}
		}
		if (itemList != null && itemList.Count > 0)
		{
			foreach (ShowItem item in itemList)
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Same quality pattern as ChangeShowQualityImg with a second sprite set, quality 1 again
	/// serving as the fallback.
	/// </summary>
	private string ChangeGeneralShowQualityImg(int quality)
	{
		switch (quality)
		{
		case 1:
			return "link_10";
		case 4:
			return "link_11";
		case 2:
			return "link_15";
		case 3:
			return "link_13";
		case 5:
			return "link_12";
		default:
			return "link_10";
		}
	}

	private string ChangeItemShowQualityImg(int quality)
	{
		switch (quality)
		{
		case 1:
			return "link_16";
		case 4:
			return "link_6";
		case 2:
			return "link_9";
		case 3:
			return "link_8";
		case 5:
			return "link_7";
		default:
			return "link_16";
		}
	}

	/// <summary>
	/// Chooses the row filler by runtime type; a null goods matches no branch and leaves the row
	/// unchanged.
	/// </summary>
	private void SetPreobInfo(CmdTarget ob, ShowGoods goods)
	{
		if (goods is ShowItem)
		{
			SetItemPreobInfo(ob, (ShowItem)goods);
		}
		else if (goods is ShowGeneral)
		{
			SetGeneralPreobInfo(ob, (ShowGeneral)goods);
		}
		else if (goods is ShowBook)
		{
			SetBookPreobInfo(ob, (ShowBook)goods);
		}
	}

	private void SetGeneralPreobInfo(CmdTarget ob, ShowGeneral general)
	{
		Sprite cmdTarget = ob.GetCmdTarget<Sprite>("BookImg ( Sprite )");
		cmdTarget.OnSetUIAtlas(imgs.GetComponent<UIAtlas>());
		cmdTarget.OnSetSprite(general.portrait);
		IAtlas.Sprite sprite = imgs.GetComponent<UIAtlas>().GetSprite(general.portrait);
		// The icon is drawn at 60% of the sprite's outer size, e.g. 100 by 120 becomes 60 by 72.
		cmdTarget.OnSetScale(sprite.outer.width * 0.6f, sprite.outer.height * 0.6f);
		ob.GetCmdTarget<Label>("BookLevel").Text = general.level.ToString();
		ob.GetCmdTarget<Label>("BookExp").Text = general.exp.ToString();
		ob.GetCmdTarget<Label>("BookName").Text = general.name;
		SetGeneralFlag(general, ob);
	}

	private void SetBookPreobInfo(CmdTarget ob, ShowBook book)
	{
		Sprite cmdTarget = ob.GetCmdTarget<Sprite>("BookImg ( Sprite )");
		cmdTarget.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>());
		cmdTarget.OnSetSprite(book.icon);
		IAtlas.Sprite sprite = itemImgs.GetComponent<UIAtlas>().GetSprite(book.icon);
		cmdTarget.OnSetScale(sprite.outer.width * 0.6f, sprite.outer.height * 0.6f);
		ob.GetCmdTarget<Label>("BookLevel").Text = book.Level.ToString();
		ob.GetCmdTarget<Label>("BookExp").Text = book.Exp.ToString();
		ob.GetCmdTarget<Label>("BookName").Text = book.name;
		SetBookFlag(book, ob);
	}

	private void SetItemPreobInfo(CmdTarget ob, ShowItem item)
	{
		Sprite cmdTarget = ob.GetCmdTarget<Sprite>("BookImg ( Sprite )");
		cmdTarget.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>());
		cmdTarget.OnSetSprite(item.icon);
		IAtlas.Sprite sprite = itemImgs.GetComponent<UIAtlas>().GetSprite(item.icon);
		cmdTarget.OnSetScale(sprite.outer.width * 0.6f, sprite.outer.height * 0.6f);
		// Items carry no level or experience, so those labels are cleared instead of left from a
		// reused row.
		ob.GetCmdTarget<Label>("BookLevel").Text = string.Empty;
		ob.GetCmdTarget<Label>("BookExp").Text = string.Empty;
		ob.GetCmdTarget<Label>("BookName").Text = item.name;
		SetItemFlag(item, ob);
	}

	/// <summary>
	/// The choose flag mirrors bookIds, so it must be refreshed after every change to that list.
	/// </summary>
	public void SetBookFlag(ShowBook g, CmdTarget p)
	{
		if (bookIds.Contains(g.gameId))
		{
			p.SendMsg("ChooseFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
		}
		else
		{
			p.SendMsg("ChooseFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
		}
	}

	public void SetGeneralFlag(ShowGeneral g, CmdTarget p)
	{
		if (viceGeneralIds.Contains(g.gameId))
		{
			p.SendMsg("ChooseFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
		}
		else
		{
			p.SendMsg("ChooseFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
		}
	}

	private void SetItemFlag(ShowItem item, CmdTarget p)
	{
		if (itemIds.ContainsKey(item.gameId))
		{
			p.SendMsg("ChooseFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
		}
		else
		{
			p.SendMsg("ChooseFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
		}
	}

	/// <summary>
	/// Only the panel for the current page parity is searched, and rows are named by game id in
	/// ShowGoods, so a book not on the shown page is skipped without error.
	/// </summary>
	public void refreshOneBook(int id)
	{
		ShowBook showBookById = Singleton<ShowBookMgr>.Instance.getShowBookById(id);
		if (showBookById == null)
		{
			return;
		}
		int num = listView.CurPage % 2;
		CmdTarget cmdTarget = GetCmdTarget("Panel/" + num);
		if (cmdTarget == null)
		{
			return;
		}
		CmdTarget cmdTarget2 = cmdTarget.GetCmdTarget(id.ToString());
		if (cmdTarget2 != null)
		{
			SetPreobInfo(cmdTarget2, showBookById);
		}
	}

	public void refreshOneGeneral(int generalId)
	{
		ShowGeneral showGeneralById = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(generalId);
		if (showGeneralById == null)
		{
			return;
		}
		int num = listView.CurPage % 2;
		CmdTarget cmdTarget = GetCmdTarget("Panel/" + num);
		if (cmdTarget == null)
		{
			return;
		}
		CmdTarget cmdTarget2 = cmdTarget.GetCmdTarget(generalId.ToString());
		if (cmdTarget2 != null)
		{
			SetPreobInfo(cmdTarget2, showGeneralById);
		}
	}

	/// <summary>
	/// Unlike the book and general versions there is no null check, but a null item matches none of
	/// the type tests in SetPreobInfo, so nothing changes.
	/// </summary>
	public void RefreshOneItem(int itemId)
	{
		ShowItem showItemById = Singleton<ShowItemMgr>.Instance.getShowItemById(itemId);
		int num = listView.CurPage % 2;
		CmdTarget cmdTarget = GetCmdTarget("Panel/" + num);
		if (cmdTarget != null)
		{
			CmdTarget cmdTarget2 = cmdTarget.GetCmdTarget(itemId.ToString());
			if (cmdTarget2 != null)
			{
				SetPreobInfo(cmdTarget2, showItemById);
			}
		}
	}

	/// <summary>
	/// Stores pre-strengthen values. Skill X and Y are computed only when the skill description
	/// contains that letter, and otherwise stay 0.
	/// </summary>
	private void setGeneralBasicInfo(ShowGeneral general)
	{
		oldScore = UtilFormula.calcGeneralFightCapability(general.level, general.quality, 0, 0);
		oldLevel = general.level;
		oldLife = general.maxlife;
		oldCash = Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash;
		oldSkillX = 0.0;
		oldSkillY = 0.0;
		string desc = Singleton<LoadObjectMgr>.Instance.GetObjectData<SkillData>(general.skill.classId).Desc;
		if (desc.Contains("X"))
		{
			oldSkillX = UtilFormula.calcSkillEffectX(general.skill.classId, general.quality, general.BasicAttackEffect, general.level);
		}
		if (desc.Contains("Y"))
		{
			oldSkillY = UtilFormula.calcSkillEffectY(general.skill.classId, general.quality, general.BasicAttackEffect, general.level);
		}
	}

	/// <summary>
	/// With exp 0 it shows the current stats; otherwise it previews the gain. Example: level 10,
	/// max 30 and CalcAddLevel 3 give "10", a green "+ 3", then "/30". Every caller here passes 0
	/// for attack and life, so exp alone sets canStength.
	/// </summary>
	private void SetExtraInfo(ShowGeneral general, int exp, int attack, int life)
	{
		int num = 0;
		if (exp == 0)
		{
			SendMsg("Level", UICtlMsg.CM_SET_TEXT, general.level + "/" + general.maxLevel);
			// MAX appears only at the level cap for the current star and quality and with the bar
			// already full.
			if (general.level == Singleton<GeneralEvolutionMgr>.Instance.GetMaxLevelByStarAndQuality(general.star, general.quality) && general.exp >= general.expToNextLevel)
			{
				SendMsg("Exp", UICtlMsg.CM_SET_TEXT, "MAX");
				SendMsg("Exp_pgsb", UICtlMsg.SLM_SET_VALUE, 1f);
			}
			else
			{
				SendMsg("Exp", UICtlMsg.CM_SET_TEXT, general.exp + "/" + general.expToNextLevel);
				// Fraction of the current level, e.g. 45 of 90 gives 0.5.
				SendMsg("Exp_pgsb", UICtlMsg.SLM_SET_VALUE, (float)general.exp / (float)general.expToNextLevel);
			}
			SendMsg("Life", UICtlMsg.CM_SET_TEXT, general.maxlife.ToString());
			int num2 = UtilFormula.calcGeneralFightCapability(general.level, general.quality, 0, 0);
			SendMsg("Score", UICtlMsg.CM_SET_TEXT, num2.ToString());
			SendMsg("SkillDesc", UICtlMsg.CM_SET_TEXT, general.skill.desc);
		}
		else
		{
			num = Singleton<GeneralStrengthMgr>.Instance.CalcAddLevel(general, exp);
			SendMsg("Level", UICtlMsg.CM_SET_TEXT, general.level + "[00FF00] + " + num + "[-]/" + general.maxLevel);
			int num3 = Singleton<GeneralStrengthMgr>.Instance.calcLeftExpAfterStrength(general, exp, num);
			int num4 = Singleton<GeneralStrengthMgr>.Instance.CalcNeedExpForNextLevel(general, num);
			// Same cap test as above, using the projected level and the experience left over after
			// the gain.
			if (num + general.level >= Singleton<GeneralEvolutionMgr>.Instance.GetMaxLevelByStarAndQuality(general.star, general.quality) && num3 >= num4)
			{
				SendMsg("Exp", UICtlMsg.CM_SET_TEXT, "MAX");
				SendMsg("Exp_pgsb", UICtlMsg.SLM_SET_VALUE, 1f);
			}
			else
			{
				SendMsg("Exp", UICtlMsg.CM_SET_TEXT, num3 + "/" + num4);
				SendMsg("Exp_pgsb", UICtlMsg.SLM_SET_VALUE, (float)num3 / (float)num4);
			}
			int num5 = UtilFormula.calcGeneralLife(general.level + num, general.star, general.BasicLifeEffect);
			// The life gain is the formula life at the projected level minus the current max life.
			SendMsg("Life", UICtlMsg.CM_SET_TEXT, general.maxlife + "[00FF00] + " + (num5 - general.maxlife) + "[-]");
			int num6 = UtilFormula.calcGeneralFightCapability(general.level, general.quality, 0, 0);
			int num7 = UtilFormula.calcGeneralFightCapability(general.level + num, general.quality, 0, 0);
			SendMsg("Score", UICtlMsg.CM_SET_TEXT, num6 + "[00FF00] + " + (num7 - num6) + "[-]");
			SgmrzGeneral generalById = Singleton<GeneralMgr>.Instance.getGeneralById(general.gameId);
			SendMsg("SkillDesc", UICtlMsg.CM_SET_TEXT, GlobalFunction.GetGeneralSkillDesc(generalById, num, generalById.GetQuality()));
		}
		SendMsg("Cash", UICtlMsg.CM_SET_TEXT, needCash + "/" + Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash);
		SendMsg("TotalExp", UICtlMsg.CM_SET_TEXT, exp.ToString());
		if (exp == 0 && attack == 0 && life == 0)
		{
			SendMsg("PlayerInfo/Strength ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
			canStength = false;
			HideStrengthAni(null);
		}
		else
		{
			SendMsg("PlayerInfo/Strength ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
			canStength = true;
			CanStrengthAni();
		}
		// Tips depend on the values just set, so they are rebuilt after every preview.
		dealWithShowTips();
	}

	/// <summary>
	/// The clicked button was renamed to the game id by ShowGoods, so param is that id. The id is
	/// tried as a general first, then as a book, and otherwise passed to the item path.
	/// </summary>
	public CtlMsgObject OnObjectClick(object param, object paramEx)
	{
		if (listView.IsMoving)
		{
			return null;
		}
		isAutoSelect = false;
		int id = int.Parse(param.ToString());
		// The row must exist on the current panel; a click arriving for another page is ignored.
		CmdTarget cmdTarget = GetCmdTarget($"Panel/{listView.CurPage % 2}/{id}");
		if (cmdTarget == null)
		{
			return null;
		}
		ShowGeneral showGeneralById = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(id);
		if (showGeneralById == null)
		{
			ShowBook showBookById = Singleton<ShowBookMgr>.Instance.getShowBookById(id);
			if (showBookById != null)
			{
				UseBookStrength(showBookById);
			}
			else
			{
				UseItemStrength(id);
			}
			return null;
		}
		if (showGeneralById.gameId == mainGeneralId)
		{
			GlobalFunction.Prompt("正在强化的武将不能添加！");
			return null;
		}
		ShowGeneral showGeneralById2 = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		StringBuilder stringBuilder = new StringBuilder();
		// Eligibility is checked before both adding and removing, so an ineligible main general
		// also blocks deselecting.
		if (!Singleton<GeneralStrengthMgr>.Instance.MainGeneralCanStrength(showGeneralById2, stringBuilder))
		{
			if (stringBuilder.Length != 0)
			{
				GlobalFunction.Prompt(stringBuilder.ToString());
			}
			return null;
		}
		// The cost comes from the vice general's level and applies only when adding.
		int num = UtilFormula.calcGeneralStrengthNeedCash(showGeneralById.level);
		if (viceGeneralIds.Contains(showGeneralById.gameId))
		{
			RemoveViceGeneral(showGeneralById.gameId);
		}
		else
		{
			if (showGeneralById.isLock || showGeneralById.combatGeneral)
			{
				Singleton<LogManager>.Instance.Log("武将被锁定或参战状态！");
				GlobalFunction.Prompt("参战或被锁定的武将不能添加！");
				return null;
			}
			// Adding is refused when the new cost would exceed cash; an equal amount is allowed.
			if (needCash + num > Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash)
			{
				GlobalFunction.ShowAddCash();
				Singleton<LogManager>.Instance.Log("粮草不足");
				return null;
			}
			// Only a warning: the general is still added even when experience already exceeds the
			// capacity.
			if (totalExp > canAddExp)
			{
				GlobalFunction.Prompt("武将强化经验已满");
			}
			AddViceGeneral(showGeneralById.gameId);
		}
		UpdateInfo();
		return null;
	}

	/// <summary>
	/// Same toggle rules as vice generals, with the cost taken from the book level.
	/// </summary>
	public void UseBookStrength(ShowBook book)
	{
		ShowGeneral showGeneralById = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		StringBuilder stringBuilder = new StringBuilder();
		if (!Singleton<GeneralStrengthMgr>.Instance.MainGeneralCanStrength(showGeneralById, stringBuilder))
		{
			if (stringBuilder.Length != 0)
			{
				GlobalFunction.Prompt(stringBuilder.ToString());
			}
			return;
		}
		else if (bookIds.Contains(book.gameId))
		{
			RemoveBook(book.gameId);
		}
		else
		{
			int num = needCash + UtilFormula.calcGeneralStrengthNeedCash(book.Level);
			if (num > Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash)
			{
				GlobalFunction.ShowAddCash();
				Singleton<LogManager>.Instance.Log("粮草不足");
				return;
			}
			else
			{
				if (totalExp > canAddExp)
				{
					GlobalFunction.Prompt("武将强化经验已满");
				}
				AddBook(book.gameId);
			}
		}
		UpdateInfo();
	}

	/// <summary>
	/// Selected items are toggled off directly. For unselected items, more than one owned opens an
	/// amount input whose confirm calls CfmAddItem; exactly one adds it at once.
	/// </summary>
	private void UseItemStrength(int id)
	{
		ShowItem showItemById = Singleton<ShowItemMgr>.Instance.getShowItemById(id);
		if (showItemById != null)
		{
			if (itemIds.ContainsKey(showItemById.gameId))
			{
				RemoveItem(showItemById.gameId);
				UpdateInfo();
			}
			else
			{
				Hashtable hashtable = new Hashtable();
				hashtable["item"] = showItemById;
				hashtable["maxNum"] = showItemById.num;
				if (showItemById.num > 1)
				{
					GlobalFunction.ShowCfmWithInputDlg("请输入要提交的数量", CfmAddItem, hashtable);
				}
				else
				{
					hashtable["num"] = showItemById.num;
					CfmAddItem(hashtable);
				}
			}
		}
	}

	/// <summary>
	/// An amount of 0 does nothing; the capacity warning is shown only for items that add
	/// experience.
	/// </summary>
	public void CfmAddItem(Hashtable table)
	{
		ShowItem showItem = (ShowItem)table["item"];
		int num = (int)table["num"];
		if (num != 0)
		{
			if (totalExp > canAddExp && Singleton<GeneralStrengthMgr>.Instance.IsAddExpItem(showItem))
			{
				GlobalFunction.Prompt("武将强化经验已满");
			}
			AddItem(showItem.gameId, num);
			UpdateInfo();
		}
	}

	/// <summary>
	/// Total number of selected item units across all ids.
	/// </summary>
	private int CalcItemAmount()
	{
		int num = 0;
		foreach (KeyValuePair<int, int> itemId in itemIds)
		{
			num += itemId.Value;
		}
		return num;
	}

	/// <summary>
	/// The id is added before refreshOneGeneral so the row flag shows as selected. Totals change
	/// only when both generals are found.
	/// </summary>
	private void AddViceGeneral(int id)
	{
		viceGeneralIds.Add(id);
		refreshOneGeneral(id);
		ShowGeneral showGeneralById = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(id);
		ShowGeneral showGeneralById2 = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		if (showGeneralById != null && showGeneralById2 != null)
		{
			int num = Singleton<GeneralStrengthMgr>.Instance.CalcViceGeneralExp(showGeneralById2, showGeneralById);
			totalExp += num;
			needCash += UtilFormula.calcGeneralStrengthNeedCash(showGeneralById.level);
		}
	}

	/// <summary>
	/// Mirror of AddViceGeneral; when either lookup fails, the list changes but totalExp and
	/// needCash do not.
	/// </summary>
	private void RemoveViceGeneral(int id)
	{
		viceGeneralIds.Remove(id);
		refreshOneGeneral(id);
		ShowGeneral showGeneralById = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(id);
		ShowGeneral showGeneralById2 = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		if (showGeneralById != null && showGeneralById2 != null)
		{
			int num = Singleton<GeneralStrengthMgr>.Instance.CalcViceGeneralExp(showGeneralById2, showGeneralById);
			totalExp -= num;
			needCash -= UtilFormula.calcGeneralStrengthNeedCash(showGeneralById.level);
		}
	}

	private void AddBook(int id)
	{
		bookIds.Add(id);
		refreshOneBook(id);
		ShowBook showBookById = Singleton<ShowBookMgr>.Instance.getShowBookById(id);
		ShowGeneral showGeneralById = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		if (showBookById != null && showGeneralById != null)
		{
			int exp = showBookById.Exp;
			totalExp += exp;
			needCash += UtilFormula.calcGeneralStrengthNeedCash(showBookById.Level);
		}
		// Notifies the guide after a book is selected, so its next step can advance.
		Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsSelectViceGeneral2();
		Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsSelectViceGeneral1();
	}

	private void RemoveBook(int id)
	{
		bookIds.Remove(id);
		refreshOneBook(id);
		ShowBook showBookById = Singleton<ShowBookMgr>.Instance.getShowBookById(id);
		ShowGeneral showGeneralById = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		if (showBookById != null && showGeneralById != null)
		{
			int exp = showBookById.Exp;
			totalExp -= exp;
			needCash -= UtilFormula.calcGeneralStrengthNeedCash(showBookById.Level);
		}
	}

	/// <summary>
	/// Replaces any earlier amount for the id. Experience is the per-unit value times num, e.g. 50
	/// × 4 = 200; items never add to needCash.
	/// </summary>
	private void AddItem(int id, int num)
	{
		itemIds[id] = num;
		RefreshOneItem(id);
		ShowItem showItemById = Singleton<ShowItemMgr>.Instance.getShowItemById(id);
		if (showItemById != null && Singleton<GeneralStrengthMgr>.Instance.IsAddExpItem(showItemById))
		{
			totalExp += Singleton<GeneralStrengthMgr>.Instance.GetItemAddExp(showItemById) * num;
		}
	}

	/// <summary>
	/// Uses the stored amount so the subtraction matches what AddItem added.
	/// </summary>
	private void RemoveItem(int id)
	{
		if (itemIds.ContainsKey(id))
		{
			int num = itemIds[id];
			itemIds.Remove(id);
			RefreshOneItem(id);
			ShowItem showItemById = Singleton<ShowItemMgr>.Instance.getShowItemById(id);
			if (showItemById != null && Singleton<GeneralStrengthMgr>.Instance.IsAddExpItem(showItemById))
			{
				totalExp -= Singleton<GeneralStrengthMgr>.Instance.GetItemAddExp(showItemById) * num;
			}
		}
	}

	/// <summary>
	/// The displayed experience may be raised by MiBaoMgr, and that adjusted value, not totalExp,
	/// decides canStength and the preview.
	/// </summary>
	private void UpdateInfo()
	{
		if (viceGeneralIds == null || itemIds == null || bookIds == null)
		{
			return;
		}
		ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		if (general == null)
		{
			return;
		}
		int num = totalExp;
		num = Singleton<MiBaoMgr>.Instance.TryToAddGeneralExp(num);
		SetExtraInfo(general, num, 0, 0);
	}

	/// <summary>
	/// Only rebuilds the list and row count; selections are kept.
	/// </summary>
	public void HookMsgRemoveGoods(int msgNo)
	{
		if (Visibled)
		{
			GetShowGoodsListByType();
			listView.PreobTotalNum = allGoodsList.Count;
		}
	}

	public void HookAddBook(int msgNo)
	{
		if (Visibled)
		{
			UpdateDlgInfo();
		}
	}

	public void HookMsgUpdateAllGeneral(int msgNo)
	{
		if (Visibled)
		{
			UpdateDlgInfo();
		}
	}

	/// <summary>
	/// Keeps the cost before the slash and replaces the cash after it; "300/1200" with cash now 900
	/// becomes "300/900".
	/// </summary>
	public void HookMsgUpdatePlayerInfo(int msgNo)
	{
		if (!Visibled)
		{
			return;
		}
		string value = SendMsg("Cash", UICtlMsg.CM_GET_TEXT, 0).GetValue<string>();
		string[] array = value.Split('/');
		SendMsg("Cash", UICtlMsg.CM_SET_TEXT, array[0] + "/" + Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash);
	}

	/// <summary>
	/// Item changes only matter while the item tab is shown.
	/// </summary>
	public void HookMsgItemInfo(int msgNo)
	{
		if (Visibled && showType == 3)
		{
			UpdateDlgInfo();
		}
	}

	/// <summary>
	/// Selections are cleared with refresh first so totals and flags return to zero before the list
	/// is rebuilt and the preview updated.
	/// </summary>
	private void UpdateDlgInfo()
	{
		RemoveAllViceGeneral(true);
		GetShowGoodsListByType();
		listView.PreobTotalNum = allGoodsList.Count;
		UpdateInfo();
	}

	/// <summary>
	/// paramEx is the group index, which doubles as the goods type 1, 2 or 3.
	/// </summary>
	public CtlMsgObject OnShowTypeBtn(object param, object paramEx)
	{
		int num = int.Parse(paramEx.ToString());
		if (showType == num)
		{
			return null;
		}
		string btnNameByType = GetBtnNameByType(showType);
		showType = num;
		TweenSelect(GetBtnNameByType(showType), -30f, -1f);
		if (btnNameByType != string.Empty)
		{
			TweenSelect(btnNameByType, 30f, 0f);
		}
		GetShowGoodsListByType();
		UpdateDlgInfo();
		return null;
	}

	/// <summary>
	/// Greedy auto-selection in list order, which stops at the first good that cannot be afforded
	/// or once capacity is reached. Generals stop when the new cost reaches cash, books only when
	/// it exceeds it. With cash 1000 and needCash 800, a general costing 200 stops the loop but a
	/// book costing 200 is added. Items are never auto-selected.
	/// </summary>
	public CtlMsgObject OnSelectBtn(object param, object paramEx)
	{
		Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsSelectViceAuto();
		RemoveAllViceGeneral(true);
		if (allGoodsList != null && allGoodsList.Count != 0)
		{
			if (totalExp >= canAddExp)
			{
				GlobalFunction.Prompt("武将经验已满，请先进行进化", 2);
				return null;
			}
			foreach (ShowGoods allGoods in allGoodsList)
			{
				int gameId = allGoods.gameId;
				if (allGoods is ShowGeneral)
				{
					if (viceGeneralIds.Contains(gameId))
					{
						continue;
					}
					ShowGeneral showGeneral = (ShowGeneral)allGoods;
					int value = UtilFormula.calcGeneralStrengthNeedCash(showGeneral.level);
					if (needCash + value >= Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash)
					{
						break;
					}
					AddViceGeneral(gameId);
				}
				else if (allGoods is ShowBook)
				{
					if (bookIds.Contains(gameId))
					{
						continue;
					}
					ShowBook showBook = (ShowBook)allGoods;
					int value2 = needCash + UtilFormula.calcGeneralStrengthNeedCash(showBook.Level);
					if (value2 > Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash)
					{
						break;
					}
					AddBook(gameId);
				}
				if (totalExp >= canAddExp)
				{
					break;
				}
			}
			// When nothing with a cost was selected, the add-cash dialog opens instead of
			// switching the buttons.
			if (needCash == 0)
			{
				GlobalFunction.ShowAddCash();
				return null;
			}
			isAutoSelect = true;
			UpdateInfo();
			SendMsg("SelectBtn", UICtlMsg.CM_SET_VISIBLED, false);
			SendMsg("UnselectBtn", UICtlMsg.CM_SET_VISIBLED, true);
			return null;
		}
		return null;
	}

	public CtlMsgObject OnUnSelectBtn(object param, object paramEx)
	{
		RemoveAllViceGeneral(true);
		isAutoSelect = false;
		UpdateInfo();
		SendMsg("SelectBtn", UICtlMsg.CM_SET_VISIBLED, true);
		SendMsg("UnselectBtn", UICtlMsg.CM_SET_VISIBLED, false);
		return null;
	}

	public CtlMsgObject OnGetBtnName(object param, object paramEx)
	{
		if (param == null)
		{
			return null;
		}
		string data = param.ToString();
		return CtlMsgObject.Create(data);
	}

	/// <summary>
	/// Returns the first listed good whose id is neither a selected general nor a selected book;
	/// itemIds is not checked.
	/// </summary>
	public CtlMsgObject OnGetViceId(object param, object paramEx)
	{
		foreach (ShowGoods allGoods in allGoodsList)
		{
			int gameId = allGoods.gameId;
			if (!viceGeneralIds.Contains(gameId) && !bookIds.Contains(gameId))
			{
				return CtlMsgObject.Create(gameId.ToString());
			}
		}
		return null;
	}

	/// <summary>
	/// An update to the main general recomputes its capacity; any other id refreshes the current
	/// page only when its type matches the shown tab.
	/// </summary>
	public void UpdateGeneral(Hashtable table)
	{
		int num = (int)table["id"];
		if (num == mainGeneralId)
		{
			ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
			canAddExp = Singleton<GeneralStrengthMgr>.Instance.CalcGeneralCanAddExp(general);
			UpdateInfo();
			return;
		}
		int num2 = (int)table["type"];
		if (showType == num2)
		{
			ShowGoods(listView.CurPage);
			UpdateInfo();
		}
	}

	private void PlaySound()
	{
		if ((bool)Singleton<SoundMgr>.Instance.FindAudioClip("general-strength"))
		{
			Singleton<SoundMgr>.Instance.PlaySound("general-strength");
		}
	}

	/// <summary>
	/// Hides the loading dialog shown by SendStrengthCmd, then shows the outcome and plays the
	/// sound.
	/// </summary>
	public void StrengthResult(int type)
	{
		GlobalFunction.HideLoadingDlg("GeneralStrengthDlg");
		ShowStrengthResult(type);
		PlaySound();
	}

	private void ShowStrengthResult(int type)
	{
		// Types 0, 1 and 2 choose the result sprite; any other type keeps the current sprite.
		if (type == 0)
		{
			SendMsg("q ( Sprite )", UICtlMsg.SPM_SET_SPRITE, "slc_q");
		}
		else if (type == 1)
		{
			SendMsg("q ( Sprite )", UICtlMsg.SPM_SET_SPRITE, "link_2");
		}
		else if (type == 2)
		{
			SendMsg("q ( Sprite )", UICtlMsg.SPM_SET_SPRITE, "link_1");
		}
		CmdTarget cmdTarget = GetCmdTarget("q ( Sprite )");
		cmdTarget.Visibled = true;
		if ((bool)tipImg)
		{
			// Rises from y -80 to 100 over one second; OnMoveFinish restores the start position.
			tipImg.from = new Vector2(-255f, -80f);
			tipImg.to = new Vector2(-255f, 100f);
			tipImg.duration = 1f;
			tipImg.Reset();
			tipImg.Play(true);
		}
		ShowGeneral mainShowGeneral = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		// Selections are dropped without row refresh, and capacity is recomputed from the updated
		// general.
		totalExp = 0;
		canAddExp = Singleton<GeneralStrengthMgr>.Instance.CalcGeneralCanAddExp(mainShowGeneral);
		viceGeneralIds.Clear();
		bookIds.Clear();
		itemIds.Clear();
		needCash = 0;
		SetExtraInfo(mainShowGeneral, 0, 0, 0);
		SendMsg("SelectBtn", UICtlMsg.CM_SET_VISIBLED, true);
		SendMsg("UnselectBtn", UICtlMsg.CM_SET_VISIBLED, false);
		int newScore = UtilFormula.calcGeneralFightCapability(mainShowGeneral.level, mainShowGeneral.quality, 0, 0);
		int newLevel = mainShowGeneral.level;
		int newLife = mainShowGeneral.maxlife;
		int newCash = Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash;
		double newSkillX = 0.0;
		double newSkillY = 0.0;
		string skillDesc = Singleton<LoadObjectMgr>.Instance.GetObjectData<SkillData>(mainShowGeneral.skill.classId).Desc;
		if (skillDesc.Contains("X"))
		{
			newSkillX = UtilFormula.calcSkillEffectX(mainShowGeneral.skill.classId, mainShowGeneral.quality, mainShowGeneral.BasicAttackEffect, mainShowGeneral.level);
		}
		if (skillDesc.Contains("Y"))
		{
			newSkillY = UtilFormula.calcSkillEffectY(mainShowGeneral.skill.classId, mainShowGeneral.quality, mainShowGeneral.BasicAttackEffect, mainShowGeneral.level);
		}
		Label score = GetCmdTarget<Label>("Score");
		// Stats animate only when they rose; the cash tween always runs, from the snapshot to the
		// current cash.
		if (score != null && newScore > oldScore)
		{
			TweenNumber tweenNumber = TweenNumber.Begin(score.gameObject, 0.8f, oldScore, newScore);
			tweenNumber.onUpdateNumber = delegate(float factor, object from, object to)
			{
				score.Text = "[00FF00]" + (int)Mathf.Lerp((int)from, (int)to, factor) + "[-]";
			};
			tweenNumber.onFinished = delegate
			{
				score.TweenUIAlpha(new TweenParam<float>(0f, 1f, 0.2f, 0f, delegate
				{
					score.Text = newScore.ToString();
				}));
			};
		}
		Label level = GetCmdTarget<Label>("Level");
		if (level != null && newLevel > oldLevel)
		{
			TweenNumber tweenNumber2 = TweenNumber.Begin(level.gameObject, 0.8f, oldLevel, newLevel);
			tweenNumber2.onUpdateNumber = delegate(float factor, object from, object to)
			{
				level.Text = "[00FF00]" + (int)Mathf.Lerp((int)from, (int)to, factor) + "[-]";
			};
			tweenNumber2.onFinished = delegate
			{
				level.TweenUIAlpha(new TweenParam<float>(0f, 1f, 0.2f, 0f, delegate
				{
					level.Text = newLevel + "/" + mainShowGeneral.maxLevel;
				}));
			};
		}
		Label life = GetCmdTarget<Label>("Life");
		if (life != null && newLife > oldLife)
		{
			TweenNumber tweenNumber3 = TweenNumber.Begin(life.gameObject, 0.8f, oldLife, newLife);
			tweenNumber3.onUpdateNumber = delegate(float factor, object from, object to)
			{
				life.Text = "[00FF00]" + (int)Mathf.Lerp((int)from, (int)to, factor) + "[-]";
			};
			tweenNumber3.onFinished = delegate
			{
				life.TweenUIAlpha(new TweenParam<float>(0f, 1f, 0.2f, 0f, delegate
				{
					life.Text = newLife.ToString();
				}));
			};
		}
		Label Cash = GetCmdTarget<Label>("Cash");
		if (Cash != null)
		{
			TweenNumber tweenNumber4 = TweenNumber.Begin(Cash.gameObject, 0.8f, oldCash, newCash);
			tweenNumber4.onUpdateNumber = delegate(float factor, object from, object to)
			{
				Cash.Text = ((int)Mathf.Lerp((int)from, (int)to, factor)).ToString();
			};
			tweenNumber4.onFinished = delegate
			{
				Cash.TweenUIAlpha(new TweenParam<float>(0f, 1f, 0.2f, 0f, delegate
				{
					Cash.Text = "0/" + Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash;
				}));
			};
		}
		// The tween runs from 0 to the larger gain only to drive the factor; each placeholder that
		// grew is interpolated from old to new, e.g. X 12 to 15 at factor 0.5 shows 13.
		double num = newSkillX - oldSkillX;
		double num2 = newSkillY - oldSkillY;
		double num3 = Math.Max(num, num2);
		if (num3 > 0.0)
		{
			Label skilldesc = GetCmdTarget<Label>("SkillDesc");
			if (skilldesc != null)
			{
				TweenNumber tweenNumber5 = TweenNumber.Begin(skilldesc.gameObject, 0.8f, 0.0, num3);
				tweenNumber5.onUpdateNumber = delegate(float factor, object from, object to)
				{
					string text = skillDesc;
					if (num > 0.0)
					{
						string str = "[00FF00]" + (int)Mathf.Lerp((float)oldSkillX, (float)newSkillX, factor) + "[-]";
						text = text.Replace("X", str);
					}
					else
					{
						string str2 = oldSkillX.ToString();
						text = text.Replace("X", str2);
					}
					if (num2 > 0.0)
					{
						string str3 = "[00FF00]" + ((int)Mathf.Lerp((float)oldSkillY, (float)newSkillY, factor)).ToString() + "[-]";
						text = text.Replace("Y", str3);
					}
					else
					{
						string str4 = oldSkillY.ToString();
						text = text.Replace("Y", str4);
					}
					skilldesc.Text = text;
				};
				tweenNumber5.onFinished = delegate
				{
					skilldesc.TweenUIAlpha(new TweenParam<float>(0f, 1f, 0.2f, 0f, delegate
					{
						skilldesc.Text = mainShowGeneral.skill.desc;
						// A new snapshot is taken after the animation so the next strengthen
						// compares against current values.
						setGeneralBasicInfo(mainShowGeneral);
					}));
				};
			}
		}
	}

	private void OnMoveFinish(UITweener t)
	{
		CmdTarget cmdTarget = GetCmdTarget("q ( Sprite )");
		cmdTarget.Visibled = false;
		tipImg.position = new Vector2(-255f, -80f);
	}

	/// <summary>
	/// Builds a row from the "bookInfo" template named by game id, at y = 98 - 118 × index, which
	/// gives 98, -20 and -138.
	/// </summary>
	private CmdTarget AddGoodsPreOb(ShowGoods g, CmdTarget p, int index)
	{
		CmdTarget cmdTarget = null;
		cmdTarget = CreateCmdTarget(g.gameId.ToString(), "bookInfo", p);
		cmdTarget.Pos = new Vector2(186f, (float)(98 - 118 * index));
		CmdTarget cmdTarget2 = cmdTarget.GetCmdTarget("BookBtn");
		if (cmdTarget2 != null)
		{
			cmdTarget2.name = g.gameId.ToString();
			// The inner button takes the id as its name, so OnObjectClick receives the id;
			// ListViewContent links the button to listView.
			cmdTarget.AddMsg(UICtlMsg.BN_CLICKED, null, OnObjectClick);
			cmdTarget2.AddComponent<ListViewContent>().listView = listView;
		}
		cmdTarget.Visibled = true;
		return cmdTarget;
	}

	/// <summary>
	/// Fills the panel for this page's parity by reusing its rows. Rows are first renamed to their
	/// index and their buttons to "BookBtn", so ids from the previous page cannot match lookups by
	/// id.
	/// </summary>
	public void ShowGoods(int curPage)
	{
		if (allGoodsList == null)
		{
			return;
		}
		SendMsg("groupBox", UICtlMsg.GBM_SETCHECK, showType);
		int showNumInPage = listView.ShowNumInPage;
		int num = curPage % 2;
		// First index is page × rows per page; page 2 shows goods 6 to 8.
		int num2 = curPage * showNumInPage;
		List<CmdTarget> value = null;
		if (PreobDict.ContainsKey(num))
		{
			value = PreobDict[num];
		}
		else
		{
			value = new List<CmdTarget>();
		}
		CmdTarget parent = GetCmdTarget("Panel/" + num);
		for (int i = 0; i < value.Count; i++)
		{
			CmdTarget cmdTarget = value[i];
			CmdTarget cmdTarget2 = cmdTarget.GetCmdTarget(cmdTarget.name);
			if (cmdTarget2 != null)
			{
				cmdTarget2.name = "BookBtn";
			}
			cmdTarget.name = i.ToString();
		}
		int num3 = num2;
		int j = 0;
		for (; num3 < Math.Min(num2 + showNumInPage, allGoodsList.Count); j++)
		{
			ShowGoods p = allGoodsList[num3];
			CmdTarget cmdTarget3 = null;
			if (value.Count > j)
			{
				cmdTarget3 = value[j];
				cmdTarget3.name = p.gameId.ToString();
				CmdTarget cmdTarget4 = cmdTarget3.GetCmdTarget("BookBtn");
				if (cmdTarget4 != null)
				{
					cmdTarget4.name = cmdTarget3.name;
				}
			}
			else
			{
				cmdTarget3 = AddGoodsPreOb(p, parent, j);
				value.Add(cmdTarget3);
			}
			cmdTarget3.Visibled = true;
			SetPreobInfo(cmdTarget3, p);
			num3++;
		}
		// A page after the first with no goods returns here, so its rows keep their old content
		// and visibility.
		if (j == 0 && curPage > 0)
		{
			return;
		}
		// Rows left over beyond the goods on this page are hidden rather than disposed, so they
		// can be reused.
		for (; j < value.Count; j++)
		{
			value[j].Visibled = false;
		}
		if (!PreobDict.ContainsKey(num))
		{
			PreobDict.Add(num, value);
		}
	}

	/// <summary>
	/// Shows star sprites 1 to 3 on the given row for a star count.
	/// </summary>
	public void ShowStar(int star, CmdTarget ob)
	{
		ob.SendMsg("Star1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, star >= 1);
		ob.SendMsg("Star2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, star >= 2);
		ob.SendMsg("Star3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, star >= 3);
	}

	/// <summary>
	/// Scrolling tip marquee that alternates two labels: each finished scroll starts the other
	/// label. With more than one tip it never picks the last one shown.
	/// </summary>
	private void StartTextAni(string tipName)
	{
		Label cmdTarget = GetCmdTarget<Label>($"TipPanel/{tipName}");
		if (cmdTarget == null)
		{
			return;
		}
		isStartTextAni = true;
		string text = string.Empty;
		if (canShowTips.Count == 0)
		{
			text = string.Empty;
			curshowTip = string.Empty;
		}
		else if (canShowTips.Count == 1)
		{
			curshowTip = canShowTips[0];
			text = TipsDict[curshowTip];
		}
		else if (canShowTips.Count > 1)
		{
			List<string> list = new List<string>(canShowTips);
			list.Remove(curshowTip);
			curshowTip = list[GlobalFunction.RandomNum(list.Count)];
			text = TipsDict[curshowTip];
		}
		cmdTarget.Text = text;
		// Width is estimated as characters × label size; end x is min(-180 - width, -180) and
		// duration (160 - end) / 40, so text moves 40 units per second. Ten characters at size 20
		// end at -380 after 13.5 seconds.
		float num = (float)text.Length * cmdTarget.Size.x;
		string nextName = string.Empty;
		// The next label is cleared so only one tip is visible at a time.
		nextName = ((!(tipName == "Tip1")) ? "Tip1" : "Tip2");
		Label nextTip = GetCmdTarget<Label>($"TipPanel/{nextName}");
		if (nextTip != null)
		{
			nextTip.Text = string.Empty;
		}
		float num2 = Math.Min(-180f - num, -180f);
		float duration = (160f - num2) / 40f;
		cmdTarget.TweenUIPosition(new TweenParam<Vector2>(new Vector2(160f, 0f), new Vector2(num2, 0f), duration, 0f, delegate
		{
			StartTextAni(nextName);
		}));
	}

	/// <summary>
	/// Chooses which tips may show from the current list, selections and cost, then starts the
	/// marquee if it is not already running.
	/// </summary>
	private void dealWithShowTips()
	{
		canShowTips.Clear();
		if (allGoodsList.Count == 0)
		{
			canShowTips.Add("noBook");
		}
		ShowGeneral general = Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(mainGeneralId);
		if (general.level == general.maxLevel && general.exp == general.expToNextLevel)
		{
			canShowTips.Add("canEvolution");
		}
		if (showType == 2 && bookIds.Count < allGoodsList.Count)
		{
			// On the book tab, the last book in the list serves as the cost check for the noCash
			// tip.
			ShowBook showBook = allGoodsList[allGoodsList.Count - 1] as ShowBook;
			if (UtilFormula.calcGeneralStrengthNeedCash(showBook.Level) + needCash > Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash)
			{
				canShowTips.Add("noCash");
			}
		}
		if (totalExp == 0)
		{
			// The prompt to use auto-select is shown only when no noCash or noBook tip applies.
			if (!canShowTips.Contains("noCash") && !canShowTips.Contains("noBook"))
			{
				canShowTips.Add("noOperator");
			}
		}
		else
		{
			canShowTips.Add("canStrength");
		}
		if (!isStartTextAni)
		{
			StartTextAni("Tip1");
		}
	}

	/// <summary>
	/// Requests the rotation atlas; the animation starts only once it is available, and Cleanup
	/// returns the atlas.
	/// </summary>
	private void CanStrengthAni()
	{
		Singleton<DynamicAtlasMgr>.Instance.ApplyFor("RotationAtlas", "GeneralStrengthDlg", delegate
		{
			StartCoroutine(CoroutineCanStrengthAni());
		}, delegate
		{
			Singleton<LogManager>.Instance.LogWarning("GeneralStrengthDlg 加载旋转图集失败");
		});
	}

	public IEnumerator CoroutineCanStrengthAni()
	{
		// Waits for the end of the frame before touching the sprite, so the atlas object can be
		// taken.
		yield return new WaitForEndOfFrame();
		CmdTarget magic = GetCmdTarget("PlayerInfo/Magic ( Sprite )");
		if (magic == null)
		{
			yield break;
		}
		GameObject atlasOb = Singleton<DynamicAtlasMgr>.Instance.Take("RotationAtlas");
		if ((bool)atlasOb)
		{
			DoCanStrengthAni(atlasOb, magic);
		}
	}

	public void DoCanStrengthAni(GameObject atlasOb, CmdTarget magic)
	{
		magic.GetComponent<UISprite>().atlas = atlasOb.GetComponent<UIAtlas>();
		UISpriteAnimation uISpriteAnimation = magic.GetComponent<UISpriteAnimation>();
		if (null == uISpriteAnimation)
		{
			uISpriteAnimation = magic.AddComponent<UISpriteAnimation>();
		}
		uISpriteAnimation.framesPerSecond = 8;
		magic.Visibled = true;
		// Keeps the timer id so HideStrengthAni or Cleanup can delete it; the timer itself calls
		// HideStrengthAni.
		aniTimerId = TimerUtil.SetTimer(1000, 0, HideStrengthAni, null);
	}

	/// <summary>
	/// Also called directly from SetExtraInfo with no selection, so it hides the animation whether
	/// or not a timer is running.
	/// </summary>
	public void HideStrengthAni(object state)
	{
		if (aniTimerId != -1)
		{
			TimerUtil.DeleteTimer(aniTimerId);
		}
		SendMsg("PlayerInfo/Magic ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
	}

	/// <summary>
	/// Hides the loading dialog even when the dialog is not visible, so a failed request cannot
	/// leave it on screen.
	/// </summary>
	public void HookStrengthFail(int msgNo)
	{
		GlobalFunction.HideLoadingDlg(base.name);
	}
}
