/*
 * Shows one general during combat as a popup: name, level, up to three stars, portrait, quality
 * mark, fight score and skill text, with buttons to cast the skill, to close, or to shield a
 * lottery entry by index. The general comes either from ShowGeneralInfo, which reads a Hashtable
 * of options, or from SetBossInfo, which builds a temporary boss general from dungeon config; both
 * end in ShowBasicInfo. A cast is refused with a tip when it is not this player's turn to operate,
 * and with a prompt listing missing elements when the skill is not yet active. A cast that goes
 * ahead, the close and shield buttons, and a show-state notification with arguments all close the
 * dialog through base.Cleanup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

public class CombatGeneralInfoDlg : Dialog {
    public const string Name = "CombatGeneralInfoDlg";

    /// <summary>
    /// 本对话框的控件消息号
    /// </summary>
    public class CMD
    {
        public const int IS_VISIBLE = UICtlMsg.CM_GET_VISIBLED;
        public const int DO_SOME_THING = UICtlMsg.CM_CALL_METHOD;
    }

    ShowGeneral general;
    /// <summary>
    /// True when the shown general is the main general; this flag decides the Cast button's final
    /// visibility.
    /// </summary>
    bool heroGeneral = false;
    /// <summary>
    /// Set only by SetBossInfo; tells Cleanup that general was built here and must be destroyed.
    /// </summary>
    bool isBossGeneral = false;
    /// <summary>
    /// Lottery index passed to TryToShieldLottery; it keeps its earlier value when the options omit
    /// it.
    /// </summary>
    int shieldIndex = 0;
    /// <summary>
    /// Portrait atlas object taken in Initialize and used for the large general image.
    /// </summary>
    GameObject imgs;


    public CombatGeneralInfoDlg(String name, CmdTarget parent) : base(name, parent) {
        this.AddVoidMsg(UICtlMsg.BN_CLICKED, "Cast", OnCastBtn);
        this.AddMsg(UICtlMsg.BN_CLICKED, "Btn", OnCloseBtn);
        this.AddMsg(UICtlMsg.BN_CLICKED, "ShieldBtn", OnShieldBtn);

    }

    public override bool Create() {
        if (!base.Create())
            return false;

        Initialize();

        // If the player info dialog is already visible, it is asked to run its
        // CreateDlgWhenEnterCombat method.
        if (DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0).GetValue<bool>()) {
            DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateDlgWhenEnterCombat", null);
        }

        Singleton<GuideCombat2Mgr>.Instance.Gc2TryUseSkill();
        Singleton<GuideCombat2Mgr>.Instance.Gc2TryUseSkillAgain();
        Singleton<GuideCombat3Mgr>.Instance.Gc3TryUseSkill();
        return true;
    }

    public override void Cleanup(CtlContext ctx = CtlContext.NULL) {
        // Only a boss general belongs to this dialog; a general passed in through ShowGeneralInfo
        // is left alone.
        if (isBossGeneral && general != null) {
            general.Destroy();
        }
        general = null;
        SingleSprite.Instance.HideOtherTurnTip();
        base.Cleanup(ctx);
    }

    private void Initialize() {
        AudioClipUtil.AddUISound("CombatGeneralInfoDlg", "Cast", "button_click");
        AudioClipUtil.AddUISound("CombatGeneralInfoDlg", "Btn", "button_click");
        AudioClipUtil.AddUISound("CombatGeneralInfoDlg", "ShieldBtn", "button_click");
        UITweenUtil.AddButtonTween(GetCmdTarget("Cast"));
        UITweenUtil.AddButtonTween(GetCmdTarget("Btn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ShieldBtn"));
        //部分界面背景压黑
        GlobalFunction.CreateCommonCoverImg(this);
        isBossGeneral = false;

        imgs = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
    }

    public void SetCastBtnState() {
        SendMsg("Cast", UICtlMsg.CM_SET_VISIBLED, heroGeneral);
    }

    public void ShowGeneralInfo(System.Collections.Hashtable info) {
        // The "general" key is required. The other keys fall back to defaults: heroGeneral false,
        // castVisible true and shieldVisible false, while shieldIndex keeps its previous value.
        general = (ShowGeneral)(info["general"]);
        heroGeneral = false;
        //主将标识
        if (info.ContainsKey("heroGeneral")) {
            heroGeneral = (bool)(info["heroGeneral"]);
        }
        bool castVisible = true;
        if (info.ContainsKey("castVisible")) {
            castVisible = (bool)(info["castVisible"]);
        }
        this.SendMsg("Cast", UICtlMsg.CM_SET_VISIBLED, castVisible);
        if (castVisible) {
            CmdTarget cmdtarget = this.GetCmdTarget("CoverImg/CoverPrefab");
            if (cmdtarget != null) {
                // castVisible also enlarges the cover to 620 by 640.
                cmdtarget.Size = new Vector2(620, 640);
            }
        }
        bool shieldVisible = false;
        if (info.ContainsKey("shieldVisible")) {
            shieldVisible = (bool)(info["shieldVisible"]);
        }
        this.SendMsg("ShieldBtn", UICtlMsg.CM_SET_VISIBLED, shieldVisible);

        if (info.ContainsKey("shieldIndex")) {
            shieldIndex = (int)(info["shieldIndex"]);
        }

        ShowBasicInfo(general);
        // Runs last, so Cast ends up visible only when heroGeneral is true; castVisible still
        // decides the cover size.
        SetCastBtnState();
    }

    private void ShowBasicInfo(ShowGeneral general) {
        this.SendMsg("name", UICtlMsg.CM_SET_TEXT, general.name);
        this.SendMsg("Level", UICtlMsg.CM_SET_TEXT, general.level.ToString());
        //武将星级
        int i = 1;
        // Shows the first star stars and hides the rest up to three; for example, star 2 shows
        // Star1 and Star2 and hides Star3.
        for (i = 1; i <= general.star; ++i) {
            this.SendMsg(String.Format("Star{0} ( Sprite )", i), UICtlMsg.CM_SET_VISIBLED, true);
        }
        for (; i <= 3; ++i) {
            this.SendMsg(String.Format("Star{0} ( Sprite )", i), UICtlMsg.CM_SET_VISIBLED, false);
        }

        //再显示武将大图与品阶标示符。
        this.SendMsg("GeneralImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>());
        this.SendMsg("GeneralImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, general.portrait);

        this.SendMsg("QImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, ChangeQImg(general.quality));
        // Fight score from level and quality only; the two trailing arguments are passed as 0.
        int generalFightCapability = UtilFormula.calcGeneralFightCapability(general.level, general.quality, 0, 0);
        this.SendMsg("Score", UICtlMsg.CM_SET_TEXT, generalFightCapability.ToString());
        this.SendMsg("skill_desc", UICtlMsg.CM_SET_TEXT, "    " + general.skill.desc);
    }

    private String ChangeQImg(int quality) {
        // Quality 1 and any value outside 1..5 use the same sprite.
        switch (quality) {
            case 1:
                return "slc_QImg";
            case 4:
                return "link_Red";
            case 2:
                return "link_Yellow";
            case 3:
                return "link_Blue";
            case 5:
                return "link_Purple";
            default:
                return "slc_QImg";
        }
    }

    public void SetBossInfo(Hashtable table) {
        isBossGeneral = true;
        // The config key is "2" followed by the dungeon level, so level 7 reads "27"; monsterLevel
        // is used when present, otherwise dungeonLevel.
        int _curDungeonLevel = (int)table["level"];
        Hashtable fightDataDic = Singleton<DugeonConfigMgr>.Instance.readCongfigInfo(2.ToString() + _curDungeonLevel);
        int monsterId = (int)fightDataDic["monster"];
        int dunLevel = 0;
        if (fightDataDic.ContainsKey("monsterLevel")) {
            dunLevel = int.Parse(fightDataDic["monsterLevel"].ToString());
        } else {
            dunLevel = int.Parse(fightDataDic["dungeonLevel"].ToString());
        }
        int boss_star = Singleton<GeneralEvolutionMgr>.Instance.GetGeneralStarByLevel(dunLevel);
        // The cloned general only seeds the ShowGeneral and is disposed right after; the
        // ShowGeneral is the object Cleanup destroys.
        SgmrzGeneral tempGeneral = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzGeneral>(monsterId);
        tempGeneral.InitDummyGeneral(dunLevel, boss_star);
        general = new ShowGeneral(tempGeneral);
        tempGeneral.Dispose();
        // Boss info offers no cast or shield action.
        SendMsg("Cast", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("ShieldBtn", UICtlMsg.CM_SET_VISIBLED, false);
        ShowBasicInfo(general);
    }

    public void OnCastBtn(System.Object param, System.Object paramEx) {
        // A cast needs both this player's attack turn and a room waiting for an operation;
        // otherwise a tip appears at the Cast button and nothing is used.
        if (!CombatRoomMgr.Instance.IsMyAttack || !CombatRoomMgr.Instance.GetRoom().IsInState(CombatStateType.WaitOperate)) {
            // 弹出提示对方操作浮动提示
            CmdTarget target = GetCmdTarget("Cast"); //战斗界面按钮  
            Transform FightTransform = (Transform)target;   //按钮的坐标
            Vector3 pos = FightTransform.position;
            pos.z -= 0.0001f;
            SingleSprite.Instance.ShowOtherTurnTip(pos, "ShowOtherTurnTip");
            return;
        }

        ShowSkill skill = general.skill;
        // An inactive skill lists only the required elements still short, each as the needed
        // amount minus what the player holds. For example, needing 3 with 1 held adds a count of
        // 2; every entry after the first is joined with "、".
        if (!skill.isActive) {
            FPolar polar = CombatRoomMgr.Instance.GetRoom().GetCombatPlayer().GetFPolar();
            string sb = "武将可释放的元素还未收集满，该武将还差";
            bool showSignal = false;
            foreach (KeyValuePair<string, int> needPolar in skill.NeedPolarVar) {
                string polar_name = needPolar.Key;
                int _polar = needPolar.Value - polar.GetPolar(polar_name);
                if (_polar > 0) {
                    if (showSignal) {
                        sb += "、";
                    }
                    sb += string.Format("{0}元素[FF0000]{1}[-]个", GlobalFunction.GetPolarDesc(polar_name, true), _polar);
                    showSignal = true;
                }
            }
            GlobalFunction.Prompt(sb, 3);
            return;
        }

        // Tutorial hooks are told of the cast before the skill is used.
        var guideSkill = GuideMgr.Instance.GetCurGtSkill();
        if (guideSkill != null) {
            GuideMgr.Instance.CSUseSkill(guideSkill);
        }
        Singleton<GuideCombat2Mgr>.Instance.CsGc2UseSkill();
        Singleton<GuideCombat2Mgr>.Instance.CsGc2UseSkillAgain();
        Singleton<GuideCombat3Mgr>.Instance.CsGc3UseSkill();

        Singleton<ShowRuneMgr>.Instance.HidePrompt();

        string ctrlName = SkillMgr.Instance.GetObjectNameByShowGeneralId(general.gameId);
        bool isHeroGeneral = false;
        // The FightDlg control name decides whether this is the hero general, through a substring
        // test for "hero".
        if (ctrlName.Contains("hero")) {
            isHeroGeneral = true;
        }
        // A hero skill that needs runes, cast in this player's round, first shows CastSkillTipDlg
        // at the hero control; every other cast uses the skill and closes at once.
        if (isHeroGeneral && skill.isActive && skill.needRuneNum > 0 && CombatRoomMgr.Instance.IsMyRound()) {
            StartCoroutine(ShowCastSkillTipDlg(ctrlName));
        } else {
            Singleton<CombatMgr>.Instance.UseSkill(general);
            Singleton<ShowRuneMgr>.Instance.RefreshAfterUseSkill(null);
            base.Cleanup();
        }
    }

    private IEnumerator ShowCastSkillTipDlg(string ctlName) {
        bool showing = DlgMgr.SendMsg("CastSkillTipDlg", null, UICtlMsg.CM_GET_VISIBLED, 0).GetValue<bool>();
        // Opens the tip only if it is not already shown, and waits for the open to finish.
        if (!showing) {
            yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CastSkillTipDlg", string.Empty));
        }

        // If this dialog was hidden while the tip opened, the tip is closed and no skill is used.
        if (!Visibled) {
            DlgMgr.SendMsg("CastSkillTipDlg", null, UICtlMsg.CM_CLOSE, 0);
            yield break;
        }

        CmdTarget ob = DlgMgr.GetCmdTarget("FightDlg", ctlName);
        // Position of the named FightDlg control, passed to the tip's SetDlgPos.
        Vector2 pos = new Vector2(ob.Pos.x, ob.Pos.y);
        DlgMgr.SendMsg("CastSkillTipDlg", null, UICtlMsg.CM_CALL_METHOD, "SetDlgPos", pos);

        // Same use-and-close steps as the direct path in OnCastBtn.
        Singleton<CombatMgr>.Instance.UseSkill(general);
        Singleton<ShowRuneMgr>.Instance.RefreshAfterUseSkill(null);
        base.Cleanup();
    }

    public CtlMsgObject OnCloseBtn(System.Object param, System.Object paramEx) {
        base.Cleanup();
        return null;
    }

    public CtlMsgObject OnShieldBtn(System.Object param, System.Object paramEx) {
        // The shield request goes out before the dialog closes.
        Singleton<LotteryMgr>.Instance.TryToShieldLottery(shieldIndex);
        base.Cleanup();
        return null;
    }

    protected override void OnChangeShowState(BasicBeobserve beObserve, string key, params object[] args) {
        // A notification without arguments keeps the dialog open; any argument closes it.
        if (args == null || args.Length <= 0) {
            return;
        }
        base.Cleanup();
    }
}
