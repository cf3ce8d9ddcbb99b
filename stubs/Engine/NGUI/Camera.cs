// Stand-in for NGUI's UICamera: the input side of the UI. It sends a touched object the messages
// NGUI sends (OnPress, OnClick, OnDrag, OnDrop, OnSelect, OnInput); the Player's typed commands
// are the touches.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
	}

	/// <summary>When not null and not empty, only these objects (and what is under them) take input.</summary>
	public static List<GameObject> acceptInputs;

	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>
	/// Whether a touch can reach the object: it is shown, its collider (if any) is enabled, and
	/// acceptInputs is empty or holds it or one of its parents.
	/// </summary>
	public static bool CanTouch(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return false;
		}
		Collider[] colliders = go.GetComponents<Collider>();
		if (colliders.Length > 0 && !colliders[0].enabled)
		{
			return false;
		}
		if (acceptInputs == null || acceptInputs.Count == 0)
		{
			return true;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (acceptInputs.Contains(t.gameObject))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Sends a message to the object, as NGUI does, when the object can take it.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>A tap: press, release and click.</summary>
	public static void Tap(GameObject go)
	{
		Begin(go);
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		End();
	}

	/// <summary>
	/// A drag by (dx, dy): press, drag, drop on the same object, release. While it drags, the touch is
	/// over the shown sibling (or the object itself) whose position lies nearest the end point.
	/// </summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		Begin(go);
		Notify(go, "OnPress", true);
		currentTouch.totalDelta = delta;
		Transform parent = go.transform.parent;
		Vector3 end = go.transform.localPosition + new Vector3(delta.x, delta.y, 0);
		for (int i = 0; parent != null && i < parent.childCount; i++)
		{
			GameObject sibling = parent.GetChild(i).gameObject;
			if (sibling.activeInHierarchy && (sibling.transform.localPosition - end).sqrMagnitude < (currentTouch.current.transform.localPosition - end).sqrMagnitude)
			{
				currentTouch.current = sibling;
			}
		}
		Notify(go, "OnDrag", delta);
		Notify(go, "OnDrop", go);
		Notify(go, "OnPress", false);
		End();
	}

	/// <summary>Typing into the object: it is selected, gets the text and a new line, and loses the selection.</summary>
	public static void Type(GameObject go, string text)
	{
		Begin(go);
		Notify(go, "OnSelect", true);
		Notify(go, "OnInput", text);
		Notify(go, "OnInput", "\n");
		Notify(go, "OnSelect", false);
		End();
	}

	private static void Begin(GameObject go)
	{
		currentTouch = new MouseOrTouch { current = go, pressed = go };
	}

	private static void End()
	{
		currentTouch.pressed = null;
	}
}
