/*
 * Base for pluggable components. The owning set injects itself as parents before calling AfterAdd,
 * so AfterAdd can already reach the host, and it calls Dispose when the component is removed.
 */
namespace U2D.Model.Feature
{
    /// <summary>
    /// 功能组件。由FComponentSet.AddComponent创建并挂到宿主上，AfterAdd在挂上之后回调，
    /// Dispose在RemoveComponent时回调。
    /// </summary>
    public abstract class FComponent
    {
        /// <summary>
        /// 组件的宿主。
        /// </summary>
        protected FComponentSet parents;

        internal void SetParents(FComponentSet set)
        {
            parents = set;
        }

        /// <summary>
        /// 以指定的类型取得宿主，类型不符时返回null。
        /// </summary>
        public T GetParents<T>() where T : class
        {
            return parents as T;
        }

        public virtual void AfterAdd()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
