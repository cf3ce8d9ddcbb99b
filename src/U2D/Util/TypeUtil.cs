/*
 * Resolves a type name by trying Type.GetType first and then each assembly loaded in the current
 * domain, returning the first match.
 */
using System;
using System.Reflection;

namespace U2D.Util
{
    public static class TypeUtil
    {
        /// <summary>
        /// 按类型全名（含命名空间）在已加载的程序集中查找类型，找不到时返回null。
        /// </summary>
        public static Type GetType(string typeName)
        {
            Type type = Type.GetType(typeName);
            if (type != null)
            {
                return type;
            }
            // Catches types in assemblies that Type.GetType does not search for a name without an
            // assembly part.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
