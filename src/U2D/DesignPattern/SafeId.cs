/*
 * Hands out integer ids from a fixed ring and maps each id to its object. Every access to the map
 * is under one lock, so threads may allocate, free and look up concurrently. The automatic
 * allocator resumes from where it last stopped, so a freed id is not handed out again until the
 * cursor comes back round.
 */
using System;
using System.Collections.Generic;

namespace U2D.DesignPattern
{
    /// <summary>
    /// 线程安全的ID池：在[offset+start, offset+start+count)中分配ID，并记录ID对应的对象。
    /// 指定ID分配时不受此范围限制。
    /// </summary>
    public class SafeId
    {
        private readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        private readonly int first;
        private readonly int count;
        private int next;

        private SafeId(int first, int count)
        {
            this.first = first;
            this.count = count;
            next = first;
        }

        public static SafeId NewInstance(int offset, int start, int count)
        {
            // offset 1000, start 1 and count 5 give ids 1001 through 1005.
            return new SafeId(offset + start, count);
        }

        /// <summary>
        /// 从上次分配的位置开始找下一个空闲ID；池满时抛出异常。
        /// </summary>
        public int AllocateId(object ob)
        {
            lock (objects)
            {
                // At most count probes, so a full pool is found after one lap; count 0 throws at
                // once.
                for (int i = 0; i < count; ++i)
                {
                    int id = next;
                    // Wraps the cursor: with first 1001 and count 5, after 1005 it returns to
                    // 1001.
                    next = next + 1 < first + count ? next + 1 : first;
                    if (!objects.ContainsKey(id))
                    {
                        objects.Add(id, ob);
                        return id;
                    }
                }
            }
            // Reached only when all count ring ids are taken, including ring ids set by the
            // explicit overload.
            throw new Exception("ID已经用完。");
        }

        /// <summary>
        /// 以指定的ID登记对象；该ID已登记时由新对象取代。
        /// </summary>
        public int AllocateId(object ob, int id)
        {
            lock (objects)
            {
                // Ids outside the ring are stored too, and the automatic allocator never picks
                // them.
                objects[id] = ob;
            }
            return id;
        }

        public void FreeId(int id)
        {
            lock (objects)
            {
                objects.Remove(id);
            }
        }

        /// <summary>
        /// 未登记的ID返回null。
        /// </summary>
        public object GetObjectById(int id)
        {
            lock (objects)
            {
                object ob;
                objects.TryGetValue(id, out ob);
                return ob;
            }
        }
    }
}
