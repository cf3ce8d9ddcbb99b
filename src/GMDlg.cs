/*
 * Base for IMGUI panels that draw only while ShowGUI is true, which Awake resets to false.
 */
using UnityEngine;

public class GMDlg : MonoBehaviour
{
	public GMDlg()
	{
	}

	public bool ShowGUI { get; set; }

	protected virtual void Awake()
	{
		this.ShowGUI = false;
	}

	private void OnGUI()
	{
		if (this.ShowGUI)
		{
			this.DrawGUI();
		}
	}

	protected virtual void DrawGUI()
	{
	}
}
