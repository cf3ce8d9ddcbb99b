// The stand-in engine's blank placeholder art: objects made from an asset that does not exist as a
// file. A placeholder makes any child path looked up in it, and answers GetComponent for the
// toolkit types registered here with a new blank component. The serialized references of a
// component made on a placeholder (its public Component and GameObject fields) point at blank
// children named after the fields, as the art would have wired them; a GameObject[] at the two
// children "0" and "1".
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Placeholder
	{
		private static readonly ConditionalWeakTable<GameObject, object> marked = new ConditionalWeakTable<GameObject, object>();

		/// <summary>Tells which component types a placeholder makes on demand (legacy Animation, trails, NGUI widgets, tk2d types).</summary>
		public static readonly List<Func<Type, bool>> AutoComponentTypes = new List<Func<Type, bool>> { t => t == typeof(Animation) || t == typeof(TrailRenderer) };

		/// <summary>Sets up a component a placeholder made on demand, as the art would have set it (the host's part).</summary>
		public static Action<Component> Made;

		/// <summary>
		/// Children ("parent/child", "*/child" under any parent but the shared templates' GongXiangDlg) the art does
		/// not hold: the code copies them from a template when a lookup finds none (BenefitDlg's rows, ActivityDlg's pages too).
		/// A list cell named by a game id holds no child of its own name (the guide then points at the cell).
		/// </summary>
		private static readonly HashSet<string> notInArt = new HashSet<string>
		{
			"PlayerInfo/TuJianInfo", "0/KuoBao", "1/KuoBao", "*/Gray ( Sprite )", "*/CombatFlag ( Sprite )",
			"*/LockFlag ( Sprite )", "*/ChooseFlag ( Sprite )", "*/PressFlag ( Sprite )", "*/BonusItem_0", "*/BonusItem_1", "*/BonusItem_2",
			"0/0", "1/1"
		};

		public static bool NotInArt(Transform parent, string child)
		{
			return notInArt.Contains(parent.name + "/" + child) || (!parent.name.StartsWith("GongXiangDlg") && notInArt.Contains("*/" + child))
				|| (child == parent.name && child.Length > 1 && char.IsDigit(child[0]));
		}

		/// <summary>What the art sets on a placeholder child when it is made (a toolkit's links the code cannot tell).</summary>
		public static readonly List<Action<GameObject>> Dressers = new List<Action<GameObject>>();

		public static GameObject Create(string name)
		{
			GameObject go = new GameObject(name);
			Mark(go);
			return go;
		}

		/// <summary>A placeholder loaded as an asset (a prefab): outside the scene until copied.</summary>
		public static GameObject CreateAsset(string name)
		{
			GameObject go = Create(name);
			go.isAsset = true;
			return go;
		}

		internal static void Wire(Component component)
		{
			foreach (System.Reflection.FieldInfo field in component.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
			{
				if (field.GetValue(component) != null || field.IsInitOnly)
				{
					continue;
				}
				if (field.FieldType == typeof(GameObject))
				{
					field.SetValue(component, component.transform.Find(field.Name).gameObject);
				}
				else if (typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType != typeof(Transform))
				{
					field.SetValue(component, component.transform.Find(field.Name).gameObject.GetComponent(field.FieldType));
				}
				else if (field.FieldType == typeof(GameObject[]))
				{
					// ListView's pages: the two panels the dialogs address as "<list>/0" and "<list>/1".
					field.SetValue(component, new[] { component.transform.Find("0").gameObject, component.transform.Find("1").gameObject });
				}
			}
		}

		public static void Mark(GameObject go)
		{
			marked.AddOrUpdate(go, null);
		}

		public static bool IsPlaceholder(GameObject go)
		{
			return go != null && marked.TryGetValue(go, out _);
		}

		internal static Component MakeComponent(GameObject go, Type type)
		{
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				return null;
			}
			foreach (Func<Type, bool> rule in AutoComponentTypes)
			{
				if (rule(type))
				{
					Component component = go.AddComponent(type);
					Made?.Invoke(component);
					return component;
				}
			}
			return null;
		}
	}
}
