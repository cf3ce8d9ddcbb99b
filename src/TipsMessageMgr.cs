/*
 * Supplies tip strings: messages loaded from the Message_csv config, keyed by row id minus one,
 * plus a queue of one-off messages. RandomGetString returns queued messages first, in order. Only
 * when the queue is empty does it pick a random stored message, using keySet, which mirrors the
 * dictionary keys so that a random index maps to a key.
 */
using System;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;
using System.Collections;

public class TipsMessageMgr : U2D.Mgrs.BaseMgrSingleton<TipsMessageMgr>
{
    private Dictionary<int, string> allMessage;
    private string configFileName = "Message_csv";
    private int[] keySet;
    private Queue<string> showMessageQueue = new Queue<string>();

    public override void Init()
    {
        base.Init();

        LoadConfig();
    }

    public override void Dispose()
    {
    }

    private void LoadConfig()
    {
        allMessage = new Dictionary<int, string>();

        Hashtable dataTable = U2D.Mgrs.ReadFileMgr.ReadCsvConfig(configFileName, ".txt");
        if (dataTable == null)
        {
            return;
        }

        DealWithConfig(dataTable);
    }

    private void DealWithConfig(Hashtable table)
    {
        foreach (DictionaryEntry entry in table)
        {
            Hashtable itemTable = (Hashtable)entry.Value;

            // Row keys shift down by one, so row 1 becomes key 0; a non-numeric row key makes
            // int.Parse throw.
            int key = int.Parse(entry.Key.ToString()) - 1;
            string value = itemTable["content"].ToString();
            allMessage.Add(key, value);
        }
        ResetIndex();
    }

    public string RandomGetString()
    {
        //显示出队列里面第一条
        if (showMessageQueue != null && showMessageQueue.Count > 0)
        {
            string msg = showMessageQueue.Dequeue();
            return msg;
        }

        if (allMessage == null || allMessage.Count == 0)
        {
            return string.Empty;
        }
        // The random index is bounded by allMessage.Count and looked up in keySet, so the two must
        // have the same length.
        int index = GlobalFunction.RandomNum(allMessage.Count);
        return allMessage[keySet[index]];
    }

    public void AddMessage(int id, string message)
    {
        allMessage[id] = message;
        ResetIndex();
    }

    public void RemoveMessage(int id)
    {
        allMessage.Remove(id);
        ResetIndex();
    }

    public void ShowMessage(string message)
    {
        showMessageQueue.Enqueue(message);
    }

    private void ResetIndex()
    {
        // Rebuilt after every change to allMessage so keySet stays in step with the dictionary's
        // keys.
        keySet = new int[allMessage.Count];
        allMessage.Keys.CopyTo(keySet, 0);
    }
}
