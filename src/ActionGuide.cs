/*
 * A sequence step whose work and completion are both delegated. Running calls exeCallback with
 * exeTable once and logs any exception with the table's "method" entry. IsEnd asks endCallback
 * with endTable on each call, so the node stays open until that predicate returns true.
 */
using U2D.DesignPattern;
using U2D.Mgrs.Log;
using System;
using System.Collections;
using UnityEngine;
public class ActionGuide : ExecuteNode
{
    public delegate bool EndNodeCallback(Hashtable table);
    public delegate void ExecuteNodeCallback(Hashtable table);

    Hashtable exeTable;
    public ExecuteNodeCallback exeCallback;

    Hashtable endTable;
    public EndNodeCallback endCallback;

    public ActionGuide(ExecuteNodeCallback _exeCallback, Hashtable _exeTable, EndNodeCallback _endCallBack, Hashtable _endTable)
    {
      exeCallback = _exeCallback;
      exeTable = _exeTable;
      endCallback = _endCallBack;
      endTable = _endTable;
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
            exeCallback(exeTable);
        }
        catch (Exception e)
        {
            string info = string.Format("Exception happen in ExecuteCallback:{0}\n", e.Message);
            if(exeTable != null && exeTable.ContainsKey("method"))
            {
                info = info + "Callback Method : " + exeTable["method"].ToString() + "\n";
            }
            info += string.Format("Call stack:\n{0}", e.StackTrace);
            LogManager.Instance.Log(info);
        }
    }

    public override bool IsEnd()
    {
        // With no execute callback, the node counts as ended at once and endCallback is not
        // consulted. Otherwise endCallback must be non-null, since invoking a null delegate
        // throws.
        if (exeCallback == null)
        {
            return true;
        }
        else
        {
            return endCallback(endTable);
        }
    }
}
