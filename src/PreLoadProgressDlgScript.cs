/*
 * Draws two centered IMGUI progress bars, the upper one for the current file and the lower one for
 * the whole batch, each with a percentage label. NotifyProgress caches the values and label
 * strings, and OnGUI redraws from that cache on every GUI event.
 */
using UnityEngine;
using U2D.LoadRes.Context;
using U2D.DesignPattern;
using U2D.LoadRes;
using U2D.Mgrs.Log;
using U2D;
using U2D.Util;

public class PreLoadProgressDlgScript : MonoBehaviour
{
	#region 公共方法
	public void NotifyProgress(float subProgress, float totalProgress)
	{
		this.subProgress = subProgress;
		this.subloadinfo = string.Format("Loading...({0:0.00}%)", subProgress * 100);
		// Label width is estimated at 7 pixels per character to center the text. For example, 0.5
		// gives "Loading...(50.00%)", which is 18 characters, so 126 pixels.
		this.subinfolen = this.subloadinfo.Length*7;

		this.totalProgress = totalProgress;
		this.totalloadinfo = string.Format("Loading...({0:0.00}%)", totalProgress * 100);
		this.totalinfolen = this.totalloadinfo.Length * 7;
	}
	#endregion

	#region 重载的方法
	void OnGUI()
	{
		DrawProgress(subProgress, totalProgress);
	}
	#endregion

	#region 私有方法
	/// <summary>
	/// 绘出进度条
	/// </summary>
	void DrawProgress(float subProgress, float totalProgress)
	{
		float back_x = (Screen.width - back_width) * 0.5f;
		// Centers both 55-pixel rows plus the 10-pixel gap between them. On a 600-pixel-high
		// screen, back_y is (600 - 110 - 10) / 2 = 240, and the lower row starts at 305.
		float back_y = (Screen.height - (back_height) * 2 - 10) * 0.5f;
		//画单独的进度条
		GUI.Box(new Rect(back_x, back_y, back_width, back_height), string.Empty);

		float progress_x = back_x + (back_width-progress_width)*0.5f;
		float progress_y = back_y + (back_height-progress_height)*0.5f;

		GUI.Box(new Rect(progress_x, progress_y, progress_width, progress_height), string.Empty);
		// The fill is drawn only when it is wider than 7 pixels, so progress below 7/280 = 0.025
		// shows an empty bar.
		if (progress_width * subProgress > 7)
		{
			GUI.Box(new Rect(progress_x, progress_y, progress_width * subProgress, progress_height), string.Empty);
		}

		
		GUI.Label(new Rect((Screen.width - subinfolen) *0.5f, progress_y, progress_width, progress_height), subloadinfo);

		back_y += (back_height + 10);

		//画总体进度条
		GUI.Box(new Rect(back_x, back_y, back_width, back_height), string.Empty);

		// progress_y moves by the same step as back_y, which keeps the inner bar centered in the
		// lower box.
		progress_y += (back_height + 10);
		GUI.Box(new Rect(progress_x, progress_y, progress_width, progress_height), string.Empty);
		if (progress_width * totalProgress > 7)
		{
			GUI.Box(new Rect(progress_x, progress_y, progress_width * totalProgress, progress_height), string.Empty);
		}
		GUI.Label(new Rect((Screen.width - totalinfolen) * 0.5f, progress_y, progress_width, progress_height), totalloadinfo);
	}
	#endregion

	#region 私有变量
	float subProgress = 0f;
	float totalProgress = 0f;

	string subloadinfo = string.Empty;
	string totalloadinfo = string.Empty;

	private const float back_width = 300f;
	private const float back_height = 55;
	private const float progress_width = 280f;
	private const float progress_height = 20;
	private const float text_height = 20;
	float subinfolen=0;
	float totalinfolen=0;
	#endregion
}
