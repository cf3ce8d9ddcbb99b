/*
 * Shows a confirmation popup with an "Input" text field. Edits are clamped to optional "maxNum"
 * and "minNum" bounds taken from the confirm parameter table, and an optional change callback
 * receives each edited text. Confirm writes the parsed number and the raw text into that table
 * before calling the confirm callback, while cancel calls its optional callback. Both buttons use
 * IsClose so only the first click acts, and both call Cleanup at once with no closing animation.
 * Cleanup clears every stored table and callback and removes the three controls from
 * UICamera.acceptInputs.
 */
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using System;
using System.Collections;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D;
using U2D.Util;
public class ConfirmWithInputDlg : ReOpenDlg
{
	private Hashtable mTable;
	public CfmDlgCallback mCallBack;
	private Hashtable cancelTable;
	public CfmDlgCallback cancelCallBack;
	public CfmDlgCallback changeInputCallBack;
	private Hashtable changeInputTable;

	public ConfirmWithInputDlg(string name, CmdTarget parent) : base(name, parent)
	{
		AddMsg(UICtlMsg.BN_CLICKED, "CancelBtn", OnCancelBtn);
		AddMsg(UICtlMsg.BN_CLICKED, "ComfirmBtn", OnCfmBtn);
		AddMsg(UICtlMsg.EN_TEXT_CHANGE, "Input", OnInputNum);
	}
	
	public override bool Create()
	{
		if (!base.Create())
			return false;

		AudioClipUtil.AddUISound("ConfirmWithInputDlg", "ComfirmBtn", "button_click");
		AudioClipUtil.AddUISound("ConfirmWithInputDlg", "CancelBtn", "button_click");

		UITweenUtil.AddButtonTween(GetCmdTarget("ComfirmBtn"));
		UITweenUtil.AddButtonTween(GetCmdTarget("CancelBtn"));
		GlobalFunction.CreateCommonCoverImg(this);

		AddAcceptInputs();
		return true;
	}
	
