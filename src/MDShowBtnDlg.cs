/*
 * Plays an unlock animation for a main-dialog button. It opens an overlay dialog, copies the real
 * button's sprite into it, shrinks that copy from double size and slides it to the real button's
 * screen spot, then closes the overlay and reveals the real button. The two static fields hold the
 * last dungeon id and guide flag that were seen, so CheckDungeonIdChange reacts only when the
 * player crosses dungeon 7 or 11. Only one animation can run at a time, because every caller
 * shares the single overlay dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using U2D.Util;
using System;
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using Context = U2D.ViewModel.Dlgs.Ctrls.Context;

public class MDShowBtnDlg : Dialog {

    private static bool curFinishEnterCombatGt = false;
    public MDShowBtnDlg(string name, CmdTarget parent)
        : base(name, parent) { }

    /// <summary>
    /// Starts at 0, so the first call with play true at dungeon 7 or higher counts as crossing a
    /// threshold. For example, going from 0 to 12 shows ChouJiangBtn.
    /// </summary>
    private static int curDungeonId = 0;// 当前关卡id

    public override bool Create() {
        if (!base.Create()) {
            return false;
        }
        return true;
    }

    public override void Cleanup(Context.CtlContext ctx) {
        Singleton<DynamicAtlasMgr>.Instance.Back("yingzizhan_box", "MDShowBtnDlg");
        base.Cleanup(ctx);
    }

    public static void CheckDungeonIdChange() {
        CheckDungeonIdChange(true);
    }

    /// <summary>
    /// With play false the cached values are brought up to date with no animation. Both fields are
    /// overwritten on every call that finds a player.
    /// </summary>
    public static void CheckDungeonIdChange(bool play) {
        SgmrzPlayer ent = Singleton<MeMgr>.Instance.GetMe();
        if (ent == null) {
            return;
        }
        int dungeonId = ent.DungeonId;
        bool tmpFinishEnterCombat = Singleton<GuideMgr>.Instance.IsFinishGuideByType("enterCombat");
        if (curDungeonId != dungeonId || tmpFinishEnterCombat != curFinishEnterCombatGt) {
            if (play) {
                // Because this is an else-if, one jump across both thresholds (for example, 5 to
                // 12) shows only ChouJiangBtn.
                if (curDungeonId < 7 && dungeonId >= 7) {
                    ShowButton("ChouJiangBtn");
                }
                else if (curDungeonId < 11 && dungeonId >= 11) {
                    ShowButton("LeiTaiBtn");
                }
            }
        }
        curDungeonId = dungeonId;
        curFinishEnterCombatGt = tmpFinishEnterCombat;
    }

    // 战役按钮出现
    public static void TryShowZhanYiBtn() {
        {
            // If the battle button is already visible, nothing is animated.
            var rtn = DlgMgr.SendMsg("MainDlg", "Panel/Grid/ZhanYiBtn", UICtlMsg.CM_GET_VISIBLED, 0, 0);
            if (rtn.GetValue<bool>()) {
                return;
            }
        }

        if (Singleton<GuideMgr>.Instance.IsFinishGuideByType("guideComabt3")) {
            // The tutorial button is hidden first, so the battle button appears in its place.
            DlgMgr.SendMsg("MainDlg", null, UICtlMsg.CM_CALL_METHOD, "HideBtn", "Panel/Grid/JiaoChengBtn");
            ShowButton("ZhanYiBtn");
        }
    }

    public static void ShowButton(string buttonName) {
        // Returns at once, because the work runs as a coroutine.
        CmdTarget.StartCoroutine(_ShowButton(buttonName));
    }

    private static IEnumerator _ShowButton(string buttonName) {

        yield return CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("MDShowBtnDlg", string.Empty));

        // Polls once per frame so the animation does not play behind the loading screen.
        while (DlgMgr.SendMsg("LoadingDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>()) {
            yield return 0;
        }
        // Requested under the same key and owner that Cleanup passes to Back, so closing the
        // overlay releases it. On failure only a warning is logged.
        Singleton<DynamicAtlasMgr>.Instance.ApplyFor("yingzizhan_box", "MDShowBtnDlg", (bool isDirect) => {
            CmdTarget.StartCoroutine(InternalShowButton(buttonName));
        }, () => {
            Singleton<LogManager>.Instance.LogWarning("ShadowCombatDlg 加载宝箱图集失败");
        });
    }

    private static IEnumerator InternalShowButton(string curShowBtn) {
        yield return new WaitForEndOfFrame();
        GameObject atlasOb = Singleton<DynamicAtlasMgr>.Instance.Take("yingzizhan_box");
        if (null == atlasOb) {
            yield break;
        }

        MDShowBtnDlg dlg = DlgMgr.GetCmdTarget<MDShowBtnDlg>("MDShowBtnDlg");
        MainDlg mainDlg = DlgMgr.GetCmdTarget<MainDlg>("MainDlg");
        if ((null == mainDlg) || !mainDlg.IsInit || !mainDlg.Visibled) {
            yield break;
        }
        string realName = string.Format("Panel/Grid/{0}", curShowBtn);
        CmdTarget btnTargetParent = mainDlg.GetCmdTarget(realName);
        if (null == btnTargetParent) {
            yield break;
        }

        UIImageButton ib = btnTargetParent.GetComponent< UIImageButton>();
        if (null == ib) {
            yield break;
        }
        IAtlas atlas = null == ib.target ? null : ib.target.atlas;

        if (null == atlas) {
            yield break;
        }

        UISprite btnSprite = dlg.GetCmdTarget("BtnMagic/BtnSprite").GetComponent<UISprite>();
        if (null == btnSprite) {
            yield break;
        }
        // The overlay sprite mirrors the real button's current atlas and sprite.
        btnSprite.atlas = atlas;
        btnSprite.spriteName = ib.target.spriteName;
        btnSprite.MakePixelPerfect();

        UISprite magicSprite = dlg.GetCmdTarget("BtnMagic/BackMagic").GetComponent<UISprite>();
        magicSprite.atlas = atlasOb.GetComponent<UIAtlas>();
        UISpriteAnimation animation = magicSprite.GetComponent<UISpriteAnimation>();
        if (null == animation) {
            animation = magicSprite.gameObject.AddComponent<UISpriteAnimation>();
        }
        animation.framesPerSecond = 10;

        Transform btnTran = dlg.GetCmdTarget("BtnMagic/BtnSprite").GetComponent<Transform>();
        // Scales from twice the sprite's resting scale back down to that scale.
        UITweenUtil.TweenUIScale(dlg.GetCmdTarget("BtnMagic/BtnSprite"), new TweenParam<Vector3>(btnTran.localScale * 2f, btnTran.localScale, 0.5f, 0.5f, null));

        Camera backCamera = Singleton<ProjectObjectMgr>.Instance.Take("Back UI Root (2D)/Camera").camera;
        Camera commonUICamera = Singleton<ProjectObjectMgr>.Instance.Take("Common UI Root (2D)/Camera").camera;
        if (null == backCamera || null == commonUICamera) {
            yield break;
        }
        CmdTarget move = dlg.GetCmdTarget("BtnMagic");
        // Converts the button's position into the common UI camera's world space. The button lives
        // under the back UI root and the overlay under the common root, so a direct copy would not
        // line up.
        Vector3 spv = backCamera.WorldToScreenPoint(mainDlg.CalcBtnWorldPos(realName));
        Vector2 realPos = commonUICamera.ScreenToWorldPoint(spv);
        // fromPos is read before the transform is moved and toPos after, so the tween slides from
        // the overlay's start position onto the button.
        Vector2 fromPos = move.Pos;
        Transform curTran = move.GetComponent<Transform>();
        curTran.position = new Vector3(realPos.x, realPos.y, curTran.position.z);
        Vector2 toPos = move.Pos;

        // When the slide ends, the overlay is closed, which returns the atlas, and the real button
        // is shown. Only ZhanYiBtn and ChouJiangBtn start a guide step after that.
        UITweenUtil.TweenUIPosition(move, new TweenParam<Vector2>(fromPos, toPos, 0.5f, 0.5f, (sender) => {
            dlg.Cleanup();
            mainDlg.SetBtnVisible(realName);
            if (realName.Equals("Panel/Grid/ZhanYiBtn")) {
                Singleton<GuideEnterCombatMgr>.Instance.GECTryFinishTrainTips();
            }
            if (realName.Equals("Panel/Grid/ChouJiangBtn")) {
                Singleton<GuideMgr>.Instance.TryGuideEnteryLottery();
            }
        }));
    }
}
