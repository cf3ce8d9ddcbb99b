/*
 * Toggles all GMDlg components on its game object with Alt+F3 and keeps the object across scene
 * loads. While shown, UICamera input is limited to this object, and the previous input list is
 * restored on hide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GMDlgMgr : MonoBehaviour
{
	public GMDlgMgr()
	{
	}

	private void Awake()
	{
		this.showGMGUI = false;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
		this.ShowGMGUI(this.showGMGUI);
	}

	private void OnGUI()
	{
		Event current = Event.current;
		// Only Alt by itself counts; holding Ctrl or Shift ignores the key.
		if (current.isKey && !current.control && !current.shift)
		{
			if (current.alt)
			{
				bool flag = current.type == EventType.KeyDown;
				if (current.keyCode == KeyCode.F3)
				{
					if (flag)
					{
						this.ShowGMGUI(!this.showGMGUI);
					}
					// The F3 event is consumed on both key down and key up, but only key down
					// toggles.
					current.Use();
				}
			}
		}
	}

	private void ShowGMGUI(bool show)
	{
		this.showGMGUI = show;
		GMDlg[] components = base.GetComponents<GMDlg>();
		foreach (GMDlg gmdlg in components)
		{
			gmdlg.ShowGUI = this.showGMGUI;
		}
		if (this.showGMGUI)
		{
			// Saving the list before replacing it lets the hide branch restore exactly the earlier
			// one.
			this.lastAcceptInputs = UICamera.acceptInputs;
			List<GameObject> list = new List<GameObject>();
			list.Add(base.gameObject);
			UICamera.acceptInputs = list;
		}
		else
		{
			UICamera.acceptInputs = this.lastAcceptInputs;
			this.lastAcceptInputs = null;
		}
	}

	private bool showGMGUI;

	private List<GameObject> lastAcceptInputs;
}
