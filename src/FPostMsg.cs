/*
 * Queues dialog messages between Start and End and delivers them at End through DlgMgr.SendMsg in
 * posting order. PostMsg throws unless Start ran first; End drops the queue, so Start is needed
 * again before the next batch.
 */
using System;
using System.Collections.Generic;
using U2D.Model.Feature;
using U2D.ViewModel.ViewMgrs;

public class FPostMsg : FComponent
{
	public FPostMsg()
	{
	}

	public void Start()
	{
		this.list = new List<FPostMsg.MessageInfo>();
	}

	public void PostMsg(string dlgName, string ctlName, string funcName, object para)
	{
		if (this.list == null)
		{
			throw new Exception("管理器必须先Start再能使用（一般放在每帧开始前Start）");
		}
		FPostMsg.MessageInfo item = new FPostMsg.MessageInfo
		{
			dlgName = dlgName,
			ctlName = ctlName,
			funcName = funcName,
			para = para
		};
		this.list.Add(item);
	}

	public void End()
	{
		foreach (FPostMsg.MessageInfo messageInfo in this.list)
		{
			// Every message is sent with the fixed value 26 as the third argument.
			DlgMgr.SendMsg(messageInfo.dlgName, messageInfo.ctlName, 26, messageInfo.funcName, messageInfo.para);
		}
		// Nulling rather than clearing makes any PostMsg before the next Start throw.
		this.list = null;
	}

	private List<FPostMsg.MessageInfo> list;

	internal class MessageInfo
	{
		public MessageInfo()
		{
		}

		public string dlgName;

		public string ctlName;

		public string funcName;

		public object para;
	}
}
