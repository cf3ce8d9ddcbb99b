// Stand-in for the Unity engine's GameObject: a named node holding components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		/// <summary>A loaded asset (a prefab): not in the scene, never awake; its copies are.</summary>
		internal bool isAsset;
		private bool activeSelfValue = true;
		private Transform transformValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transformValue = new Transform();
			transformValue.Attach(this);
			components.Add(transformValue);
			EngineLoop.Register(this);
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return activeSelfValue && !destroyed && !isAsset && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}
			activeSelfValue = value;
			foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true))
			{
				behaviour.ActiveChanged();
			}
		}

		public Component AddComponent(Type type)
		{
			RequireComponent.AddRequired(this, type);
			Component component = (Component)Activator.CreateInstance(type, true);
			component.Attach(this);
			components.Add(component);
			if (Placeholder.IsPlaceholder(this))
			{
				Placeholder.Wire(component);
			}
			(component as MonoBehaviour)?.Created();
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
			// Where no component matches, a placeholder asks Placeholder.MakeComponent for one,
			// whereas Unity returns null.
			if (found == null && Placeholder.IsPlaceholder(this))
			{
				found = Placeholder.MakeComponent(this, type);
			}
			return found;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent(typeof(T)) as T;
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			// Placeholder art holds whatever toolkit component is asked for: at least one, on itself.
			Component blank = found.Count == 0 && Placeholder.IsPlaceholder(this) ? GetComponent(type) : null;
			return blank != null ? new[] { blank } : found.ToArray();
		}

		private void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			found.AddRange(GetComponents(type));
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Collect(type, includeInactive, found);
			}
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>
		/// Delivers to every live behaviour whether or not the object is active; Unity sends no
		/// message to an inactive object.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				if (component is MonoBehaviour behaviour && !component.destroyed)
				{
					received |= behaviour.SendByName(methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				string rootName = path.Split('/')[0];
				GameObject root = EngineLoop.AllGameObjects().FirstOrDefault(g => g.transform.parent == null && g.name == rootName && g.activeInHierarchy);
				Transform t = root == null ? null : root.transform.Find(path.Substring(rootName.Length).TrimStart('/'));
				return t == null || !t.gameObject.activeInHierarchy ? null : t.gameObject;
			}
			return EngineLoop.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>Copies this object and its children; references inside the copied tree point at the copies.</summary>
		internal GameObject Clone(Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneInto(parent, map);
			foreach (Object made in map.Values.ToArray())
			{
				if (!(made is Component) || made is Transform)
				{
					continue;
				}
				for (Type t = made.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Only fields that hold an Object directly are remapped to the copies;
						// references kept in arrays or lists still point into the original tree,
						// whereas Unity remaps those too.
						Object value = field.GetValue(made) as Object;
						Object mapped;
						if ((object)value != null && map.TryGetValue(value, out mapped))
						{
							field.SetValue(made, mapped);
						}
					}
				}
			}
			foreach (MonoBehaviour behaviour in map.Values.OfType<MonoBehaviour>().ToArray())
			{
				behaviour.Created();
			}
			return copy;
		}

		private GameObject CloneInto(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			map[this] = copy;
			map[transform] = copy.transform;
			copy.layer = layer;
			copy.tag = tag;
			copy.activeSelfValue = activeSelfValue;
			if (Placeholder.IsPlaceholder(this))
			{
				Placeholder.Mark(copy);
			}
			copy.transform.parent = parent;
			copy.transform.CopyFrom(transform);
			foreach (Component component in components.Where(c => !(c is Transform) && !c.destroyed).ToArray())
			{
				Component clone = component.CloneFor(copy);
				copy.components.Add(clone);
				map[component] = clone;
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.CloneInto(copy.transform, map);
			}
			return copy;
		}

		internal override void OnDestroyObject()
		{
			if (destroyed)
			{
				return;
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.OnDestroyObject();
			}
			foreach (Component component in components.ToArray())
			{
				component.OnDestroyObject();
			}
			transform.parent = null;
			base.OnDestroyObject();
			EngineLoop.Unregister(this);
		}
	}
}
