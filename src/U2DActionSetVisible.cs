/*
 * Sets GetFunction().visible to the stored flag in one step, with Execute returning true
 * immediately.
 */
using UnityEngine;

public class U2DActionSetVisible : U2DAction
{
    private bool visible;
    //构造
    public U2DActionSetVisible(bool visible)
        : base("U2DActionSetVisible")
    {
        this.visible = visible;
    }

    protected override bool Execute()
    {
        GetFunction().visible = visible;
        return true;
    }
}
