// Stand-in for the Unity engine's Component and Behaviour.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		private GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner == null ? null : owner.transform; }
		}

		public override string name
		{
			get { return owner == null ? base.name : owner.name; }
			set
			{
				if (owner != null)
				{
					owner.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		internal void Attach(GameObject go)
		{
			owner = go;
		}

		internal virtual Component CloneFor(GameObject go)
		{
			Component copy = (Component)MemberwiseClone();
			copy.Attach(go);
			copy.CopiedFrom(this);
			return copy;
		}

		internal virtual void CopiedFrom(Component original)
		{
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return owner.GetComponents<T>();
		}

		public Component[] GetComponents(Type type)
		{
			return owner.GetComponents(type);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return owner.GetComponentInChildren<T>();
		}

		public Component GetComponentInChildren(Type type)
		{
			return owner.GetComponentInChildren(type);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			owner.SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.BroadcastMessage(methodName, value, options);
		}

		internal override void OnDestroyObject()
		{
			if (destroyed)
			{
				return;
			}
			base.OnDestroyObject();
			if (owner != null && !owner.destroyed)
			{
				owner.components.Remove(this);
			}
		}
	}

	public class Behaviour : Component
	{
		private bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}
				enabledValue = value;
				(this as MonoBehaviour)?.ActiveChanged();
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && gameObject.activeInHierarchy; }
		}
	}
}
