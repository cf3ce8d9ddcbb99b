// Stand-in for NGUI's input controls (buttons, checkboxes, text inputs, lists, sliders, scroll
// bars) and its layout helpers. Each keeps the state the UI code sets and reads, and reacts to the
// messages UICamera sends (OnClick, OnPress, OnHover, OnInput).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
}

/// <summary>A button drawn by one sprite whose picture follows the button's state.</summary>
public class UIImageButton : MonoBehaviour
{
	public enum BTN_STATE
	{
		NORMAL,
		HOVER,
		PRESSED
	}

	public string normalSprite = string.Empty;
	public string hoverSprite = string.Empty;
	public string pressedSprite = string.Empty;

	private UISprite mTarget;
	private BTN_STATE mState = BTN_STATE.NORMAL;
	private bool mGray;

	public UISprite target
	{
		get
		{
			if (mTarget == null)
			{
				mTarget = GetComponent<UISprite>() ?? gameObject.GetComponentInChildren<UISprite>();
				// The art draws the button's sprite from an atlas that holds the sprites it names.
				if (mTarget != null && mTarget.atlas == null)
				{
					mTarget.atlas = gameObject.AddComponent<UIAtlas>();
				}
			}
			return mTarget;
		}
	}

	public BTN_STATE BtnState
	{
		get { return mState; }
		set
		{
			mState = value;
			RefreshUISprite();
		}
	}

	public bool IsGray
	{
		get { return mGray; }
		set
		{
			mGray = value;
			if (target != null)
			{
				if (mGray)
				{
					target.SetGray();
				}
				else
				{
					target.SetNormal();
				}
			}
		}
	}

	public Vector2 Scale
	{
		get { return transform.localScale; }
		set { transform.localScale = new Vector3(value.x, value.y, transform.localScale.z); }
	}

	/// <summary>Shows the sprite of the current state.</summary>
	public void RefreshUISprite()
	{
		if (target == null)
		{
			return;
		}
		switch (mState)
		{
			case BTN_STATE.HOVER:
				target.spriteName = hoverSprite;
				break;
			case BTN_STATE.PRESSED:
				target.spriteName = pressedSprite;
				break;
			default:
				target.spriteName = normalSprite;
				break;
		}
	}

	private void OnHover(bool isOver)
	{
		BtnState = isOver ? BTN_STATE.HOVER : BTN_STATE.NORMAL;
	}

	private void OnPress(bool pressed)
	{
		BtnState = pressed ? BTN_STATE.PRESSED : BTN_STATE.NORMAL;
	}
}

/// <summary>Plays its sound when the button is clicked.</summary>
public class UIButtonSound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	private void OnClick()
	{
		NGUITools.PlaySound(audioClip, volume);
	}
}

/// <summary>Makes a button grow a little while it is pressed.</summary>
public class ButtonTweener : MonoBehaviour
{
	private const float pressedScale = 1.1f;
	private const float duration = 0.1f;

	private Vector3 mScale;
	private bool mPressed;

	private void OnPress(bool pressed)
	{
		if (!enabled || pressed == mPressed)
		{
			return;
		}
		mPressed = pressed;
		if (pressed)
		{
			mScale = transform.localScale;
			TweenScale.Begin(gameObject, duration, mScale * pressedScale);
		}
		else
		{
			TweenScale.Begin(gameObject, duration, mScale);
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public OnStateChange onStateChange;
	public bool isEnable = true;

	private bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value)
			{
				return;
			}
			mChecked = value;
			onStateChange?.Invoke(mChecked);
		}
	}

	private void OnClick()
	{
		if (enabled && isEnable)
		{
			isChecked = !isChecked;
		}
	}
}

/// <summary>A text field. Typed characters arrive as OnInput; a new line submits the text.</summary>
public class UIInput : MonoBehaviour
{
	public delegate void OnInputChange(UIInput input);

	public OnInputChange onInputChangeInvoker;

	private UILabel mLabel;
	private string mText = string.Empty;

	public UILabel label
	{
		get
		{
			if (mLabel == null)
			{
				mLabel = GetComponent<UILabel>() ?? gameObject.GetComponentInChildren<UILabel>();
			}
			return mLabel;
		}
	}

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? string.Empty;
			if (label != null)
			{
				label.text = mText;
			}
		}
	}

	/// <summary>Typed characters: '\b' deletes one, '\n' or '\r' submits, the rest are added.</summary>
	private void OnInput(string input)
	{
		bool changed = false;
		foreach (char c in input)
		{
			if (c == '\b')
			{
				if (mText.Length > 0)
				{
					text = mText.Substring(0, mText.Length - 1);
					changed = true;
				}
			}
			else if (c == '\n' || c == '\r')
			{
				if (changed)
				{
					onInputChangeInvoker?.Invoke(this);
					changed = false;
				}
				gameObject.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				text = mText + c;
				changed = true;
			}
		}
		if (changed)
		{
			onInputChangeInvoker?.Invoke(this);
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);

	public List<string> items = new List<string>();
	public OnSelectionChange onSelectionChange;

	private string mSelection;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value)
			{
				return;
			}
			mSelection = value;
			UILabel label = gameObject.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = value;
			}
			onSelectionChange?.Invoke(value);
		}
	}
}

