/*
 * Loading curtain of two sprites that slide in from opposite sides and slide back out. Create
 * records each sprite's laid-out position as its end point, sets an offset start point, and
 * attaches a tween to each sprite. Show plays both tweens, makes the dialog visible and modal, and
 * yields until both finish. Hide only requests closing; HideDlg acts once the request and both
 * finish flags are all set, whichever comes last. Closing then waits waitTime, plays the tweens in
 * reverse, and finally drops modality and visibility.
 */
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using System.Collections;

public class LoadingDlg : Dialog
{

    private UnityEngine.Vector2 lStartPos = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 lEndPos = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 rStartPos = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 rEndPos = UnityEngine.Vector2.zero;

    private TweenPosition left;
    private TweenPosition right;

    private string closeDlgName = string.Empty;     // 关闭时要关闭的界面名称

    private bool isHide = false;            // 是否已隐藏
    private bool isFinish1 = false;         // 左侧移动是否完成
    private bool isFinish2 = false;         // 右侧移动是否播完
    /// <summary>
    /// Set for the whole hide coroutine, so finish callbacks during the reverse tweens do not start
    /// it again.
    /// </summary>
    private bool isHiding = false;

    private const float SHOW_DURATION = 0.01f;
    private const float HIDE_DURATION = 0.01f;
    /// <summary>
    /// Delay before the reverse tweens; Hide overwrites it on each call.
    /// </summary>
    private float waitTime = 0.5f;

    public LoadingDlg(string name, CmdTarget parent)
        : base(name, parent)
    {

    }

    public string CloseDlgName
    {
        set
        {
            closeDlgName = value;
        }
    }

    public bool IsFinish
    {
        get
        {
            // True only after both tweens of the latest play have reported finishing.
            return isFinish1 && isFinish2;
        }
    }

    public override bool Create()
    {
        if (!base.Create())
            return false;

        CmdTarget left1 = this.GetCmdTarget("Left ( Sprite )");
        // The left sprite starts one panel height higher: a sprite at (0, 0) with height 640
        // starts at (0, 640).
        lStartPos = left1.Pos + new UnityEngine.Vector2(0, left1.Size.y);
        lEndPos = left1.Pos;
        left = left1.AddComponent<TweenPosition>();
        left.style = TweenPosition.Style.Once;
        // Only onFinished reports completion, and the tween stays disabled until Show plays it.
        left.eventReceiver = null;
        left.callWhenFinished = null;
        left.onFinished = OnMoveFinish1;
        left.enabled = false;

        CmdTarget right1 = this.GetCmdTarget("Right ( Sprite )");
        // The right sprite starts lower by the left panel's height.
        rStartPos = right1.Pos - new UnityEngine.Vector2(0, left1.Size.y);
        rEndPos = right1.Pos;
        right = right1.AddComponent<TweenPosition>();
        right.style = TweenPosition.Style.Once;
        right.eventReceiver = null;
        right.callWhenFinished = null;
        right.onFinished = OnMoveFinish2;
        right.enabled = false;

        return true;
    }

    public IEnumerator Show()
    {
        if (null != left)
        {
            left.from = lStartPos;
            left.to = lEndPos;
            left.duration = SHOW_DURATION;
            left.Reset();
            left.Play(true);
        }

        if (null != right)
        {
            right.from = rStartPos;
            right.to = rEndPos;
            right.duration = SHOW_DURATION;
            right.Reset();
            right.Play(true);
        }

        Visibled = true;
        DoModal(true);

        isHide = false;
        isFinish1 = false;
        isFinish2 = false;
        // The flags are reset after the tweens start and are polled each frame.
        while (!isFinish1 || !isFinish2)
        {
            yield return 0;
        }
        yield return 0;
    }

    public void Hide(float waitTime)
    {
        this.waitTime = waitTime;
        isHide = true;
        HideDlg();
    }

    public void Hide() {
        Hide(0.5f);   
    }

    private void OnMoveFinish1(UITweener t)
    {
        isFinish1 = true;
        // Snaps to the exact end point, then lets HideDlg check whether closing can start.
        left.position = left.to;
        HideDlg();
    }

    private void OnMoveFinish2(UITweener t)
    {
        isFinish2 = true;
        right.position = right.to;
        HideDlg();
    }

    private void HideDlg()
    {
        if (isHiding || !Visibled)
        {
            return;
        }

        if (isHide && isFinish1 && isFinish2)
        {
            // The named dialog is closed before the curtain opens, then the name is cleared so it
            // is closed only once.
            if (!string.IsNullOrEmpty(closeDlgName))
            {
                DlgMgr.SendMsg(closeDlgName, null, UICtlMsg.CM_CLOSE, 0, 0);
            }

            closeDlgName = string.Empty;

            StartCoroutine(CoroutineHideDlg());
        }
    }

    private IEnumerator CoroutineHideDlg()
    {
        isHiding = true;

        yield return new UnityEngine.WaitForSeconds(this.waitTime);

        if (null != left)
        {
            left.from = lEndPos;
            left.to = lStartPos;
            left.duration = HIDE_DURATION;
            left.Reset();
            left.Play(true);
        }

        if (null != right)
        {
            right.from = rEndPos;
            right.to = rStartPos;
            right.duration = HIDE_DURATION;
            right.Reset();
            right.Play(true);
        }

        isFinish1 = false;
        isFinish2 = false;
        while (!isFinish1 || !isFinish2)
        {
            yield return 0;
        }
        yield return 0;

        isHiding = false;

        DoModal(false);
        Visibled = false;
    }
}
