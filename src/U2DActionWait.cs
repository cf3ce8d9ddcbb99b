/*
 * Waits for the given duration: Execute returns true once the elapsed time reaches or exceeds it.
 */
using UnityEngine;

public class U2DActionWait : U2DAction
{
    //构造
    public U2DActionWait(float duration)
         : base("wait")
    {
        this.duration = duration;
    }

    protected override bool Execute()
    {
        if (this.time >= this.duration)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
