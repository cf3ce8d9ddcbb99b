/*
 * Shows the five combat generals as a rotating ring of card sprites GeneralSp1 to GeneralSp5, each
 * placed by its AnimationControl.time, a position in the range 0 to 5 where 0 and 5 are the same
 * slot. Create gives the cards times 0 through 4 and asks DynamicAtlasMgr for every needed card
 * atlas; when loading completes, a coroutine fills each card and maps its control name to a
 * general id. Dragging shifts all times together, and releasing a press starts a half-second snap
 * to the nearest whole position, which Update plays out. Clicking the card at slot 0 opens that
 * general's info dialog. The atlases held under the key "CombatGeneralDlg" are handed back in
 * Cleanup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

public class CombatGeneralDlg : Dialog
{
    private static readonly String DEFAULT_ATLAS = "default_card";
    /// <summary>
    /// Maps a card control name such as "GeneralSp3" to the id of the general shown on it; it is
    /// rebuilt each time the cards are filled, and placeholder cards are never added, so they
    /// ignore clicks.
    /// </summary>
    private Dictionary<String, int> GeneralBtnToId;
    /// <summary>
    /// Set while the info dialog is being opened, so that further clicks are ignored until that
    /// coroutine finishes.
    /// </summary>
    private bool isOpening = false;

    public CombatGeneralDlg(String name, CmdTarget parent) : base(name, parent)
    {
        this.AddMsg(UICtlMsg.DLGS_ONDRAG, null, OnDragging);
        this.AddMsg(UICtlMsg.BN_PRESS_DOWN, null, OnSpritePress);
        this.AddCoroutineMsg(UICtlMsg.BN_CLICKED, null, OnGeneralBtn);
    }

    /// <summary>
    /// Last drag step in ring units; it stays nonzero after a drag, which is what lets a later
    /// release start a snap.
    /// </summary>
    private float time = 0f;
    /// <summary>
    /// Length in seconds of the snap animation run by Update.
    /// </summary>
    private static readonly float moveDelta = 0.5f;

    public override bool Create()
    {
        if (!base.Create())
            return false;

        for (int i = 1; i <= 5; ++i)
        {
            String name = String.Format("GeneralSp{0}", i);
            CmdTarget target = GetCmdTarget(name);
            if (target != null)
            {
                AnimationControl ac = null;
                if (null == (ac = target.GetComponent<AnimationControl>()))
                {
                    ac = target.AddComponent<AnimationControl>();
                }
                // Spaces the cards one unit apart, from GeneralSp1 at 0, the slot where a click
                // opens the info dialog, to GeneralSp5 at 4.
                ac.time = i - 1;
            }
        }
        ShowCombatGenerals();
        return true;
    }

    public override void Cleanup(CtlContext ctx = CtlContext.NULL)
    {
        // Releases the atlases that ShowCombatGenerals requested under the same key.
        DynamicAtlasMgr.Instance.Back("CombatGeneralDlg");
        base.Cleanup(ctx);
    }

    private void ShowCombatGenerals()
    {
        int i = 0;
        List<SgmrzGeneral> generalList = GeneralMgr.Instance.GetAllCombatGeneral();
        for (i = 0; i < 5; ++i)
        {
            // Cards stay hidden until the atlas load callback fills them.
            this.SendMsg(String.Format("GeneralSp{0}", i + 1), UICtlMsg.CM_SET_VISIBLED, false);
        }
        List<String> atlases = new List<string>();
        if (generalList != null && generalList.Count > 0)
        {
            foreach (SgmrzGeneral general in generalList)
            {
                atlases.Add(general.GetCardAtlas());
            }
        }
        // With fewer than five generals some slots need the placeholder card, so the default atlas
        // is requested too; for example, three generals add three card atlases plus the default
        // one.
        if (generalList == null || generalList.Count < 5)
        {
            atlases.Add(DEFAULT_ATLAS);
        }
        DynamicAtlasMgr.Instance.ApplyFor(atlases, "CombatGeneralDlg", HandleBatchGeneralContextOnLoadComplete, HandleBatchGeneralContextOnLoadFailed);
    }

    public void HandleBatchGeneralContextOnLoadFailed()
    {
        LogManager.Instance.LogError("无法加载武将资源");
    }

    public void HandleBatchGeneralContextOnLoadComplete(bool isDirect)
    {
        // When isDirect is false and IsInit is false, nothing is filled; in every other case the
        // cards are filled.
        if (!isDirect && !IsInit)
        {
            return;
        }
        StartCoroutine( CoroutineSetGeneralShow() );
    }

    private IEnumerator CoroutineSetGeneralShow()
    {
        yield return new WaitForEndOfFrame();
        GeneralBtnToId = new Dictionary<string, int>();

        List<SgmrzGeneral> combatGeneralList = GeneralMgr.Instance.GetAllCombatGeneral();
        int i = 0;
        // Records which of the five slots got a general; CombatPos is 1-based, so it must lie in
        // 1..5 to index this array.
        bool[] setPos = new bool[5];
        if (combatGeneralList != null && combatGeneralList.Count > 0)
        {
            for (i = 0; i < combatGeneralList.Count; ++i)
            {
                SgmrzGeneral general = combatGeneralList[i];
                GameObject go = DynamicAtlasMgr.Instance.Take(general.GetCardAtlas());
                string cmdName = String.Format("GeneralSp{0}", general.CombatPos);
                this.SendMsg(cmdName, UICtlMsg.CM_SET_VISIBLED, true);
                this.SendMsg(cmdName, UICtlMsg.STM_SET_UIATLAS, go.GetComponent<UIAtlas>());
                String icon = GeneralMgr.Instance.GetGeneralImgName(general, 4);
                this.SendMsg(cmdName, UICtlMsg.SPM_SET_SPRITE, icon, 1);

                setPos[general.CombatPos - 1] = true;
                // Each general needs its own CombatPos, because Dictionary.Add throws on a
                // repeated key.
                GeneralBtnToId.Add(cmdName, general.Id);
            }
        }
        for (i = 0; i < setPos.Length; ++i)
        {
            if (!setPos[i])
            {
                // Index i is 0-based; SetDefaultIcon turns it into the 1-based card number.
                SetDefaultIcon(i);
            }
        }
    }

    private void SetDefaultIcon(int index)
    {
        int num = index + 1;
        GameObject go = DynamicAtlasMgr.Instance.Take(DEFAULT_ATLAS);
        String cmdName = String.Format("GeneralSp{0}", num);
        this.SendMsg(cmdName, UICtlMsg.CM_SET_VISIBLED, true);
        this.SendMsg(cmdName, UICtlMsg.STM_SET_UIATLAS, go.GetComponent<UIAtlas>());
        // Each empty slot gets its own placeholder sprite; for example, index 2 shows
        // "DefaultCard3" on GeneralSp3.
        this.SendMsg(cmdName, UICtlMsg.SPM_SET_SPRITE, String.Format("DefaultCard{0}", num), 1);
    }

    private IEnumerator OnGeneralBtn(System.Object param, System.Object paramEx)
    {
        string btnName = param.ToString();
        // Clicks on placeholder cards, or on any control not in the map, do nothing.
        if (!GeneralBtnToId.ContainsKey(btnName))
        {
            yield break;
        }
        if (isOpening)
        {
            yield break;
        }
        CmdTarget btn = GetCmdTarget(btnName);
        AnimationControl ac = btn.GetComponent<AnimationControl>();
        if (null == ac)
        {
            yield break;
        }
        // Only the card at the clickable slot responds: a time within 0.5 of 0 or of 5, which are
        // the same place on the ring. For example, 4.7 or 0.3 opens the dialog, but 0.6 does not.
        if (Mathf.Abs(ac.time) < 0.5f ||
            Mathf.Abs(ac.time - 5f) < 0.5f)
        {
            isOpening = true;
            // exeMethodInfo carries a method name, SetInfo, and its parameter table to
            // CoroutineOpenDlg along with the dialog name.
            Hashtable exeMethodInfo = new Hashtable();
            int id = GeneralBtnToId[btnName];
            ShowGeneral general = ShowGeneralMgr.Instance.GetShowGeneralById(id);

            List<ShowGeneral> generalList = new List<ShowGeneral>();
            generalList.Add(general);

            Hashtable table = new Hashtable();
            table["general"] = general;
            table["generalList"] = generalList;
            table["returnDlg"] = "MainLoginDlg";
            table["operatorId"] = true;
            exeMethodInfo["methodName"] = "SetInfo";
            exeMethodInfo["param"] = table;
            yield return StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralInfoDlg", exeMethodInfo));
            // Cleared only after the open coroutine has finished, so repeated clicks cannot open a
            // second dialog meanwhile.
            isOpening = false;
        }
    }

    private CtlMsgObject OnDragging(System.Object pre, System.Object paramEx)
    {
        // paramEx holds the drag movement; 100 units of x move the ring one unit, and a leftward
        // drag gives a positive step. For example, x = -50 gives a time of 0.5.
        Vector2 pos = (Vector2)paramEx;
        time = -pos.x / 100;
        for (int i = 0; i < 5; i++)
        {
            String name = String.Format("GeneralSp{0}", i + 1);
            CmdTarget target = GetCmdTarget(name);
            if (target == null)
            {
                // A missing card or animation control stops the loop, so the later cards are not
                // moved.
                break;
            }
            AnimationControl ac = target.GetComponent<AnimationControl>();
            if (null == ac)
            {
                break;
            }
            float newTime = ac.time + time;
            // Wraps the time into 0..5. For example, 4.8 plus 0.5 gives 5.3, which becomes 0.3;
            // 1.0 minus 1.5 gives -0.5, which the single correction below turns into 4.5.
            while (newTime > 5f)
            {
                newTime -= 5f;
            }
            if (newTime < 0f)
            {
                newTime += 5f;
            }
            ac.time = newTime;
        }
        return null;
    }

    private CtlMsgObject OnSpritePress(System.Object pre, System.Object paramEx)
    {
        bool pressing = (bool)paramEx;
        if (!pressing)
        {
            // Snapping starts only on release, and only once a drag has set time, since time
            // starts at 0.
            if (time != 0)
            {
                string name = pre as string;
                // pre names the pressed card; its time is the reference, and the snap target is
                // its nearest whole position, so 2.3 snaps to 2.
                fromTime = GetCmdTarget(name).GetComponent<AnimationControl>().time;
                toTime = Mathf.Round(fromTime);
                // A nonzero startDelta makes Update run the snap.
                startDelta = Time.realtimeSinceStartup;
            }
        }
        return null;
    }

    private float fromTime;
    private float toTime;
    /// <summary>
    /// Start time of the running snap, or 0 when no snap is running.
    /// </summary>
    private float startDelta = 0;
    /// <summary>
    /// Offset already applied in earlier frames of the snap, so each frame adds only the
    /// difference.
    /// </summary>
    private float last = 0f;
    public void Update()
    {
        // Idle: reset the applied offset, ready for the next snap.
        if (startDelta == 0)
        {
            last = 0;
            return;
        }
        float curDelta = Time.realtimeSinceStartup;
        float deltaTime = curDelta - startDelta;
        // After half a second the snap clamps to its end value and stops after this frame.
        if (deltaTime > moveDelta)
        {
            deltaTime = moveDelta;
            startDelta = 0;
        }
        // Offset from the start of the snap. For example, with fromTime 2.3 and toTime 2, it is
        // -0.15 at 0.25 s and -0.3 at the end; every card moves by the same amount, so their
        // spacing is kept.
        float curMoveOffset = Mathf.Lerp(fromTime, toTime, deltaTime / moveDelta) - fromTime;
        float delta = curMoveOffset - last;
        last = curMoveOffset;
        for (int i = 0; i < 5; ++i)
        {
            String name = String.Format("GeneralSp{0}", i + 1);
            CmdTarget target = GetCmdTarget(name);
            if (target == null)
            {
                break;
            }
            AnimationControl ac = target.GetComponent<AnimationControl>();
            if (null == ac)
            {
                break;
            }
            // Same 0..5 wrapping as in OnDragging.
            float newTime = ac.time + delta;
            while (newTime > 5f)
            {
                newTime -= 5f;
            }
            if (newTime < 0f)
            {
                newTime += 5f;
            }
            ac.time = newTime;
        }
    }
}
