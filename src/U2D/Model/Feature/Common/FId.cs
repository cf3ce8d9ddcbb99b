/*
 * PId variant that lets IdMgr choose the id on AfterAdd, passing parents as the owner; any
 * allocation error leaves id at 0, which Dispose treats as nothing to free.
 */
using System;
using U2D.Kernel;
using U2D.Mgrs;
using U2D.DesignPattern;

namespace U2D.Model.Feature.Common
{
    /// <summary>
    /// 给一个组件加上本组件，使其具有一个唯一的ID
    /// </summary>
    public class FId : PId
    {
        public FId()
            : base(0)
        {
        }

		public override void AfterAdd()
		{
            try
            {
                id = IdMgr.Instance.AllocateId(parents);
            }
            catch (Exception)
            {
                id = 0;
            }
		}
		
		~FId()
		{
			Dispose();
		}
    }
}
