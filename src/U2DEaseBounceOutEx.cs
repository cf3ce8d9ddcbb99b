using UnityEngine;

using U2D.Extension.Tween;
using U2D.Extension.Tween.Ease;
/// <summary>
/// Tween curve for a falling rune that ends with a short jolt. The rune falls under constant
/// acceleration for the first d - 0.1 of the duration. It then sits 10 units past the target for
/// 0.05, and after that rests exactly on the target.
/// </summary>
public class U2DEaseBounceOutEx : U2DEase
{
    public override float ease(float t, float b, float c, float d)
    {
        // c can be negative. The travelled distance is measured as a magnitude, and the sign of c
        // then restores the direction. If c is 0, the result stays at b.
        float distance = Mathf.Abs(c);
        float time2 = d - 0.1f;
        float startSpeed = ShowRuneMgr.getStartSpeed();
        float gravity = ShowRuneMgr.getGravity();
        if (t <= time2)
        {
            
            float current = startSpeed * t + 0.5f * gravity * t * t;
            // Clamped, so a fast fall stops at the target instead of overshooting it.
            if (current > distance)
            {
                current = distance;
            }
            return b + Mathf.Sign(c) * current;

        }
        else if (t <= time2 + 0.05f)
        {
            // The 10-unit offset is applied in the positive direction whatever the sign of c.
            return b + c + 10f;
        }
        return b + c;
    }
}