/// <summary>A list of text items, one selected at a time.</summary>
public class UIListBox : MonoBehaviour
{
	public delegate void OnItemClick(int index);

	public OnItemClick onItemClickInvoker;

	private readonly List<UILabel> itemList = new List<UILabel>();
	private int curSel = -1;

	public void AddItem(string text)
	{
		GameObject go = new GameObject(itemList.Count.ToString());
		go.transform.parent = transform;
		UILabel label = go.AddComponent<UILabel>();
		label.text = text;
		itemList.Add(label);
	}

	public void DeleteItem(int index)
	{
		if (index < 0 || index >= itemList.Count)
		{
			return;
		}
		Object.Destroy(itemList[index].gameObject);
		itemList.RemoveAt(index);
		if (curSel >= itemList.Count)
		{
			curSel = itemList.Count - 1;
		}
	}

	public void SetItemColor(int index, Color color)
	{
		if (index >= 0 && index < itemList.Count)
		{
			itemList[index].color = color;
		}
	}

	public int FindItem(string text)
	{
		return itemList.FindIndex(l => l.text == text);
	}

	public void SetItemSelect(int index)
	{
		curSel = index >= 0 && index < itemList.Count ? index : -1;
	}

	public int GetCurSelItemIndex()
	{
		return curSel;
	}

	public UILabel GetCurSelItem()
	{
		return curSel >= 0 ? itemList[curSel] : null;
	}
}

/// <summary>Marks a radio button of the group named link_group_name, at place link_index.</summary>
public class UIRadioInternal : MonoBehaviour
{
	public string link_group_name = string.Empty;
	public int link_index = -1;
}

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public OnValueChange onValueChange;
	public int numberOfSteps;
	public Vector2 fullSize = new Vector2(100, 10);

	private float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1)
			{
				v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			if (v == mValue)
			{
				return;
			}
			mValue = v;
			onValueChange?.Invoke(mValue);
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public OnScrollBarChange onChange;
	public bool dontChangeForegroundSize;
	public float alpha = 1f;

	private float mValue;
	private float mSize = 1f;

	public float scrollValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue)
			{
				return;
			}
			mValue = v;
			onChange?.Invoke(this);
		}
	}

	public float barSize
	{
		get { return mSize; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mSize)
			{
				return;
			}
			mSize = v;
			onChange?.Invoke(this);
		}
	}
}

/// <summary>Lays out its active children in rows, sorted by name if asked.</summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;
	public System.Comparison<Transform> comparison;

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		if (comparison != null)
		{
			list.Sort(comparison);
		}
		else if (sorted)
		{
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		for (int i = 0; i < list.Count; i++)
		{
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			list[i].localPosition = new Vector3(cellWidth * x, -cellHeight * y, list[i].localPosition.z);
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;

	/// <summary>Scrolls back to the start of the content.</summary>
	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
	}

	/// <summary>Moves the content by a drag's delta and reports the end of the drag.</summary>
	public void Drag(Vector2 delta)
	{
		transform.localPosition += new Vector3(delta.x, delta.y, 0);
		onDragFinished?.Invoke();
	}
}

/// <summary>Lets a drag on a list item scroll the panel that holds the list.</summary>
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	private void OnDrag(Vector2 delta)
	{
		if (enabled && draggablePanel != null)
		{
			draggablePanel.Drag(delta);
		}
	}
}

/// <summary>Shows a label's text a few characters at a time.</summary>
public class TypewriterEffect : MonoBehaviour
{
	private const int charsPerSecond = 40;

	private UILabel mLabel;
	private string mText;
	private float mShown;

	private void Update()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			if (mLabel == null)
			{
				return;
			}
			mText = mLabel.text;
			mLabel.text = string.Empty;
		}
		mShown += Time.deltaTime * charsPerSecond;
		int count = Mathf.Min(mText.Length, (int)mShown);
		mLabel.text = mText.Substring(0, count);
		if (count >= mText.Length)
		{
			Object.Destroy(this);
		}
	}
}
