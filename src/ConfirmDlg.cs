/*
 * Shows a two-button confirmation popup whose Text is forwarded to a "Content" child. Before the
 * user clicks, callers supply the confirm and cancel callbacks through SetCallback and
 * SetCancelCallBack, each with its own parameter table. Create sets up click sounds, button tweens
 * and the opening animation, and registers the buttons with UICamera.acceptInputs. Cleanup removes
 * them again through RemoveAcceptInputs. Either button sets IsClose and starts a closing tween;
 * only when that tween completes does it call its callback and then Cleanup.
 */
using System;
using System.Collections;
using System.IO;
using System.Security;
using UnityEngine;

using U2D.Mgrs.Log;
using U2D.ViewModel;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.DesignPattern;
using U2D;
using U2D.Util;
public class ConfirmDlg : ReOpenDlg
{
	private Hashtable mTable;
	public CfmDlgCallback mCallBack;
	private Hashtable cancelTable;
	public CfmDlgCallback cancelCallBack;
	
	public ConfirmDlg(string name, CmdTarget parent) : base(name, parent)
	{
		AddMsg(UICtlMsg.BN_CLICKED, "CancelBtn", OnCancelBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "CfmBtn", OnCfmBtn);
	}
	
	public override bool Create()
	{
		if (!base.Create())
			return false;

		AudioClipUtil.AddUISound("ConfirmDlg", "CfmBtn", "button_click");
		AudioClipUtil.AddUISound("ConfirmDlg", "CancelBtn", "button_click");
		
		UITweenUtil.AddButtonTween(GetCmdTarget("CfmBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("CancelBtn"));
		
		TweenOpenDlg();

		AddAcceptInputs();
		if (UICamera.acceptInputs != null)
		{
			CmdTarget Confirm = GetCmdTarget("CfmBtn");
			CmdTarget cancel = GetCmdTarget("CancelBtn");
			UICamera.acceptInputs.Add(Confirm.GetComponent<Transform>().gameObject);
			UICamera.acceptInputs.Add(cancel.GetComponent<Transform>().gameObject);
		}
		return true;
	}
	
	public override void AddAcceptInputs()
	{
		if (UICamera.acceptInputs != null)
		{
			CmdTarget Confirm = GetCmdTarget("CfmBtn");
			CmdTarget cancel = GetCmdTarget("CancelBtn");
			UICamera.acceptInputs.Add(Confirm.GetComponent<Transform>().gameObject);
			UICamera.acceptInputs.Add(cancel.GetComponent<Transform>().gameObject);
		}
	}
	
	
	 public override void Cleanup(CtlContext ctx)
	 {
		if(mCallBack != null)
		{
			mCallBack = null;
		}

		if(mTable != null)
		{
			mTable.Clear();
			mTable = null;
		}

		RemoveAcceptInputs();
		base.Cleanup(ctx);
	 }

	public override void RemoveAcceptInputs()
	{
		if(IsInit && UICamera.acceptInputs != null)
		{
			CmdTarget Confirm = GetCmdTarget("CfmBtn");
			if(Confirm != null)
				UICamera.acceptInputs.Remove(Confirm.GetComponent<Transform>().gameObject);
	
			CmdTarget cancel = GetCmdTarget("CancelBtn");
			if (cancel != null)
				UICamera.acceptInputs.Remove(cancel.GetComponent<Transform>().gameObject);
		}
	}

	/// <summary>
	/// Hides CoverImg and both buttons, fades the dialog in over 0.1 and scales it from zero past
	/// 1.1 back to 1. Only the completion delegate makes the buttons visible again, each with its
	/// own fade, and restores CoverImg, so the buttons stay hidden while the dialog grows.
	/// </summary>
	private void TweenOpenDlg()
	{
		GetComponent<UIPanel>().Refresh();

		GetCmdTarget("CoverImg").Visibled = false;
		UITweenUtil.TweenUIAlpha(this as CmdTarget, new TweenParam<float>(0.0f, 1.0f, 0.1f));
		UITweenUtil.TweenUIScale(this, new TweenParam3<Vector3>(UITweenUtil.SCALE_ZERO, new Vector3(1.1f, 1.1f, 1.1f), Vector3.one, 0.1f, 0.1f, 0.0f, delegate(CmdTarget cmdTarget)
		{
			var confirm = GetCmdTarget<ImageButton>("CfmBtn");
			confirm.Visibled = true;
			UITweenUtil.TweenUIAlpha(confirm, new TweenParam<float>(0.0f, 1.0f, 0.1f));
			var cancel = GetCmdTarget<ImageButton>("CancelBtn");
			cancel.Visibled = true;
			UITweenUtil.TweenUIAlpha(cancel, new TweenParam<float>(0.0f, 1.0f, 0.1f));
			GetCmdTarget("CoverImg").Visibled = true;
		}));

		GetCmdTarget("CfmBtn").Visibled = false;
		GetCmdTarget("CancelBtn").Visibled = false;
	}


	public CtlMsgObject OnCfmBtn(object param, object paramEx)
	{
		// IsClose lets the handler act once, so a second click during the 0.3 closing tween
		// returns without queueing another callback.
		if(IsClose)
			return null;
		IsClose = true;
		GetCmdTarget("CoverImg").Visibled = false;
		UITweenUtil.TweenUIAlpha(this as CmdTarget, new TweenParam<float>(0.0f, 1.0f, 0.3f));
		UITweenUtil.TweenUIScale(this, new TweenParam<Vector3>(Vector3.one, UITweenUtil.SCALE_ZERO, 0.3f, 0.0f, delegate(CmdTarget cmdTarget)
		{
			
			// The callback runs in the tween's completion delegate, after the dialog has shrunk to
			// zero. Any exception is logged, so Cleanup still runs. Cleanup then clears and drops
			// mTable, so the callback must not keep using that table after it returns.
			try {
				mCallBack(mTable);
			}catch (Exception E){
				Singleton<LogManager>.Instance.Log(string.Format("Exception happen in ExecuteCallback{0}.", E.Message));
			}

			Cleanup();
		}));
		
		return null;
	}
	


	public CtlMsgObject OnCancelBtn(object param, object paramEx)
	{
		if(IsClose)
			return null;
		IsClose = true;
		GetCmdTarget("CoverImg").Visibled = false;
		UITweenUtil.TweenUIAlpha(this as CmdTarget, new TweenParam<float>(0.0f, 1.0f, 0.3f));
		UITweenUtil.TweenUIScale(this, new TweenParam<Vector3>(Vector3.one, UITweenUtil.SCALE_ZERO, 0.3f, 0.0f, delegate(CmdTarget cmdTarget)
		{
			try {
				// Cancel is optional: with no cancel callback set, the dialog simply closes.
				if(cancelCallBack != null)
					cancelCallBack(cancelTable);
			}catch (Exception E){
				Singleton<LogManager>.Instance.Log(string.Format("Exception happen in ExecuteCallback{0}.", E.Message));
			}
			Cleanup();
		}));
		
		return null;
	}
	
	/// <summary>
	/// "cfmPara" becomes the table later passed to the callback and "cfmCallBack" the callback
	/// itself. A missing key leaves the field null, and a value of another type throws
	/// InvalidCastException here.
	/// </summary>
	public void SetCallback(Hashtable table)
	{
		mTable = (Hashtable)table["cfmPara"];
		mCallBack = (CfmDlgCallback)table["cfmCallBack"];
	}

	public void SetCancelCallBack(Hashtable table)
	{
		 cancelTable = (Hashtable)table["cancelPara"];
		 cancelCallBack = (CfmDlgCallback)table["cancelCallBack"];
	}

	public override string Text
	{
		get
		{
			return SendMsg("Content", UICtlMsg.CM_GET_TEXT, 0, 0).GetValue<string>();
		}
		set
		{
			SendMsg("Content", UICtlMsg.CM_SET_TEXT, value, 0);
		}
	}

	/// <summary>
	/// Text of 17 or more characters gets four leading spaces, e.g. a 20-character message is shown
	/// as 24 characters; shorter text is set unchanged.
	/// </summary>
	public void SetText(string text)
	{
		if(text.Length >= 17)
		{
			text = "    " + text;
		}
		Text = text;
	}

	public delegate void CfmDlgCallback(Hashtable table);
}
