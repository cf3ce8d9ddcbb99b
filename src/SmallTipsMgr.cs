/*
 * Queues small text tips and opens the SmallTipsDlg dialog while tips are waiting. Tips arrive
 * through PushTip or a dispatcher message, whose callback is registered in the constructor and
 * removed in Dispose. Each tip carries a delegate saying when it may show. Update calls TryShowTip
 * every frame, and PopTip hands out the first tip whose delegate currently returns true.
 */
using U2D.Communication;
using System.Collections;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.DesignPattern;
using U2D.ViewModel.ViewMgrs;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SmallTipsMgr : BaseMgrSingleton<SmallTipsMgr>
{
	const int MsgNewPromptMessage = 10340;
	const int DlgMsgIsFaceOn = 4;

	/// <summary>
	/// 可运行的提示队列
	/// </summary>
	LinkedList<Tip> tipQueue = new LinkedList<Tip>();

	/// <summary>
	/// Set while the open coroutine runs, so repeated TryShowTip calls during loading don't open
	/// the dialog twice.
	/// </summary>
	bool isOpening;
	// 是否可以显示提示的条件
	public delegate bool CanRunTipFunc();

	public SmallTipsMgr()
	{
		MessageDispatcher.RegisterCallback(MsgNewPromptMessage, OnMsgLoginNotifyTip);
	}

	public override void Dispose()
	{
		MessageDispatcher.UnregisterCallback(MsgNewPromptMessage, OnMsgLoginNotifyTip);
		base.Dispose();
	}
   public int Count
   {
       get { return tipQueue.Count; }
   }
    //在队尾增加一个提示
    public void PushTip(string tip, int duration)
    {
        // Unlike the three-argument overload, this one also tries to open the dialog at once.
        PushTip(tip, duration, delegate() { return true; });
        TryShowTip();

    }
    /// <summary>
    /// 把一个提示放入提示队列中
    /// </summary>
    /// <param name="tip"></param>
    /// <param name="duration"></param>
    /// <param name="func">该提示什么时候才开始显示</param>
    public void PushTip(string tip, int duration, CanRunTipFunc func)
    {
        Tip node = new Tip(tip, duration, func);
        tipQueue.AddLast(node);
    }
    //在队首获取一个提示
    public Tip PopTip()
    {
        LinkedListNode<Tip> head = tipQueue.First;
        // Scans from the head and skips tips that are null or not ready, so a blocked tip doesn't
        // hold back later ones. For example, from [A blocked, B ready] it returns B and leaves A
        // first.
        while (head != null)
        {
            if (head.Value != null && head.Value.func())
            {
                tipQueue.Remove(head);
                break;
            }
            head = head.Next;
        }
        return head != null ? head.Value : null;
    }

    public void Update()
    {
        TryShowTip();
    }


    public void TryShowTip()
    {
        if (tipQueue.Count <= 0)
        {
            return;
        }

		// Message 4 asks whether the dialog is already on screen.
		if (!DlgMgr.SendMsg("SmallTipsDlg",null, DlgMsgIsFaceOn, 0, 0).GetValue<bool>() && !isOpening)
        {
			U2DHelper.Instance.StartCoroutine(ShowSmallTipDlg());
        }
    }

	IEnumerator ShowSmallTipDlg()
	{
		if (isOpening)
			yield break;
		isOpening = true;

        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("SmallTipsDlg", string.Empty));

        isOpening = false;
	}

    public class Tip
    {
        public string tip;
        public int duration;
        public CanRunTipFunc func;

        public Tip(string tip, int duration, CanRunTipFunc func)
        {
            this.tip = tip;
            this.duration = duration;
            this.func = func;
        }
    }

	public void OnMsgLoginNotifyTip(Channel channel, int msgNo, params System.Object[] args)
	{
		LogManager.Instance.Log("***OnMsgLoginNotifyTip***");
		LogManager.Instance.Log(string.Format("OnMsgLoginNotifyTip({0}/{1})", args[0], args[1]));

		string tip = (string)args[0];
		int content = (int)args[1];
		// 最少1秒
		content = Math.Max(1, content);

		// These tips become ready only once a level is loaded and the scene is Game. Update shows
		// them later.
		PushTip(tip, content, delegate() { return Singleton<GameMgr>.Instance.IsLevelLoaded && "Game" == Application.loadedLevelName; });
	}
}
