/*
 * Sets GetFunction().alpha to the value given at construction in one step, with Execute returning
 * true immediately.
 */
using UnityEngine;


public class U2DActionAlpha : U2DAction
{
    private float alpha = 0;
    //构造
    public U2DActionAlpha(float alpha)
         : base("U2DActionAlpha")
    {
        this.alpha = alpha;
    }

    protected override bool Execute()
    {
        GetFunction().alpha = alpha;
        return true;
    }
}
