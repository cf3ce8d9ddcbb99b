/*
 * Static helpers for the game's Unity/NGUI interface: times counted in seconds from 2000-01-01,
 * color markup in text, confirmation and loading dialogs, UI tweens, screen capture, name checks
 * and lookups by quality. Each dialog helper starts a coroutine on U2DHelper.Instance, since
 * opening a dialog is asynchronous. The coroutine waits for the dialog to open, then configures it
 * with DlgMgr.SendMsg calls. Overloads that take more callbacks first run the simpler coroutine,
 * then send their extra tables. Shared static state is the status lookup filled on first use, one
 * Random instance, and a flag that guards overlapping loading-dialog opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Random = System.Random;
using ViewModel = U2D.ViewModel;

public class GlobalFunction
{
    public const int DUNGEON_MAX = GlobalConst.MAX_DUNGEON_LEVEL;
    public const int SCREEN_BASE_WIDTH = 960;
    /// <summary>
    /// Invoked by BonusMagic after the fly-out tween hides the Bonus object; may be null.
    /// </summary>
    public delegate void BonusMagicCallback();

    /// <summary>
    /// Called by TweenOpenDlg when the second, bounce tween finishes, before IsFinish is set and
    /// the mask sprite is hidden.
    /// </summary>
    public delegate void OnFinishDlgOpen();

    /// <summary>
    /// Called by PushImgAni after the overflow object has faded, scaled and been disposed.
    /// </summary>
    public delegate void PushImgCallback();

    #region DataDefinition

    #region Const Property

    #endregion

    #region Cache Field
    /// <summary>
    /// Status name to bit flag, filled on the first ConvertStatusValue call and kept for the life
    /// of the process.
    /// </summary>
    private static Dictionary<string, int> changeDic = new Dictionary<string, int>();
    /// <summary>
    /// Hex color strings indexed by quality minus one, so only qualities 1 to 5 are valid in
    /// GetQualityColorStr.
    /// </summary>
    private static readonly string[] qualityColors = new string[] { "e6e6e6", "edbb10", "10a1ed", "ed1010", "d410ed" };
    /// <summary>
    /// Seeded once from the clock; casting the long tick count to int keeps only its low 32 bits.
    /// </summary>
    private static readonly Random sharedRandom = new Random((int)DateTime.Now.Ticks);
    #endregion

    /// <summary>
    /// Set while CoroutineShowLoadingDlg is opening a loading dialog and cleared when it finishes
    /// or the scene changes.
    /// </summary>
    private static bool isOpenLoadingDlg = false;
    #endregion

    #region ApplicationLifetime

    #endregion

    #region DataOperation

    /// <summary>
    /// Returns a distinct single-bit value per known status name, so several statuses can be OR-ed
    /// into one mask; e.g. "ICE" gives 1&lt;&lt;3 = 8 and "ICE" plus "NET" combine to 8 | 128 =
    /// 136. Unknown names, including lower-case spellings, give 0.
    /// </summary>
    public static int ConvertStatusValue(string status)
    {
        // The table is filled only when empty; since it is never cleared, the Add calls run once
        // and cannot hit duplicate keys.
        if (null == changeDic || changeDic.Count == 0)
        {
            changeDic.Add("BOMB", 1);
            changeDic.Add("LASER", 1 << 1);
            changeDic.Add("STONE", 1 << 2);
            changeDic.Add("ICE", 1 << 3);
            changeDic.Add("COPPERCHAIN", 1 << 4);
            changeDic.Add("SILVERCHAIN", 1 << 5);
            changeDic.Add("GOLDCHAIN", 1 << 6);
            changeDic.Add("NET", 1 << 7);
            changeDic.Add("MIST", 1 << 8);
            changeDic.Add("TIGER", 1 << 9);
            changeDic.Add("RADI", 1 << 10);
        }
        if (changeDic.ContainsKey(status))
        {
            return changeDic[status];
        }
        return 0;
    }

    /// <summary>
    /// Seconds elapsed since midnight 2000-01-01. Ticks are 100 ns units, so dividing by 10,000,000
    /// gives whole seconds, truncated. Both values are local time.
    /// </summary>
    public static long GetTime()
    {
        return (DateTime.Now.Ticks - DateTime.Parse("2000-01-01").Ticks) / 10000000;
    }

    /// <summary>
    /// Same epoch as GetTime, but divides ticks by 10,000 to get milliseconds.
    /// </summary>
    public static long GetMillisecond()
    {
        return (DateTime.Now.Ticks - DateTime.Parse("2000-01-01").Ticks) / 10000;
    }

    /// <summary>
    /// Converts a parseable date string to seconds since 2000-01-01. On any parse failure it logs
    /// and returns 0, so callers cannot tell a bad string from the epoch itself.
    /// </summary>
    public static int GetTime(string timeDesc)
    {
        long ticks;
        try
        {
            DateTime time = DateTime.Parse(timeDesc);
            ticks = time.Ticks;
        }
        catch (Exception)
        {
            U2D.DesignPattern.Singleton<U2D.Mgrs.Log.LogManager>.Instance.Log("时间格式错误");
            return 0;
        }
        // Narrowed to int; this holds for dates up to roughly 68 years past 2000, as int.MaxValue
        // seconds is about that long.
        return (int) ((ticks - DateTime.Parse("2000-01-01").Ticks) / 10000000);
    }

    /// <summary>
    /// Appends a countdown to desc from nextUpdateTime, a value on the GetTime scale. Once that
    /// time has been reached, it returns desc unchanged.
    /// </summary>
    public static string UpdateLeftTime(long nextUpdateTime, string desc)
    {
        //	计算剩余时间
        long nowtime = GetTime();
        int lefttime = (int) (nextUpdateTime - nowtime);

        //	加上时间
        if (lefttime <= 0)
        {
            return desc;
        }

        // Example: 3725 seconds left gives hour 1, remainder 125, minute 2, second 5, shown as
        // "1:02:05". With 125 seconds left the hour part is skipped and the text is "2:05".
        int hour = lefttime/3600;
        int lefttimesec = lefttime%3600;
        int minute = lefttimesec/60;
        int second = lefttimesec%60;

        string timeDesc;
        if (hour > 0)
        {
            // {1,2:00} pads minutes and seconds to two digits; hours are not padded, so 12 hours
            // prints as "12:00:00".
            timeDesc = string.Format("{0}:{1,2:00}:{2,2:00}", hour, minute, second);
        }
        else
        {
            timeDesc = string.Format("{0}:{1,2:00}", minute, second);
        }
        desc = desc + " " + timeDesc;

        return desc;
    }
    #endregion

    #region RequestResponse

    #endregion

    #region ToolFunction and InnerHandler
    /// <summary>
    /// Shows a short tip through SmallTipsMgr; duration defaults to 2 and is passed through as
    /// given.
    /// </summary>
    public static void Prompt(string msg, int duration = 2)
    {
        U2D.DesignPattern.Singleton<SmallTipsMgr>.Instance.PushTip(msg, duration);
    }

    /// <summary>
    /// Shows ConfirmDlg with both confirm and cancel callbacks. It returns at once, and the dialog
    /// is configured later by the coroutine.
    /// </summary>
    public static void ShowCfmDlg(string text, ConfirmDlg.CfmDlgCallback cfmCallBack, Hashtable cfmPara,
                                  ConfirmDlg.CfmDlgCallback cancelCallBack, Hashtable cancelPara)
    {
        U2DHelper.Instance.StartCoroutine(CoroutineShowCfmDlg(text, cfmCallBack, cfmPara, cancelCallBack, cancelPara));
    }

    /// <summary>
    /// Runs the confirm-only coroutine to completion first, so the dialog exists and has its text
    /// and confirm table before the cancel table is sent.
    /// </summary>
    static IEnumerator CoroutineShowCfmDlg(string text, ConfirmDlg.CfmDlgCallback cfmCallBack, Hashtable cfmPara,
                                           ConfirmDlg.CfmDlgCallback cancelCallBack, Hashtable cancelPara)
    {
        yield return U2DHelper.Instance.StartCoroutine(CoroutineShowCfmDlg(text, cfmCallBack, cfmPara));
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmDlg", null, 34, true, 0);
        // The key names "cancelCallBack" and "cancelPara" are what the dialog receives; changing
        // them changes the payload of the "SetCancelCallBack" message.
        Hashtable cancelTable = new Hashtable();
        cancelTable["cancelCallBack"] = cancelCallBack;
        cancelTable["cancelPara"] = cancelPara;
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmDlg", null, 26, "SetCancelCallBack", cancelTable);
    }

    /// <summary>
    /// Confirm-only variant; cfmPara is handed back to cfmCallBack through the table sent with
    /// "SetCallback".
    /// </summary>
    public static void ShowCfmDlg(string text, ConfirmDlg.CfmDlgCallback cfmCallBack, Hashtable cfmPara)
    {
        U2DHelper.Instance.StartCoroutine(CoroutineShowCfmDlg(text, cfmCallBack, cfmPara));
    }

    static IEnumerator CoroutineShowCfmDlg(string text, ConfirmDlg.CfmDlgCallback cfmCallBack, Hashtable cfmPara)
    {
        // Waits for LoadUtil.OpenDlg to finish, so the SendMsg calls below address a dialog that
        // is already loaded.
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("ConfirmDlg", string.Empty));
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmDlg", null, 34, true, 0);
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmDlg", null, 26, "SetText", text);
        // The confirm callback and its parameter travel together in one Hashtable under
        // "cfmCallBack" and "cfmPara".
        Hashtable cfmTable = new Hashtable();
        cfmTable["cfmCallBack"] = cfmCallBack;
        cfmTable["cfmPara"] = cfmPara;
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmDlg", null, 26, "SetCallback", cfmTable);
    }

    /// <summary>
    /// Widest ConfirmWithInputDlg variant: confirm, cancel and input-change callbacks, each with
    /// its own parameter table. The cancel button is left enabled.
    /// </summary>
    public static void ShowCfmWithInputDlg(string text, ConfirmWithInputDlg.CfmDlgCallback cfmCallBack, Hashtable cfmPara,
                                         ConfirmWithInputDlg.CfmDlgCallback cancelCallBack, Hashtable cancelPara,
                                         ConfirmWithInputDlg.CfmDlgCallback changeInputCallBack,
                                         Hashtable changeInputPara)
    {
        U2DHelper.Instance.StartCoroutine(CoroutineShowCfmWithInputDlg(text, cfmCallBack, cfmPara, cancelCallBack,
                                                                       cancelPara, changeInputCallBack, changeInputPara));
    }
    static IEnumerator CoroutineShowCfmWithInputDlg(string text, ConfirmWithInputDlg.CfmDlgCallback cfmCallBack,
                                                    Hashtable cfmPara,
                                                    ConfirmWithInputDlg.CfmDlgCallback cancelCallBack, Hashtable cancelPara,
                                                    ConfirmWithInputDlg.CfmDlgCallback changeInputCallBack,
                                                    Hashtable changeInputPara)
    {
        // Runs the base coroutine with canClickCancel true, so no "SetCancelBtnState" message is
        // sent. The cancel and input-change tables are then sent in that order.
        yield return
            U2DHelper.Instance.StartCoroutine(CoroutineShowCfmWithInputDlg(text, cfmCallBack, cfmPara, true));
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmWithInputDlg", null, 34, true, 0);
        Hashtable cancelTable = new Hashtable();
        cancelTable["cancelCallBack"] = cancelCallBack;
        cancelTable["cancelPara"] = cancelPara;
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmWithInputDlg", null, 26, "SetCancelCallBack", cancelTable);

        // Sent under the method name "SetchangeInputCallBack", spelled exactly this way.
        Hashtable changeInputTable = new Hashtable();
        changeInputTable["changeInputCallBack"] = changeInputCallBack;
        changeInputTable["changeInputPara"] = changeInputPara;
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmWithInputDlg", null, 26, "SetchangeInputCallBack", changeInputTable);
    }

    /// <summary>
    /// Confirm plus cancel callbacks for ConfirmWithInputDlg; the cancel button stays enabled.
    /// </summary>
    public static void ShowCfmWithInputDlg(string text, ConfirmWithInputDlg.CfmDlgCallback cfmCallBack,
                                           Hashtable cfmPara,
                                           ConfirmWithInputDlg.CfmDlgCallback cancelCallBack, Hashtable cancelPara)
    {
        U2DHelper.Instance.StartCoroutine(CoroutineShowCfmWithInputDlg(text, cfmCallBack, cfmPara, cancelCallBack,
                                                                       cancelPara));
    }

    static IEnumerator CoroutineShowCfmWithInputDlg(string text, ConfirmWithInputDlg.CfmDlgCallback cfmCallBack,
                                                    Hashtable cfmPara,
                                                    ConfirmWithInputDlg.CfmDlgCallback cancelCallBack, Hashtable cancelPara)
    {
        // Waits for the base coroutine so that text and confirm callback are set before the cancel
        // table arrives.
        yield return
            U2DHelper.Instance.StartCoroutine(CoroutineShowCfmWithInputDlg(text, cfmCallBack, cfmPara, true));
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmWithInputDlg", null, 34, true, 0);
        Hashtable cancelTable = new Hashtable();
        cancelTable["cancelCallBack"] = cancelCallBack;
        cancelTable["cancelPara"] = cancelPara;
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmWithInputDlg", null, 26, "SetCancelCallBack", cancelTable);
    }
    public static void ShowCfmWithInputDlg(string text, ConfirmWithInputDlg.CfmDlgCallback cfmCallBack,
                                                                              Hashtable cfmPara)
    {
        // Confirm-only with the cancel button enabled; the same as calling the overload below with
        // canClickCancel true.
        U2DHelper.Instance.StartCoroutine(CoroutineShowCfmWithInputDlg(text, cfmCallBack, cfmPara, true));
    }

    /// <summary>
    /// Shared base for every ConfirmWithInputDlg overload: opens the dialog, sets text and the
    /// confirm table, and sends the button-state message only when canClickCancel is false.
    /// </summary>
    static IEnumerator CoroutineShowCfmWithInputDlg(string text, ConfirmWithInputDlg.CfmDlgCallback cfmCallBack,
                                                    Hashtable cfmPara, bool canClickCancel)
    {
        yield return
            U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg("ConfirmWithInputDlg", string.Empty));
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmWithInputDlg", null, 34, true, 0);
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmWithInputDlg", null, 26, "SetText", text);

        // "SetCancelBtnState" goes out only here, and then always with the value true, because it
        // is sent as !canClickCancel inside the false branch.
        if (!canClickCancel)
        {
            ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmWithInputDlg", null, 26, "SetCancelBtnState", !canClickCancel);
        }
        Hashtable cfmTable = new Hashtable();
        cfmTable["cfmCallBack"] = cfmCallBack;
        cfmTable["cfmPara"] = cfmPara;
        ViewModel.ViewMgrs.DlgMgr.SendMsg("ConfirmWithInputDlg", null, 26, "SetCallback", cfmTable);
    }
    /// <summary>
    /// Lets the caller choose whether to send "SetCancelBtnState"; the other public overloads all
    /// pass true.
    /// </summary>
    public static void ShowCfmWithInputDlg(string text, ConfirmWithInputDlg.CfmDlgCallback cfmCallBack,
                                                                           Hashtable cfmPara, bool canClickCancel)
    {
        U2DHelper.Instance.StartCoroutine(CoroutineShowCfmWithInputDlg(text, cfmCallBack, cfmPara, canClickCancel));
    }

    /// <summary>
    /// 显示功能未开启
    /// </summary>
    public static void ShowForbiddenFunctionTips()
    {
        // One-second tip, shorter than Prompt's default of two.
        Prompt("此功能暂时未开放。", 1);
    }

    /// <summary>
    /// 获取一个新的sessionid
    /// </summary>
    public static string newLoginToken()
    {
        // A fresh random GUID string in the default hyphenated format.
        return Guid.NewGuid().ToString();
    }
    /// <summary>
    /// 生成0~count的整数（不包含count）
    /// </summary>
    public static int RandomNum(int count)
    {
        // One shared generator, seeded once from the clock, serves every call. count must be
        // positive.
        Random rd = sharedRandom;
        // The result lies in [0, count): count 3 yields 0, 1 or 2, and count 1 always yields 0.
        int num = rd.Next(0, count);
        return num;
    }

    /// <summary>
    /// 显示链接对话框
    /// </summary>
    public static void ShowReConnectDlg()
    {
        // Delegates to LoadUtil.TryOpenDlg with no extra argument; no coroutine is started here.
        LoadUtil.TryOpenDlg("ReConnectDlg", null);
    }

    /// <summary>
    /// Replaces shorthand markers with NGUI color tags, and "#n" with the closing tag "[-]".
    /// Example: "#Rhit#n" becomes "[FF0000]hit[-]". Every occurrence is replaced, and text must not
    /// be null.
    /// </summary>
    public static string ReplaceTextColor(string text)
    {
        if (text.Contains("#R"))
            text = text.Replace("#R", "[FF0000]");
        if (text.Contains("#G"))
            text = text.Replace("#G", "[00FF00]");
        if (text.Contains("#Y"))
            text = text.Replace("#Y", "[0000FF]");
        if (text.Contains("#O"))
            text = text.Replace("#O", "[663300]");
        if (text.Contains("#n"))
            text = text.Replace("#n", "[-]");
        return text;
    }

    /// <summary>
    /// 根据给定的名字创建一个spriteCollction
    /// </summary>
    public static U2DSpriteCollectionData GetAtlasSpriteCllectionData(string name, string atlasName)
    {
        // Looks up a sprite collection by name and returns it if one already exists. Otherwise it
        // builds one from the UIAtlas on the GameObject named atlasName.
        U2DSpriteCollectionData spriteCollectionDate = tk2dxNS.tk2dx.FindSpriteCollectionData(name);

        if (null != spriteCollectionDate)
        {
            return spriteCollectionDate;
        }
        UIAtlas atlas = GameObject.Find(atlasName).GetComponent<UIAtlas>();
        // The collection is created with an explicit 320 by 640 size, whatever the atlas's own
        // settings.
        spriteCollectionDate =
            tk2dxNS.tk2dx.CreateSpriteCollectionData(atlas, tk2dSpriteCollectionSize.Explicit(320, 640));
        // Naming the new collection lets the lookup above find it on later calls instead of
        // creating another.
        tk2dxNS.tk2dx.SetName(spriteCollectionDate, name);
        return spriteCollectionDate;
    }

    /// <summary>
    /// 将一个摄像机里的坐标转到另一个摄像机坐标
    /// </summary>
    public static Vector2 TranslateUIPosition(string fromCameraName, string toCameraName, Vector2 pos)
    {
        // Maps a point seen by one camera into the world space of another, through screen space.
        // It returns Vector2.zero when either object has no camera.
        Camera fromCamera = GameObject.Find(fromCameraName).camera;
        Camera toCamera = GameObject.Find(toCameraName).camera;
        if (null == fromCamera || null == toCamera)
        {
            return Vector2.zero;
        }
        // WorldToScreenPoint then ScreenToWorldPoint: from-camera world, then pixels, then
        // to-camera world. The z from the first step is reused, and the cast to Vector2 drops it.
        var screenPos = fromCamera.WorldToScreenPoint(pos);
        var returnPos = (Vector2)toCamera.ScreenToWorldPoint(screenPos);

        return returnPos;
    }

    /// <summary>
    /// Same animation without a completion callback.
    /// </summary>
    public static void TweenOpenDlg(ViewModel.Dlgs.Ctrls.CmdTarget cmdTarget)
    {
        TweenOpenDlg(cmdTarget, null);
    }

    public static void TweenOpenDlg(ViewModel.Dlgs.Ctrls.CmdTarget cmdTarget, OnFinishDlgOpen onFinish)
    {
        // Relative bounds give the dialog's height in its own units, used as the starting offset
        // so it slides in from one full height above.
        Bounds bg = NGUIMath.CalculateRelativeWidgetBounds(cmdTarget.GetComponent<Transform>());
        // First tween: from Pos raised by the bounds height to Pos over 0.3 s. With Pos (0, 0) and
        // height 400 it starts at (0, 400).
        ViewModel.Dlgs.UITween.UITweenUtil.TweenUIPosition(cmdTarget, new ViewModel.Dlgs.UITween.TweenParam<Vector2>(new Vector2(cmdTarget.Pos.x, cmdTarget.Pos.y + bg.size.y), cmdTarget.Pos, 0.3f, 0, (sender) =>
        {
            // Second tween on landing: a three-point bounce from Pos up 30 units and back, using
            // the 0.15 values given.
            ViewModel.Dlgs.UITween.UITweenUtil.TweenUIPosition(cmdTarget, new ViewModel.Dlgs.UITween.TweenParam3<Vector2>(cmdTarget.Pos, new Vector2(cmdTarget.Pos.x, cmdTarget.Pos.y + 30), cmdTarget.Pos, 0.15f, 0.15f, 0, (sender1) =>
            {
                if (null != onFinish)
                    onFinish();
                // IsFinish is set only after onFinish has run, and only for dialogs that implement
                // IEmbedDlg.
                if (cmdTarget is IEmbedDlg)
                {
                    (cmdTarget as IEmbedDlg).IsFinish = true;
                }

                //关闭蒙版按钮
                ViewModel.Dlgs.Ctrls.CmdTarget maskBtn = cmdTarget.GetCmdTarget("CommonBack/Back");
                // The mask sprite is hidden only if the dialog has a "CommonBack/Back" child; that
                // child must then contain "2 ( Sprite )".
                if ( null != maskBtn)
                {
                    ViewModel.Dlgs.Ctrls.CmdTarget btn = maskBtn.GetCmdTarget("2 ( Sprite )");
                    btn.Visibled = false;
                }
            }));
        }));
    }

    //从第一个zOnder开始依次向上一直找相机
    public static Camera FindCamera(Transform t)
    {
        // Returns the first camera among the children of t's parent, which include t itself. If
        // there is none it repeats one level up, and it returns null at the hierarchy root.
        if (null == t || null == t.parent)
        {
            return null;
        }
        // Children are checked in index order, so the first child carrying a camera wins when
        // several siblings have one.
        for (int i = 0; i < t.parent.GetChildCount(); i++)
        {
            Transform childTransform = t.parent.GetChild(i);
            if (childTransform.camera)
            {
                return childTransform.camera;
            }
        }
        return FindCamera(t.parent);
    }

    /// <summary>
    /// 截取一段屏幕
    /// </summary>
    public static Texture2D CaptureScreen(ViewModel.Dlgs.Ctrls.CmdTarget cmdTarget)
    {
        if (null == cmdTarget)
        {
            return null;
        }
        // Absolute bounds put the widget's rectangle in world coordinates, which the overload then
        // projects through the widget's camera.
        Bounds bg = NGUIMath.CalculateAbsoluteWidgetBounds(cmdTarget.GetComponent<Transform>());
        return CaptureScreen(cmdTarget, new Rect(bg.min.x, bg.min.y, bg.size.x, bg.size.y));
    }

    /// <summary>
    /// 截取一个对话框的一部分
    /// </summary>
    /// <param name="captureRect">对话框中的一部分</param>
    public static Texture2D CaptureScreen(ViewModel.Dlgs.Ctrls.CmdTarget cmdTarget, Rect captureRect)
    {
        if (null == cmdTarget)
        {
            return null;
        }
        // The camera is found from the widget's own hierarchy, so the world rectangle is projected
        // with the camera that renders this dialog.
        Transform cmdTransform = cmdTarget.GetComponent<Transform>();
        Camera camera = FindCamera(cmdTransform);
        if (null == camera)
        {
            return null;
        }
        // Both corners are converted to screen pixels; ReadPixels then copies that pixel area from
        // the currently active render target.
        Vector3 p1 =
            camera.WorldToScreenPoint(new Vector2(captureRect.xMin, captureRect.yMin));
        Vector3 p2 =
            camera.WorldToScreenPoint(new Vector2(captureRect.xMax, captureRect.yMax));
        // Example: corners at pixels (100, 50) and (300, 170.4) give a 200 by 120.4 read area and
        // a 200 by 121 texture, as CeilToInt rounds up.
        float width = p2.x - p1.x;
        float height = p2.y - p1.y;
        Texture2D buttonImageData = new Texture2D(Mathf.CeilToInt(width), Mathf.CeilToInt(height), TextureFormat.RGB24, true);
        // The pixels land at (0, 0) of the texture, which has mipmaps and no alpha (RGB24).
        buttonImageData.ReadPixels(new Rect(p1.x, p1.y, width, height), 0, 0, false);


        return buttonImageData;
    }

    /// <summary>
    /// 创建一个通用的点击遮罩
    /// </summary>
    public static void CreateCommonCoverImg(ViewModel.Dlgs.Ctrls.CmdTarget dlg)
    {
        // Uses the default cover prefab name "CoverPrefab".
        CreateCommonCoverImg(dlg, "CoverPrefab");
    }

    /// <summary>
    /// 创建一个通用的点击遮罩
    /// </summary>
    public static void CreateCommonCoverImg(ViewModel.Dlgs.Ctrls.CmdTarget dlg, string coverName)
    {
        // The prefab is created under the dialog's "CoverImg" child. The variable is then fetched
        // again by path, so the settings below apply to the object found at "CoverImg/" +
        // coverName.
        ViewModel.Dlgs.Ctrls.CmdTarget coverPrefab =
            dlg.CreateCmdTarget("GongXiangDlg/" + coverName, dlg.GetCmdTarget("CoverImg"));
        coverPrefab = dlg.GetCmdTarget("CoverImg/" + coverName);
        // 960 by 640 matches SCREEN_BASE_WIDTH and the usual UI height, so the cover spans the
        // base screen.
        coverPrefab.Size = new Vector2(960,640);
        coverPrefab.Pos = Vector2.zero;
        
        UISprite sprite = coverPrefab.GetComponent<UISprite>();
        sprite.color = new Color(0,0,0);
        // A collider is added only if none exists, so repeated calls on the same cover do not
        // stack colliders.
        if (coverPrefab.GetComponent<BoxCollider>() == null)
        {
            BoxCollider collider = coverPrefab.AddComponent<BoxCollider>();
            collider.size = new Vector3(1, 1, 0);
        }
    }

    #region 显示充值钻石对话框

    public static void ShowAddCash()
    {
        // When the guide manager reports that it handled the tip, no dialog is shown.
        if(U2D.DesignPattern.Singleton<GuideLhlsMgr>.Instance.GLTryTips())
        {
            return;
        }
        // The empty Hashtable is passed back to cfmAddCash, which ignores it.
        ShowCfmDlg("粮草不足，是否补充粮草？", cfmAddCash, new Hashtable());
    }
    /// <summary>
    /// Confirm handler for ShowAddCash; it calls MeMgr.AddCash on confirmation.
    /// </summary>
    private static void cfmAddCash(Hashtable table)
    {
        U2D.DesignPattern.Singleton<MeMgr>.Instance.AddCash();
    }
    /// <summary>
    /// The target dialog name travels in the confirm table under "dlgName" so CfmChongZhi can read
    /// it back.
    /// </summary>
    public static void ShowChongZhiCfmDlg(string dlgName)
    {
        Hashtable table = new Hashtable();
        table["dlgName"] = dlgName;
        ShowCfmDlg("主公，您目前的军令不足，是否前往充值？", CfmChongZhi, table);
    }

    /// <summary>
    /// Reads the name stored by ShowChongZhiCfmDlg; the value must be a string or the cast throws.
    /// </summary>
    public static void CfmChongZhi(Hashtable table)
    {
        string name = (string)table["dlgName"];
        U2DHelper.Instance.StartCoroutine(CoroutineCfmChongZhi(name));
    }

    /// <summary>
    /// Opens "VipMainDlg" and waits for it. Then, if dlgName is non-empty and message 4 to that
    /// dialog returns true, it sends message 2 to the same dialog.
    /// </summary>
    public static IEnumerator CoroutineCfmChongZhi(string dlgName)
    {
        yield return U2DHelper.Instance.StartCoroutine( MainDlg.CoroutineOpenDlg("VipMainDlg"));
        if (dlgName.Length > 0 && ViewModel.ViewMgrs.DlgMgr.SendMsg(dlgName, null, 4, 0, 0).GetValue<bool>())
        {
            ViewModel.ViewMgrs.DlgMgr.SendMsg(dlgName, null, 2, 0, 0);
        }

    }
    #endregion

    /// <summary>
    /// 添加对话框的模态输入
    /// </summary>
    public static void AddModalDlgAcceptInput()
    {
        // Acts only when the current modal dialog exists and is a ModalDlg; other dialog types are
        // left alone.
        ViewModel.Dlgs.Ctrls.CmdTarget dlg = MainDlg.GetCurModalDlg();
        if (dlg != null && dlg is ModalDlg)
        {
           (dlg as ModalDlg).AddAcceptInputs();
        }
    }
    /// <summary>
    /// 获得物品动效
    /// </summary>
    public static void BonusMagic(ViewModel.Dlgs.Ctrls.Dialog dlg , object bonusInfo)
    {
        // Same effect with no completion callback.
        BonusMagic(dlg, bonusInfo, null);
    }

    /// <summary>
    /// Shows a reward icon that grows in and then flies toward the "JunYingBtn" button on MainDlg.
    /// The "Bonus" child is created once and reused on later calls.
    /// </summary>
    public static void BonusMagic(ViewModel.Dlgs.Ctrls.Dialog dlg, object bonusInfo, BonusMagicCallback callback)
    {
        ViewModel.Dlgs.Ctrls.CmdTarget bonusObj = dlg.GetCmdTarget("Bonus");
        // The effect atlas is fetched before anything else; if it is unavailable, the method
        // returns without creating or showing the Bonus object.
        GameObject atlas = U2D.DesignPattern.Singleton<DynamicAtlasMgr>.Instance.Take("yingzizhan_box");
        if (atlas == null)
        {
            return;
        }
        // First use builds the Bonus object from the "GongXiangDlg/BonusInfo" prefab. It hides the
        // background, gives the Magic sprite the effect atlas and animates it at 10 frames per
        // second.
        if (bonusObj == null)
        {
            bonusObj = dlg.CreateCmdTarget("Bonus", "GongXiangDlg/BonusInfo", dlg);
            ViewModel.Dlgs.Ctrls.Sprite backGround = bonusObj.GetCmdTarget<ViewModel.Dlgs.Ctrls.Sprite>("BackImg ( Sprite )");
            backGround.Visibled = false;
            ViewModel.Dlgs.Ctrls.Sprite magicImg = bonusObj.GetCmdTarget<ViewModel.Dlgs.Ctrls.Sprite>("Magic ( Sprite )");
            magicImg.GetComponent<UISprite>().atlas = atlas.GetComponent<UIAtlas>();
            UISpriteAnimation spriteAni = magicImg.AddComponent<UISpriteAnimation>();
            spriteAni.framesPerSecond = 10;
        }
        else
        {
            // On reuse, the object is made visible again, since the earlier fly-out tween hid it.
            bonusObj.Visibled = true;
        }
        GameObject generalAtlas = U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
        GameObject itemAtlas = U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("itemAtlas");

        MainDlg mainDlg = ViewModel.ViewMgrs.DlgMgr.GetCmdTarget<MainDlg>("MainDlg");
        // From here the method needs MainDlg's button position. If MainDlg is missing, not
        // initialised or hidden, it returns with the Bonus object already created or made visible.
        if (mainDlg == null || !mainDlg.IsInit || !mainDlg.Visibled)
        {
            return;
        }
        bonusObj.Pos = Vector2.zero;

        // An ItemInf[] shows an item; any other value is taken as int[] whose first entry is a
        // general id. In both cases only element 0 is used.
        if (bonusInfo is ItemInf[])
        {
            //显示物品
            ItemInf[] itemInfo = bonusInfo as ItemInf[];
            int classId = itemInfo[0].classId;
            Item item = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.CloneObject<Item>(classId);
            item.Amount = itemInfo[0].amount;
            ShowItem showItem = new ShowItem(item);


            ViewModel.Dlgs.Ctrls.Sprite icon = bonusObj.GetCmdTarget<ViewModel.Dlgs.Ctrls.Sprite>("PlayerImg ( Sprite )");
            icon.OnSetUIAtlas(itemAtlas.GetComponent<UIAtlas>(), 0);
            icon.OnSetSprite(showItem.icon, 0);
            IAtlas.Sprite iconSprite = itemAtlas.GetComponent<UIAtlas>().GetSprite(showItem.icon);
            // Item icons are drawn at 85% of the sprite's outer size; a 100 by 80 sprite shows as
            // 85 by 68.
            icon.OnSetScale(iconSprite.outer.width * 0.85f, iconSprite.outer.height * 0.85f);
            icon.Visibled = true;

            ViewModel.Dlgs.Ctrls.Sprite qualityImg = bonusObj.GetCmdTarget<ViewModel.Dlgs.Ctrls.Sprite>("QualityImg ( Sprite )");
            qualityImg.OnSetSprite(ChangeQualityImg(showItem.Quality), 0);
            qualityImg.Visibled = true;

            bonusObj.GetCmdTarget("1 ( Sprite )").Visibled = true;
        }
        else
        {
            //显示武将  
            int[] generalInfo = bonusInfo as int[];
            // In the general branch each child is checked for null before use, unlike the item
            // branch, and the portrait keeps its full sprite size.
            ShowGeneral showGeneral = U2D.DesignPattern.Singleton<ShowGeneralMgr>.Instance.GetShowGeneralById(generalInfo[0]);
            if (bonusObj.GetCmdTarget<ViewModel.Dlgs.Ctrls.Sprite>("PlayerImg ( Sprite )") != null)
            {
                ViewModel.Dlgs.Ctrls.Sprite playeImg = bonusObj.GetCmdTarget<ViewModel.Dlgs.Ctrls.Sprite>("PlayerImg ( Sprite )");
                playeImg.OnSetUIAtlas(generalAtlas.GetComponent<UIAtlas>(), 0);
                playeImg.OnSetSprite(showGeneral.portrait, 0);
                IAtlas.Sprite generalPortraitSprite = generalAtlas.GetComponent<UIAtlas>().GetSprite(showGeneral.portrait);
                playeImg.OnSetScale(generalPortraitSprite .outer.width , generalPortraitSprite .outer.height );
                playeImg.Visibled = true;
            }
            if (bonusObj.GetCmdTarget<ViewModel.Dlgs.Ctrls.Sprite>("QualityImg ( Sprite )") != null)
            {
                ViewModel.Dlgs.Ctrls.Sprite qualityImg = bonusObj.GetCmdTarget<ViewModel.Dlgs.Ctrls.Sprite>("QualityImg ( Sprite )");
                qualityImg.OnSetSprite(ChangeQualityImg(showGeneral.quality), 0);
                qualityImg.Visibled = true;
            }
            if (bonusObj.GetCmdTarget("1 ( Sprite )") != null)

                bonusObj.GetCmdTarget("1 ( Sprite )").Visibled = true ;
        }
        Transform bonusTransform = bonusObj.GetComponent<Transform>();

        // Scales from twice the current local scale back to it over 0.5 s, starting after a 1.0 s
        // delay.
        ViewModel.Dlgs.UITween.UITweenUtil.TweenUIScale(bonusObj, new ViewModel.Dlgs.UITween.TweenParam<Vector3>(bonusTransform.localScale * 2, bonusTransform.localScale, 0.5f, 1.0f, null));
        // Two cameras are needed because the target button is under the back UI root while the
        // Bonus object is under the normal UI root.
        Camera backCamera = U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("Back UI Root (2D)/Camera").camera;
        Camera normalCamera = U2D.DesignPattern.Singleton<ProjectObjectMgr>.Instance.Take("Normal UI Root (2D)/Camera").camera;

        if (null == backCamera || null == normalCamera)
        {
            return;
        }
        ViewModel.Dlgs.Ctrls.CmdTarget move = dlg.GetCmdTarget("Bonus");
        // Button world position under the back camera, then screen pixels, then world space of the
        // normal camera.
        Vector3 screenPos = backCamera.WorldToScreenPoint(mainDlg.CalcBtnWorldPos("Panel/Grid/JunYingBtn"));
        var returnPos = (Vector2)(normalCamera.ScreenToWorldPoint(screenPos));

        Vector2 startPos = move.Pos;
        Transform bonusButton = move.GetComponent<Transform>();
        // The transform is placed at the button's point only to read endPos in Pos units; startPos
        // was read before the move, and the tween then runs from startPos to endPos.
        bonusButton.position = new Vector3(returnPos.x, returnPos.y, bonusButton.position.z);
        Vector2 endPos = move.Pos;

        // Same 0.5 s duration and 1.0 s delay as the scale tween, so both run together. On finish
        // the object is hidden and then the callback runs.
        ViewModel.Dlgs.UITween.UITweenUtil.TweenUIPosition(move, new ViewModel.Dlgs.UITween.TweenParam<Vector2>(startPos, endPos, 0.5f, 1.0f, (sender) =>
        {
            move.Visibled = false;
            if (callback != null)
            {
                callback();
            }
        }));
    }


    /// <summary>
    /// Quality 1 to 5 maps to "link_1" to "link_5"; any other value falls back to "link_1".
    /// </summary>
    private static string ChangeQualityImg(int quality)
    {
        switch (quality)
        {
            case 1:
                return "link_1";
            case 2:
                return "link_2";
            case 3:
                return "link_3";
            case 4:
                return "link_4";
            case 5:
                return "link_5";
            default:
                return "link_1";
        }
    }

    /// <summary>
    /// Wraps name in an NGUI color tag chosen by quality and closes it with "[-]". For example
    /// quality 3 and "Abc" give "[10A1ED]Abc[-]". Unknown qualities use the same tag as quality 1.
    /// </summary>
    public static string GetGeneralNameDescByColor(int quality, string name)
    {
        string description = string.Empty;
        switch (quality)
        {
            case 1:
                description = "[FFFFFF]";
                break;
            case 2:
                description = "[F1C011]";
                break;
            case 3:
                description = "[10A1ED]";
                break;
            case 4:
                description = "[C20505]";
                break;
            case 5:
                description = "[DC11F3]";
                break;
            default:
                description = "[FFFFFF]";
                break;
        }
        return description + name + "[-]";
    }

    /// <summary>
    /// 获取武将技能描述
    /// </summary>
    public static string GetGeneralSkillDesc(SgmrzGeneral general, int addLevel, int quality)
    {
        // Fills the skill-description template of the general's first skill (position 0). X and Y
        // take the current effect, plus a green "+difference" when the effect at the target
        // quality and level + addLevel differs. T takes the no-cost round polar text.
        ActiveSkill activeSkill = general.GetSkillByPos<ActiveSkill>(0);
        string activeSkillDesc = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<SkillData>(activeSkill.ClassId).Desc;
        // The next-level effect uses the skill of the general class that matches this general at
        // the given quality, not the current skill id.
        int updateBasicGeneralId = U2D.DesignPattern.Singleton<GeneralMgr>.Instance.GetGeneralClassIdByQualityAndClassId(quality, general.ClassId);
        GeneralData updateBasicgeneralData = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<GeneralData>(updateBasicGeneralId);
        int nextLevelskillId = updateBasicgeneralData.Skill;
        // Replace swaps every capital X in the template, so any other capital X in the text is
        // replaced as well.
        if (activeSkillDesc.Contains("X"))
        {
            string skillEffect = string.Empty;
            double curSkillEffect = UtilFormula.calcSkillEffectX(general, activeSkill );
            double nextSkillEffect = UtilFormula.calcSkillEffectX( nextLevelskillId , general.GetQuality(), general.GetBasicAttackEffect(), general.Level + addLevel);
            // With no difference, only the current value is shown: whole numbers print without
            // decimals, fractional values print with ToString.
            if (nextSkillEffect == curSkillEffect)
            {
                if ((int)curSkillEffect == curSkillEffect)
                {
                    skillEffect = ((int)curSkillEffect).ToString();
                }
                else
                {
                    skillEffect = curSkillEffect.ToString();
                }
            }
            else
            {
                if ((int)curSkillEffect == curSkillEffect)
                {
                    // When the current value is whole, the difference is cast to int and
                    // truncated: current 120 and next 135.5 give "120[00FF00]+15[-]".
                    skillEffect = ((int)curSkillEffect).ToString() + "[00FF00]+" + ((int)(nextSkillEffect - curSkillEffect)).ToString() + "[-]";
                }
                else
                {
                    // When the current value is fractional, the difference prints in full, e.g.
                    // "12.5[00FF00]+2.25[-]".
                    skillEffect = curSkillEffect.ToString() + "[00FF00]+" + (nextSkillEffect - curSkillEffect) + "[-]";
                }
            }
            
            activeSkillDesc = activeSkillDesc.Replace("X", skillEffect);
        }
        // Y is handled like X, but through calcSkillEffectY; it runs after X, so text inserted for
        // X is scanned for Y too.
        if (activeSkillDesc.Contains("Y"))
        {
            string skillEffect = string.Empty;
            double curSkillEffect = UtilFormula.calcSkillEffectY(general, activeSkill);
            double nextSkillEffect = UtilFormula.calcSkillEffectY(nextLevelskillId, general.GetQuality(), general.GetBasicAttackEffect(), general.Level + addLevel);
            if (nextSkillEffect == curSkillEffect)
            {
                if ((int)curSkillEffect == curSkillEffect)
                {
                    skillEffect = ((int)curSkillEffect).ToString();
                }
                else
                {
                    skillEffect = curSkillEffect.ToString();
                }
            }
            else
            {
                if ((int)curSkillEffect == curSkillEffect)
                {
                    skillEffect = ((int)curSkillEffect).ToString() + "[00FF00]+" + ((int)(nextSkillEffect - curSkillEffect)).ToString() + "[-]";
                }
                else
                {
                    skillEffect = curSkillEffect.ToString() + "[00FF00]+" + (nextSkillEffect - curSkillEffect) + "[-]";
                }
            }
            activeSkillDesc = activeSkillDesc.Replace("Y", skillEffect);
        }
        // T is replaced last, with GeneralMgr.PolarToChinese applied to the skill's
        // NoCostRoundPolar.
        if ( activeSkillDesc.Contains("T"))
        {
            string roundPolarEffect = U2D.DesignPattern.Singleton<GeneralMgr>.Instance.PolarToChinese(activeSkill.NoCostRoundPolar);
            activeSkillDesc = activeSkillDesc.Replace("T", roundPolarEffect);
        }
        return activeSkillDesc;
    }

    /// <summary>
    /// 将将领图片推进
    /// </summary>
    /// <param name="t">要推进的对象</param>
    /// <param name="xx">要溢出的对象</param>
    /// <param name="pushDuration">推的时间</param>
    /// <param name="pushDelay">推的延迟时间</param>
    /// <param name="nextDuration">向外推动的时间</param>
    /// <param name="ratio">向外溢出的系数</param>
    public static void PushImgAni(ViewModel.Dlgs.Ctrls.CmdTarget t, ViewModel.Dlgs.Ctrls.CmdTarget xx, float pushDuration, float pushDelay, float nextDuration, float ratio, GlobalFunction.PushImgCallback callback)
    {
        //从640开始向原来大小缩放
        Vector2 size = t.Size;       
        // Scales t from 640 by 640 down to the Size it had when called. When that ends, xx is laid
        // over t at the same size and position, fades and grows by ratio, and is then disposed.
        ViewModel.Dlgs.UITween.UITweenUtil.TweenUIScale(t, new ViewModel.Dlgs.UITween.TweenParam<Vector3>(new Vector3( 640, 640, 1  ), new Vector3(size.x, size.y ,1) , pushDuration, pushDelay, (sender) =>
            {
                // The size captured before the tween is used, so xx matches t's final size even
                // though t's Size may change during the scale.
                xx.Visibled = true;
                xx.Size = size;
                xx.Pos = t.Pos;
                //xx的透明度变化
                ViewModel.Dlgs.UITween.UITweenUtil.TweenUIAlpha(xx, new ViewModel.Dlgs.UITween.TweenParam<float>(1, ViewModel.Dlgs.UITween.UITweenUtil.SCALE_MIN_VALUE, nextDuration, 0, null));
                //将要溢出的对象从原始大小向新大小放大并且隐藏掉
                ViewModel.Dlgs.UITween.UITweenUtil.TweenUIScale(xx, new ViewModel.Dlgs.UITween.TweenParam<Vector3>(new Vector3(xx.Size.x, xx.Size.y, 1), new Vector3(xx.Size.x * ratio, xx.Size.y * ratio, 1), nextDuration, 0, (sender1) =>
                    {
                        // xx is disposed before the callback runs, so the callback must not use
                        // xx.
                        xx.Dispose();
                        if (callback != null)
                        {
                            callback();
                        }
                    }));
            }
        ));
    }

    /// <summary>
    /// Attaches NGUI's UIDragPanelContents to ob so that drags on ob are forwarded to the given
    /// panel.
    /// </summary>
    public static void AddUIDragPanelContents(ViewModel.Dlgs.Ctrls.CmdTarget ob, UIDraggablePanel panel)
    {
        UIDragPanelContents dragContents = ob.AddComponent<UIDragPanelContents>();
        dragContents.draggablePanel = panel;
    }

    public static void AddBoxCollider(ViewModel.Dlgs.Ctrls.CmdTarget ob)
    {
        if (null == ob)
        {
            return;
        }
        // Unit-size collider in local space, with its center pushed slightly toward negative z as
        // the comment below says.
        ob.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0);
        //将collider的z变为负
        ob.GetComponent<BoxCollider>().center = new Vector3(0, 0, -0.0001f);
    }

    /// <summary>
    /// Quality 1 and unknown values both return the same label; 2 to 5 each have their own.
    /// </summary>
    public static string GetDescByQuality(int quality)
    {
        switch (quality)
        {
            case 1:
                return "普通";
            case 2:
                return "士";
            case 3:
                return "将";
            case 4:
                return "王";
            case 5:
                return "帝";
            default:
                return "普通";
        }
    }

    public static GeneralData GetGeneralDataByDungeonId(int dungeonId)
    {
        // The config key is "2" followed by the dungeon id, so dungeon 105 reads entry "2105". Its
        // "monster" field must hold a boxed int class id.
        Hashtable table = U2D.DesignPattern.Singleton<DugeonConfigMgr>.Instance.readCongfigInfo(2.ToString() + dungeonId.ToString());
        int classId = (int)table["monster"];
        GeneralData gData = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<GeneralData>(classId);
        return gData;
    }

    /// <summary>
    /// Display width of str: one per UTF-16 code unit, plus one more when the unit's high byte is
    /// non-zero. So "ab" counts 2 and "a" followed by a CJK character counts 3.
    /// </summary>
    public static int bytelenght(string str)
    {
        byte[] byStr = System.Text.Encoding.Unicode.GetBytes(str);
        int lenih = 0;
        // Encoding.Unicode is little-endian UTF-16, so even indexes are low bytes, counted for
        // every unit, and odd indexes are high bytes, counted only when non-zero.
        for (int j = 0; j < byStr.GetLength(0); j++)
        {
            if ((j % 2) == 0)
            {
                ++lenih;
            }
            else if (byStr[j] > 0)
            {
                ++lenih;
            }
        }
        return lenih;
    }

    public static string GetQualityColorStr(int quality)
    {
        return qualityColors[quality - 1];
    }

    public static U2DSpriteCollectionData GetFightCollectionData()
    {
       // Reuses the registered "FightSpriteAnimation" collection if found. Otherwise it builds one
       // from the collection of the first frame of that animation's default clip.
       U2DSpriteCollectionData fightCollectionData = tk2dxNS.tk2dx.FindSpriteCollectionData("FightSpriteAnimation");
       if (null == fightCollectionData)
       {
           U2DSpriteAnimation anime = tk2dxNS.tk2dx.FindSpriteAnimation("FightSpriteAnimation");
           fightCollectionData = tk2dxNS.tk2dx.CreateSpriteCollectionData(anime.defaultClip.GetFrame(0).spriteCollection);
       }
       return fightCollectionData;
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, appending its message to msg and
    /// returning false. Privilege 0 forbids "gm", a positive privilege requires it, and a negative
    /// one skips both checks.
    /// </summary>
    public static bool CheckNameVaild(int privilege, string name, StringBuilder msg)
    {
        if (string.IsNullOrEmpty(name))
        {
            msg.Append("名字不能为空");
            return false;
        }
        string nameLower = name.ToLower();

        // The name is lower-cased first, so "GM", "Gm" and "gm" are all matched.
        if (privilege == 0 && nameLower.Contains("gm"))
        {
            msg.Append("名字不能包含GM字段");
            return false;
        }

        if (privilege > 0 && !nameLower.Contains("gm"))
        {
            msg.Append("名字需包含GM字段");
            return false;
        }

        // Limit of 10 width units from bytelenght: five CJK characters (10) pass, six (12) fail,
        // and ten ASCII letters pass.
        if (bytelenght(nameLower) > 10)
        {
            msg.Append(string.Format("名字长度不能超过{0}个字符", 10));
            return false;
        }

        // The ban-word check gets the original name, not the lower-cased copy.
        if (!U2D.DesignPattern.Singleton<BanWordMgr>.Instance.IsValid(name))
        {
            msg.Append("主公，这名字会被河蟹的，请换个名字");
            return false;
        }
        return true;
    }

    /// <summary>
    /// 通过model做数据交互得图标
    /// </summary>
    public static void ShowLoadingDlg(string attachDlgName)
    {
        // Opens the loading dialog without the communication animation and without a timeout
        // callback.
        ShowLoadingDlg(attachDlgName, false);
    }

    /// <summary>
    /// 显示数据等待界面
    /// </summary>
    public static void ShowLoadingDlg(string attachDlgName, bool showCommunicate)
    {
        // Adds the choice of showing the communication animation; no timeout callback.
        ShowLoadingDlg(attachDlgName, showCommunicate, null);
    }

    /// <summary>
    /// Opening is asynchronous; the coroutine started here opens one WaitServerDataDlg instance per
    /// attachDlgName.
    /// </summary>
    public static void ShowLoadingDlg(string attachDlgName, bool showCommunicate, WaitServerDataDlg.VoidDelegate callback)
    {
        U2DHelper.Instance.StartCoroutine(CoroutineShowLoadingDlg(attachDlgName, showCommunicate, callback));
    }

    public static IEnumerator CoroutineShowLoadingDlg(string attachDlgName, bool showCommunicate, WaitServerDataDlg.VoidDelegate callback)
    {
        // The current scene index is recorded so that an open that finishes after a scene change
        // can be dropped.
        int curLoadedLevel = Application.loadedLevel;
        // If another open is in progress, this waits a single frame and then continues whether or
        // not the earlier open has finished.
        if (isOpenLoadingDlg)
        {
            yield return 0;
        }

        isOpenLoadingDlg = true;

        // The dialog asset is decompressed first when LoadUtil reports that this is needed, and
        // the open waits for it.
        if (LoadUtil.IsDecompressDlg("WaitServerDataDlg"))
        {
            yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineDecompressDlg("WaitServerDataDlg"));
        }

        yield return U2DHelper.Instance.StartCoroutine(ViewModel.Dlgs.Ctrls.MultiInsDlgTool.OpenDlg("WaitServerDataDlg", attachDlgName, LoadUtil.GetDlgPath("/Dlgs/WaitServerDataDlg.unity3d")));
        // If the scene changed while the dialog was opening, the flag is cleared and no messages
        // are sent.
        if (curLoadedLevel != Application.loadedLevel)
        {
            isOpenLoadingDlg = false;
            yield break;
        }

        // Instances are addressed as "WaitServerDataDlg#" + attachDlgName, e.g.
        // "WaitServerDataDlg#ShopDlg"; IsShowLoadingDlg builds the same name.
        string dlgName = "WaitServerDataDlg#" + attachDlgName;
        if (showCommunicate)
        {
            ViewModel.ViewMgrs.DlgMgr.SendMsg(dlgName, null, 26, "ShowComAni", 0);
        }
        if (callback != null)
        {
            ViewModel.ViewMgrs.DlgMgr.SendMsg(dlgName, null, 26, "SetTimeoutCallback", callback);
        }
        // Cleared only after configuration, so an overlapping call in the meantime takes the
        // one-frame wait.
        isOpenLoadingDlg = false;
    }

    public static bool IsShowLoadingDlg(string attachDlgName)
    {
        string dlgName = "WaitServerDataDlg#" + attachDlgName;
        // Message 4 to the instance name gives a bool result, read with GetValue.
        return ViewModel.ViewMgrs.DlgMgr.SendMsg(dlgName, null, 4, 0, 0).GetValue<bool>();
    }

    public static void HideLoadingDlg(string attachDlgName)
    {
        // Closes the instance that ShowLoadingDlg opened for the same attachDlgName.
        ViewModel.Dlgs.Ctrls.MultiInsDlgTool.CloseDlg("WaitServerDataDlg", attachDlgName);
    }

     /// <summary>
    /// 计算阵型中符文列表的中心坐标
    /// </summary>
    public static Vector2 CalcRuneListCenterPos(List<int> runeList)
    {
        // Returns the center of the bounding box that encloses every listed rune. A null or empty
        // list returns Vector2.zero.
        if (null == runeList || runeList.Count <= 0)
        {
            return Vector2.zero;
        }

        // Start values are set so that the first rune always replaces all four bounds.
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        float minY = float.MaxValue;
        float maxY = float.MinValue;

        // Each rune spans position ± size/2. Example: runes at (0, 0) and (4, 0), both 2 by 2,
        // give x from -1 to 5 and y from -1 to 1, so the center is (2, 0).
        foreach (var o in runeList)
        {
            ShowRune rune = CustomRune.GetCustomRune(o) as ShowRune;
            float curMinX = rune.position.x - rune.size.x / 2;
            float curMaxX = rune.position.x + rune.size.x / 2;
            if (minX > curMinX)
            {
                minX = curMinX;
            }

            if (maxX < curMaxX)
            {
                maxX = curMaxX;
            }

            float curMaxY = rune.position.y + rune.size.y / 2;
            float curMinY = rune.position.y - rune.size.y / 2;
            if (minY > curMinY)
            {
                minY = curMinY;
            }

            if (maxY < curMaxY)
            {
                maxY = curMaxY;
            }
        }

        Vector2 retult = new Vector2((maxX + minX)/2, (maxY+minY)/2);
        return retult;
    }

    /// <summary>
    /// Maps each of the five polar names to one character, wrapped in its own color tag when
    /// showColor is true. Matching is case-sensitive.
    /// </summary>
    public static string GetPolarDesc(string polar, bool showColor)
    {
        switch (polar)
        {
            case "Metal":
                return showColor? "[d6a50c]金[-]": "金";

            case "Wood":
                return showColor ? "[25be38]木[-]" : "木";

            case "Water":
                return showColor ? "[2e6fbf]水[-]" : "水";

            case "Fire":
                return showColor ? "[b70000]火[-]" : "火";

            case "Earth":
                return showColor ? "[7e33c6]土[-]" : "土";
            // Any other polar string, including different casing, gives an empty string.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 根据阵位返回要求武将等级
    /// </summary>
    public static int GetRequireGeneralLevelByCombatPos(int pos)
    {
        // Positions 2 to 5 require levels 15, 20, 25 and 30, five levels apart; any other position
        // requires level 1.
        switch (pos)
        {
            case 2:
                return 15;
            case 3:
                return 20;
            case 4:
                return 25;
            case 5:
                return 30;
            default:
                return 1;
        }
    }

    
}

#endregion
