/*
 * Shows the post-combat result screen: a win or fail banner with its sound, then reward rows laid
 * out by combat type, then a card-by-card reveal of reward generals, books and items.
 * SetCombatResult stores the caller's hashtable in fields and calls ShowInfo, and the win or fail
 * tween chain ends in ShowBonusInfo. In the default layout, the last row tween's callback builds
 * the sorted bonusGoodsList and one hidden card per entry in bonusPreob. A chain of tween
 * callbacks then flies the cards in, parks overflow cards in a scrolling grid and flips them one
 * at a time. The close button opens a follow-up dialog or returns to the game, and Cleanup
 * disposes the cards.
 */
using System;
using UnityEngine;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.Util;
using System.Collections.Generic;
using U2D.ViewModel.Dlgs.UITween;
using U2D.DesignPattern;
using System.Collections;
using U2D.Mgrs;

public class CombatBonusDlg : Dialog
{
    public const string Name = "CombatBonusDlg";

    /// <summary>
    /// 本对话框的控件消息号
    /// </summary>
    public class CMD
    {
        public const int CLOSE = UICtlMsg.CM_CLOSE;
        public const int IS_VISIBLE = UICtlMsg.CM_GET_VISIBLED;
        public const int DO_SOME_THING = UICtlMsg.CM_CALL_METHOD;
    }

    private const string FIGHT_VICTORY_SOUND = "fight-victory";
    private const string FIGHT_FAILURE_SOUND = "fight-failure";

    /// <summary>
    /// Set from table key "result" being 1. It picks the banner animation and sound, and whether
    /// the Tip row is shown.
    /// </summary>
    private bool isWin;
    /// <summary>
    /// When null, ShowBonusInfo skips every reward row and goes straight to the guide hook.
    /// </summary>
    private BonusImpl bonusInfo;
    /// <summary>
    /// Selects the reward layout in ShowBonusInfo: 11, 8 and 12 each have their own method, and any
    /// other value uses the default layout with cards.
    /// </summary>
    private int combatType;
    /// <summary>
    /// Never null after SetCombatResult. An empty string means no prompt after the reward rows.
    /// </summary>
    private string bonusMsg;
    /// <summary>
    /// This field and the three below are passed on unchanged in the table that OnReturnBtn sends
    /// to the follow-up dialog.
    /// </summary>
    private int dungeonLevel;
    private bool cleanFightDlg;
    private bool isChaoYue;
    private bool showScoreDlg;
    /// <summary>
    /// Atlas objects taken in Create. Portraits come from imgs for general cards, and itemImgs
    /// serves book and item cards.
    /// </summary>
    private GameObject imgs;
    private GameObject itemImgs;
    /// <summary>
    /// One card per bonusGoodsList entry, keyed by its list index. Each card's name is that index
    /// as a string, which the tween callbacks parse back to find the entry.
    /// </summary>
    private Dictionary<int, CmdTarget> bonusPreob;
    /// <summary>
    /// Reward goods in display order as decided by SortGoods. A good's position is its card's index
    /// and its place in the flip order.
    /// </summary>
    private List<ShowGoods> bonusGoodsList;
    /// <summary>
    /// Shared by all firework coroutines to pick each burst's position.
    /// </summary>
    public static System.Random rand = new System.Random();
    /// <summary>
    /// Loop flag for both YanHuaShow coroutines. It is cleared when the win banner finishes rising,
    /// so the fireworks stop after their current burst.
    /// </summary>
    private bool showYanHua;