	public override void AddAcceptInputs()
	{
		if (UICamera.acceptInputs != null)
		{
			CmdTarget Confirm = GetCmdTarget("ComfirmBtn");
			CmdTarget cancel = GetCmdTarget("CancelBtn");
			CmdTarget editText = GetCmdTarget("Input");

			UICamera.acceptInputs.Add(Confirm.GetComponent<Transform>().gameObject);
			UICamera.acceptInputs.Add(cancel.GetComponent<Transform>().gameObject);
			UICamera.acceptInputs.Add(editText.GetComponent<Transform>().gameObject);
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

		if(cancelCallBack != null)
		{
			cancelCallBack = null;
		}
		
		if(cancelTable != null)
		{
			cancelTable.Clear();
			cancelTable = null;
		}
		
		if(changeInputCallBack != null)
		{
			changeInputCallBack = null;
		}
		
		if(changeInputTable != null)
		{
			changeInputTable.Clear();
			changeInputTable = null;
		}

		RemoveAcceptInputs();
		base.Cleanup(ctx);
	 }

	public override void RemoveAcceptInputs()
	{
		if(IsInit && UICamera.acceptInputs != null)
		{
			CmdTarget Confirm = GetCmdTarget("ComfirmBtn");
			if(Confirm != null)
				UICamera.acceptInputs.Remove(Confirm.GetComponent<Transform>().gameObject);
	
			CmdTarget cancel = GetCmdTarget("CancelBtn");
			if (cancel != null)
				UICamera.acceptInputs.Remove(cancel.GetComponent<Transform>().gameObject);
			
			CmdTarget editText = GetCmdTarget("Input");
			if (editText != null)
				UICamera.acceptInputs.Remove(editText.GetComponent<Transform>().gameObject);
		}
	}

	public CtlMsgObject OnInputNum(object param, object paramEx)
	{
		// Reads mTable, so SetCallback must have run before the field changes. Empty text returns
		// at once, so clearing the field is never clamped or reported.
		string strText = SendMsg("Input", UICtlMsg.CM_GET_TEXT, string.Empty, 0).GetValue<string>();
		if(strText.Length == 0)
			return null;

		// Example with maxNum 100: "250" is rewritten to "100". Text that does not parse as int,
		// such as "abc", leaves tempNum at 0 and is also replaced by "100". The bounds must be
		// stored as boxed ints, or the unboxing cast throws.
		if(mTable.ContainsKey("maxNum"))
		{
			int maxValue = (int)mTable["maxNum"];
			int tempNum = 0;
			if(!int.TryParse(strText, out tempNum))
			{
				SendMsg("Input", UICtlMsg.CM_SET_TEXT, maxValue.ToString(), 0);
				strText = maxValue.ToString();
			}

			if(tempNum > maxValue)
			{
				SendMsg("Input", UICtlMsg.CM_SET_TEXT, maxValue.ToString(), 0);
				strText = maxValue.ToString();
			}
		}
		// The min check works on strText as the max check left it. With maxNum 100 and minNum 10,
		// "5" becomes "10", and "abc" has already become "100" before this check sees it.
		if(mTable.ContainsKey("minNum"))
		{
			int minValue = (int)mTable["minNum"];
			int tempNum = 0;
			if(!int.TryParse(strText, out tempNum))
			{
				
				SendMsg("Input", UICtlMsg.CM_SET_TEXT, minValue.ToString(), 0);
				strText = minValue.ToString();
			}
			
			if(tempNum < minValue)
			{
				SendMsg("Input", UICtlMsg.CM_SET_TEXT, minValue.ToString(), 0);
				strText = minValue.ToString();
			}
		}
		
		try {
			// The change callback gets the final, possibly clamped text under "Text" in its own
			// table. Both that table and the callback must be set, and exceptions are logged
			// rather than rethrown.
			if(changeInputTable != null && changeInputCallBack != null)
			{
				changeInputTable[("Text")] = strText;
				changeInputCallBack(changeInputTable);
			}
		}catch (Exception E){
			Singleton<LogManager>.Instance.Log(string.Format("Exception happen in ExecuteCallback{0}.", E.Message));
		}
		return null;
	}

	public CtlMsgObject OnCfmBtn(object param, object paramEx)
	{
		try {
			// Returning here inside try skips the Cleanup call below, so a repeated click has no
			// effect.
			if(IsClose)
				return null;
			IsClose = true;
			string strText = SendMsg("Input", UICtlMsg.CM_GET_TEXT, string.Empty, 0).GetValue<string>();
			// "num" is the parsed integer, or 0 when the field is empty or not an integer, e.g.
			// "42" gives 42 and "4x" gives 0; the raw text goes under "Text" either way.
			if(string.IsNullOrEmpty(strText))
			{
				mTable["num"] = 0;
			}
			else
			{
				int numStrText;
				if(int.TryParse(strText, out numStrText))
				{
					mTable["num"] = numStrText;
				}
				else
				{
					mTable["num"] = 0;
				}
			}
			
			mTable["Text"] = strText;
			
			// Exceptions from the callback are logged and Cleanup still runs, which clears mTable
			// right after the callback returns.
			mCallBack(mTable);
		}catch (Exception E){
			Singleton<LogManager>.Instance.Log(string.Format("Exception happen in ExecuteCallback{0}.", E.Message));
		}

		Cleanup();
		return null;
	}
	
	public CtlMsgObject OnCancelBtn(object param, object paramEx)
	{
		try
		{
			if(IsClose)
				return null;
			IsClose = true;
			if(cancelCallBack != null)
				cancelCallBack(cancelTable);
		}
		catch(Exception E)
		{
			Singleton<LogManager>.Instance.Log(string.Format("Exception happen in ExecuteCallback{0}.", E.Message));
		}

		Cleanup();
		return null;
	}
	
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
	
	/// <summary>
	/// Reads the "changeInputPara" and "changeInputCallBack" keys. The table is written on every
	/// edit, so it must be a non-null Hashtable for the callback to fire.
	/// </summary>
	public void SetchangeInputCallBack(Hashtable table)
	{
		 changeInputTable = (Hashtable)table["changeInputPara"];
		 changeInputCallBack = (CfmDlgCallback)table["changeInputCallBack"];
	}

	/// <summary>
	/// Passes the flag straight through as the enabled state of CancelBtn's collider.
	/// </summary>
	public void SetCancelBtnState(bool isGray)
	{
		SendMsg("CancelBtn", UICtlMsg.CM_SET_COLLIDER_ENABLED, isGray, 0);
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

	public void SetText(string text)
	{
		Text = text;
	}

	public delegate void CfmDlgCallback(Hashtable table);
}
