/*
 * Linear easing: returns b advanced by c times the elapsed fraction t/d.
 */
namespace U2D.Extension.Tween.Ease
{
    public class U2DEaseLinear : U2DEase  
    {
        public override float ease(float t, float b, float c, float d)
        {
            return b + c * (t / d);
        }
    }
}
