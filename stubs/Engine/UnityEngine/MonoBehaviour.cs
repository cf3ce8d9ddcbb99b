// Stand-in for the Unity engine's MonoBehaviour: message methods found by name, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		private bool enabledNotified;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		internal void Created()
		{
			EngineLoop.Register(this);
			ActiveChanged();
		}

		internal void ActiveChanged()
		{
			if (destroyed)
			{
				return;
			}
			if (gameObject.activeInHierarchy && !awoken)
			{
				awoken = true;
				SendByName("Awake", null);
			}
			bool nowEnabled = isActiveAndEnabled && awoken;
			if (nowEnabled && !enabledNotified)
			{
				enabledNotified = true;
				SendByName("OnEnable", null);
			}
			else if (!nowEnabled && enabledNotified)
			{
				enabledNotified = false;
				SendByName("OnDisable", null);
			}
			if (!gameObject.activeInHierarchy)
			{
				StopAllCoroutines();
			}
		}

		internal static MethodInfo FindMethod(Type type, string methodName, int argCount)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length <= argCount && !m.ContainsGenericParameters)
					{
						return m;
					}
				}
			}
			return null;
		}

		/// <summary>Calls the named message method, as the engine does; a coroutine method is started.</summary>
		internal bool SendByName(string methodName, object value)
		{
			MethodInfo method = FindMethod(GetType(), methodName, 1);
			if (method == null)
			{
				return false;
			}
			object[] args = method.GetParameters().Length == 0 ? new object[0] : new object[] { value };
			object result;
			try
			{
				result = method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return true;
			}
			// Every message method that returns an IEnumerator is started as a coroutine, Awake
			// and OnEnable included, unlike Unity, which runs only some messages, such as Start,
			// that way.
			if (result is IEnumerator routine)
			{
				StartCoroutine(routine);
			}
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.Runs(routine))
				{
					c.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				c.Stop();
			}
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		internal override void OnDestroyObject()
		{
			if (destroyed)
			{
				return;
			}
			if (enabledNotified)
			{
				enabledNotified = false;
				SendByName("OnDisable", null);
			}
			if (awoken)
			{
				SendByName("OnDestroy", null);
			}
			StopAllCoroutines();
			EngineLoop.CancelInvokes(this);
			base.OnDestroyObject();
		}

		internal override Component CloneFor(GameObject go)
		{
			MonoBehaviour copy = (MonoBehaviour)base.CloneFor(go);
			copy.awoken = false;
			copy.started = false;
			copy.enabledNotified = false;
			copy.coroutines = new List<Coroutine>();
			return copy;
		}
	}
}
