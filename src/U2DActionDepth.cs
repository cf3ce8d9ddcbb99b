/*
 * Writes the stored depth to GetFunction().depth in one step; Execute returns true immediately.
 */
using UnityEngine;

public class U2DActionDepth : U2DAction
{
    private float depth = 0f;
    // 构造函数
    public U2DActionDepth(float depth)
        : base("U2DActionDepth")
    {
        this.depth = depth;
    }

    protected override bool Execute()
    {
        GetFunction().depth = depth;
        return true;
    }
}
