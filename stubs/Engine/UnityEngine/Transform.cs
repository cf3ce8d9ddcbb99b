// Stand-in for the Unity engine's Transform: the parent/child tree and positions.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentValue;

		public Vector3 localPosition { get; set; }

		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentValue; }
			set
			{
				if (ReferenceEquals(parentValue, value))
				{
					return;
				}
				// The local values stay as they were, so the world position moves, whereas Unity's
				// parent setter keeps the world position.
				parentValue?.children.Remove(this);
				parentValue = value;
				parentValue?.children.Add(this);
			}
		}

		public Transform root
		{
			get { return parentValue == null ? this : parentValue.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Vector3 position
		{
			// Rotation plays no part here: a point is only scaled and offset, while Unity also
			// rotates it.
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles
		{
			// The world angles equal the local ones here, with no parent rotations added as Unity
			// adds them.
			get { return localEulerAngles; }
			set { localEulerAngles = value; }
		}

		private static Vector3 Inverse(Vector3 v)
		{
			return new Vector3(v.x == 0 ? 0 : 1 / v.x, v.y == 0 ? 0 : 1 / v.y, v.z == 0 ? 0 : 1 / v.z);
		}

		internal void CopyFrom(Transform other)
		{
			localPosition = other.localPosition;
			localRotation = other.localRotation;
			localScale = other.localScale;
		}

		/// <summary>Finds a descendant by a slash-separated path of names.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = current.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (next == null && Placeholder.IsPlaceholder(current.gameObject) && !Placeholder.NotInArt(current, part))
				{
					next = Placeholder.Create(part).transform;
					next.parent = current;
					Placeholder.Dressers.ForEach(d => d(next.gameObject));
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}

		public int GetChildCount()
		{
			return childCount;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			return position + Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return Vector3.Scale(Inverse(lossyScale), p - position);
		}

		internal override Component CloneFor(GameObject go)
		{
			return go.transform;
		}
	}
}
