/*
 * Holds components in the order they were added, creates them by reflection, wires each one to
 * this set as its host and calls its lifecycle hooks.
 */
using System;
using System.Collections.Generic;

namespace U2D.Model.Feature
{
    /// <summary>
    /// 功能组件的集合。组件按类型查找，一个类型的子类也算作该类型。
    /// </summary>
    public class FComponentSet
    {
        private readonly List<FComponent> components = new List<FComponent>();

        /// <summary>
        /// 用args调用T的构造函数创建组件，挂到本集合上，然后回调AfterAdd。
        /// </summary>
        public T AddComponent<T>(params object[] args) where T : FComponent
        {
            // The constructor is chosen by the runtime types of args; if none matches,
            // Activator.CreateInstance throws and nothing is added.
            T component = (T)Activator.CreateInstance(typeof(T), args);
            component.SetParents(this);
            components.Add(component);
            // AfterAdd runs only once the component is in the list, so it can find itself and
            // earlier components through GetComponent.
            component.AfterAdd();
            return component;
        }

        /// <summary>
        /// 没有该类型的组件时返回null。
        /// </summary>
        public T GetComponent<T>() where T : FComponent
        {
            // Returns the earliest-added match. Adding two components of one type is allowed, and
            // only the first of them is ever returned or removed.
            foreach (FComponent component in components)
            {
                T found = component as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// 移除该类型的组件并回调它的Dispose。
        /// </summary>
        public void RemoveComponent<T>() where T : FComponent
        {
            T component = GetComponent<T>();
            if (component != null)
            {
                // Dispose 时组件仍可被找到（FCombatCharacterStatus 清理时还要读自己）
                component.Dispose();
                components.Remove(component);
            }
        }

        /// <summary>
        /// 释放所有组件。
        /// </summary>
        public virtual void Dispose()
        {
            // Iterates a copy so that Dispose callbacks may add or remove components.
            foreach (FComponent component in components.ToArray())
            {
                component.Dispose();
            }
            components.Clear();
        }
    }
}
