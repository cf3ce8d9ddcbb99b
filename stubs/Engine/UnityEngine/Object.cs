// Stand-in for the Unity engine's UnityEngine.Object: names, destruction, scene queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			// Two live objects can share this identity hash, unlike Unity's instance ids.
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override string ToString()
		{
			// Gives the bare name, where Unity's ToString adds the type in parentheses after it.
			return name;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj == null)
			{
				return;
			}
			EngineLoop.DestroyLater(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			obj.OnDestroyObject();
		}

		internal virtual void OnDestroyObject()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					found.Add(go);
				}
				if (!go.activeInHierarchy)
				{
					continue;
				}
				found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// Any other object comes back as itself, where Unity returns a copy.
				return original;
			}
			GameObject copy = go.Clone(null);
			copy.name = go.name + "(Clone)";
			if (original is Component)
			{
				return copy.GetComponent(original.GetType());
			}
			return copy;
		}
	}

	public enum HideFlags
	{
		DontSave = 4
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
