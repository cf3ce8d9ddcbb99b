using UnityEngine;

using U2D.Extension.Tween;
using U2D.Extension.Tween.Ease;

    /// <summary>
    /// Tween curve for a rune falling under constant acceleration. The start speed and gravity come
    /// from ShowRuneMgr. Position is clamped at the target, and once t reaches d it returns exactly
    /// b + c.
    /// </summary>
    public class U2DEaseDown : U2DEase
    {
        public override float ease(float t, float b, float c, float d)
        {
            float startSpeed = ShowRuneMgr.getStartSpeed();
            float gravity = ShowRuneMgr.getGravity();
            if (t < d)
            {
                float current = startSpeed * t + 0.5f * gravity * t * t;
                // This is a magnitude, so the motion works for either sign of c. If c is 0, the
                // division below is skipped and b is returned.
                float distance = Mathf.Abs(c);
                if (current > distance)
                {
                    current = distance;
                }
                return distance == 0f ? b : b + c / distance * current;
            }
            return b + c;
        }
    }
