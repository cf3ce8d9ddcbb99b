/*
 * Drives a loading bar from a total progress value in 0..1. NotifyProgress sets the slider, moves
 * a background image along the bar, writes a percentage label and shows a tip that changes only
 * after more than 2 GetTime units have passed.
 */
using UnityEngine;
using U2D.DesignPattern;

public class ProgressDialog : MonoBehaviour {

    public UISlider progress;
    public UILabel progressText;
    public UILabel tip;

    private string tips;
    private long lastUpdateTime;
    public UISprite backImg;

    void Awake()
    {
        // Starts with an empty bar; lastUpdateTime is still 0 here, so this first call normally
        // picks a tip.
        NotifyProgress(0,0);
    }

    public void SetValue(float v)
    {
        progress.sliderValue = v;
    }

    public void SetText(string s)
    {
        progressText.text = s;
    }

    public void SetTip(string s)
    {
        tip.text = s;
    }

    public void SetBackImgPosition(float totalProgerss)
    {
        if(null == backImg)
        {
            return;
        }
        float size = progress.fullSize.x;
        // The image's x grows in proportion to progress, e.g. fullSize.x 400 at 0.25 gives 100.
        backImg.transform.localPosition = new Vector3(size * totalProgerss,0,0);
    }

    public void NotifyProgress(float subProgress, float totalProgress)
    {
        SetValue(totalProgress);
        SetBackImgPosition(totalProgress);
        
        long curTime = GlobalFunction.GetTime();

        if (curTime - lastUpdateTime > 2)
        {
            tips = TipsMessageMgr.Instance.RandomGetString();
            lastUpdateTime = curTime;
        }
        
        bool isDone = totalProgress >= 1.0f;
        SetTip(tips);
        string progressStr = string.Empty;
        if (isDone)
        {
            progressStr += "100%";
        }
        else
        {
            // Shows two decimals, e.g. 0.4567 becomes "45.67%"; 1.0 or more takes the "100%"
            // branch above.
            progressStr += string.Format("{0:0.00}%", totalProgress * 100);
        }

        SetText(progressStr);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
