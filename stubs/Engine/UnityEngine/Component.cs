// Stand-in for the Unity engine's Component and Behaviour.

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

		internal void Attach(GameObject go)
		{
			owner = go;
		}

		internal virtual Component CloneFor(GameObject go)
		{
			// MemberwiseClone copies every field, private and non-serialized ones too, so the copy
			// starts with the original's whole state; Unity's Instantiate copies only serialized
			// fields and leaves the rest at their defaults.
			Component copy = (Component)MemberwiseClone();
			copy.Attach(go);
			copy.CopiedFrom(this);
			return copy;
		}

		internal virtual void CopiedFrom(Component original)
		{
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return owner.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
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
