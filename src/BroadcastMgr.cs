/*
 * Handles message 10344. Type 0 shows a red tip through TipsMessageMgr and starts a timer that
 * removes it after DELAY_TIME. Type 1 replaces a stored set of JSON broadcast entries keyed by id.
 * The callback is registered in the constructor rather than in Init. Each tip gets a fresh id
 * counting up from 1000, and messageTimerDict links that id to its timer so the timer can be
 * cancelled.
 */
using System.Collections.Generic;
using org.json;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Util;


public class BroadcastMgr : BaseMgrSingleton<BroadcastMgr> 
{
	private const int BROADCAST_START_INDEX = 1000;
	private const int DELAY_TIME = 60000;
	
	private Dictionary<int, long> messageTimerDict = new Dictionary<int, long>();
	private Dictionary<string, ISerializeableObject> messageDict = new Dictionary<string, ISerializeableObject>();
	private int curBroadcastIndex = BROADCAST_START_INDEX;
	
	public BroadcastMgr()
	{
		MessageDispatcher.RegisterCallback(10344, OnBroadcast);
	}

	private void Broadcast(string message)
	{
		
		int messageId = curBroadcastIndex++;
		// The text is wrapped in FF0000 colour markup so the tip shows in red.
		string showMessage = string.Format("[FF0000]{0}[-]", message);
		
		Singleton<TipsMessageMgr>.Instance.AddMessage(messageId, showMessage);
		Singleton<TipsMessageMgr>.Instance.ShowMessage(showMessage);
		
		// The message id is passed as the timer state, and DeleteBroadcast uses it to find the tip
		// and its timer.
		long timerId = TimerUtil.SetTimer(DELAY_TIME, 0, DeleteBroadcast, messageId);
		messageTimerDict.Add(messageId, timerId);
	}

	private void DeleteBroadcast(object state)
	{
		int messageId = (int)state;
		long timerId;
		// Ids that are no longer in messageTimerDict have already been removed, so a repeat call
		// does nothing.
		if (!messageTimerDict.TryGetValue(messageId, out timerId))
		{
			return;
		}
		Singleton<TipsMessageMgr>.Instance.RemoveMessage(messageId);
		TimerUtil.DeleteTimer(timerId);
		messageTimerDict.Remove(messageId);
	}

	public void ListBroadcast(string message)
	{
		// Clearing first makes each list message a full replacement rather than a merge.
		messageDict.Clear();
		ISerializeableObject jsonObject = SerializeableFactory.CreateSerializeableObject(message);
		Dictionary<string, object>.KeyCollection keys = jsonObject.KeySet;
		foreach (string key in keys)
		{
			// Each value is cast to ISerializeableObject, so a value of another type throws.
			messageDict.Add(key, (ISerializeableObject)jsonObject.Get(key));
		}
	}

	public Dictionary<string, ISerializeableObject> MessageDict
	{
		get { return messageDict; }
	}

	public ISerializeableObject GetBroadcastMessage(string id)
	{
		ISerializeableObject message;
		if (messageDict.TryGetValue(id, out message))
		{
			return message;
		}
		return null;
	}
	
	private void OnBroadcast(Channel channel, int msgNo, params object[] args)
	{
		int tp = (int)args[0];
		string message = (string)args[1];
		if (tp == 0)
		{
			Broadcast(message);
		}
		else if (tp == 1)
		{
			ListBroadcast(message);
		}
	}
}
