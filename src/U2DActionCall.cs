/*
 * Calls the named method on the listener's GameObject through Unity's SendMessage in one step,
 * returning true immediately.
 */
using UnityEngine;


public class U2DActionCall : U2DAction
{
    private string method;
    private Component listener;

    public U2DActionCall(string method, Component listener)
         : base("U2DActionCall")
    {
        this.method = method;
        this.listener = listener;
    }

    protected override bool Execute()
    {
        listener.SendMessage(method);
        return true;
    }
}
