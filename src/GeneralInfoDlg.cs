/*
 * Shows one general's details in an embedded dialog and lets the user page through a list of
 * generals. SetInfo, called directly or through the GIF_SETINFO message, receives a table with the
 * list, the current general, the dialog to return to and whether actions are allowed.
 * SetGeneralInfo then finds the general's place in the list and sets the paging buttons, and
 * UpdateGeneralInfo fills the text, portrait, star and skill widgets. The Last and Next buttons
 * and horizontal drags move the index and repeat that path, and a message hook repaints while the
 * dialog is visible. Action buttons open other dialogs through coroutines that share the isOpening
 * flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.Communication;
using U2D.Util;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using System.Text;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.UITween;
using U2D.DesignPattern;

public class GeneralInfoDlg : EmbedDlg
{
	/// <summary>
	/// Minimum gap, in GetTime units, between two drag-triggered page turns; OnDrag compares it
	/// against startTime.
	/// </summary>
	private const long LASTTIME = 1;
	/// <summary>
	/// The general being displayed; the null checks in most handlers make every action do nothing
	/// until SetInfo supplies one.
	/// </summary>
	private ShowGeneral _general;
	/// <summary>
	/// Combat state as of the last refresh, so UpdateGeneralInfo can notice a switch into combat
	/// and prompt once.
	/// </summary>
	private bool isCombat;
	private List<ShowGeneral> showGeneralList;
	/// <summary>
	/// Position of _general within showGeneralList, as found by reference in SetGeneralInfo.
	/// </summary>
	private int indexInShow;
	/// <summary>
	/// Dialog that the Return button opens; only SetInfo sets it, so OnReturnBtn depends on SetInfo
	/// having run.
	/// </summary>
	private string returnDlg;
	/// <summary>
	/// Taken from the "operatorId" entry; while false, the evolution, strength, rest and combat
	/// buttons stay disabled.
	/// </summary>
	private bool canOperate;
	private GameObject imgs;
	private int _mainGeneralId;
	/// <summary>
	/// Set while a coroutine is opening another dialog, so repeated clicks during that open are
	/// ignored.
	/// </summary>
	private bool isOpening;
	/// <summary>
	/// Time of the last drag-triggered page turn.
	/// </summary>
	private long startTime;

	public GeneralInfoDlg(string name, CmdTarget parent)
		: base(name, parent)
	{
		// Handlers that yield while the next dialog opens are registered as coroutines; the others
		// return at once.
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "ReturnBtn", new UIMsgTransDelegate.CoroutineMsgFunc(OnReturnBtn));
		AddMsg(UICtlMsg.BN_CLICKED, "XiuZhanBtn",new UIMsgTransDelegate.MsgFunc(OnrestBtn));
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "EvolutionBtn", new UIMsgTransDelegate.CoroutineMsgFunc(OnEvolutionBtn));
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "StrengthBtn", new UIMsgTransDelegate.CoroutineMsgFunc(OnStrengthBtn));
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "CombatBtn", new UIMsgTransDelegate.CoroutineMsgFunc(OnCombatBtn));
		AddMsg(UICtlMsg.BN_CLICKED, "LastBtn", new UIMsgTransDelegate.MsgFunc(OnLastBtn));
		AddMsg(UICtlMsg.BN_CLICKED, "NextBtn", new UIMsgTransDelegate.MsgFunc(OnNextBtn));
		AddMsg(UICtlMsg.DLGS_ONDRAG, "BackImg ( Sprite )", new UIMsgTransDelegate.MsgFunc(OnDrag));
		AddMsg(UICtlMsg.GIF_SETINFO, "null", new UIMsgTransDelegate.MsgFunc(OnSetInfo));
		showGeneralList = new List<ShowGeneral>();
		// Repaints the current general when message 10168 arrives; Dispose removes it with an
		// equal delegate.
		MessageDispatcher.RegisterHook(10168, new MessageDispatcher.MessageHook(HookMsgUpdateGeneral));
	}

	public override void Dispose()
	{
		MessageDispatcher.UnregisterHook(10168, new MessageDispatcher.MessageHook(HookMsgUpdateGeneral));
		base.Dispose();
	}

	public override bool Create()
	{
		if (!base.Create())
		{
			return false;
		}
		// Atlas object that UpdateGeneralInfo assigns to the portrait sprite.
		imgs = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
		CmdTarget backImgTarget = GetCmdTarget("BackImg ( Sprite )");
		// The background gets a collider so that it can receive the drags handled by OnDrag.
		BoxCollider box = backImgTarget.AddComponent<BoxCollider>();
		box.size = new Vector3(1f,1f, 0f);
		box.center = new Vector3(0, 0, -0.0001f);
		AudioClipUtil.AddUISound("GeneralInfoDlg", "ReturnBtn", "button_click");
		AudioClipUtil.AddUISound("GeneralInfoDlg", "XiuZhanBtn", "button_click");
		AudioClipUtil.AddUISound("GeneralInfoDlg", "EvolutionBtn", "button_click");
		AudioClipUtil.AddUISound("GeneralInfoDlg", "StrengthBtn", "button_click");
		AudioClipUtil.AddUISound("GeneralInfoDlg", "CombatBtn", "button_click");
		AudioClipUtil.AddUISound("GeneralInfoDlg", "LastBtn", "button_click");
		AudioClipUtil.AddUISound("GeneralInfoDlg", "NextBtn", "button_click");
		UITweenUtil.AddButtonTween(GetCmdTarget("ReturnBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("XiuZhanBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("EvolutionBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("StrengthBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("CombatBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("LastBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("NextBtn"));
		CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));
		// Paging and action buttons start disabled; SetGeneralInfo and UpdateGeneralInfo enable
		// them once a general is known.
		SendMsg("LastBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
		SendMsg("NextBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
		SendMsg("XiuZhanBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
		SendMsg("CombatBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
		SendMsg("EvolutionBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
		SendMsg("StrengthBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
		// The guide managers run only after the opening tween completes.
		GlobalFunction.TweenOpenDlg(this, delegate
		{
			Singleton<GuideMgr>.Instance.GuideClickCombat();
			Singleton<GuideStrengthGeneralMgr>.Instance.GSGTryCLKStrengthBtn();
		}
		);
		return true;
	}

	public override void Cleanup( CtlContext ctx)
	{
		base.Cleanup( ctx);
	}

	/// <summary>
	/// Opens the combat settings dialog for a general not yet in combat. The general is sent only
	/// after the yield, when the target dialog is open.
	/// </summary>
	public IEnumerator OnCombatBtn(object param, object paramEx)
	{
		if(_general == null)
		{
			yield break;
		}
		if(_general.combatGeneral)
		{
			yield break;
		}
		Singleton<GuideMgr>.Instance.CSWhenClickCombat();
        yield return StartCoroutine(LoadUtil.OpenDlg("CombatGeneralSettingDlg", string.Empty));
        DlgMgr.SendMsg("CombatGeneralSettingDlg", null, 26, "SetCombatGenral", _general);
	}
	/// <summary>
	/// Sends an in-combat general to rest through GeneralMgr with argument 2; a missing or
	/// non-combat general is ignored.
	/// </summary>
	public CtlMsgObject OnrestBtn(object param, object paramEx)
	{
		if(_general == null || !_general.combatGeneral)
		{
			return null;
		}
		Singleton<GeneralMgr>.Instance.SetGeneralRest(_general, 2);
		return null;
	}

	/// <summary>
	/// Eligibility is checked before isOpening, so an ineligible general shows the reason that
	/// CanGeneralEvolution wrote into msg. The evolution dialog receives a table naming
	/// "SetGeneralInfo" with this general's gameId as its argument.
	/// </summary>
	public IEnumerator OnEvolutionBtn(object param, object paramEx)
	{
		if(_general == null)
		{
			yield break;
		}
		StringBuilder msg = new StringBuilder();
		if(!Singleton<GeneralEvolutionMgr>.Instance.CanGeneralEvolution(_general, msg))
		{
			GlobalFunction.Prompt(msg.ToString());
			yield break;
		}
		if(isOpening)
		{
			yield break;
		}
		isOpening = true;
		Hashtable exeInfo = new Hashtable();
		exeInfo["methodName"] = "SetGeneralInfo";
		exeInfo["param"] = _general.gameId;
		yield return StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralEvolutionDlg", exeInfo));
		isOpening = false;
	}

	/// <summary>
	/// Opens the general list for an in-combat general, then passes the current general to it once
	/// the list is open.
	/// </summary>
	public IEnumerator OnReplaceBtn(object param, object paramEx)
	{
		if(_general == null)
		{
			yield break;
		}
		if(!_general.combatGeneral)
		{
			yield break;
		}
		yield return StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralListDlg"));
        DlgMgr.SendMsg("GeneralListDlg", null, 26, "SetOirCombatGeneral", _general);
	}

	/// <summary>
	/// Uses the same isOpening guard as evolution; the strength dialog receives "SetMainGeneral"
	/// with the gameId.
	/// </summary>
	public IEnumerator OnStrengthBtn(object param, object paramEx)
	{
		if(_general == null)
		{
			yield break;
		}
		if(isOpening)
		{
			yield break;
		}
		isOpening = true;
        Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsClkStrengthBtn();
		Hashtable exeInfo = new Hashtable();
		exeInfo["methodName"] = "SetMainGeneral";
		exeInfo["param"] = _general.gameId;
		yield return StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralStrengthDlg", exeInfo));
		isOpening = false;
	}

	/// <summary>
	/// The payload depends on returnDlg. SettingDlg opens through CoroutineOpenDlgEx,
	/// RecruitMoreGeneralDlg receives every listed general's gameId, and GeneralEvolutionDlg
	/// receives _mainGeneralId. Any other dialog opens with no payload.
	/// </summary>
	public IEnumerator OnReturnBtn(object param, object paramEx)
	{
		if(isOpening)
		{
			yield break;
		}
		isOpening = true;
		if(returnDlg.Equals("SettingDlg"))
		{
			yield return StartCoroutine(MainDlg.CoroutineOpenDlgEx(returnDlg));
		}
		else if(returnDlg.Equals("RecruitMoreGeneralDlg"))
		{
			// For example, listed gameIds 7, 9 and 12 produce ids = [7, 9, 12] in list order.
			int[] ids = new int[showGeneralList.Count];
			for(int i = 0 ; i < showGeneralList.Count ; i++)
			{
				ids[i] = showGeneralList[i].gameId;
			}
			Hashtable exeMethodInfo = new Hashtable();
			exeMethodInfo["methodName"] = "SetGeneralInfo";
			exeMethodInfo["param"] = ids;
			yield return StartCoroutine(MainDlg.CoroutineOpenDlg(returnDlg, exeMethodInfo));
		}
		else if(returnDlg.Equals("GeneralEvolutionDlg"))
		{
			Hashtable exeMethodInfo = new Hashtable();
			exeMethodInfo["methodName"] = "SetGeneralInfo";
			exeMethodInfo["param"] = _mainGeneralId;
			yield return StartCoroutine(MainDlg.CoroutineOpenDlg(returnDlg, exeMethodInfo));
		}
		else
		{
			yield return StartCoroutine(MainDlg.CoroutineOpenDlg(returnDlg));
		}
		isOpening = false;
	}

	/// <summary>
	/// Needs "returnDlg" and a boolean "operatorId" entry, because unboxing a missing bool throws.
	/// When "mainGeneralId" is absent, the previous value is kept.
	/// </summary>
	public void SetInfo(Hashtable table)
	{
		returnDlg = (string)table["returnDlg"];
		canOperate = (bool)table["operatorId"];
		if(table.ContainsKey("mainGeneralId"))
		{
			_mainGeneralId = (int)table["mainGeneralId"];
		}
		if(table["generalList"] != null
			&& table["general"] != null)
		{
			showGeneralList = (List<ShowGeneral>)table["generalList"];
			_general = (ShowGeneral)table["general"];
		}
		else
		{
			// Without both the list and the general, the dialog is cleaned up instead of drawn.
			base.Cleanup();
			return;
		}
		SetGeneralInfo();
	}

	public void SetGeneralInfo()
	{
		if(_general == null)
		{
			OnReturnBtn(null, null);
			return;
		}
		// First position disables Last and last position disables Next, so a one-entry list
		// disables both.
		indexInShow = showGeneralList.FindIndex(g => _general == g);
		if(indexInShow == 0)
		{
			SendMsg("LastBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
		}
		else
		{
			SendMsg("LastBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
		}
		if(indexInShow == showGeneralList.Count - 1)
		{
			SendMsg("NextBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
		}
		else
		{
			SendMsg("NextBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
		}
		// Syncing here means that switching generals never triggers the combat prompt; only a hook
		// refresh after a state change can.
		isCombat = _general.combatGeneral;
		UpdateGeneralInfo();
	}

	/// <summary>
	/// Maps quality 1 to 5 to frame sprites; any other quality gets the same frame as quality 1.
	/// </summary>
	private string ChangeShowQualityImg(int quality)
	{
		switch(quality)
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

	private void UpdateGeneralInfo()
	{
		if(_general == null)
		{
			return;
		}
		// Evolution and strength are allowed for any general, but exactly one of rest and combat
		// is enabled, depending on combat state.
		if(canOperate)
		{
			SendMsg("EvolutionBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
			SendMsg("StrengthBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
			if(_general.combatGeneral)
			{
				SendMsg("XiuZhanBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
				SendMsg("CombatBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
			}
			else
			{
				SendMsg("XiuZhanBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
				SendMsg("CombatBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
			}
		}
		else
		{
			SendMsg("XiuZhanBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
			SendMsg("CombatBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
			SendMsg("EvolutionBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
			SendMsg("StrengthBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
		}
		SendMsg("Name", UICtlMsg.CM_SET_TEXT, GlobalFunction.GetGeneralNameDescByColor(_general.quality, _general.name));
		SendMsg("Level", UICtlMsg.CM_SET_TEXT, _general.level + "/" + _general.maxLevel);
		SendMsg("Life", UICtlMsg.CM_SET_TEXT, _general.maxlife.ToString());
		// Capability depends only on level and quality here; the last two inputs are passed as
		// zero.
		int capability = UtilFormula.calcGeneralFightCapability(_general.level, _general.quality, 0, 0);
		SendMsg("Score", UICtlMsg.CM_SET_TEXT, capability.ToString());
		// The bar is full and reads "MAX" only at max level with exp at or past the threshold;
		// otherwise exp 30 of 120 shows "30/120" and 0.25.
		if(_general.level == _general.maxLevel
			&& _general.exp >= _general.expToNextLevel)
		{
			SendMsg("Exp", UICtlMsg.CM_SET_TEXT, "MAX");
			SendMsg("Exp_pgsb", UICtlMsg.SLM_SET_VALUE, (float)1);
		}
		else
		{
			SendMsg("Exp", UICtlMsg.CM_SET_TEXT, _general.exp + "/" + _general.expToNextLevel);
			SendMsg("Exp_pgsb", UICtlMsg.SLM_SET_VALUE, (float)_general.exp / (float)_general.expToNextLevel);
		}
		CmdTarget generalInfo = GetCmdTarget("PlayerInfo");
		// The portrait sub-view is created on first use and reused on later refreshes.
		CmdTarget tuJianInfo = generalInfo.GetCmdTarget("TuJianInfo");
		if(tuJianInfo == null)
		{
			tuJianInfo = CreateCmdTarget("GongXiangDlg/TuJianInfo", generalInfo);
		}
		tuJianInfo.SendMsg("Name", UICtlMsg.CM_SET_VISIBLED, false);
		tuJianInfo.SendMsg("PlayerImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>());
		tuJianInfo.SendMsg("PlayerImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, _general.portrait);
		tuJianInfo.SendMsg("33 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, ChangeShowQualityImg(_general.quality));
		// Shows the first min(3, star) of Star1 to Star3 and hides the rest. For example, star 2
		// hides only Star3, star 5 shows all three, and 0 hides all.
		int numStar = _general.star;
		int numLightStarIndex = 1;
		for(numLightStarIndex = 1 ; numLightStarIndex <= System.Math.Min(3, numStar) ; numLightStarIndex++)
		{
			SendMsg(string.Format("Star{0} ( Sprite )", numLightStarIndex),  UICtlMsg.CM_SET_VISIBLED, true);
		}
		for(; numLightStarIndex <= 3 ; numLightStarIndex++)
		{
			SendMsg(string.Format("Star{0} ( Sprite )", numLightStarIndex),  UICtlMsg.CM_SET_VISIBLED, false);
		}
		// Without a skill the method ends here, so the skill widgets keep their old contents and
		// isCombat is not updated below.
		ShowSkill skill = _general.skill;
		if(skill == null)
		{
			return;
		}
		SendMsg("SkillDesc", UICtlMsg.CM_SET_TEXT, skill.desc);
		// Fills one icon and count pair per required entry in dictionary order, then hides the
		// unused slots up to 2. One entry fills slot 1 and hides slot 2.
		Dictionary<string, int> requirePolarVar =  skill.NeedPolarVar;
		int index = 1;
		foreach(string key in requirePolarVar.Keys)
		{
			string widgetName = string.Format("polar{0}Num", index.ToString());
			SendMsg(widgetName, UICtlMsg.CM_SET_VISIBLED, true);
			SendMsg(widgetName, UICtlMsg.CM_SET_TEXT, requirePolarVar[key].ToString());

			widgetName = string.Format("Polar{0} ( Sprite )", index.ToString());
			SendMsg(widgetName, UICtlMsg.CM_SET_VISIBLED, true);
			SendMsg(widgetName, UICtlMsg.SPM_SET_SPRITE, GetImgByPolar(key));

			index++;
		}
		for(; index <= 2; index++)
		{
			string widgetName = string.Format("polar{0}Num", index.ToString());
			SendMsg(widgetName, UICtlMsg.CM_SET_VISIBLED, false);
			widgetName = string.Format("Polar{0} ( Sprite )", index.ToString());
			SendMsg(widgetName, UICtlMsg.CM_SET_VISIBLED, false);
		}

		// Prompts only on a change from not-in-combat to in-combat since the last refresh, and
		// only when the current guide is not the set-combat guide.
		if(isCombat != _general.combatGeneral)
		{
			if(_general.combatGeneral)
			{
				string curGuideType = Singleton<GuideMgr>.Instance.GetCurGtSetCombat();
				if(!Singleton<GuideMgr>.Instance.IsCurGuideType(curGuideType))
				{
					GlobalFunction.Prompt("参战成功", 1);
				}
			}
		}
		isCombat = _general.combatGeneral;
	}

	/// <summary>
	/// Maps element names to icon sprites; unknown names reuse Water's icon.
	/// </summary>
	private string GetImgByPolar(string polar)
	{
		switch(polar)
		{
			case "Metal":
				return "link_4";
			case "Wood":
				return "link_3";
			case "Water":
				return "slc_Polar1";
			case "Earth":
				return "slc_Polar2";
			case "Fire":
				return "link_5";
			default:
				return "slc_Polar1";
		}
	}

	/// <summary>
	/// Messages are ignored while the dialog is hidden, and the next SetGeneralInfo repaints
	/// anyway.
	/// </summary>
	public void HookMsgUpdateGeneral(int msgNo)
	{
		if(!Visibled)
		{
			return;
		}
		UpdateGeneralInfo();
	}

	/// <summary>
	/// Steps back one entry; SetGeneralInfo then rechecks the index and resets both paging buttons.
	/// </summary>
	public CtlMsgObject OnLastBtn(object param, object paramEx)
	{
		if(indexInShow == 0)
		{
			return null;
		}
		indexInShow--;
		_general = showGeneralList[indexInShow];
		SetGeneralInfo();
		return null;
	}

	/// <summary>
	/// Steps forward one entry, with the same upper bound that SetGeneralInfo uses to disable Next.
	/// </summary>
	public CtlMsgObject OnNextBtn(object param, object paramEx)
	{
		if(indexInShow >= showGeneralList.Count - 1)
		{
			return null;
		}
		indexInShow++;
		_general = showGeneralList[indexInShow];
		SetGeneralInfo();
		return null;
	}

	/// <summary>
	/// Turns at most one page per LASTTIME interval, and only after a total horizontal drag of at
	/// least 100. For example, x = -150 moves to the next general and x = 60 is ignored without
	/// touching startTime.
	/// </summary>
	public CtlMsgObject OnDrag(object param, object paramEx)
	{
		if(GlobalFunction.GetTime() - startTime < LASTTIME)
		{
			return null;
		}
		Vector2 delta = UICamera.currentTouch.totalDelta;
		float x = delta.x;
		if(Mathf.Abs(x) < 100)
		{
			return null;
		}
		startTime = GlobalFunction.GetTime();
		if(x > 0)
		{
			OnLastBtn(null, null);
		}
		else
		{
			OnNextBtn(null, null);
		}
		return null;
	}
	/// <summary>
	/// Message form of SetInfo; a param that is not a Hashtable arrives as null.
	/// </summary>
	public CtlMsgObject OnSetInfo(object param, object paramEx)
	{
		SetInfo(param as Hashtable);
		return null;
	}
}
