/*
 * Drives the screen where one general is evolved: it shows the general's current stats, previews
 * the gains from evolving, fills three material slots with items and duplicate generals, and sends
 * the evolve request when the portrait is clicked. SetGeneralInfo is the entry point. It snapshots
 * the current values into the old* fields, then calls SetMatrialAndViceGeneralInfo to fill the
 * slots and SetIsCanEvolution to toggle the glow and the scrolling tips. Slot contents are kept in
 * ctlToClassId and viceGeneralIds, which the click handlers read by slot index. The keys in
 * tipsList choose the tip text. The hooks for messages 10168 and 10172 are registered in the
 * constructor and removed in Dispose. When the general's star count changes, a chain of push
 * animations ends in ShowAttribAni, which tweens from the old snapshot and then calls
 * SetGeneralInfo again to rebuild. Create must run before SetGeneralInfo, because Cleanup sets
 * ctlToClassId and tipsList to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Util;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using DesignPattern = U2D.DesignPattern;
using Sprite = U2D.ViewModel.Dlgs.Ctrls.Sprite;

public class GeneralEvolutionDlg : EmbedDlg {
	/// <summary>
	/// Id of the general being evolved; -1 means none. Every handler looks the general up by this
	/// id and returns early when the lookup fails.
	/// </summary>
	private int mainGeneralId = -1;
	private GameObject itemImg;
	private GameObject generalPortraitImg;
	/// <summary>
	/// Star count recorded by SetGeneralInfo. HookMsgUpdateGeneral compares the updated general
	/// against it to detect a finished evolution.
	/// </summary>
	private int _star = -1;
	/// <summary>
	/// Ids of owned generals put into the slots as material, in slot order. They are copied into
	/// the array sent with the evolve request and passed to CanEvolution.
	/// </summary>
	private List<int> viceGeneralIds;
	/// <summary>
	/// Maps slot index 1..3 to a string. Item slots hold the item class id; an owned general slot
	/// holds "generalId,needLevel"; a missing general slot holds "classId,needLevel". Handlers that
	/// split on the comma and need two parts therefore skip item slots.
	/// </summary>
	private Dictionary<int, string> ctlToClassId;
	/// <summary>
	/// Snapshot of score, life, cash, level and level cap taken before evolving. ShowAttribAni uses
	/// these as the starting points of its tweens.
	/// </summary>
	private int oldScore = 0;
	private int oldLife = 0;
	private int oldCash = 0;
	private int oldLevel = 0;
	private int oldMaxLevel = 0;
	/// <summary>
	/// Evolution kind for the current star and quality: "star", or anything else for a quality
	/// step. Null means no further evolution, and SetGeneralInfo stops before filling the slots.
	/// </summary>
	private string evolutionType;
	/// <summary>
	/// Skill effect values for the X and Y placeholders of the skill description, taken before
	/// evolving. Each stays 0 when its placeholder is absent.
	/// </summary>
	private double oldSkillX = 0;
	private double oldSkillY = 0;
	/// <summary>
	/// Tip keys read by StartTextAni and turned into text by GetShowTips. Keys are added with Add
	/// and no check, so a key can appear twice, which makes it likelier in the random pick.
	/// </summary>
	private List<string> tipsList;
	/// <summary>
	/// Item class ids that are still short, mapped to the amount owned at the last refresh. The
	/// "noMaterial" tip lists their names.
	/// </summary>
	private Dictionary<int, int> classIdToNum;
	/// <summary>
	/// Key of the tip shown last; when more than one key exists, the next pick leaves it out.
	/// </summary>
	private string curshowTip = string.Empty;
	/// <summary>
	/// Blocks a second OnBackBtn while the first is still opening the next dialog.
	/// </summary>
	private bool isOpening = false;
	private const string GENERAL_EVOLUTION_SOUND = "general-evolution";
	/// <summary>
	/// TimerUtil id for hiding the magic sprite; -1 when none has been set.
	/// </summary>
	private long aniTimerId = -1;
	/// <summary>
	/// Set once the tip ticker is running. StartTextAni schedules itself again, so
	/// SetIsCanEvolution starts it only while this is false.
	/// </summary>
	private bool isStartTextAni = false;

	/// <summary>
	/// The return button runs OnBackBtn as a coroutine. The two hooks registered here are the same
	/// pair that Dispose removes.
	/// </summary>
	public GeneralEvolutionDlg(string name, U2D.ViewModel.Dlgs.Ctrls.CmdTarget parent) : base(name, parent) {
		AddCoroutineMsg(UICtlMsg.BN_CLICKED, "ReturnBtn", OnBackBtn);
		MessageDispatcher.RegisterHook(10168, HookMsgUpdateGeneral);
		MessageDispatcher.RegisterHook(10172, HookMsgUpdateItem);
	}

	public override void Dispose() {
		MessageDispatcher.UnregisterHook(10168, HookMsgUpdateGeneral);
		MessageDispatcher.UnregisterHook(10172, HookMsgUpdateItem);
		base.Dispose();
	}

	/// <summary>
	/// Takes both atlases and allocates the slot and tip collections. It builds one "materialInfo"
	/// control named "1", "2" and "3" under materail1..3, which the later paths "materail{i}/{i}"
	/// find. The evolution sound is loaded only if SoundMgr does not have it yet.
	/// </summary>
	public override bool Create() {
		if(!base.Create()) {
			return false;
		}
		this.itemImg = DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("itemAtlas");
		this.generalPortraitImg = DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
		this.viceGeneralIds = new List<int>();
		this.ctlToClassId = new Dictionary<int, string>();
		AddUISound("ReturnBtn");
		AddBtnTween(GetCmdTarget("ReturnBtn"));
		CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));
		if(null ==DesignPattern.Singleton<SoundMgr>.Instance.FindAudioClip("general-evolution")) {
			AudioClipUtil.LoadAudioClip("general-evolution", AudioType.MPEG);
		}
		// Slot i gets a child named i.ToString(), so slot 2 is reached as "materail2/2".
		for(int i = 1;i <= 3;i++) {
			CmdTarget parent = GetCmdTarget("materail" + i);
			this.CreateCmdTarget(i.ToString(), "materialInfo", parent);
		}
		GlobalFunction.TweenOpenDlg(this);
		UITweenUtil.TweenUIAlpha(GetCmdTarget("PlayerInfo/Evolution ( Sprite )"), new TweenParam<float>(0f, 1f, 1f, 0f));
		tipsList = new List<string>(7);
		classIdToNum = new Dictionary<int, int>(3);
		// The text image and the cash label start hidden.
		SendMsg("TextImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
		SendMsg("Cash", UICtlMsg.CM_SET_VISIBLED, false);
		return true;
	}

	private void AddUISound(string ctlName) {
		AudioClipUtil.AddUISound("GeneralEvolutionDlg", ctlName, "button_click");
	}

	private void AddBtnTween(CmdTarget ctl) {
		UITweenUtil.AddButtonTween(ctl);
	}

	/// <summary>
	/// Clears the per-general state. After this, ctlToClassId and tipsList are null until Create
	/// runs again. The timer is deleted and the RotationAtlas borrowed in CanEvolutionAni is handed
	/// back under this dialog's name.
	/// </summary>
	override public void Cleanup(CtlContext ctx) {
		mainGeneralId = -1;
		if(ctlToClassId != null) {
			ctlToClassId.Clear();
			ctlToClassId = null;
		}
		if(tipsList != null) {
			tipsList.Clear();
			tipsList = null;
		}
		isStartTextAni = false;
		if(aniTimerId != -1) {
			TimerUtil.DeleteTimer(aniTimerId);
		}
		DesignPattern.Singleton<DynamicAtlasMgr>.Instance.Back("RotationAtlas", "GeneralEvolutionDlg");
		base.Cleanup(ctx);
	}

	/// <summary>
	/// Runs when the portrait is clicked (message 3202, bound in SetGeneralInfo). The vice general
	/// ids are checked first. On failure, a message with the cash shortage text opens the add cash
	/// flow, any other text becomes a prompt, and an empty message shows nothing. On success,
	/// message 10111 goes out with the main id and the material ids; the result comes back through
	/// HookMsgUpdateGeneral.
	/// </summary>
	public CtlMsgObject OnEvolutionBtn(object param, object paramEx) {
		int[] materialIds = new int[this.viceGeneralIds.Count];
		for(int i = 0;i < this.viceGeneralIds.Count;i++) {
			materialIds[i] = this.viceGeneralIds[i];
		}
		StringBuilder msg = new StringBuilder();
		if(!CanEvolution(msg, materialIds)) {
			if(msg.Length > 0) {
				string str = msg.ToString();
				if(str.Contains("粮草不足")) {
					GlobalFunction.ShowAddCash();
				} else {
					GlobalFunction.Prompt(str);
				}
			}
			return null;
		}
		DesignPattern.Singleton<CommunicateMgr>.Instance.SendMessage(10111, mainGeneralId, materialIds);
		return null;
	}

	/// <summary>
	/// Returns to GeneralInfoDlg, calling its SetInfo with this general, a copy of the full general
	/// list, and "GeneralListDlg" as the return target. isOpening stays true until the open
	/// coroutine finishes.
	/// </summary>
	public IEnumerator OnBackBtn(object param, object paramEx) {
		ShowGeneral general = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(general == null) {
			yield break;
		}
		if(isOpening) {
			yield break;
		}
		isOpening = true;
		Hashtable table = new Hashtable();
		table["general"] = general;
		table["generalList"] = new List<ShowGeneral>(DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetAllShowGeneralList());
		table["returnDlg"] = "GeneralListDlg";
		table["operatorId"] = true;
		Hashtable exeMethodInfo = new Hashtable();
		exeMethodInfo["methodName"] = "SetInfo";
		exeMethodInfo["param"] = table;
		yield return CmdTarget.StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralInfoDlg", exeMethodInfo));
		isOpening = false;
	}

	/// <summary>
	/// A missing main general fails with its own message; every other rule is left to
	/// GeneralEvolutionMgr, which may write into msg.
	/// </summary>
	public bool CanEvolution(StringBuilder msg, int[] ids) {
		ShowGeneral general = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(general == null) {
			msg.Append("没有可进化的武将！");
			return false;
		}
		if(!DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.CanEvolution(general, msg, ids)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Maps quality 1..5 to the frame sprite of a material slot. Values outside 1..5 get the same
	/// sprite as quality 1.
	/// </summary>
	private string ChangeMaterialImg(int quality) {
		switch(quality) {
			case 1:
				return "materialInfo_slc_QImg";
			case 4:
				return "link_Red";
			case 2:
				return "link_Yellow";
			case 3:
				return "link_Blue";
			case 5:
				return "link_Purple";
			default:
				return "materialInfo_slc_QImg";
		}
	}

	/// <summary>
	/// Maps quality 1..5 to the quality badge on the portrait. Values outside 1..5 fall back to the
	/// badge for quality 1.
	/// </summary>
	private string ChangeShowQualityImg(int quality) {
		switch(quality) {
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
	/// The id must belong to an existing general, since general is used without a null check. The
	/// portrait control is created only the first time. It gets a BoxCollider so it can be clicked,
	/// and message 3202 on it is bound to OnEvolutionBtn.
	/// </summary>
	public void SetGeneralInfo(int id) {
		this.mainGeneralId = id;
		ShowGeneral general = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		this._star = general.star;
		// The tips are rebuilt from scratch on each call.
		tipsList.Clear();
		CmdTarget parent = GetCmdTarget("PlayerInfo");
		CmdTarget file = GetCmdTarget("PlayerInfo/TuJianInfo");
		if(file == null) {
			file = CreateCmdTarget("GongXiangDlg/TuJianInfo", parent);
			file.AddComponent<BoxCollider>().size = new Vector3(147, 148, 0);
			file.GetComponent<BoxCollider>().center = new Vector3(0, 0, -0.005f);
			parent.AddMsg(3202, "TuJianInfo", OnEvolutionBtn);
			file.SendMsg("Name", UICtlMsg.CM_SET_VISIBLED, false);
		}
		file.SendMsg("PlayerImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, this.generalPortraitImg.GetComponent<UIAtlas>());
		file.SendMsg("PlayerImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, general.portrait);
		file.SendMsg("33 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, ChangeShowQualityImg(general.quality));
		SendMsg("Name", UICtlMsg.CM_SET_TEXT, GlobalFunction.GetGeneralNameDescByColor(general.quality, general.name));
		// The first min(3, star) star sprites are lit and the rest are hidden. For star 2, Star1
		// and Star2 are lit and Star3 gets false.
		int star = 1;
		for(star = 1; star <= Math.Min(3, general.star); star++) {
			SendMsg(string.Format("Star{0} ( Sprite )", star), 3, true);
			SendMsg(string.Format("Star{0} ( Sprite )", star), 90, "slc_Star1");
		}
		for(; star <= 3; star++) {
			SendMsg(string.Format("Star{0} ( Sprite )", star), 3, false);
		}
		// These values are the "before" picture. ShowAttribAni tweens from them after a successful
		// evolution.
		oldScore = UtilFormula.calcGeneralFightCapability(general.level, general.quality, 0, 0);
		oldLife = general.maxlife;
		oldCash = DesignPattern.Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash;
		oldLevel = general.level;
		oldMaxLevel = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.GetMaxLevelByStarAndQuality(general.star, general.quality);
		oldSkillX = 0;
		oldSkillY = 0;
		string desc = DesignPattern.Singleton<LoadObjectMgr>.Instance.GetObjectData<SkillData>(general.skill.classId).Desc;
		// The X and Y values are computed only when the skill description contains that
		// placeholder.
		if(desc.Contains("X")) {
			oldSkillX = UtilFormula.calcSkillEffectX(general.skill.classId, general.quality, general.BasicAttackEffect, general.level);
		}
		if(desc.Contains("Y")) {
			oldSkillY = UtilFormula.calcSkillEffectY(general.skill.classId, general.quality, general.BasicAttackEffect, general.level);
		}
		SendMsg("Score", UICtlMsg.CM_SET_TEXT, oldScore.ToString());
		SendMsg("Level", UICtlMsg.CM_SET_TEXT, oldLevel.ToString());
		SendMsg("Life", UICtlMsg.CM_SET_TEXT, oldLife.ToString());
		SendMsg("SkillDesc", UICtlMsg.CM_SET_TEXT, general.skill.desc);
		// At the level cap, the required cash counts up from 0 over 1.2 s; otherwise it is set
		// directly. Owned cash turns red when short. For a need of 5000 and 3000 owned, the final
		// text is "5000/[FF0000]3000[-]".
		int needCash = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.getNeedCashByStarAndQuality(general.star, general.quality);
		CmdTarget Cash = GetCmdTarget("Cash");
		if(Cash != null) {
			if(general.level == general.maxLevel) {
				TweenNumber tn = TweenNumber.Begin(Cash.gameObject, 1.2f, 0, needCash);
				tn.onUpdateNumber = (float factor, object from, object to) => {
					Cash.Text = "[00FF00]" + ((int)Mathf.Lerp((int)from, (int)to, factor)) + "[-]/" + oldCash;
				};
				tn.onFinished = delegate(UITweener tween) {
					Cash.Text = needCash + "/" + oldCash;
					if(needCash > oldCash) {
						Cash.Text = needCash + "/[FF0000]" + oldCash + "[-]";
					}
				};
			} else {
				Cash.Text = needCash + "/" + oldCash;
				if(needCash > oldCash) {
					Cash.Text = needCash + "/[FF0000]" + oldCash + "[-]";
				}
			}
		}
		// The "noCash" tip follows the same comparison as the red text.
		if(needCash > oldCash) {
			tipsList.Add("noCash");
		} else {
			tipsList.Remove("noCash");
		}
		// When there is no further evolution, the method returns here, and the slots, glow and
		// tips keep their previous state.
		evolutionType = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.GetEvolutionTypeByStarAndQuality(general.star, general.quality);
		if(evolutionType == null) {
			return;
		}
		int maxLevel = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.GetMaxLevelByStarAndQuality(general.star, general.quality);
		// The preview is shown only at the level cap. The next level is level + 1, capped at 150.
		// A star step adds one star and fades in the new star sprite. A quality step raises
		// quality by one, capped at 5, and resets the star to 1.
		if(maxLevel == general.level) {
			int level2 = Math.Min(general.level + 1, 150);
			int qua = general.quality;
			int nextStar = general.star;
			if(evolutionType.Equals("star")) {
				nextStar = general.star + 1;
				this.SendMsg(string.Format("Star{0} ( Sprite )", nextStar), 3, true);
				UITweenUtil.TweenUIAlpha(this.GetCmdTarget(string.Format("Star{0} ( Sprite )", nextStar)), new TweenParam<float>(0f, 1f, 1f, 0f));
			} else {
				qua = Math.Min(general.quality + 1, 5);
				nextStar = 1;
			}
			int maxLevel2 = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.GetMaxLevelByStarAndQuality(nextStar, qua);
			int score = UtilFormula.calcGeneralFightCapability(level2, qua, 0, 0);
			// Base life comes from the class data of the general's form at the next quality.
			int cid = DesignPattern.Singleton<GeneralMgr>.Instance.GetGeneralClassIdByQualityAndClassId(qua, general.classId);
			GeneralData General = DesignPattern.Singleton<LoadObjectMgr>.Instance.GetObjectData<GeneralData>(cid);
			int life = UtilFormula.calcGeneralLife(level2, nextStar, General.BasicLifeEffect);
			// Each stat is shown as the old value plus a green delta. For an old score of 900 and
			// a previewed 1000, the text is "900[00FF00] + 100[-]".
			SendMsg("Score", UICtlMsg.CM_SET_TEXT, oldScore.ToString() + "[00FF00] + " + (score - oldScore) + "[-]");
			SendMsg("Life", UICtlMsg.CM_SET_TEXT, oldLife.ToString() + "[00FF00] + " + (life - oldLife) + "[-]");
			// Level and cap both show deltas. Going from 60/60 to 61/80 gives "60 + 1/60 + 20",
			// with the deltas in green.
			string strLevel = string.Format("{0}[00FF00] + {1}[-]/{2}[00FF00] + {3}[-]", oldLevel, (level2 - oldLevel), oldMaxLevel, (maxLevel2 - oldMaxLevel));
			SendMsg("Level", UICtlMsg.CM_SET_TEXT, strLevel);
			SgmrzGeneral sgmrzGeneral = DesignPattern.Singleton<GeneralMgr>.Instance.getGeneralById(general.gameId);
			SendMsg("SkillDesc", UICtlMsg.CM_SET_TEXT, GlobalFunction.GetGeneralSkillDesc(sgmrzGeneral, 1, qua));
		}
		// The slots must be filled before the check, because CanEvolution reads the viceGeneralIds
		// that SetMatrialAndViceGeneralInfo fills.
		SetMatrialAndViceGeneralInfo();
		SetIsCanEvolution();
	}

	/// <summary>
	/// Runs the same check as OnEvolutionBtn against the current slots. It shows or hides the
	/// evolution sprite and the magic glow, and keeps the "canEvolution" tip in step with the
	/// result.
	/// </summary>
	private void SetIsCanEvolution() {
		int[] materialIds = new int[this.viceGeneralIds.Count];
		for(int i = 0;i < this.viceGeneralIds.Count;i++) {
			materialIds[i] = this.viceGeneralIds[i];
		}
		StringBuilder msg = new StringBuilder();
		if(!CanEvolution(msg, materialIds)) {
			SendMsg("PlayerInfo/Evolution ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
			HideEvolutionAni(null);
			tipsList.Remove("canEvolution");
		} else {
			SendMsg("PlayerInfo/Evolution ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
			CanEvolutionAni();
			tipsList.Add("canEvolution");
		}
		if(!isStartTextAni) {
			StartTextAni("Tip1");
		}
	}

	/// <summary>
	/// Disposes the named child of t if it exists.
	/// </summary>
	private void RemoveFlag(CmdTarget t, string name) {
		CmdTarget target = t.GetCmdTarget(name);
		if(target != null) {
			target.Dispose();
		}
	}

	/// <summary>
	/// Creates the named child under t only if it is absent, places it at the origin and sizes its
	/// sprite to its pixel size.
	/// </summary>
	private void AddFlag(CmdTarget t, string name) {
		if(t.GetCmdTarget(name) == null) {
			CmdTarget target = CreateCmdTarget(name, t);
			target.Pos = new Vector2(0, 0);
			target.GetComponent<UISprite>().MakePixelPerfect();
		}
	}

	/// <summary>
	/// Resets all three slots, then fills them in order: required items first, from slot 1, then
	/// required generals in the next slots. Slots left over show NoMaterial. ctlToClassId and
	/// viceGeneralIds are rebuilt here, so any earlier swap made with SelectViceGeneral is lost.
	/// </summary>
	private void SetMatrialAndViceGeneralInfo() {
		for(int i = 1;i <= 3;i++) {
			CmdTarget file = GetCmdTarget(string.Format("materail{0}/{0}", i));
			file.SendMsg("BuyBtn", UICtlMsg.CM_SET_VISIBLED, false);
			file.SendMsg("ReplaceBtn", UICtlMsg.CM_SET_VISIBLED, false);
			file.SendMsg("QImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
			file.SendMsg("MaterialImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
			file.SendMsg("NoMaterial ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
			file.SendMsg("Gray ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
			file.SendMsg("Back1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
			file.SendMsg("Condition", UICtlMsg.CM_SET_TEXT, string.Empty);
			file.SendMsg("ConditionValue", UICtlMsg.CM_SET_TEXT, string.Empty);
			file.SendMsg("MaterialName", UICtlMsg.CM_SET_TEXT, string.Empty);
			file.SendMsg("Num", UICtlMsg.CM_SET_TEXT, string.Empty);
			file.SendMsg("NumValue", UICtlMsg.CM_SET_TEXT, string.Empty);
		}
		// If the general is missing, the slots stay blank.
		ShowGeneral general = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(general == null) {
			return;
		}
		ctlToClassId.Clear();
		viceGeneralIds.Clear();
		int i1 = 1;
		i1 = SetItemMaterial(i1);
		// Maps each quality to a flat list of pairs (needLevel, needNum). For example, [40, 1, 50,
		// 2] asks for one general at level 40 and two at level 50.
		Dictionary<int, List<int>> needViceGenerals = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.getGeneralByStarAndQuality(general.star, general.quality);
		if(needViceGenerals != null && needViceGenerals.Count > 0) {
			foreach(int quality in needViceGenerals.Keys) {
				List<int> generalInfo = needViceGenerals[quality];
				int cid = DesignPattern.Singleton<GeneralMgr>.Instance.GetGeneralClassIdByQualityAndClassId(quality, general.classId);
				for(int i = 0;i < generalInfo.Count;i += 2) {
					int needLevel = generalInfo[i];
					int needNum = generalInfo[i + 1];
					// Owned generals of the needed class. The main general is removed so it cannot
					// be used as its own material.
					List<int> classIds = DesignPattern.Singleton<GeneralMgr>.Instance.GetGeneralIdByClassId(cid);
					classIds.Remove(this.mainGeneralId);
					string condition = "noGeneralWithLevel";
					if(classIds.Count < needNum) {
						condition = "noGeneral";
					}
					// First slot of this requirement; the Replace buttons below are added from
					// here up to i1.
					int temp = i1;
					for(int n = 0;n < needNum;n++) {
						if(classIds.Count > 0) {
							viceGeneralIds.Add(classIds[0]);
							SgmrzGeneral Gen = DesignPattern.Singleton<GeneralMgr>.Instance.getGeneralById(classIds[0]);
							CmdTarget file = this.GetCmdTarget(string.Format("materail{0}/{0}", i1));
							file.SendMsg("MaterialImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
							file.SendMsg("MaterialImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, this.generalPortraitImg.GetComponent<UIAtlas>());
							file.SendMsg("MaterialImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, Gen.GetPortrait());
							IAtlas.Sprite spri = this.generalPortraitImg.GetComponent<UIAtlas>().GetSprite(Gen.GetPortrait());
							file.SendMsg("MaterialImg ( Sprite )", UICtlMsg.STM_SET_SCALE, (float)(spri.outer.width * 0.75), (float)(spri.outer.height * 0.75));
							file.SendMsg("QImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
							file.SendMsg("QImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, ChangeMaterialImg(Gen.GetQuality()));
							file.SendMsg("Back1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
							file.SendMsg("MaterialName", UICtlMsg.CM_SET_TEXT, string.Format("{0}级{1}星{2}", Gen.Level, Gen.Star, Gen.Name));
							file.SendMsg("Num", UICtlMsg.CM_SET_TEXT, "数量");
							file.SendMsg("NumValue", UICtlMsg.CM_SET_TEXT, "1");
							file.SendMsg("Condition", UICtlMsg.CM_SET_TEXT, "条件");
							file.SendMsg("ConditionValue", UICtlMsg.CM_SET_TEXT, string.Format("{0}级{1}", needLevel, Gen.Name));
							// "generalId,needLevel", read by OnShowMyGeneralBtn and OnSelectBtn.
							ctlToClassId[i1] = string.Format("{0},{1}", Gen.Id, needLevel);
							CmdTarget matrialFile = this.GetCmdTarget("materail" + i1);
							matrialFile.AddCoroutineMsg(UICtlMsg.BN_CLICKED, string.Format("{0}/MaterialBtn", file.name), OnShowMyGeneralBtn);
							classIds.Remove(Gen.Id);
						} else {
							GeneralData characterDesc = DesignPattern.Singleton<LoadObjectMgr>.Instance.GetObjectData<GeneralData>(cid);
							CmdTarget file1 = GetCmdTarget(string.Format("materail{0}/{0}", i1));
							file1.SendMsg("MaterialImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
							file1.SendMsg("MaterialImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, this.generalPortraitImg.GetComponent<UIAtlas>());
							file1.SendMsg("MaterialImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, characterDesc.Portrait);
							IAtlas.Sprite test = this.generalPortraitImg.GetComponent<UIAtlas>().GetSprite(characterDesc.Portrait);
							file1.SendMsg("MaterialImg ( Sprite )", UICtlMsg.STM_SET_SCALE, (float)(test.outer.width * 0.75), (float)(test.outer.height * 0.75));
							file1.SendMsg("QImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
							file1.SendMsg("QImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, ChangeMaterialImg(characterDesc.Quality));
							file1.SendMsg("Gray ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
							file1.SendMsg("Back1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
							file1.SendMsg("MaterialName", UICtlMsg.CM_SET_TEXT, characterDesc.Name);
							file1.SendMsg("Num", UICtlMsg.CM_SET_TEXT, "数量");
							file1.SendMsg("NumValue", UICtlMsg.CM_SET_TEXT, "1");
							file1.SendMsg("Condition", UICtlMsg.CM_SET_TEXT, "条件");
							string str = string.Empty;
							if(condition == "noGeneral") {
								str = "武将不足";
							} else {
								str = "武将等级不够";
							}
							file1.SendMsg("ConditionValue", UICtlMsg.CM_SET_TEXT, string.Format("{0}级{1}（{2}）", needLevel, characterDesc.Name, str));
							ctlToClassId[i1] = characterDesc.ClassId + "," + needLevel;
							CmdTarget matrialFile2 = this.GetCmdTarget("materail" + i1);
							matrialFile2.AddCoroutineMsg(UICtlMsg.BN_CLICKED, string.Format("{0}/MaterialBtn", file1.name), OnShowGeneralBtn);
							this.tipsList.Add(condition);
						}
						i1++;
					}
					// Candidates left over after filling mean another general could be swapped in,
					// so each slot of this requirement gets a Replace button that opens
					// OnSelectBtn.
					if(classIds.Count > 0) {
						for(;temp < i1;temp++) {
							CmdTarget file1 = GetCmdTarget(string.Format("materail{0}/{0}", temp));
							file1.SendMsg("ReplaceBtn", UICtlMsg.CM_SET_VISIBLED, true);
							CmdTarget matrialFile = this.GetCmdTarget("materail" + temp);
							matrialFile.AddCoroutineMsg(UICtlMsg.BN_CLICKED, string.Format("{0}/ReplaceBtn", file1.name), OnSelectBtn);
						}
						this.tipsList.Add("replace");
					} else {
						this.tipsList.Remove("replace");
					}
				}
			}
		} else {
			this.tipsList.Remove("replace");
			this.tipsList.Remove("noGeneral");
			this.tipsList.Remove("noGeneralWithLevel");
		}
		// i1 still being 1 means no item and no general used a slot, so the "noNeed" tip applies.
		if(i1 == 1) {
			this.tipsList.Add("noNeed");
		} else {
			this.tipsList.Remove("noNeed");
		}
		// Any slot after the last one used shows the NoMaterial sprite.
		for(;i1 <= 3;i1++) {
			CmdTarget characterLv = this.GetCmdTarget(string.Format("materail{0}/{0}", i1));
			characterLv.SendMsg("NoMaterial ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
		}
	}

	/// <summary>
	/// Fills the item slots starting at index i and returns the next free index. With two required
	/// items and i = 1, slots 1 and 2 are filled and 3 is returned. classIdToNum is rebuilt on each
	/// call.
	/// </summary>
	private int SetItemMaterial(int i) {
		classIdToNum.Clear();
		ShowGeneral general = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(general == null) {
			return i;
		}
		Dictionary<int, int> needMaterials = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.getMaterialByStarAndQuality(general.star, general.quality);
		// Without an item table, no slot is used and i comes back unchanged.
		if(needMaterials == null) {
			this.tipsList.Remove("noMaterial");
			return i;
		}
		foreach(int cid in needMaterials.Keys) {
			int needNum = needMaterials[cid];
			int hasNum = DesignPattern.Singleton<ItemMgr>.Instance.GetItemAmount(cid);
			ItemData item = DesignPattern.Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(cid);
			string icon = item.Icon;
			CmdTarget file = this.GetCmdTarget(string.Format("materail{0}/{0}", i));
			file.SendMsg("MaterialImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
			file.SendMsg("MaterialImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, this.itemImg.GetComponent<UIAtlas>());
			file.SendMsg("MaterialImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, icon);
			IAtlas.Sprite sprite = this.itemImg.GetComponent<UIAtlas>().GetSprite(icon);
			// Item icons are scaled to 0.6 of their atlas size; portraits elsewhere use 0.75.
			file.SendMsg("MaterialImg ( Sprite )", UICtlMsg.STM_SET_SCALE, (float)(sprite.outer.width * 0.6), (float)(sprite.outer.height * 0.6));
			file.SendMsg("MaterialName", UICtlMsg.CM_SET_TEXT, item.Name);
			file.SendMsg("Condition", UICtlMsg.CM_SET_TEXT, "掉落");
			file.SendMsg("ConditionValue", UICtlMsg.CM_SET_TEXT, GetDungeonDescWithItem(cid));
			file.SendMsg("Back1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
			// Enough owned: the slot is not grayed and the amount is shown as owned/needed.
			if(hasNum >= needNum) {
				file.SendMsg("Gray ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
				if(classIdToNum.ContainsKey(cid)) {
					file.SendMsg("Num", UICtlMsg.CM_SET_TEXT, "数量");
					int temp = classIdToNum[cid];
					CmdTarget numCmdTarget = file.GetCmdTarget("NumValue");
					TweenNumber tn = TweenNumber.Begin(numCmdTarget.gameObject, 1.2f, temp, hasNum);
					tn.onUpdateNumber = (float factor, object from, object to) => {
						numCmdTarget.Text = string.Format("{0}/{1}", (int)Mathf.Lerp((int)from, (int)to, factor), needNum);
					};
					tn.onFinished = delegate(UITweener tween) {
						numCmdTarget.Text = string.Format("{0}/{1}", hasNum, needNum);
						GlobalFunction.Prompt("成功补齐材料", 1);
					};
				} else {
					file.SendMsg("Num", UICtlMsg.CM_SET_TEXT, "数量");
					file.SendMsg("NumValue", UICtlMsg.CM_SET_TEXT, string.Format("{0}/{1}", hasNum, needNum));
				}
				tipsList.Remove("noMaterial");
				classIdToNum.Remove(cid);
			} else {
				file.SendMsg("Gray ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
				file.SendMsg("Num", UICtlMsg.CM_SET_TEXT, "数量");
				file.SendMsg("NumValue", UICtlMsg.CM_SET_TEXT, string.Format("{0}/{1}", hasNum, needNum));
				file.SendMsg("BuyBtn", UICtlMsg.CM_SET_VISIBLED, true);
				CmdTarget matrialFile = this.GetCmdTarget("materail" + i);
				matrialFile.AddMsg(UICtlMsg.BN_CLICKED, string.Format("{0}/BuyBtn", file.name), OnMaterialBtn);
				this.tipsList.Add("noMaterial");
				this.classIdToNum.Add(cid, hasNum);
			}
			// Item slots store the bare class id. OnMaterialBtn parses it with int.Parse, and the
			// comma-splitting handlers ignore it.
			ctlToClassId[i] = cid.ToString();
			i++;
		}
		return i;
	}

	/// <summary>
	/// param is the clicked control path, whose text before the first "/" is the slot index, so
	/// "2/BuyBtn" gives slot 2. Nothing happens if enough is already owned.
	/// </summary>
	public CtlMsgObject OnMaterialBtn(object param, object paramEx) {
		ShowGeneral general = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(general == null) {
			return null;
		}
		string cName = param.ToString();
		int index = int.Parse(cName.Substring(0, cName.IndexOf("/")));
		if(!ctlToClassId.ContainsKey(index)) {
			return null;
		}
		int classId = int.Parse(ctlToClassId[index]);
		Dictionary<int, int> needMaterials = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.getMaterialByStarAndQuality(general.star, general.quality);
		int needNum = needMaterials[classId];
		int hasNum = DesignPattern.Singleton<ItemMgr>.Instance.GetItemAmount(classId);
		if(needNum <= hasNum) {
			return null;
		}
		ItemData item = DesignPattern.Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId);
		int bug = item.BuyNum;
		// Items are sold in bundles of BuyNum, rounded up, and BuyNum must be above zero. Needing
		// 10 with 3 owned and BuyNum 5 gives (7 + 4) / 5 = 2 bundles, 10 items, and a cost of 2 ×
		// JunLing.
		int itemNum = (needNum - hasNum + bug - 1) / bug;
		int money = item.JunLing * itemNum;
		int needNum1 = bug * itemNum;
		string msg = string.Format("补齐所有进化材料，所需{0}军令({1}军令={2}个{3})，是否补充？", money, money, needNum1, item.Name);
		Hashtable t = new Hashtable();
		t["needGoldCoin"] = money;
		t["classId"] = classId;
		t["num"] = needNum1;
		// The confirm dialog passes table t back to CfmCharge, so these keys must match the ones
		// read there.
		GlobalFunction.ShowCfmDlg(msg, new ConfirmDlg.CfmDlgCallback(CfmCharge), t);
		return null;
	}

	private string GetDungeonDescWithItem(int classId) {
		return DesignPattern.Singleton<DugeonConfigMgr>.Instance.GetEvolutionItemLevel(classId);
	}

	/// <summary>
	/// Reads the keys filled by OnMaterialBtn and has GeneralEvolutionMgr make the purchase.
	/// </summary>
	public void CfmCharge(Hashtable table) {
		int needGoldCoin = (int)table["needGoldCoin"];
		int classId = (int)table["classId"];
		int needNum = (int)table["num"];
		DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.tryToBuyItem(classId, needGoldCoin, needNum);
	}

	/// <summary>
	/// Plays only if the clip Create started loading has been found by SoundMgr.
	/// </summary>
	private void PlaySound() {
		if(DesignPattern.Singleton<SoundMgr>.Instance.FindAudioClip("general-evolution")) {
			DesignPattern.Singleton<SoundMgr>.Instance.PlaySound("general-evolution");
		}
	}

	/// <summary>
	/// Ignored while the dialog is hidden. Only a change in star count counts as an evolution;
	/// other updates to the general do nothing here. The type cached by the last SetGeneralInfo
	/// still describes the step just taken, which is why it is used instead of a fresh lookup.
	/// </summary>
	public void HookMsgUpdateGeneral(int msgNo) {
		if(!Visibled) {
			return;
		}
		ShowGeneral general = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(general.star != _star) {
			_star = general.star;
			PlaySound();
			GlobalFunction.Prompt("进化成功");
			string type = evolutionType;
			evolutionAni(general, type);
		}
	}

	/// <summary>
	/// Star step: the new star's fade tween is disabled, the star is lit at full alpha, and a
	/// hidden copy "xx" of it drives the push animation that leads to ShowAttribAni. Quality step:
	/// all stars are hidden, the quality badge is updated, and a hidden copy of the portrait
	/// template drives the chain ShowImgAni1, ShowImgAni2, ShowAttribAni.
	/// </summary>
	private void evolutionAni(ShowGeneral general, string type) {
		if(type.Equals("star")) {
			int star = general.star;
			string name = string.Format("Star{0} ( Sprite )", star);
			Sprite CmdTar = this.GetCmdTarget<Sprite>(name);
			UITweenUtil.DisabledUITween(CmdTar, typeof(TweenAlpha));
			CmdTar.GetComponent<UISprite>().alpha = 1f;
			CmdTar.OnSetSprite("slc_Star1");
			CmdTar.Visibled = true;
			CmdTarget mrTarget = CreateCmdTarget("xx", name, this);
			mrTarget.Visibled = false;
			GlobalFunction.PushImgAni(CmdTar, mrTarget, 0.1f, 0f, 0.3f, 2f, delegate {
				ShowAttribAni(general);
			});
		} else {
			for(int i = 1;i <= 3;i++) {
				this.SendMsg(string.Format("Star{0} ( Sprite )", i), 3, false);
			}
			CmdTarget parent = GetCmdTarget("PlayerInfo");
			parent.SendMsg("TuJianInfo/33 ( Sprite )", UICtlMsg.SPM_SET_SPRITE , ChangeShowQualityImg(general.quality));
			CmdTarget file = this.CreateCmdTarget("xx", "GongXiangDlg/TuJianInfo", this);
			file.SendMsg("33 ( Sprite )", UICtlMsg.SPM_SET_SPRITE, ChangeShowQualityImg(general.quality));
			file.SendMsg("Name", UICtlMsg.CM_SET_VISIBLED, false);
			file.SendMsg("PlayerImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
			file.Visibled = false;
			GlobalFunction.PushImgAni(parent, file, 0.1f, 0, 0.3f, 2f, delegate {
				ShowImgAni1(general);
			});
		}
	}

	/// <summary>
	/// Second step of the quality chain: the name is recolored for the new quality and pushed using
	/// a hidden copy "xx1".
	/// </summary>
	public void ShowImgAni1(ShowGeneral general) {
		CmdTarget mrTarget = GetCmdTarget("Name");
		mrTarget.OnRawSetText(GlobalFunction.GetGeneralNameDescByColor(general.quality, general.name));
		CmdTarget file1 = CreateCmdTarget("xx1", "Name", this);
		file1.Visibled = false;
		GlobalFunction.PushImgAni(mrTarget, file1, 0.1f, 0, 0.3f, 2f, delegate {
			ShowImgAni2(general);
		});
	}

	/// <summary>
	/// Third step of the quality chain: only Star1 is lit, since a quality step resets the star to
	/// 1. Then the stats animate.
	/// </summary>
	public void ShowImgAni2(ShowGeneral general) {
		Sprite mrTarget = GetCmdTarget<Sprite>("Star1 ( Sprite )");
		mrTarget.OnSetSprite("slc_Star1");
		mrTarget.Visibled = true;
		CmdTarget file1 = CreateCmdTarget("xx2", "Star1 ( Sprite )", this);
		file1.Visibled = false;
		GlobalFunction.PushImgAni(mrTarget, file1, 0.1f, 0f, 0.3f, 2f, delegate {
			ShowAttribAni(general);
		});
	}

	/// <summary>
	/// Recomputes every value from the evolved general and tweens each one that rose from its old
	/// snapshot over 1.2 s in green. Each tween then fades in 0.2 s and sets the plain value. The
	/// screen is rebuilt afterwards, either from the life tween or through RebuildLater, and the
	/// rebuild also refreshes the snapshots.
	/// </summary>
	public void ShowAttribAni(ShowGeneral general) {
		Label score = this.GetCmdTarget<Label>("Score");
		Label level = this.GetCmdTarget<Label>("Level");
		Label life = this.GetCmdTarget<Label>("Life");
		Label Cash = this.GetCmdTarget<Label>("Cash");
		int newScore = UtilFormula.calcGeneralFightCapability(general.level, general.quality, 0, 0);
		int newLife = general.maxlife;
		int newCash = DesignPattern.Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash;
		int newLevel = general.level;
		int newMaxLevel = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.GetMaxLevelByStarAndQuality(general.star, general.quality);
		double newSkillX = 0;
		double newSkillY = 0;
		string skillDesc = DesignPattern.Singleton<LoadObjectMgr>.Instance.GetObjectData<SkillData>(general.skill.classId).Desc;
		if(skillDesc.Contains("X")) {
			newSkillX = UtilFormula.calcSkillEffectX(general.skill.classId, general.quality, general.BasicAttackEffect, general.level);
		}
		if(skillDesc.Contains("Y")) {
			newSkillY = UtilFormula.calcSkillEffectY(general.skill.classId, general.quality, general.BasicAttackEffect, general.level);
		}
		if(score != null) {
			if(newScore > oldScore) {
				TweenNumber tn = TweenNumber.Begin(score.gameObject, 1.2f, oldScore, newScore);
				tn.onUpdateNumber = (float factor, object from, object to) => {
					score.Text = "[00FF00]" + ((int)Mathf.Lerp((int)from, (int)to, factor)).ToString() + "[-]";
				};
				tn.onFinished = delegate(UITweener tween) {
					UITweenUtil.TweenUIAlpha(score, new TweenParam<float>(0f, 1f, 0.2f, 0f,(U2D.ViewModel.Dlgs.Ctrls.CmdTarget sender)=>{
						score.Text= newScore.ToString();
					}));
				};
			}
		}
		if(level != null) {
			if(newLevel > oldLevel) {
				TweenNumber tn = TweenNumber.Begin(level.gameObject, 1.2f, oldLevel, newLevel);
				tn.onUpdateNumber = (float factor, object from, object to) => {
					// Level and cap move on the same factor. From 60/60 to 61/80 at factor 0.5,
					// the text is "60/70", because 60.5 truncates to 60.
					level.Text = "[00FF00]" + ((int)Mathf.Lerp((int)from, (int)to, factor)).ToString() + "/" + ((int)Mathf.Lerp(oldMaxLevel, newMaxLevel, factor)).ToString() + "[-]";
				};
				tn.onFinished = delegate(UITweener tween) {
					UITweenUtil.TweenUIAlpha(level, new TweenParam<float>(0f, 1f, 0.2f, 0f,(U2D.ViewModel.Dlgs.Ctrls.CmdTarget sender)=>{
						level.Text= newLevel.ToString() + "/" + newMaxLevel.ToString();
					}));
				};
			}
		}
		if(life != null) {
			if(newLife > oldLife) {
				TweenNumber tn = TweenNumber.Begin(life.gameObject, 1.2f, oldLife, newLife);
				tn.onUpdateNumber = (float factor, object from, object to) => {
					life.Text = "[00FF00]" + ((int)Mathf.Lerp((int)from, (int)to, factor)).ToString() + "[-]";
				};
				tn.onFinished = delegate(UITweener tween) {
					UITweenUtil.TweenUIAlpha(life, new TweenParam<float>(0f, 1f, 0.2f, 0f,(U2D.ViewModel.Dlgs.Ctrls.CmdTarget sender)=>{
						life.Text=newLife.ToString();
						// The screen is rebuilt from here once the life tween ends. If life did
						// not increase, RebuildLater rebuilds it after the same time.
						SetGeneralInfo(general.gameId);
					}));
				};
			} else {
				CmdTarget.StartCoroutine(RebuildLater(general.gameId));
			}
		} else {
			CmdTarget.StartCoroutine(RebuildLater(general.gameId));
		}
		// The skill text animates only if X or Y rose. The tween runs from 0 to the larger delta
		// only to provide the factor.
		double sx = newSkillX - oldSkillX;
		double sy = newSkillY - oldSkillY;
		double ssx = Math.Max(sx, sy);
		if(ssx > 0) {
			Label skilldesc= this.GetCmdTarget<Label>("SkillDesc");
			if(skilldesc!=null) {
				TweenNumber tn = TweenNumber.Begin(skilldesc.gameObject, 1.2f, 0d, ssx);
				tn.onUpdateNumber = (float factor, object from, object to) => {
					// Placeholders that rose count up in green; the others show their old value.
					string str = skillDesc;
					if(sx > 0) {
						string strSkillMin = "[00FF00]" + (int)Mathf.Lerp((float)oldSkillX, (float)newSkillX, factor) + "[-]";
						str = str.Replace("X", strSkillMin);
					} else {
						string strSkillMin = oldSkillX.ToString();
						str = str.Replace("X", strSkillMin);
					}
					if(sy > 0) {
						string strSkillMax = "[00FF00]" + ((int)Mathf.Lerp((float)oldSkillY, (float)newSkillY, factor)).ToString() + "[-]";
						str = str.Replace("Y", strSkillMax);
					} else {
						string strSkillMax = oldSkillY.ToString();
						str = str.Replace("Y", strSkillMax);
					}
					skilldesc.Text = str;
				};
				tn.onFinished = delegate(UITweener tween) {
					UITweenUtil.TweenUIAlpha(skilldesc, new TweenParam<float>(0f, 1f, 0.2f, 0f,(U2D.ViewModel.Dlgs.Ctrls.CmdTarget sender)=>{
						skilldesc.Text = general.skill.desc;
					}));
				};
			}
		}
		// Cash counts down from the old amount to the amount after paying, then shows "0/"
		// followed by the current cash.
		if(Cash != null ) {
			TweenNumber tn = TweenNumber.Begin(Cash.gameObject, 1.2f, oldCash, newCash);
			tn.onUpdateNumber = (float factor, object from, object to) => {
				Cash.Text = "[00FF00]" + ((int)Mathf.Lerp((int)from, (int)to, factor)).ToString() + "[-]";
			};
			tn.onFinished = delegate(UITweener tween) {
				UITweenUtil.TweenUIAlpha(Cash, new TweenParam<float>(0f, 1f, 0.2f, 0f));
				Cash.Text= "0/" + DesignPattern.Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash;
			};
		}
	}

	/// <summary>
	/// Rebuilds the screen once the attribute tweens (1.2 s count and 0.2 s fade) are over, as the
	/// life tween does, so the rebuild does not cut them short.
	/// </summary>
	private IEnumerator RebuildLater(int id) {
		yield return new WaitForSeconds(1.4f);
		// Skipped if, during the wait, the dialog was hidden or switched to another general.
		if(Visibled && this.mainGeneralId == id) {
			SetGeneralInfo(id);
		}
	}

	/// <summary>
	/// Opens GeneralListDlg so another owned general can take this slot. The list holds the slot's
	/// current general first, then owned generals of the same class at needLevel that are not
	/// already used, without the main general. The slot's mapping and the current id are removed
	/// before the list opens.
	/// </summary>
	public IEnumerator OnSelectBtn(object param, object paramEx) {
		ShowGeneral mainGeneral = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(mainGeneral == null) {
			yield break;
		}
		string ctlName = (string)param;
		// The slot index comes from the control path before "/", as in OnMaterialBtn.
		int index=int.Parse(ctlName.Substring(0, ctlName.IndexOf("/")));
		if(!ctlToClassId.ContainsKey(index)) {
			yield break;
		}
		string info=ctlToClassId[index];
		string[] strs=info.Split(new char[] { ',' });
		if(strs==null || strs.Length!=2) {
			yield break;
		}
		int id=int.Parse(strs[0]);
		int needLevel=int.Parse(strs[1]);
		ctlToClassId.Remove(index);
		ShowGeneral g=DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(id);
		List<int> list=DesignPattern.Singleton<GeneralMgr>.Instance.GetGeneralIdsByClassIdAndLevel(g.classId,needLevel);
		list.Remove(this.mainGeneralId);
		List<ShowGeneral> showList=new List<ShowGeneral>(list.Count);
		showList.Add(g);
		foreach(int generalId in list) {
			if(viceGeneralIds.Contains(generalId)) {
				continue ;
			}
			ShowGeneral g1=DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(generalId);
			showList.Add(g1);
		}
		viceGeneralIds.Remove(id);
		Hashtable table=new Hashtable();
		table["showList"]=showList;
		table["viceIndex"]=index;
		table["needLevel"]=needLevel;
		table["evolutionId"]=this.mainGeneralId;
		table["curGeneralId"]=id;
		Hashtable exeMethodInfo=new Hashtable();
		exeMethodInfo["methodName"]="SetSelectViceGeneralList";
		exeMethodInfo["param"]=table;
		yield return CmdTarget.StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralListDlg",exeMethodInfo));
	}

	/// <summary>
	/// Callback from the selection list; the table needs evolutionId, viceIndex, id and needLevel.
	/// SetGeneralInfo runs first, because it rebuilds ctlToClassId and viceGeneralIds with their
	/// default picks. The chosen id then replaces the default in that slot; swapping before the
	/// rebuild would be overwritten.
	/// </summary>
	public void SelectViceGeneral(Hashtable table) {
		int evolutionId=(int)table["evolutionId"];
		SetGeneralInfo(evolutionId);
		int index=(int)table["viceIndex"];
		int id=(int)table["id"];
		int needLevel=(int)table["needLevel"];
		// The rebuild must have put a "id,needLevel" entry at this index, or this lookup throws.
		int oId=int.Parse(ctlToClassId[index].Split(new char[] { ',' })[0]);
		ctlToClassId.Remove(index);
		viceGeneralIds.Remove(oId);
		ctlToClassId[index]=id.ToString() + "," + needLevel;
		viceGeneralIds.Add(id);
		SgmrzGeneral Gen=DesignPattern.Singleton<GeneralMgr>.Instance.getGeneralById(id);
		CmdTarget file=GetCmdTarget(string.Format("materail{0}/{0}",index));
		file.SendMsg("MaterialImg ( Sprite )",UICtlMsg.CM_SET_VISIBLED,true);
		file.SendMsg("MaterialImg ( Sprite )",UICtlMsg.STM_SET_UIATLAS,this.generalPortraitImg.GetComponent<UIAtlas>());
		file.SendMsg("MaterialImg ( Sprite )",UICtlMsg.SPM_SET_SPRITE,Gen.GetPortrait());
		IAtlas.Sprite spri=this.generalPortraitImg.GetComponent<UIAtlas>().GetSprite(Gen.GetPortrait());
		file.SendMsg("MaterialImg ( Sprite )",UICtlMsg.STM_SET_SCALE,(float)(spri.outer.width * 0.75),(float)(spri.outer.height*0.75));
		file.SendMsg("QImg ( Sprite )",UICtlMsg.SPM_SET_SPRITE,ChangeMaterialImg(Gen.GetQuality()));
		file.SendMsg("Gray ( Sprite )",UICtlMsg.CM_SET_VISIBLED,false);
		file.SendMsg("Back1 ( Sprite )",UICtlMsg.CM_SET_VISIBLED,true);
		file.SendMsg("MaterialName",UICtlMsg.CM_SET_TEXT,string.Format("{0}级{1}星{2}",Gen.Level,Gen.Star,Gen.Name));
		file.SendMsg("Num",UICtlMsg.CM_SET_TEXT,"数量");
		file.SendMsg("NumValue",UICtlMsg.CM_SET_TEXT,"1");
		file.SendMsg("Condition",UICtlMsg.CM_SET_TEXT,"条件");
		file.SendMsg("ConditionValue",UICtlMsg.CM_SET_TEXT,string.Format("{0}级{1}",needLevel,Gen.Name));
		GlobalFunction.Prompt("更换成功",2);
	}

	/// <summary>
	/// An item count changed, so the item slots are refilled from slot 1 and the check runs again.
	/// The general slots and their entries are left as they are.
	/// </summary>
	public void HookMsgUpdateItem(int msgNo) {
		if(!this.Visibled) {
			return;
		}
		SetItemMaterial(1);
		SetIsCanEvolution();
	}

	/// <summary>
	/// Shows a missing general. A temporary general is cloned from the class data and set to
	/// needLevel, with the star GeneralEvolutionMgr gives for that level. GeneralInfoDlg opens it
	/// with "GeneralEvolutionDlg" as the return target. The temporary general is disposed once the
	/// open coroutine finishes.
	/// </summary>
	public IEnumerator OnShowGeneralBtn(object param, object paramEx) {
		ShowGeneral mainGeneral = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(mainGeneral == null) {
			yield break;
		}
		string cName = param.ToString();
		int index = int.Parse(cName.Substring(0, cName.IndexOf("/")));
		if(!ctlToClassId.ContainsKey(index)) {
			yield break;
		}
		string str = ctlToClassId[index];
		string[] strs = str.Split(new char[] { ',' });
		if(strs == null || strs.Length != 2) {
			yield break;
		}
		int classId = int.Parse(strs[0]);
		int needLevel = int.Parse(strs[1]);
		SgmrzGeneral g = DesignPattern.Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzGeneral>(classId);
		int star = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.GetGeneralStarByLevel(needLevel);
		g.InitDummyGeneral(needLevel, star);
		ShowGeneral showG = new ShowGeneral(g);
		List<ShowGeneral> list = new List<ShowGeneral>();
		list.Add(showG);
		Hashtable exeMethodInfo = new Hashtable();
		Hashtable table = new Hashtable();
		table["general"] = showG;
		table["generalList"] = new List<ShowGeneral>(list);
		table["returnDlg"] = "GeneralEvolutionDlg";
		table["operatorId"] = false;
		table["mainGeneralId"] = this.mainGeneralId;
		exeMethodInfo["methodName"] = "SetInfo";
		exeMethodInfo["param"] = table;
		yield return CmdTarget.StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralInfoDlg", exeMethodInfo));
		g.Dispose();
	}

	//显示展示的对话框
	public IEnumerator OnShowMyGeneralBtn(object param, object paramEx) {
		ShowGeneral mainGeneral = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(mainGeneral == null) {
			yield break;
		}
		string ctlName = param.ToString();
		int index = int.Parse(ctlName.Substring(0, ctlName.IndexOf("/")));
		if(!ctlToClassId.ContainsKey(index)) {
			yield break;
		}
		string info = ctlToClassId[index];
		string[] strs = info.Split(new char[] { ',' });
		if(strs == null || strs.Length != 2) {
			yield break;
		}
		int id = int.Parse(strs[0]);
		ShowGeneral showG = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(id);
		if(showG == null) {
			yield break;
		}
		List<ShowGeneral> list = new List<ShowGeneral>();
		list.Add(showG);
		Hashtable exeMethodInfo = new Hashtable();
		Hashtable table = new Hashtable();
		table["general"] = showG;
		table["generalList"] = new List<ShowGeneral>(list);
		table["returnDlg"] = "GeneralEvolutionDlg";
		table["operatorId"] = false;
		table["mainGeneralId"] = this.mainGeneralId;
		exeMethodInfo["methodName"] = "SetInfo";
		exeMethodInfo["param"] = table;
		yield return CmdTarget.StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralInfoDlg", exeMethodInfo));
	}

	/// <summary>
	/// Tip ticker using two labels in turn. With no keys the label is empty; with one key that key
	/// is shown; with more, a random key other than the current one is chosen. The other label is
	/// cleared. The text scrolls at 40 units per second from x 160 to min(-180 - width, -180), and
	/// when it finishes this method runs again with the other label.
	/// </summary>
	private void StartTextAni(string tipName) {
		Label s = GetCmdTarget<Label>(string.Format("TipPanel/{0}", tipName));
		if(s == null) {
			return;
		}
		isStartTextAni = true;
		string showT = string.Empty;
		if(tipsList.Count == 0) {
			showT = string.Empty;
			curshowTip = string.Empty;
		} else if(tipsList.Count == 1) {
			curshowTip = tipsList[0];
			showT = GetShowTips(curshowTip);
		} else if(tipsList.Count > 1) {
			List<string> tempList = new List<string>(tipsList);
			tempList.Remove(curshowTip);
			curshowTip = tempList[GlobalFunction.RandomNum(tempList.Count)];
			showT = GetShowTips(curshowTip);
		}
		s.Text = showT;
		// Width is estimated as character count × label size. For 10 characters of size 20: width
		// 200, end at -380, distance 540, 13.5 s.
		float len = showT.Length * s.Size.x;
		string nextName = string.Empty;
		if(tipName == "Tip1") {
			nextName = "Tip2";
		} else {
			nextName = "Tip1";
		}
		Label s2 = GetCmdTarget<Label>(string.Format("TipPanel/{0}", nextName));
		if(s2 != null) {
			s2.Text = string.Empty;
		}
		float namensMin = Mathf.Min(-180 - len, -180);
		float whenSpeedYouSeeThisTxetTotalWidth = (160f - namensMin)/40f;

		UITweenUtil.TweenUIPosition(s, new TweenParam<Vector2>(new Vector2(160, 0), new Vector2(namensMin, 0), whenSpeedYouSeeThisTxetTotalWidth, 0, delegate(U2D.ViewModel.Dlgs.Ctrls.CmdTarget sender) {
			StartTextAni(nextName);
		}));
	}

	/// <summary>
	/// Turns a tip key into its text. "noMaterial" lists the names of the items in classIdToNum,
	/// joined with "、". Unknown keys, or a missing general, give an empty string.
	/// </summary>
	private string GetShowTips(string tipKey) {
		ShowGeneral general = DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(this.mainGeneralId);
		if(general == null) {
			return string.Empty;
		}
		switch(tipKey) {
			case "noNeed":
				int needCash = DesignPattern.Singleton<GeneralEvolutionMgr>.Instance.getNeedCashByStarAndQuality(general.star, general.quality);
				return string.Format("无需材料，消耗{0}粮草，点击武将头像即可完成进化", needCash);
			case "noCash":
				return "粮草不够进化，通过活动、福利、战役可以获得更多粮草";
			case "canEvolution":
				return "点击武将头像即可完成进化，进化可提升整体能力和最大等级";
			case "noMaterial":
				StringBuilder Sb = new StringBuilder();
				int i = 0;
				foreach(int classId in classIdToNum.Keys) {
					if(i > 0) {
						Sb.Append("、");
					}
					ItemData item = DesignPattern.Singleton<LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId);
					Sb.Append(item.Name);
					i++;
				}
				return string.Format("{0}数量不足，可通过购买或者战役获得", Sb.ToString());
			case "noGeneral":
				return "你目前没有这个武将，通过摇奖可以更快获得";
			case "noGeneralWithLevel":
				return "你目前拥有该进化武将，但是还未达到进化条件";
			case "replace":
				return "你目前拥有多个可进化的武将，点击“更换”可更换进化武将";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Borrows RotationAtlas under this dialog's name; Cleanup gives it back. On success the glow
	/// starts in a coroutine; on failure a warning is logged.
	/// </summary>
	private void CanEvolutionAni() {
		DesignPattern.Singleton<DynamicAtlasMgr>.Instance.ApplyFor("RotationAtlas", "GeneralEvolutionDlg", delegate(bool isDirect) {
			CmdTarget.StartCoroutine(CoroutineCanEvolutionAni());
		}, delegate {
			DesignPattern.Singleton<LogManager>.Instance.LogWarning("GeneralEvolutionDlg 加载旋转图集失败");
		});
	}

	/// <summary>
	/// Waits until the end of the frame, then runs the glow only if the magic sprite exists and the
	/// atlas can be taken.
	/// </summary>
	public IEnumerator CoroutineCanEvolutionAni() {
		yield return new WaitForEndOfFrame();
		CmdTarget magic = GetCmdTarget("PlayerInfo/Magic ( Sprite )");
		if(magic == null) {
			yield break;
		}
		GameObject atlasOb = DesignPattern.Singleton<DynamicAtlasMgr>.Instance.Take("RotationAtlas");
		if(null != atlasOb) {
			DoCanEvolutionAni(atlasOb, magic);
		}
	}

	/// <summary>
	/// Puts the rotation atlas on the magic sprite, plays it as a sprite animation at 8 frames per
	/// second, and schedules HideEvolutionAni through TimerUtil.
	/// </summary>
	public void DoCanEvolutionAni(GameObject atlasOb, CmdTarget magic) {
		magic.GetComponent<UISprite>().atlas = atlasOb.GetComponent<UIAtlas>();
		UISpriteAnimation spriteAni = magic.AddComponent<UISpriteAnimation>();
		spriteAni.framesPerSecond = 8;
		magic.Visibled = true;
		aniTimerId = TimerUtil.SetTimer(1000, 0, HideEvolutionAni, null);
	}

	/// <summary>
	/// Used as the timer callback and called directly with null from SetIsCanEvolution. It deletes
	/// any pending timer and hides the magic sprite.
	/// </summary>
	public void HideEvolutionAni(object state) {
		if(aniTimerId != -1) {
			TimerUtil.DeleteTimer(aniTimerId);
		}
		this.SendMsg("PlayerInfo/Magic ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
	}
}
