// Stand-in for the effects package's NgObject: RemoveAllChildObject destroys every child of an
// object (at once, or at the end of the frame as Destroy does).
using UnityEngine;

public class NgObject
{
	public static void RemoveAllChildObject(GameObject parent, bool bImmediate)
	{
		if (null == parent)
		{
			return;
		}
		Transform t = parent.transform;
		for (int i = t.childCount - 1; i >= 0; --i)
		{
			if (bImmediate)
			{
				Object.DestroyImmediate(t.GetChild(i).gameObject);
			}
			else
			{
				Object.Destroy(t.GetChild(i).gameObject);
			}
		}
	}
}
