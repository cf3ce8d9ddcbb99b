/*
 * Runs a callback with its Hashtable once as a sequence step and finishes in the same Running
 * call. If the callback throws, the exception is logged instead of propagating, along with the
 * exception message, the table's "method" entry when present and the stack trace. The finally
 * block still marks the node ended.
 */
using System;
using System.Collections;
using UnityEngine;
using U2D.Mgrs.Log;
using U2D.DesignPattern;

public class ActionChangeData : ExecuteNode
{
    public delegate void ExecuteNodeCallback(Hashtable table);

    Hashtable table;
    public ExecuteNodeCallback callback;

    public ActionChangeData(ExecuteNodeCallback callback, Hashtable table)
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
        _start = true;
        try
        {
            callback(table);
        }
        catch (Exception e)
        {
            string info = string.Format("Exception happen in ExecuteCallback:{0}\n", e.Message);
            // The table may be null, so it is checked before the method name is looked up.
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
        return _isEnd;
    }
}