    public CombatBonusDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        // Registered as a coroutine handler so OnReturnBtn can yield while a follow-up dialog
        // loads.
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnReturnBtn);
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        
        // Both atlases must be taken before any card is built, because
        // ChangeGeneralAndItemBonusInfo reads their UIAtlas components without a null check.
        imgs = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
        itemImgs = Singleton<ProjectObjectMgr>.Instance.Take("itemAtlas");

        AudioClipUtil.AddUISound("CombatBonusDlg", "CloseBtn", "button_click");
        UITweenUtil.AddButtonTween(GetCmdTarget("CloseBtn"));

        bonusGoodsList = new List<ShowGoods>();
        bonusPreob = new Dictionary<int, CmdTarget>();
        // The cover sprite is created at runtime under CoverImg, so the path "CoverImg/hei (
        // Sprite )" resolves only after this call.
        CreateCmdTarget("hei ( Sprite )", GetCmdTarget("CoverImg"));
        Sprite s = GetCmdTarget<Sprite>("CoverImg/hei ( Sprite )");
        s.Size = new Vector2(960f, 640f);

        // A visible player info dialog is told to run CreateDlgWhenEnterCombat. A visible general
        // info dialog is closed.
        if (DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            DlgMgr.SendMsg("CombatPlayerInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "CreateDlgWhenEnterCombat");
        }
        if (DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CLOSE);
        }

        return true;
    }

    public override void Cleanup(CtlContext ctx)
    {
        isWin = false;
        bonusInfo = null;

        if (bonusGoodsList != null)
        {
            bonusGoodsList.Clear();
            bonusGoodsList = null;
        }
        // The card targets are disposed first. The dictionary is cleared only after the loop,
        // because changing a Dictionary while enumerating its Keys throws. The dictionary object
        // itself is kept, unlike bonusGoodsList.
        if (bonusPreob != null)
        {
            foreach (int key in bonusPreob.Keys)
            {
                CmdTarget t = bonusPreob[key];
                t.Dispose();
            }
            bonusPreob.Clear();
        }

        base.Cleanup(ctx);
    }

    /// <summary>
    /// At most one follow-up runs, in this priority order: the level-up dialog, then the score
    /// dialog, then a direct return. Only the direct return calls Cleanup here. In the other two
    /// cases this dialog stays open and the table goes to the new dialog.
    /// </summary>
    public IEnumerator OnReturnBtn(object param, object paramEx)
    { 
        // Closes the general detail dialog that OnClickGeneral may have opened over this screen.
        if (DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CLOSE);
        }

        GuideMgr.Instance.CSWhenClickCBDCloseBtn();
        Hashtable table = new Hashtable();
        table["showScoreDlg"] = showScoreDlg;
        table["isChaoYue"] = isChaoYue;
        table["dungeonLevel"] = dungeonLevel;
        table["cleanFightDlg"] = cleanFightDlg;
        if (MeMgr.Instance.GetIsLevelUp())
        {
            // The level-up flag is cleared before the dialog opens, so the next close of a result
            // screen does not show it again.
            MeMgr.Instance.ClearIsLevelUp();
            // SetInfo is sent only after the open coroutine has finished, so the message reaches a
            // loaded dialog.
            yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("PlayerlevelUpDlg", this.name));
            DlgMgr.SendMsg("PlayerlevelUpDlg", string.Empty, UICtlMsg.CM_CALL_METHOD, "SetInfo", table);
        }
        else if (showScoreDlg)
        {
            yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("ShowScoreDlg", this.name));
            DlgMgr.SendMsg("ShowScoreDlg", string.Empty, UICtlMsg.CM_CALL_METHOD, "SetInfo", table);
        }
        else
        {
            if (cleanFightDlg)
            {
                // The return coroutine is started without being awaited, so Cleanup below runs
                // right away.
                StartCoroutine(CombatMgr.Instance.ReturnToDlgBeforeCombat());
            }
            else
            {
                GameMgr.Instance.PlayBgSound("background");

                // The value -1 means no daily task finished. Otherwise the index is cleared before
                // opening, so the task dialog opens once.
                int index = DailyTaskMgr.Instance.GetFinishIndex();
                if (index != -1)
                {
                    DailyTaskMgr.Instance.ClearFinishIndex();
                    DailyTaskMgr.Instance.OpenDailyTaskDlg(index);
                }
            }

            Cleanup();
        }
        yield break;
    }

    /// <summary>
    /// Entry point that fills the fields and starts the display. The keys "result", "bonusInfo",
    /// "combatType", "dungeonLevel" and "cleanFightDlg" are required: a missing value-type key
    /// unboxes null and throws. The keys "bonusMsg", "showScoreDlg" and "tips" may be absent.
    /// </summary>
    public void SetCombatResult(Hashtable table)
    {
        int result = (int)table["result"];
        // Any result other than 1, including 0 or negative codes, counts as a loss.
        if (result == 1)
        {
            isWin = true;
        }
        else
        {
            isWin = false;
        }

        bonusInfo = (BonusImpl)table["bonusInfo"];
        combatType = (int)table["combatType"];
        dungeonLevel = (int)table["dungeonLevel"];
        cleanFightDlg = (bool)table["cleanFightDlg"];

        if (table["bonusMsg"] != null)
        {
            bonusMsg = table["bonusMsg"].ToString();
        }
        else
        {
            bonusMsg = string.Empty;
        }

        // isChaoYue is read only when bonusInfo reports the field present. Otherwise it falls back
        // to false.
        if (bonusInfo != null && bonusInfo.hasIsChaoYue())
        {
            isChaoYue = bonusInfo.isChaoYue;
        }
        else
        {
            isChaoYue = false;
        }

        if(table.ContainsKey("showScoreDlg"))
        {
            showScoreDlg = (bool)table["showScoreDlg"];
        }
        else
        {
            showScoreDlg = false;
        }
        // ShowInfo starts the animations first, so the loss tip below is prompted while the fail
        // banner is animating.
        ShowInfo();
        if (isWin == false)
        {
            // Casting a missing key to string yields null, which IsNullOrEmpty treats as no tip.
            string tips = (string)table["tips"];
            if (string.IsNullOrEmpty(tips) == false)
            {
                GlobalFunction.Prompt(tips, 3);
            }
        }
    }

    /// <summary>
    /// Every result row is hidden first. The per-type method then shows only its own rows, so rows
    /// from an earlier result never leak into this one.
    /// </summary>
    private void ShowInfo()
    {
        //隐藏各种结果显示
        SendMsg("TextPanel/Exp", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("TextPanel/Cash", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("TextPanel/General", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("TextPanel/FightScore", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("TextPanel/GetZhanGong", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("TextPanel/LostCash", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("TextPanel/LostZhanGong", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("TextPanel/Tip", UICtlMsg.CM_SET_VISIBLED, false);

        ShowWinFlag();
    }

    private void ShowWinFlag()
    {
        // Both firework sprites start hidden. YanHuaShow makes them visible on a win only.
        SendMsg("Yanhua1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("Yanhua2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
        if (isWin)
        {
            // Win is hidden here and made visible by StartShowWin when its drop tween begins.
            SendMsg("Win", UICtlMsg.CM_SET_VISIBLED, false);
            SendMsg("Fail", UICtlMsg.CM_SET_VISIBLED, false);

            CmdTarget image = GetCmdTarget("AniPanel/WinAni ( Sprite )");
            CmdTarget aniPanel = GetCmdTarget("AniPanel");
            // The WinAni glow spins through 0, 180 and 360 degrees on z while its panel fades in.
            UITweenUtil.TweenUIRotation(image, new TweenParam3<Vector3>(new Vector3(0, 0, 0), new Vector3(0, 0, 180), new Vector3(0, 0, 360), 0.3f, 0.3f, 0), -1);
            UITweenUtil.TweenUIAlpha(aniPanel, new TweenParam<float>(0, 1, 0.2f));
            // The null target is passed through to ShowBonusInfo, which does not use it.
            StartShowWin(null);

            showYanHua = true;
            StartCoroutine(YanHuaShow(1));
            StartCoroutine(YanHuaShow(2));
        }
        else
        {
            SendMsg("Win", UICtlMsg.CM_SET_VISIBLED, false);
            SendMsg("Fail", UICtlMsg.CM_SET_VISIBLED, true);
            SendMsg("AniPanel/WinAni ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
            CmdTarget fail = GetCmdTarget("Fail");
            // Fail is reset to the origin first. It then scales up from the minimum, and the scale
            // callback slides it up to y 200 and calls ShowBonusInfo when that move ends.
            fail.Pos = new Vector2(0, 0);
            UITweenUtil.TweenUIScale(fail, new TweenParam<Vector3>(new Vector3(UITweenUtil.SCALE_MIN_VALUE, UITweenUtil.SCALE_MIN_VALUE, UITweenUtil.SCALE_MIN_VALUE), new Vector3(1, 1, 1), 0.2f, 0, delegate(CmdTarget sender)
            {
                UITweenUtil.TweenUIPosition(fail, new TweenParam<Vector2>(new Vector2(0, 0), new Vector2(0, 200), 0.2f, 0.4f, ShowBonusInfo));
            }));
        }
        Singleton<GameMgr>.Instance.PlayBgSound(isWin ? FIGHT_VICTORY_SOUND : FIGHT_FAILURE_SOUND, false);
    }

    /// <summary>
    /// The Win banner drops from y 900 to -40, rebounds to 20 and settles at 0 in three 0.3 s legs.
    /// WinImg then pulses, and Win rises to y 200. Only after that rise are the fireworks stopped
    /// and the rewards shown.
    /// </summary>
    public void StartShowWin(CmdTarget t)
    {
        CmdTarget win = GetCmdTarget("Win");
        CmdTarget winImg = win.GetCmdTarget("WinImg ( Sprite )");
        CmdTarget winAni = GetCmdTarget("AniPanel/WinAni ( Sprite )");
        CmdTarget aniPanel = GetCmdTarget("AniPanel");

        win.Visibled = true;
        UITweenUtil.TweenUIAlpha(aniPanel, new TweenParam<float>(1, 0, 0.3f, 0.3f));
        UITweenUtil.TweenUIPosition(win, new TweenParam4<Vector2>(new Vector2(0, 900), new Vector2(0, -40), new Vector2(0, 20), new Vector2(0, 0), 0.3f, 0.3f, 0.3f, 0f, delegate(CmdTarget sender)
        {
            Vector3 beginVec = winImg.GetComponent<Transform>().localScale;
            // The pulse stretches y more than x and z. For example, a local scale of (1, 1, 1)
            // tweens to (1.01, 1.05, 1.01).
            Vector3 toVec = new Vector3(beginVec.x * 1.01f, beginVec.y * 1.05f, beginVec.z * 1.01f);
            UITweenUtil.TweenUIScale(winImg, new TweenParam<Vector3>(beginVec, toVec, 0.2f), 3);
            UITweenUtil.TweenUIPosition(win, new TweenParam<Vector2>(new Vector2(0, 0), new Vector2(0, 200), 0.3f, 0.3f, delegate(CmdTarget sender1)
            {
                winAni.Visibled = false;

                // This is the only place showYanHua is cleared. The YanHuaShow loops notice it
                // after their current animation finishes.
                showYanHua = false;

                ShowBonusInfo(t);
            }));
        }));
    }
    /// <summary>
    /// The value of i picks the sprite "Yanhua1 ( Sprite )" or "Yanhua2 ( Sprite )". The second one
    /// starts 0.1 s later, so the two bursts are offset.
    /// </summary>
    private IEnumerator YanHuaShow(int i)
    {
        if (i == 2)
        {
            yield return new WaitForSeconds(0.1f);
        }
        CmdTarget yanHua1 = GetCmdTarget( String.Format("Yanhua{0} ( Sprite )", i) );

        yanHua1.Visibled = true;
        UISpriteAnimation y1 = yanHua1.GetComponent<UISpriteAnimation>();
        y1.enabled = true;
        y1.Reset();
        // The loop waits for the current burst to finish before moving and restarting the sprite.
        // It ends when the flag clears or the dialog is hidden.
        while (showYanHua && this.Visibled)
        {
            while (y1.isPlaying)
            {
                yield return 0;
            }
            // Random.Next excludes its upper bound, so bursts land at x from -200 to 199 and y
            // from 0 to 249.
            float x = rand.Next(-200, 200);
            float y = rand.Next(0, 250);
            yanHua1.Pos = new Vector2(x, y);
            y1.enabled = true;
            y1.Reset();
           
        }
        // The sprite is hidden and disabled only while the dialog is still visible.
        if (this.Visibled)
        {
            yanHua1.Visibled = false;
            y1.enabled = false;
        }
    }

    /// <summary>
    /// Reached from both the win and the fail chains. The parameter is not read.
    /// </summary>
    private void ShowBonusInfo(CmdTarget t)
    {
        if (bonusInfo == null)
        {
            GuideMgr.Instance.tryToGuideCloseCombatBonusDlg();
            return;
        }

        switch (combatType)
        {
            case 11:
                ShowZJQCBonusInfo();
                break;
            case 8:
                ShowYZZBonusInfo();
                break;
            case 12:
                ShowLHLSBonusInfo();
                break;
            default:
                ShowOthersBonusInfo();
                break;
        }
        // The bonus message is prompted after the rows are set up, whatever the layout.
        if (bonusMsg != null && bonusMsg.Length > 0)
        {
            GlobalFunction.Prompt(bonusMsg);
        }
    }

    private void ShowZJQCBonusInfo()
    {
        float time = 0f;

        // Without a fight score, the label keeps whatever text it already had.
        if (bonusInfo.hasFightScore())
        {
            SendMsg("TextPanel/FightScore/FightScoreLabel", UICtlMsg.CM_SET_TEXT, bonusInfo.fightScore.ToString());
        }
        SendMsg("TextPanel/FightScore", UICtlMsg.CM_SET_VISIBLED, true);
        // The row slides in from x 960, which is off the right edge of the 960-wide cover, to x 0.
        UITweenUtil.TweenUIPosition(GetCmdTarget("TextPanel/FightScore"), new TweenParam<Vector2>(new Vector2(960, 0), new Vector2(0, 0), 0.2f, time));
        time += 0.2f;

        // The Tip row slides in from the left at y -258 after the 0.2 s delay built up in time.
        if (isWin == false)
        {
            SendMsg("TextPanel/Tip", UICtlMsg.CM_SET_VISIBLED, true);
            UITweenUtil.TweenUIPosition(GetCmdTarget("TextPanel/Tip"), new TweenParam<Vector2>(new Vector2(-960, -258), new Vector2(0, -258), 0.2f, time));
        }
    }

    /// <summary>
    /// Cash and zhanGong may be negative. A negative value switches to the matching "Lost" row, and
    /// time stays 0, so the Tip tween starts at once.
    /// </summary>
    private void ShowYZZBonusInfo()
    {
        float time = 0f;
        int cash = bonusInfo.cash;
        int zhanGong = bonusInfo.zhanGong;

        if (cash >= 0)
        {
            SendMsg("TextPanel/Cash", UICtlMsg.CM_SET_VISIBLED, true);
            SendMsg("TextPanel/Cash/CashLabel", UICtlMsg.CM_SET_TEXT, cash.ToString());
        }
        else
        {
            SendMsg("TextPanel/LostCash", UICtlMsg.CM_SET_VISIBLED, true);
            string temp_cash = cash.ToString();
            // Removing the first character strips the minus sign: -35 becomes "-35" and then "35".
            temp_cash = temp_cash.Remove(0, 1);
            SendMsg("TextPanel/LostCash/LostCashLabel", UICtlMsg.CM_SET_TEXT, temp_cash);
        }
        if (zhanGong >= 0)
        {
            SendMsg("TextPanel/GetZhanGong", UICtlMsg.CM_SET_VISIBLED, true);
            SendMsg("TextPanel/GetZhanGong/GetZhanGongLabel", UICtlMsg.CM_SET_TEXT, zhanGong.ToString());
        }
        else
        {
            SendMsg("TextPanel/LostZhanGong", UICtlMsg.CM_SET_VISIBLED, true);
            string temp_zhanGong = zhanGong.ToString();
            temp_zhanGong = temp_zhanGong.Remove(0, 1);
            SendMsg("TextPanel/LostZhanGong/LostZhanGongLabel", UICtlMsg.CM_SET_TEXT, temp_zhanGong);
        }

        if (isWin == false)
        {
            SendMsg("TextPanel/Tip", UICtlMsg.CM_SET_VISIBLED, true);
            UITweenUtil.TweenUIPosition(GetCmdTarget("TextPanel/Tip"), new TweenParam<Vector2>(new Vector2(-960, -258), new Vector2(0, -258), 0.2f, time));
        }
    }

    private void ShowOthersBonusInfo()
    {
        float time = 0f;

        // Missing exp or cash shows "0" instead of the label's previous text.
        if (bonusInfo.hasExp())
        {
            SendMsg("TextPanel/Exp/ExpLabel", UICtlMsg.CM_SET_TEXT, bonusInfo.exp.ToString());
        }
        else
        {
            SendMsg("TextPanel/Exp/ExpLabel", UICtlMsg.CM_SET_TEXT, "0");
        }

        if (bonusInfo.hasCash())
        {
            SendMsg("TextPanel/Cash/CashLabel", UICtlMsg.CM_SET_TEXT, bonusInfo.cash.ToString());
        }
        else
        {
            SendMsg("TextPanel/Cash/CashLabel", UICtlMsg.CM_SET_TEXT, "0");
        }

        // The General label is blanked when any card will be built, because the cards fill that
        // area. The text "无" is shown only when every list is absent or empty.
        if ((bonusInfo.hasGeneralIds() && bonusInfo.generalIds.Length > 0) ||
            (bonusInfo.hasBookIds() && bonusInfo.bookIds.Length > 0) ||
            (bonusInfo.hasItems() && bonusInfo.items.Length > 0))
        {
            SendMsg("TextPanel/General/GeneralLabel", UICtlMsg.CM_SET_TEXT, (string.Empty));
        }
        else
        {
            SendMsg("TextPanel/General/GeneralLabel", UICtlMsg.CM_SET_TEXT, "无");
        }

        SendMsg("TextPanel/Exp", UICtlMsg.CM_SET_VISIBLED, true);
        SendMsg("TextPanel/Cash", UICtlMsg.CM_SET_VISIBLED, true);
        SendMsg("TextPanel/General", UICtlMsg.CM_SET_VISIBLED, true);

        // The rows alternate sides and each starts 0.2 s after the previous one: Exp at 0, Cash at
        // 0.2, General at 0.4 and Tip at 0.6.
        UITweenUtil.TweenUIPosition(GetCmdTarget("TextPanel/Exp"), new TweenParam<Vector2>(new Vector2(-960, 46), new Vector2(0, 46), 0.2f, time));
        time += 0.2f;
        UITweenUtil.TweenUIPosition(GetCmdTarget("TextPanel/Cash"), new TweenParam<Vector2>(new Vector2(960, 0), new Vector2(0, 0), 0.2f, time));
        time += 0.2f;
        // The General row's end callback starts the card building. Of the four layouts, only this
        // one leads to the card reveal.
        UITweenUtil.TweenUIPosition(GetCmdTarget("TextPanel/General"), new TweenParam<Vector2>(new Vector2(-960, -46), new Vector2(0, -46), 0.2f, time, ChangeGeneralAndItemBonusInfo));
        time += 0.2f;

        if (isWin == false)
        {
            SendMsg("TextPanel/Tip", UICtlMsg.CM_SET_VISIBLED, true);
            UITweenUtil.TweenUIPosition(GetCmdTarget("TextPanel/Tip"), new TweenParam<Vector2>(new Vector2(-960, -258), new Vector2(0, -258), 0.2f, time));
        }
    }

    private void ShowLHLSBonusInfo()
    {
        float time = 0f;

        // Only the Cash row is shown. Exp and General are hidden again explicitly.
        SendMsg("TextPanel/Exp", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("TextPanel/Cash", UICtlMsg.CM_SET_VISIBLED, true);
        SendMsg("TextPanel/General", UICtlMsg.CM_SET_VISIBLED, false);

        if (bonusInfo.hasCash())
        {
            SendMsg("TextPanel/Cash/CashLabel", UICtlMsg.CM_SET_TEXT, bonusInfo.cash.ToString());
        }
        else
        {
            SendMsg("TextPanel/Cash/CashLabel", UICtlMsg.CM_SET_TEXT, "0");
        }

        if (isWin == false)
        {
            SendMsg("TextPanel/Tip", UICtlMsg.CM_SET_VISIBLED, true);
            UITweenUtil.TweenUIPosition(GetCmdTarget("TextPanel/Tip"), new TweenParam<Vector2>(new Vector2(-960, -258), new Vector2(0, -258), 0.2f, time));
        }
    }

    /// <summary>
    /// First merges the generals, books and items into bonusGoodsList at the positions SortGoods
    /// returns. Then it builds one hidden card per entry and hands the cards to
    /// ShowGeneralAndItemInfoByAni.
    /// </summary>
    private void ChangeGeneralAndItemBonusInfo(CmdTarget cmdTarget)
    {
        //显示武将
        if (bonusInfo.hasGeneralIds())
        {
            // An id that the lookup cannot resolve is skipped, so it gets no list entry and no
            // card.
            foreach (int showGeneralId in bonusInfo.generalIds)
            {
                ShowGeneral showGeneral = ShowGeneralMgr.Instance.GetShowGeneralById(showGeneralId);
                if (showGeneral != null)
                {
                    int index = SortGoods(bonusGoodsList, showGeneral);
                    bonusGoodsList.Insert(index, showGeneral);
                }
            }
        }

        //显示兵法
        if (bonusInfo.hasBookIds())
        {
            foreach (int bookId in bonusInfo.bookIds)
            {
                ShowBook book = ShowBookMgr.Instance.getShowBookById(bookId);
                if (book != null)
                {
                    int index = SortGoods(bonusGoodsList, book);
                    bonusGoodsList.Insert(index, book);
                }
            }
        }

        //显示物品
        if (bonusInfo.hasItems())
        {
            foreach (ItemImpl reward in bonusInfo.items)
            {
                int itemClassId = reward.classId;
                // A fresh Item is cloned from the class id for each reward so its Amount can be
                // set without touching any other instance.
                Item tmp_item = LoadObjectMgr.Instance.CloneObject<Item>(itemClassId);
                tmp_item.Amount = reward.amount;
                ShowItem item = new ShowItem(tmp_item);
                int index = SortGoods(bonusGoodsList, item);
                bonusGoodsList.Insert(index, item);
            }
        }

        //创建采用简化显示
        for (int i = 0; i < bonusGoodsList.Count; i++)
        {
            // Every card starts at (0, 200) with all of its details hidden. Each detail is
            // switched back on in OnRotationHalf and OnRotationFinish while the card flips.
            CmdTarget t = null;
            ShowGoods item = bonusGoodsList[i];
            if (item is ShowGeneral)
            {
                t = CreateCmdTarget(i.ToString(), "GongXiangDlg/GeneralSimpleInfo", this);
                CmdTarget t5 = CreateCmdTarget("BackImg ( Sprite )", "GongXiangDlg/GeneralBackImg ( Sprite )", t);
                t5.Pos = new Vector2(0, 0);
                t5.GetComponent<UISprite>().MakePixelPerfect();
                t.Pos = new Vector2(0, 200);
                ShowGeneral general = item as ShowGeneral;
                Sprite sprite = t.GetCmdTarget<Sprite>("PlayerImg ( Sprite )");
                // The portrait sprite is renamed to the card index. OnRotationHalf finds it with
                // t.GetCmdTarget(t.name), and its name is the parameter OnClickGeneral parses.
                sprite.name = i.ToString();
                sprite.OnSetUIAtlas(imgs.GetComponent<UIAtlas>());
                sprite.OnSetSprite(general.portrait);
                sprite.Visibled = false;
                Sprite sprite2 = t.GetCmdTarget<Sprite>("3 ( Sprite )");
                sprite2.OnSetSprite(ChangeGeneralQualityImg(item.quality));
                sprite2.Visibled = false;
                t.GetCmdTarget<Label>("Level").Text = general.level.ToString();
                t.GetCmdTarget<Label>("Level").Visibled = false;
                t.GetCmdTarget<Label>("Name").Visibled = false;
                t.GetCmdTarget("w ( Sprite )").Visibled = false;
                t.GetCmdTarget("Star1 ( Sprite )").Visibled = false;
                t.GetCmdTarget("Star2 ( Sprite )").Visibled = false;
                t.GetCmdTarget("Star3 ( Sprite )").Visibled = false;
            }
            else if (item is ShowBook)
            {
                t = CreateCmdTarget(i.ToString(), "GongXiangDlg/GeneralSimpleInfo", this);
                CmdTarget t5 = CreateCmdTarget("BackImg ( Sprite )", "GongXiangDlg/GeneralBackImg ( Sprite )", t);
                t5.GetComponent<UISprite>().MakePixelPerfect();
                t5.Pos = new Vector2(0, 0);
                t.Pos = new Vector2(0, 200);
                ShowBook book = item as ShowBook;
                Sprite sprite = t.GetCmdTarget<Sprite>("PlayerImg ( Sprite )");
                sprite.name = i.ToString();
                sprite.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>());
                sprite.OnSetSprite(book.icon);
                // Book and item icons are scaled to their atlas sprite's outer size. General
                // portraits keep the template's size.
                IAtlas.Sprite s = itemImgs.GetComponent<UIAtlas>().GetSprite(book.icon);
                sprite.OnSetScale(s.outer.width, s.outer.height);
                sprite.Visibled = false;
                Sprite sprite2 = t.GetCmdTarget<Sprite>("3 ( Sprite )");
                sprite2.OnSetSprite(ChangeGeneralQualityImg(book.Quality));
                sprite2.Visibled = false;
                t.GetCmdTarget<Label>("Level").Text = book.Level.ToString();
                t.GetCmdTarget<Label>("Level").Visibled = false;
                t.GetCmdTarget<Label>("Name").Visibled = false;
                t.GetCmdTarget("w ( Sprite )").Visibled = false;
                t.GetCmdTarget("Star1 ( Sprite )").Visibled = false;
                t.GetCmdTarget("Star2 ( Sprite )").Visibled = false;
                t.GetCmdTarget("Star3 ( Sprite )").Visibled = false;
            }
            else
            {
                t = CreateCmdTarget(i.ToString(), "GongXiangDlg/ItemSimpleInfo", this);
                CmdTarget t5 = CreateCmdTarget("BackImg ( Sprite )", "GongXiangDlg/ItemBackImg ( Sprite )", t);
                t5.GetComponent<UISprite>().MakePixelPerfect();
                t5.Pos = new Vector2(0, 0);
                t.Pos = new Vector2(0, 200);
                ShowItem temp = item as ShowItem;
                Sprite sprite = t.GetCmdTarget<Sprite>("PlayerImg ( Sprite )");
                sprite.name = i.ToString();
                sprite.OnSetUIAtlas(itemImgs.GetComponent<UIAtlas>());
                sprite.OnSetSprite(temp.icon);
                IAtlas.Sprite s = itemImgs.GetComponent<UIAtlas>().GetSprite(temp.icon);
                sprite.OnSetScale(s.outer.width, s.outer.height);

                sprite.Visibled = false;
                Sprite sprite2 = t.GetCmdTarget<Sprite>("2 ( Sprite )");
                sprite2.OnSetSprite(ChangeItemQualityImg(temp.Quality));
                sprite2.Visibled = false;
                t.GetCmdTarget<Label>("ItemNum").Text = temp.num.ToString();
                t.GetCmdTarget<Label>("ItemNum").Visibled = false;
                t.GetCmdTarget<Label>("Name").Visibled = false;
                t.GetCmdTarget("w ( Sprite )").Visibled = false;
            }
            t.Visibled = false;
            // The key equals the index in the card's name, which endMoveBonus and OnRotationFinish
            // rely on when they look up neighbouring cards.
            bonusPreob[i] = t;
        }

        ShowGeneralAndItemInfoByAni();
    }

    private void ShowGeneralAndItemInfoByAni()
    {
        // With no cards there is nothing to flip, so the guide hook that the last flip would call
        // runs here instead.
        if (bonusPreob.Count == 0)
        {
            GuideMgr.Instance.tryToGuideCloseCombatBonusDlg();
            return;
        }

        int i = 0;
        foreach (CmdTarget t in bonusPreob.Values)
        {
            t.Visibled = true;
            // Scale and move are both delayed 0.15 s times the card's position in enumeration
            // order, so the cards arrive one after another.
            UITweenUtil.TweenUIScale(t, new TweenParam<Vector3>(new Vector3(UITweenUtil.SCALE_MIN_VALUE, UITweenUtil.SCALE_MIN_VALUE, UITweenUtil.SCALE_MIN_VALUE), new Vector3(1, 1, 1), 0.2f, 0.15f * i));
            Vector2 targetPos = new Vector2();
            // The first five cards go to y -130 at x = i*180 - 375, so card 0 sits at -375 and
            // card 4 at 345. Cards 5 to 9 use the same x at y -260; for example, card 7 goes to
            // -15. All later cards stack at (520, -260).
            if (i < 5)
            {
                targetPos = new Vector2(i * 180 - 375, -130);
            }
            else if (i < 10)
            {
                targetPos = new Vector2((i - 5) * 180 - 375, -260);
            }
            else
            {
                targetPos = new Vector2(520, -260);
            }
            UITweenUtil.TweenUIPosition(t, new TweenParam<Vector2>(t.Pos, targetPos, 0.2f, 0.15f * i, endMoveBonus));
            i++;
        }
    }

    /// <summary>
    /// Runs as each card's move ends. Only the last card in the list, which has the longest delay,
    /// starts the next stage.
    /// </summary>
    private void endMoveBonus(CmdTarget t)
    {
        int index = Int32.Parse(t.name);
        // Cards from index 10 up are hidden on arrival and reappear once they are parented to the
        // grid.
        if (index >= 10)
        {
            t.Visibled = false;
        }
        if (index == (bonusGoodsList.Count - 1))
        {
            CmdTarget grid = GetCmdTarget("Panel/Grid");

            // Cards from 5 up are moved under Panel/Grid, so their positions become local to the
            // grid. Cards 5 to 9 sit at (i-5)*180; for example, card 7 sits at 360. Every later
            // card waits at 900, just right of card 9.
            for (int i = 5; i < bonusGoodsList.Count; i++)
            {
                CmdTarget t1 = bonusPreob[i];
                t1.GetComponent<Transform>().parent = grid.GetComponent<Transform>();
                if (i < 10)
                {
                    t1.Pos = new Vector2((i - 5) * 180, 0);
                }
                else
                {
                    t1.Pos = new Vector2(900, 0);
                    t1.Visibled = true;
                }
            }

            // The flips always start with card 0 and go on one card at a time through
            // OnRotationFinish.
            startRotation(bonusPreob[0]);
        }
    }

    /// <summary>
    /// Turns a card about y from 180 to 270 degrees, where it is edge-on. The matching signature
    /// lets the method also serve as a tween end callback.
    /// </summary>
    private void startRotation(CmdTarget t)
    {
        UITweenUtil.TweenUIRotation(t, new TweenParam<Vector3>(new Vector3(0, 180, 0), new Vector3(0, 270, 0), 0.1f, 0, OnRotationHalf));
    }

    private void OnRotationHalf(CmdTarget t)
    {
        // The card's own name is its index into bonusGoodsList. An index past the end leaves the
        // card half-turned.
        string name = t.name;
        int index = Int32.Parse(name);
        if (index >= bonusGoodsList.Count)
        {
            return;
        }
        ShowGoods goods = bonusGoodsList[index];
        if (goods is ShowGeneral)
        {
            ShowGeneral general = goods as ShowGeneral;
            t.GetCmdTarget(t.name).Visibled = true;
            t.GetCmdTarget("3 ( Sprite )").Visibled = true;
            // Stars are shown from Star1 up to the general's star count.
            for (int i = 1; i <= general.star; i++)
            {
                t.GetCmdTarget(String.Format("Star{0} ( Sprite )", i)).Visibled = true;
            }
            t.GetCmdTarget("BackImg ( Sprite )").Visibled = false;
        }
        else if (goods is ShowBook)
        {
            t.GetCmdTarget(t.name).Visibled = true;
            t.GetCmdTarget("3 ( Sprite )").Visibled = true;
            t.GetCmdTarget("BackImg ( Sprite )").Visibled = false;
        }
        else
        {
            t.GetCmdTarget(t.name).Visibled = true;
            t.GetCmdTarget("2 ( Sprite )").Visibled = true;
            t.GetCmdTarget("BackImg ( Sprite )").Visibled = false;
        }
        // The second half turn, from 270 to 360 degrees, shows the face whose parts were just made
        // visible.
        UITweenUtil.TweenUIRotation(t, new TweenParam<Vector3>(new Vector3(0, 270, 0), new Vector3(0, 360, 0), 0.1f, 0, OnRotationFinish));
    }

    private void OnRotationFinish(CmdTarget t)
    {
        int index = Int32.Parse(t.name);
        // Both labels are checked because general and book cards have Level while item cards have
        // ItemNum.
        if (t.GetCmdTarget("Level") != null)
        {
            t.GetCmdTarget("Level").Visibled = true;
        }
        if (t.GetCmdTarget("ItemNum") != null)
        {
            t.GetCmdTarget("ItemNum").Visibled = true;
        }
        // After the last flip, each portrait gets a collider of size (1, 1, 0) and a click handler
        // keyed by its sprite name. Cards from index 5 up also get drag forwarding, so dragging
        // them scrolls the grid panel.
        if (index == (bonusGoodsList.Count - 1))
        {
            CmdTarget grid = GetCmdTarget("Panel/Grid");
            CmdTarget panel = GetCmdTarget("Panel");

            foreach (CmdTarget t1 in bonusPreob.Values)
            {
                CmdTarget sprite = t1.GetCmdTarget(t1.name);
                sprite.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0);
                sprite.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
                t1.AddCoroutineMsg(UICtlMsg.BN_CLICKED, sprite.name, OnClickGeneral);
                int currentIndex = Int32.Parse(t1.name);
                if (currentIndex >= 5)
                {
                    sprite.AddComponent<UIDragPanelContents>().draggablePanel = panel.GetComponent<UIDraggablePanel>();
                }
            }

            grid.GetComponent<UIGrid>().Reposition();
            panel.GetComponent<UIDraggablePanel>().ResetPosition();
            GuideMgr.Instance.tryToGuideCloseCombatBonusDlg();
        }
        else
        {
            // Cards up to index 9 are already placed, so the next card simply flips.
            if (index < 9)
            {
                CmdTarget t1 = bonusPreob[index + 1];
                startRotation(t1);
            }
            else
            {
                //向左移一格子
                for (int i = index - 4; i <= index; i++)
                {
                    // From the tenth grid card on, the five visible grid cards shift 180 to the
                    // left. For example, when card 9 finishes, cards 5 to 9 move left, and card 10
                    // slides from 900 to 720 and then flips.
                    t = bonusPreob[i];
                    if (t != null)
                    {
                        UITweenUtil.TweenUIPosition(t, new TweenParam<Vector2>(t.Pos, new Vector2(t.Pos.x - 180, t.Pos.y), 0.1f, 0));
                    }
                }
                //然后旋转最右边格子
                t = bonusPreob[index + 1];
                UITweenUtil.TweenUIPosition(t, new TweenParam<Vector2>(t.Pos, new Vector2(t.Pos.x - 180, t.Pos.y), 0.1f, 0, startRotation));
            }
        }
    }

    /// <summary>
    /// Returns the insert position that keeps the list ordered as subType-1 generals, then items by
    /// ascending SubType, then other generals and books. Generals and books are inserted before
    /// items, so items scan past only the leading generals. With [G sub1, G sub0, Book], an item
    /// stops at index 1 and goes in right after the first general.
    /// </summary>
    private int SortGoods(List<ShowGoods> list, ShowGoods ob)
    {
        if (ob is ShowGeneral)
        {
            ShowGeneral og = (ShowGeneral)ob;
            if (og.subType == 1)
            {
                // Each new subType-1 general goes to the front, so these generals end up in
                // reverse arrival order.
                return 0;
            }
            else
            {
                return list.Count;
            }
        }
        else
        {
            if (ob is ShowBook)
            {
                return list.Count;
            }
            else
            {
                ShowItem os = (ShowItem)ob;
                int index = 0;
                for (index = 0; index < list.Count; index++)
                {
                    ShowGoods g = list[index];
                    if (g is ShowGeneral)
                    {
                        ShowGeneral gm = (ShowGeneral)g;
                        if (gm.subType == 1)
                        {
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if (g is ShowBook)
                    {
                        break;
                    }
                    else
                    {
                        ShowItem si = (ShowItem)g;
                        // The scan stops at the first item with an equal or higher SubType, so a
                        // new item lands before existing items of the same SubType.
                        if (si.SubType < os.SubType)
                        {
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                return index;
            }
        }
    }

    /// <summary>
    /// Maps a quality constant to a frame sprite name for general and book cards. Any unknown
    /// quality falls back to the white frame.
    /// </summary>
    private string ChangeGeneralQualityImg(int quality)
    {
        switch (quality)
        {
            case GlobalConst.WHITE_QUALITY:
                return "link_10";
            case GlobalConst.RED_QUALITY:
                return "link_15";
            case GlobalConst.YELLOW_QUALITY:
                return "link_13";
            case GlobalConst.BLUE_QUALITY:
                return "link_11";
            case GlobalConst.PURPLE_QUALITY:
                return "link_12";
        }
        return "link_10";
    }

    /// <summary>
    /// Same mapping for item cards, which use their own frame sprites. Unknown qualities fall back
    /// to the white item frame.
    /// </summary>
    private string ChangeItemQualityImg(int quality)
    {
        switch (quality)
        {
            case GlobalConst.WHITE_QUALITY:
                return "link_16";
            case GlobalConst.RED_QUALITY:
                return "link_9";
            case GlobalConst.YELLOW_QUALITY:
                return "link_8";
            case GlobalConst.BLUE_QUALITY:
                return "link_6";
            case GlobalConst.PURPLE_QUALITY:
                return "link_7";
        }
        return "link_16";
    }

    /// <summary>
    /// This version maps the plain numbers 1 to 5 instead of the GlobalConst qualities. Anything
    /// else falls back to the first sprite.
    /// </summary>
    private string ChangeQualityImg(int quality)
    {
        switch (quality)
        {
            case 1:
                return "link_1";
            case 2:
                return "link_2";
            case 3:
                return "link_3";
            case 4:
                return "link_4";
            case 5:
                return "link_5";
        }
        return "link_1";
    }

    /// <summary>
    /// The parameter is the clicked portrait's name, which is its card index as a string. Generals
    /// open the detail dialog, while books and items show a text prompt.
    /// </summary>
    public IEnumerator OnClickGeneral(object param, object paramEx)
    {
        string btnName = (string)param;
        
        int index = Int32.Parse(btnName);
        if (index >= bonusGoodsList.Count)
        {
            yield break;
        }
        ShowGoods goods = bonusGoodsList[index];

        if (goods is ShowGeneral)
        {
            ShowGeneral general = goods as ShowGeneral;
            // The detail dialog is opened before ShowGeneralInfo is sent. OnReturnBtn and Create
            // close it again.
            yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatGeneralInfoDlg", string.Empty));
            Hashtable table = new Hashtable();
            table["general"] = general;
            table["isDestroyAtlas"] = true;
            table["castVisible"] = false;
            table["heroGeneral"] = false;
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CALL_METHOD, "ShowGeneralInfo", table);
        }
        else if (goods is ShowBook)
        {
            ShowBook book = goods as ShowBook;
            string str = string.Format("{0}\n等级：{1}\n说明：{2}", book.name, book.Level, book.desc);
            GlobalFunction.Prompt(str, 10);
        }
        else
        {
            ShowItem item = goods as ShowItem;
            string str = string.Format("{0}\n数量：{1}\n说明：{2}", item.name, item.num, item.desc);
            GlobalFunction.Prompt(str, 10);
        }
        yield break;
    }
}
