/*
 * Singleton that hands out, looks up and releases integer ids through a SafeId created in Init.
 * Every other method forwards to that SafeId, so Init must run first or those calls fail on a null
 * safeId.
 */
using System;
using U2D.DesignPattern;
using U2D.Kernel;

namespace U2D.Mgrs
{
    /// <summary>
    /// Manager the ID, can allocate a unique id for a component.
    /// </summary>
    /// <Example>
    /// int id = IdMgr.Instance.AllocateId(this);
    /// object ob = IdMgr.Instance.GetObjectById(id);
    /// IdMgr.Instance.FreeId(id);
    /// </Example>
    public class IdMgr : BaseMgrSingleton<IdMgr>
    {
        private SafeId safeId;

        /// <summary>
        /// Passed together with startId to SafeId.NewInstance in Init.
        /// </summary>
        private readonly int count = 300000;

        private readonly int startId = 10000;

        public override void Dispose()
        {

        }

        public int AllocateId(object me)
        {
            return safeId.AllocateId(me);
        }

        public int AllocateId(object me, int id)
        {
            // Explicitly requested ids must be at least startId (10000); PId.AfterAdd passes its
            // stored id here, so any request below 10000 throws.
            if (id < startId)
            {
                throw new Exception("非法的ID。");
            }
            return safeId.AllocateId(me, id);
        }

        public void FreeId(int id)
        {
            safeId.FreeId(id);
        }

        public object GetObjectById(int id)
        {
            return safeId.GetObjectById(id);
        }

        public override void Init()
        {
            // The null check keeps a repeated Init from replacing the existing SafeId and its
            // allocations.
            if (safeId == null)
            {
                safeId = SafeId.NewInstance(0, startId, count);
            }
        }

    }
}
