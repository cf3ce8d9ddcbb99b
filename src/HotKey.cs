/*
 * Handles the Escape key, which is also Android's back button. On every Escape press, Update calls
 * Escape91, which passes the exit to AndroidSDK.SDKExit. OnEscape holds a confirmation flow: it
 * shows no prompt on the InitGame scene or when the ConfirmDlg query returns true. Otherwise Login
 * asks whether to leave and Game asks whether to log out.
 */
using System.Collections;
using UnityEngine;

public class HotKey : MonoBehaviour
{
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Escape91();
		}
	}

	private void OnEscape()
	{
		if ("InitGame" == Application.loadedLevelName || U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmDlg", null, 4, 0, 0).GetValue<bool>())
		{
			return;
		}
		string empty = string.Empty;
		Hashtable hashtable = new Hashtable();
		if ("Login" == Application.loadedLevelName && IsSupportExit())
		{
			empty = "您确定要离开游戏吗？";
			// Action 0 quits and action 1 logs out; Escape reads this key back from the table.
			hashtable.Add("action", 0);
		}
		else if ("Game" == Application.loadedLevelName)
		{
			empty = "您确定要注销吗？";
			hashtable.Add("action", 1);
		}
		if (!string.IsNullOrEmpty(empty))
		{
			GlobalFunction.ShowCfmDlg(empty, Escape, hashtable, Cancle, null);
		}
	}

	public void Escape91()
	{
		AndroidSDK.SDKExit();
	}

	private void Escape(Hashtable table)
	{
		int num = (int)table["action"];
		Debug.Log("xxxxxxxxxxxxxx Exit Action xxxxxxxxxxxxxxx");
		Debug.Log(num);
		// The platform is checked again before quitting.
		if (num == 0 && IsSupportExit())
		{
			((MonoBehaviour)U2DHelper.Instance).StartCoroutine(CoroutineQuitApp());
		}
		else if (num == 1)
		{
			U2D.DesignPattern.Singleton<LoginMgr>.Instance.Logout();
		}
	}

	private void Cancle(Hashtable table)
	{
	}

	private IEnumerator CoroutineQuitApp()
	{
		// Quit runs on the next frame, after this callback has returned.
		yield return 0;
		Application.Quit();
	}

	private bool IsSupportExit()
	{
		RuntimePlatform platform = Application.platform;
		if (platform == RuntimePlatform.Android || platform == RuntimePlatform.LinuxPlayer || platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.WindowsPlayer)
		{
			return true;
		}
		return false;
	}
}
