// Stand-in for the Unity engine's RequireComponent attribute: adding a component also adds the
// components it requires, when the object lacks them.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		internal static void AddRequired(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new[] { r.m_Type0, r.m_Type1 })
				{
					if (t != null && go.GetComponent(t) == null)
					{
						go.AddComponent(t);
					}
				}
			}
		}
	}
}
