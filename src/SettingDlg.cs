/*
 * Runs a settings dialog with two view states: the original menu with the section buttons, and a
 * description view with a close button, text panel and scroll bar. The Develop and Instruction
 * buttons load a list of text pages from SettingMgr and page through it with Last and Next using
 * readIndex, while Help joins all its pages into one text with no paging. The sound and music
 * toggles set the SoundMgr flag, persist it through LocalStoreUtil and swap which of the off and
 * on buttons is shown. Return opens MainLoginDlg in a coroutine guarded by isOpening, and logout
 * goes through a confirmation dialog.
 */
using System;
using UnityEngine;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using System.Collections;
using System.Collections.Generic;

public class SettingDlg : Dialog
{
    /// <summary>
    /// Only ORISTATE and SHOWDESCSTATE are ever assigned to state in this class.
    /// </summary>
    private const int ORISTATE = 0;
    private const int SHOWDESCSTATE = 2;

    /// <summary>
    /// Starts equal to ORISTATE, which is why Create calls ChangeState directly: TryToChangeState
    /// would skip it and the initial visibility would never be applied.
    /// </summary>
    private int state = 0;
    /// <summary>
    /// Index of the page shown from textList; reset to 0 on every real state change.
    /// </summary>
    private int readIndex = 0;
    /// <summary>
    /// Pages of whichever section was opened last; null or empty means there is nothing to page
    /// through.
    /// </summary>
    private List<string> textList;
    /// <summary>
    /// True while OnReturnBtn is waiting for MainLoginDlg to open, so repeated clicks are ignored.
    /// </summary>
    private bool isOpening = false;

