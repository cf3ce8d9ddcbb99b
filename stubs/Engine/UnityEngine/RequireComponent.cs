// Stand-in for the Unity engine's RequireComponent attribute: adding a component also adds the
// components it requires, when the object lacks them.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		internal static void AddRequired(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (go.GetComponent(r.m_Type0) == null)
				{
					go.AddComponent(r.m_Type0);
				}
			}
		}
	}
}
