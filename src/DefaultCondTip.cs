/*
 * Lazily creates one shared DefaultCondTip whose CanRun always returns true, so tips using it may
 * show at any time.
 */
using UnityEngine;
/// <summary>
/// 默认的通知提示效果
/// </summary>
public class DefaultCondTip : ICondTip
{
    static DefaultCondTip instance;
    public bool CanRun
    {
        get { return true; }
    }
    public static DefaultCondTip Instance
    {
        get {
            if (instance == null)
            {
                instance = new DefaultCondTip();
            }
            return instance;
        }
    }
}
