/*
 * Works like ActionChangeData: a callback step whose exceptions are logged together with the
 * table's "method" entry. The difference is that Running records the SeqMgr frame value, and IsEnd
 * reports false for the rest of that frame. As a result, the node finishes no sooner than the
 * following frame, even though the callback has already run.
 */
using System;
using System.Collections;
using UnityEngine;
using U2D.Mgrs.Log;
using U2D.DesignPattern;

public class ActionChangeData2 : ExecuteNode
{
    public delegate void ExecuteNodeCallback(Hashtable table);

    Hashtable table;
    public ExecuteNodeCallback callback;

    long startFrame;
    public ActionChangeData2(ExecuteNodeCallback callback, Hashtable table)
    {
        this.table = table;
        this.callback = callback;
    }

    public override bool IsStart()
    {
        return _start;
    }

    public override void Running()
    {
        startFrame = SeqMgr.Instance.getCurFrame();
        _start = true;
        try
        {
            callback(table);
        }
        catch (Exception e)
        {
            string info = string.Format("Exception happen in ExecuteCallback:{0}\n", e.Message);
            if (table != null && table.ContainsKey("method"))
            {
                info = info + "Callback Method : " + table["method"].ToString() + "\n";
            }
            info += string.Format("Call stack:\n{0}", e.StackTrace);
            LogManager.Instance.Log(info);
        }
        finally
        {
            _isEnd = true;
        }
    }

    public override bool IsEnd()
    {
        long now = SeqMgr.Instance.getCurFrame();
        // Completion is held back while the frame value still equals the one stored by Running.
        if (now == startFrame)
        {
            return false;
        }
        return _isEnd;
    }
}