    public SettingDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "DevelopBtn", OnDevelopBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "HelpBtn", OnHelpBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "InstructionBtn", OnInstructionBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "SoundOffBtn", OnSoundOffBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "SoundOnBtn", OnSoundOnBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "MusicOffBtn", OnMusicOffBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "MusicOnBtn", OnMusicOnBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "LastBtn", OnLastBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "NextBtn", OnNextBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "LogoutBtn", OnLogoutBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "JiaoChengBtn", OnJiaoChengBtn);
        // Registered as a coroutine message, unlike the other buttons, because its handler waits
        // for another dialog to open.
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "ReturnBtn", OnReturnBtn);
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        AudioClipUtil.AddUISound("SettingDlg", "CloseBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "DevelopBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "HelpBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "InstructionBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "SoundOffBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "SoundOnBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "MusicOffBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "MusicOnBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "LastBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "NextBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "ReturnBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "LogoutBtn", "button_click");
        AudioClipUtil.AddUISound("SettingDlg", "JiaoChengBtn", "button_click");
        UITweenUtil.AddButtonTween(GetCmdTarget("CloseBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("DevelopBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("HelpBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("InstructionBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("SoundOffBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("SoundOnBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("MusicOffBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("MusicOnBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("LastBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("NextBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ReturnBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("LogoutBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("JiaoChengBtn"));

        CreateCmdTarget("Back1", "BackImg1Dlg/Back1", GetCmdTarget("CommonBack"));
        // Hides one sprite inside the back image that was just created under CommonBack.
        GetCmdTarget("CommonBack/Back1/2 ( Sprite )").Visibled = false;

        UIScrollBar bar = GetCmdTarget("Scroll Bar").GetComponent<UIScrollBar>();
        bar.dontChangeForegroundSize = true;

        ChangeState(ORISTATE);
        return true;
    }

    public override void Cleanup(CtlContext ctx)
    {
        base.Cleanup(ctx);
    }

    /// <summary>
    /// Starts a ping-pong scale tween between from and to on the target's GameObject; a null target
    /// is ignored.
    /// </summary>
    private void TweenBreath(CmdTarget cmdTarget, Vector2 from, Vector2 to, float duration)
    {
        if (cmdTarget == null)
        {
            return;
        }
        GameObject gameObject = cmdTarget.GetComponent<Transform>().gameObject;
        TweenScale tweenScale = TweenScale.Begin(gameObject, duration, to);
        tweenScale.from = from;
        tweenScale.style = UITweener.Style.PingPong;
    }

    /// <summary>
    /// Waits one frame, snaps the target to from, then tweens it to to. When that tween finishes,
    /// the handler compares the local position with pos using exact Vector2 equality; if they
    /// differ, it starts a 0.05 second tween from the current position to pos, and repeats until
    /// the positions match exactly.
    /// </summary>
    private IEnumerator TweenAppear(string cmdName, Vector2 pos, Vector2 from, Vector2 to, float duration)
    {
        CmdTarget cmdTarget = GetCmdTarget(cmdName);
        if (cmdTarget == null)
        {
            yield break;
        }
        yield return 0;
        cmdTarget.Pos = from;
        TweenPosition tp = TweenPosition.Begin(cmdTarget.GetComponent<Transform>().gameObject, duration, to);
        tp.onFinished += delegate(UITweener tweener)
        {
            Vector2 vector = (Vector2)tweener.transform.localPosition;
            if (vector.Equals(pos))
            {
                return;
            }
            StartCoroutine(TweenAppear(cmdName, pos, vector, pos, 0.05f));
        };
    }

    private IEnumerator OnReturnBtn(object param, object paramEx)
    {
        if (isOpening)
        {
            yield break;
        }
        // The flag is cleared only after CoroutineOpenDlg completes, so clicks during the open are
        // dropped.
        isOpening = true;
        yield return StartCoroutine(MainDlg.CoroutineOpenDlg("MainLoginDlg"));
        isOpening = false;
    }

    public CtlMsgObject OnSoundOffBtn(object param, object paramEx)
    {
        // Setting the flag, persisting it and swapping the buttons together keeps the visible
        // button as the one that reverses the current setting, matching what SetStateVisible
        // shows.
        Singleton<SoundMgr>.Instance.soundEnabled = false;
        LocalStoreUtil.Put("soundEnabled", false);
        SetGameObjectVisible("SoundOffBtn", false);
        SetGameObjectVisible("SoundOnBtn", true);
        return null;
    }

    public CtlMsgObject OnSoundOnBtn(object param, object paramEx)
    {
        Singleton<SoundMgr>.Instance.soundEnabled = true;
        LocalStoreUtil.Put("soundEnabled", true);
        SetGameObjectVisible("SoundOffBtn", true);
        SetGameObjectVisible("SoundOnBtn", false);
        return null;
    }

    public CtlMsgObject OnMusicOffBtn(object param, object paramEx)
    {
        Singleton<SoundMgr>.Instance.bgmEnabled = false;
        LocalStoreUtil.Put("bgmEnabled", false);
        SetGameObjectVisible("MusicOffBtn", false);
        SetGameObjectVisible("MusicOnBtn", true);
        return null;
    }

    public CtlMsgObject OnMusicOnBtn(object param, object paramEx)
    {
        Singleton<SoundMgr>.Instance.bgmEnabled = true;
        LocalStoreUtil.Put("bgmEnabled", true);
        SetGameObjectVisible("MusicOffBtn", true);
        SetGameObjectVisible("MusicOnBtn", false);
        return null;
    }

    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        // Close returns to the menu view, which also resets readIndex.
        TryToChangeState(ORISTATE);
        return null;
    }

    public CtlMsgObject OnDevelopBtn(object param, object paramEx)
    {
        // TryToChangeState runs first because SetStateVisible hides every section sprite; this
        // section's sprite is shown only afterwards. readIndex is reset only when the state
        // actually changes.
        TryToChangeState(SHOWDESCSTATE);
        SetGameObjectVisible("Develop ( Sprite )", true);
        textList = Singleton<SettingMgr>.Instance.GetConfigByName("开发团队");
        ShowDesc();
        return null;
    }

    public CtlMsgObject OnHelpBtn(object param, object paramEx)
    {
        TryToChangeState(SHOWDESCSTATE);
        SetGameObjectVisible("Help ( Sprite )", true);
        textList = Singleton<SettingMgr>.Instance.GetConfigByName("帮助");
        SetGameObjectVisible("LastBtn", false);
        SetGameObjectVisible("NextBtn", false);
        // Help has no paging; a null or empty list leaves the Desc label's current text in place.
        if (textList == null || textList.Count == 0)
        {
            return null;
        }
        string text = string.Empty;
        foreach (string str in textList)
        {
            // Pages are joined with no separator, so ["ab", "cd"] becomes "abcd".
            text += str;
        }
        base.GetCmdTarget<Label>("InfoPanel/Desc").Text = text;
        return null;
    }

    public CtlMsgObject OnInstructionBtn(object param, object paramEx)
    {
        TryToChangeState(SHOWDESCSTATE);
        SetGameObjectVisible("Instruction ( Sprite )", true);
        textList = Singleton<SettingMgr>.Instance.GetConfigByName("更新说明");
        ShowDesc();
        return null;
    }

    /// <summary>
    /// Shows page readIndex and shows Last only when an earlier page exists and Next only when a
    /// later one does. With 3 pages, index 0 shows Next only, index 1 shows both, and index 2 shows
    /// Last only.
    /// </summary>
    private void ShowDesc()
    {
        if (textList == null || textList.Count == 0)
        {
            SetGameObjectVisible("LastBtn", false);
            SetGameObjectVisible("NextBtn", false);
            return;
        }
        base.GetCmdTarget<Label>("InfoPanel/Desc").Text = textList[readIndex];
        SetGameObjectVisible("LastBtn", readIndex > 0);
        SetGameObjectVisible("NextBtn", readIndex < textList.Count - 1);
    }

    public CtlMsgObject OnLastBtn(object param, object paramEx)
    {
        if (readIndex == 0)
        {
            return null;
        }
        readIndex = Math.Max(0, readIndex - 1);
        ShowDesc();
        return null;
    }

    public CtlMsgObject OnNextBtn(object param, object paramEx)
    {
        // Reads textList.Count without a null check; Next is only shown by ShowDesc when the list
        // has pages.
        if (readIndex == textList.Count - 1)
        {
            return null;
        }
        readIndex = Math.Min(textList.Count - 1, readIndex + 1);
        ShowDesc();
        return null;
    }

    public CtlMsgObject OnLogoutBtn(object param, object paramEx)
    {
        // Logout runs only from the confirmation callback. SetStateVisible hides LogoutBtn in both
        // states.
        GlobalFunction.ShowCfmDlg("你确定要注销吗？", delegate(Hashtable table)
        {
            Singleton<LoginMgr>.Instance.Logout();
        }, null, null, null);
        return null;
    }

    public CtlMsgObject OnJiaoChengBtn(object param, object paramEx)
    {
        MainDlg.OpenDlg("GuideCheckpointDlg");
        return null;
    }

    private void TryToChangeState(int _state)
    {
        if (state == _state)
        {
            return;
        }
        ChangeState(_state);
    }

    private void ChangeState(int _state)
    {
        // SetStateVisible does not read readIndex, so resetting it after the visibility update is
        // safe for ShowDesc, which callers run next.
        state = _state;
        SetStateVisible();
        readIndex = 0;
    }

    /// <summary>
    /// The two branches differ only in CloseBtn, the three section buttons, DescImg, InfoPanel/Desc
    /// and Scroll Bar. Last, Next, Logout and the section sprites are hidden in both, and the sound
    /// and music buttons follow the SoundMgr flags in both.
    /// </summary>
    private void SetStateVisible()
    {
        if (state == ORISTATE)
        {
            SetGameObjectVisible("CloseBtn", false);
            SetGameObjectVisible("LastBtn", false);
            SetGameObjectVisible("NextBtn", false);
            SetGameObjectVisible("DevelopBtn", true);
            SetGameObjectVisible("HelpBtn", true);
            SetGameObjectVisible("InstructionBtn", true);
            SetGameObjectVisible("LogoutBtn", false);
            // With sound enabled the off button is shown, so the visible button always offers the
            // opposite of the current setting.
            if (Singleton<SoundMgr>.Instance.soundEnabled)
            {
                SetGameObjectVisible("SoundOffBtn", true);
                SetGameObjectVisible("SoundOnBtn", false);
            }
            else
            {
                SetGameObjectVisible("SoundOffBtn", false);
                SetGameObjectVisible("SoundOnBtn", true);
            }
            if (Singleton<SoundMgr>.Instance.bgmEnabled)
            {
                SetGameObjectVisible("MusicOffBtn", true);
                SetGameObjectVisible("MusicOnBtn", false);
            }
            else
            {
                SetGameObjectVisible("MusicOffBtn", false);
                SetGameObjectVisible("MusicOnBtn", true);
            }
            SetGameObjectVisible("0Img ( Sprite )", true);
            SetGameObjectVisible("DescImg ( Sprite )", false);
            SetGameObjectVisible("Develop ( Sprite )", false);
            SetGameObjectVisible("Help ( Sprite )", false);
            SetGameObjectVisible("Instruction ( Sprite )", false);
            SetGameObjectVisible("InfoPanel/Desc", false);
            SetGameObjectVisible("Scroll Bar", false);
            SetGameObjectVisible("CommonBack/Back1", true);
            SetGameObjectVisible("GameObject", true);
        }
        else
        {
            SetGameObjectVisible("CloseBtn", true);
            SetGameObjectVisible("LastBtn", false);
            SetGameObjectVisible("NextBtn", false);
            SetGameObjectVisible("DevelopBtn", false);
            SetGameObjectVisible("HelpBtn", false);
            SetGameObjectVisible("InstructionBtn", false);
            SetGameObjectVisible("LogoutBtn", false);
            if (Singleton<SoundMgr>.Instance.soundEnabled)
            {
                SetGameObjectVisible("SoundOffBtn", true);
                SetGameObjectVisible("SoundOnBtn", false);
            }
            else
            {
                SetGameObjectVisible("SoundOffBtn", false);
                SetGameObjectVisible("SoundOnBtn", true);
            }
            if (Singleton<SoundMgr>.Instance.bgmEnabled)
            {
                SetGameObjectVisible("MusicOffBtn", true);
                SetGameObjectVisible("MusicOnBtn", false);
            }
            else
            {
                SetGameObjectVisible("MusicOffBtn", false);
                SetGameObjectVisible("MusicOnBtn", true);
            }
            SetGameObjectVisible("0Img ( Sprite )", true);
            SetGameObjectVisible("DescImg ( Sprite )", true);
            SetGameObjectVisible("Develop ( Sprite )", false);
            SetGameObjectVisible("Help ( Sprite )", false);
            SetGameObjectVisible("Instruction ( Sprite )", false);
            SetGameObjectVisible("InfoPanel/Desc", true);
            SetGameObjectVisible("Scroll Bar", true);
            SetGameObjectVisible("CommonBack/Back1", true);
            SetGameObjectVisible("GameObject", true);
        }
    }

    /// <summary>
    /// Names with no matching target are skipped silently, so a missing control never stops a
    /// visibility pass.
    /// </summary>
    private void SetGameObjectVisible(string name, bool flag)
    {
        CmdTarget cmdTarget = GetCmdTarget(name);
        if (cmdTarget != null)
        {
            cmdTarget.Visibled = flag;
        }
    }
}
