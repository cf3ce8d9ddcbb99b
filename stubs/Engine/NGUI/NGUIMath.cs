// Stand-in for NGUI's NGUIMath: the bounds that the widgets under a transform cover, each widget
// a rectangle of its size (relativeSize times its scale) centred on its position; pixel rectangles
// as texture coordinates.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>A rectangle in texture pixels (top-left origin) as texture coordinates (bottom-left origin, 0..1).</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0)
		{
			return rect;
		}
		return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
	}

	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		return Calculate(trans, null);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return Calculate(trans, trans);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		return Calculate(child, root);
	}

	private static Bounds Calculate(Transform trans, Transform relativeTo)
	{
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
		{
			return new Bounds(relativeTo == null ? trans.position : Vector3.zero, Vector3.zero);
		}
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		foreach (UIWidget w in widgets)
		{
			Vector2 size = w.relativeSize;
			Vector3 half = Vector3.Scale(new Vector3(size.x, size.y, 0f), w.transform.lossyScale) * 0.5f;
			Vector3 lo = w.transform.position - half;
			Vector3 hi = w.transform.position + half;
			if (relativeTo != null)
			{
				lo = relativeTo.InverseTransformPoint(lo);
				hi = relativeTo.InverseTransformPoint(hi);
			}
			min = Vector3.Min(min, Vector3.Min(lo, hi));
			max = Vector3.Max(max, Vector3.Max(lo, hi));
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
