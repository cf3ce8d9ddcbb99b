namespace U2D.Extension.Tween.Ease
{
    /// <summary>
    /// 缓动基类
    /// </summary>
    public class U2DEase
    {
        /// <summary>
        /// 缓动函数
        /// </summary>
        /// <param name="t">时间点（当前经过了多长时间）</param>
        /// <param name="b">初始值</param>
        /// <param name="c">目标值-初始值</param>
        /// <param name="d">持续时间（缓动的总时间）</param>
        /// <returns></returns>
        public virtual float ease(float t, float b, float c, float d)
        {
            // Returns 0 for any input; subclasses supply the actual curve.
            return 0;
        }
    }
}
