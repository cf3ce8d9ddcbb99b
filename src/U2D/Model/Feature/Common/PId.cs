/*
 * Component holding a unique id reserved in IdMgr. AfterAdd requests the id given to the
 * constructor, which must be at least 10000 or IdMgr throws. Dispose frees a nonzero id and resets
 * it to 0, so a later call from the finalizer does not free it twice.
 */
using U2D.DesignPattern;
using U2D.Kernel;
using U2D.Mgrs;
using UnityEngine;


namespace U2D.Model.Feature.Common
{
    /// <summary>
    /// 给一个组件加上本组件，使其具有一个唯一的ID
    /// </summary>
    public class PId : FComponent
    {
        public int id;
        public PId(int id)
        {
            this.id = id;
        }

        public override void AfterAdd()
        {
            id = IdMgr.Instance.AllocateId(this, id);
        }

        public override void Dispose()
        {
            if (id != 0)
            {
                IdMgr.Instance.FreeId(id);
                id = 0;
            }
        }

        ~PId()
        {
            Dispose();
        }
    }
}
