/*
 * Lightweight game object built from a ClassId rather than a loaded resource, forming a
 * parent/child tree through MoveObject and LeaveObject. Its data lives in the DataObject that
 * LoadObjectMgr holds under ClassId, and GetDataObject fetches it on demand. Its unique Id comes
 * from a PId component found among its components. LoadObjectMgr.CloneObject creates instances
 * through a public constructor taking a single int, so every subclass must declare one.
 */
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Kernel;
using U2D.Model.Feature;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using U2D.Model.DataObjects;
using U2D.Mgrs.Log;

namespace U2D.Model.Clone
{
    /// <summary>
    /// 可复制的类。用于替代从Resources.Load中实例化的对象，能提高10倍的性能。
    /// 这个类可搭配DataObjectCSV一起使用。
    /// 所有子类需要添加一个构造函数 Construct(int _classId)。
    /// </summary>
    public class Basic : FComponentSet
    {
        /// <summary>
        /// Holds the nodes attached with MoveObject; each node appears in at most one parent's
        /// list, because MoveObject detaches it first.
        /// </summary>
        private List<Basic> childList;//当前对象的快照的所有直接间接的子节点
        private Basic parent;//当前对象的快照的父节点
        private PId id;//当前对象快照的ID，具备唯一性。
        private int classId;//当前快照的来源ID。一般都指向一个DataObject的内容。

        /// <summary>
        /// 这个类所有的子类都必须具备对应的构造函数。需要子类显格声明构造函数。
        /// </summary>
        /// <param name="_classId"></param>
        public Basic(int _classId)
        {
            childList = new List<Basic>();
            id = null;
            classId = _classId;
        }

        /// <summary>
        /// 当前对象快照的ID，具备唯一性。
        /// </summary>
        public int Id
        {
            get
            {
                // The component is cached only once found, so the lookup repeats on each read
                // until a PId is present; without one, Id is 0.
                if (id == null) id = GetComponent<PId>();
                return id == null ? 0 : id.id;
            }
        }

        /// <summary>
        /// 快照的DataObject类型ID。
        /// 当前对象的快照的来源ID。一般都指向一个DataObject的内容。
        /// 这个内容是可变。如果当前快照来源是A，修改这个值是B，那么这个对象的快照就变成B
        /// 这在多态的情况下，非常有用。
        /// </summary>
        public int ClassId
        {
            get
            {
                return classId;
            }
            set
            {
                classId = value;
            }
        }

        /// <summary>
        /// 当前对象的快照的父节点。
        /// </summary>
        public Basic Parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// 所有这个对象的快照的直接子快照。
        /// </summary>
        /// <returns></returns>
        public Basic[] ChildObjects()
        {
            // Returns a copy, so callers changing the array do not affect the tree.
            if (childList == null || childList.Count == 0) return new Basic[0];
            else return childList.ToArray();
        }

        /// <summary>
        /// 将当前的这个快照挂到另外的一个快照上。
        /// </summary>
        /// <param name="_parent">指定的父快照</param>
        /// <returns></returns>
        public bool MoveObject(Basic _parent)
        {
            // Detaching first keeps the old parent's list free of this node, and passing null
            // therefore just detaches; for example, moving B from A to C leaves A without B and C
            // with B.
            if (Parent != null) LeaveObject();
            if (_parent != null)
            {
                parent = _parent;
                parent.childList.Add(this);
            }
            return true;
        }

        /// <summary>
        /// 将当前的这个快照从父快照中分离出来。
        /// </summary>
        /// <returns></returns>
        public bool LeaveObject()
        {
            if (parent != null)
            {
                parent.childList.Remove(this);
                parent = null;
            }
            return true;
        }

        /// <summary>
        /// 获取当前快照的来源的DataObject
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetDataObject<T>() where T : DataObject
        {
            // Fetched as a DataObject and then cast, so a T that does not match the stored object
            // yields null; an unknown ClassId throws in GetObjectData.
            return LoadObjectMgr.Instance.GetObjectData<DataObject>(ClassId) as T;
        }

        public override void Dispose()
        {
            
        }
    }
}
