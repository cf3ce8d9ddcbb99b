/*
 * Shows tips queued in SmallTipsMgr one at a time. Create registers the background with
 * UICamera.acceptInputs and shows the first tip. A click on the background, or the timer in
 * Update, calls Next, which pops the next non-empty tip or cleans the dialog up when none is left.
 * Cleanup removes the background from acceptInputs and clears the timer.
 */
using UnityEngine;

using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.DesignPattern;

//////////////////////////////////////////////////////////////////////
// 小提示
//////////////////////////////////////////////////////////////////////
public class SmallTipsDlg : Dialog
{
    /// <summary>
    /// Seconds left for a timed tip; Update counts it down only while timeLimit is set.
    /// </summary>
    float timeLeft;
    bool timeLimit;


    public SmallTipsDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "BackImg ( Sprite )", OnClickBackImg);
    }

    public override bool Create()
    {
        if (false == base.Create())
        {
            return false;
        }

		if (UICamera.acceptInputs != null)
		{
			CmdTarget CmdTarget1 = GetCmdTarget("BackImg ( Sprite )");
			UICamera.acceptInputs.Add(CmdTarget1.GetComponent<Transform>().gameObject);
        }

        Next();

        return true;
    }

    public override void Cleanup(CtlContext ctx)
    {
        if (!IsInit) return;

        if (UICamera.acceptInputs != null)
        {
            CmdTarget CmdTarget1 = GetCmdTarget("BackImg ( Sprite )");
            UICamera.acceptInputs.Remove(CmdTarget1.GetComponent<Transform>().gameObject);
        }

		this.timeLimit = false;
		this.timeLeft = 0f;

        base.Cleanup(ctx);
    }

    /// <summary>
    /// Pops tips until it finds a non-empty one or the queue is empty. If the last popped tip is
    /// null or empty, the dialog cleans itself up instead of showing it.
    /// </summary>
    void Next()
    {
        bool ifCleanup = true;
        if (SmallTipsMgr.Instance.Count <= 0)
        {

        }
        else
        {
            SmallTipsMgr.Tip tip = null;

            do
            {
                tip = SmallTipsMgr.Instance.PopTip();
            } while (tip != null && string.IsNullOrEmpty(tip.tip) && SmallTipsMgr.Instance.Count > 0);

            if (null != tip && !string.IsNullOrEmpty(tip.tip))
            {
                ShowTips(tip.tip, tip.duration);
                ifCleanup = false;
            }
        }

        if (ifCleanup)
        {
            Cleanup();
        }
    }

    void UpdateCtlInfo()
    {
        string cnts = this.SendMsg("Content", UICtlMsg.CM_GET_TEXT).GetValue<string>();
        int cnt = cnts.Length;
        // Adds one row per 20 characters: 45 characters give 2 rows and a background height of 200
        // + 48 = 248.
        int row = cnt / 20;
        Transform tranImg = FindChild("BackImg ( Sprite )");
        tranImg.localScale = new Vector3(437, 200 + 24 * row, 1);
    }

    CtlMsgObject OnClickBackImg(object param, object paramEx)
    {
        Next();
        return null;
    }

    /// <summary>
    /// Next fires only when the time is at or below zero and the dialog is visible; while hidden,
    /// the countdown keeps going.
    /// </summary>
    public void Update()
    {
        if (timeLimit)
        {
            if (timeLeft <= 0f && Visibled)
            {
                Next();
            }
            else
            {
                timeLeft -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// A duration of zero or less leaves the tip up until the background is clicked.
    /// </summary>
    public void ShowTips(string text, float duration)
    {
        if (duration > 0f)
        {
            this.timeLimit = true;
            this.timeLeft = duration;
        }
        else
        {
            this.timeLimit = false;
            this.timeLeft = 0f;
        }

        this.SendMsg("Content", UICtlMsg.CM_SET_TEXT, text);

        UpdateCtlInfo();
    }
}
