/*
 * Hands out one shared linear easing object, created on the first read of Linear and reused after
 * that.
 */
namespace U2D.Extension.Tween.Ease
{
    /// <summary>
    /// 缓动类
    /// </summary>
    public class U2DEasing
    {
        private static U2DEaseLinear linear = null;
        public static U2DEaseLinear Linear
        {
            get
            {
                if (linear == null)
                {
                    linear = new U2DEaseLinear();
                }
                return linear;
            }
        }
    }
}
