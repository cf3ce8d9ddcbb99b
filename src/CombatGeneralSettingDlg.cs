/*
 * Lets the player put one general, handed in through SetCombatGenral, into one of five combat
 * slots shown as the buttons General1Btn to General5Btn. RefreshGeneralBtn draws each slot from
 * the current combat list, either filled with the general's elements, border, portrait, name and
 * level, or empty with a tip sprite. It runs on Create and again on each general-info update
 * message while the dialog is initialized. A slot click checks the level required for that slot,
 * then either asks for confirmation before replacing a different general or moves the general
 * straight into an empty slot. Clicking the slot the general already holds does nothing.
 */
using System;
using System.Collections.Generic;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

public class CombatGeneralSettingDlg : Dialog {
    /// <summary>
    /// The general to be placed; slot clicks are ignored while it is null.
    /// </summary>
    ShowGeneral general;
    GameObject imgs;

    public CombatGeneralSettingDlg(String name, CmdTarget parent) : base(name, parent) {
        this.AddVoidMsg(UICtlMsg.BN_CLICKED, null, OnGeneralBtn);
        this.AddVoidMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
        MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_GENERAL_INFO_CODE, OnHookUpdateGeneralInfo);
    }

    public override bool Create() {
        if (!base.Create())
            return false;

        //部分界面背景压黑
        GlobalFunction.CreateCommonCoverImg(this);

        imgs = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");

        RefreshGeneralBtn();
        // 出战武将选择引导
        Singleton<GuideMgr>.Instance.GuideSGCTrySelectPos();
        return true;
    }

    private void RefreshGeneralBtn() {
        CmdTarget cmdtarget = null;

        List<ShowGeneral> combatGeneralList = ShowGeneralMgr.Instance.GetCombatShowGeneralList();
        HashSet<int> setPos = new HashSet<int>();
        // Slots are keyed by CombatPos in 1..5; each occupied slot is recorded, so the loop below
        // clears only the rest.
        foreach (ShowGeneral combatGeneral in combatGeneralList) {
            int combatPos = combatGeneral.CombatPos;
            cmdtarget = this.GetCmdTarget(string.Format("General{0}Btn", combatPos));
            // Tween and click sound are added on every refresh, not only on Create.
            UITweenUtil.AddButtonTween(cmdtarget);
            AudioClipUtil.AddUISound(cmdtarget, "button_click");
            SetGeneralInfo(cmdtarget, combatGeneral);
            setPos.Add(combatPos);
        }
        for (int i = 1; i <= 5; ++i) {
            if (setPos.Contains(i)) {
                continue;
            }
            cmdtarget = this.GetCmdTarget(string.Format("General{0}Btn", i));
            UITweenUtil.AddButtonTween(cmdtarget);
            AudioClipUtil.AddUISound(cmdtarget, "button_click");
            SetGeneralInfo(cmdtarget, null);
        }

        cmdtarget = this.GetCmdTarget("CloseBtn");
        UITweenUtil.AddButtonTween(cmdtarget);
        AudioClipUtil.AddUISound(cmdtarget, "button_click");
    }

    private void SetGeneralInfo(CmdTarget cmdTarget, ShowGeneral general) {
        if (general != null) {
            // One Anger pair per required element, in NeedPolarVar order: the sprite is "link_"
            // plus the element key, and the text is the required count.
            int indexAnger = 0;
            ShowSkill skill = general.skill;
            if (skill != null) {
                Dictionary<string, int> dic = skill.NeedPolarVar;
                foreach (var d in dic) {
                    cmdTarget.SendMsg(string.Format("Anger{0}Img ( Sprite )", indexAnger + 1), UICtlMsg.CM_SET_VISIBLED, true);
                    cmdTarget.SendMsg(string.Format("Anger{0}Img ( Sprite )", indexAnger + 1), UICtlMsg.SPM_SET_SPRITE, "link_" + d.Key, 1);
                    cmdTarget.SendMsg(string.Format("Anger{0}", indexAnger + 1), UICtlMsg.CM_SET_VISIBLED, true);
                    cmdTarget.SendMsg(string.Format("Anger{0}", indexAnger + 1), UICtlMsg.CM_SET_TEXT, d.Value.ToString(), null);
                    indexAnger += 1;
                }
            }
            // Hides the unused pairs out of two; for example, one required element leaves Anger2
            // hidden, and none hides both.
            for (; indexAnger < 2; ++indexAnger) {
                cmdTarget.SendMsg(string.Format("Anger{0}Img ( Sprite )", indexAnger + 1), UICtlMsg.CM_SET_VISIBLED, false);
                cmdTarget.SendMsg(string.Format("Anger{0}", indexAnger + 1), UICtlMsg.CM_SET_VISIBLED, false);
            }
            cmdTarget.SendMsg("Border ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
            // The border sprite is picked by quality; unknown qualities get the quality-1 border.
            cmdTarget.SendMsg("Border ( Sprite )", UICtlMsg.SPM_SET_SPRITE, GetKuangImgName(general.quality), 1);
            cmdTarget.SendMsg("GeneralImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
            cmdTarget.SendMsg("GeneralImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>());
            cmdTarget.SendMsg("GeneralImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, general.portrait);
            cmdTarget.SendMsg("TipSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            cmdTarget.SendMsg("Name", UICtlMsg.CM_SET_VISIBLED, true);
            cmdTarget.SendMsg("Name", UICtlMsg.CM_SET_TEXT, general.name);
            cmdTarget.SendMsg("Level", UICtlMsg.CM_SET_VISIBLED, true);
            cmdTarget.SendMsg("Level", UICtlMsg.CM_SET_TEXT, general.level.ToString());
            cmdTarget.SendMsg("LevelImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
        } else {
            // Empty slot: everything is hidden except TipSprite.
            cmdTarget.SendMsg("Anger1Img ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            cmdTarget.SendMsg("Anger1", UICtlMsg.CM_SET_VISIBLED, false);
            cmdTarget.SendMsg("Anger2Img ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            cmdTarget.SendMsg("Anger2", UICtlMsg.CM_SET_VISIBLED, false);
            cmdTarget.SendMsg("Border ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            cmdTarget.SendMsg("GeneralImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            cmdTarget.SendMsg("TipSprite ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
            cmdTarget.SendMsg("Name", UICtlMsg.CM_SET_VISIBLED, false);
            cmdTarget.SendMsg("Level", UICtlMsg.CM_SET_VISIBLED, false);
            cmdTarget.SendMsg("LevelImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        }
    }

    private String GetKuangImgName(int quality) {
        switch (quality) {
            case 1:
                return "link_1";
            case 2:
                return "link_5";
            case 3:
                return "link_4";
            case 4:
                return "link_2";
            case 5:
                return "link_3";
            default:
                return "link_1";
        }
    }

    public void SetCombatGenral(ShowGeneral general) {
        this.general = general;
    }

    private void OnCloseBtn(System.Object param, System.Object paramEx) {
        GuideMgr.Instance.CsWhenCloseDlg();
        base.Cleanup();
    }

    private void OnGeneralBtn(System.Object param, System.Object paramEx) {
        // There is nothing to place until SetCombatGenral has been called.
        if (general == null) {
            return;
        }

        // Any other control, such as the cover around the dialog, gives position 0 and is ignored.
        int pos = GetGeneralPos((string)param);
        if (pos == 0) {
            return;
        }
        int limitLevel = GlobalFunction.GetRequireGeneralLevelByCombatPos(pos);
        // Each slot has a minimum level; a general below the level required for the clicked slot
        // gets a prompt and stays where it is.
        if (general.level < limitLevel) {
            GlobalFunction.Prompt(string.Format("武将等级不足{0}级，不能参战到此武将位。", limitLevel), 3);
            return;
        }

        // 出战武将选择引导
        GuideMgr.Instance.GuideSGCCsSelectPos();

        List<ShowGeneral> combatGeneralList = ShowGeneralMgr.Instance.GetCombatShowGeneralList();
        // 判断置位是否存在武将
        foreach (ShowGeneral combatGeneral in combatGeneralList) {
            // An occupied slot always ends the click here: a different general needs confirmation,
            // and the same general needs nothing.
            if (combatGeneral.CombatPos == pos) {
                if (combatGeneral.gameId != general.gameId) {
                    // The callback runs later and reads the general field at that time, along with
                    // the captured pos; a general already in combat is first sent to rest with 2,
                    // then placed with true.
                    GlobalFunction.ShowCfmDlg("你确定要替换此出战武将吗？", delegate (System.Collections.Hashtable table) {
                        if (general.combatGeneral) {
                            GeneralMgr.Instance.SetGeneralRest(general, 2);
                        }
                        GeneralMgr.Instance.SetGeneralCombat(general, true, pos);
                    }, null);
                }
                return;
            }
        }

        // 判断是否在出战序列中
        if (general.combatGeneral)      //原先在出战位，现在更换位置
        {
            // A general already in combat leaves its old slot first, then is placed in the empty
            // one with false.
            GeneralMgr.Instance.SetGeneralRest(general, 2);
        }
        //直接更换出战位置
        GeneralMgr.Instance.SetGeneralCombat(general, false, pos);
    }

    private int GetGeneralPos(string name) {
        switch (name) {
            case "General1Btn":
                return 1;
            case "General2Btn":
                return 2;
            case "General3Btn":
                return 3;
            case "General4Btn":
                return 4;
            case "General5Btn":
                return 5;
            default:
                return 0;
        }
    }

    /// <summary>
    /// The message number is unused; updates arriving before the dialog is initialized are skipped.
    /// </summary>
    private void OnHookUpdateGeneralInfo(int msgNo) {
        if (!IsInit) {
            return;
        }
        RefreshGeneralBtn();
    }
}
