/*
 * Bridges the game and the Android SDK. The static methods call named Java methods on the current
 * Unity player activity, and the public instance methods handle string results coming back.
 * Successful initialization loads the application context through the PreLoader object and shows
 * the toolbar, while failed initialization quits. A login result made of "&"-separated key=value
 * pairs is parsed by OnLoginResult and StartAccountLogin, which pass uin, session, nickname and
 * the configured server address to LoginMgr.
 */
using UnityEngine;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;
using U2D.ViewModel;
using U2D.Util;

/**
 * 91SDK
 */
public class AndroidSDK : MonoBehaviour
{
    void Awake()
    {
        // Keeps this component across scene loads, so its result methods stay reachable.
        DontDestroyOnLoad(this);
    }

    public void OnVersionUpdate(string result)
    {
        GlobalFunction.Prompt("OnVersionUpdate Result is " + result, 10);
    }

    public void OnExitSDK()
    {
        Application.Quit();
    }

    public void OnChargeResult(string result)
    {
        // Forwards the charge result unchanged to CommunicateMgr under message id 10241.
        U2D.DesignPattern.Singleton<CommunicateMgr>.Instance.SendMessage(10241, new object[] { result });
    }

    public void GetInitSDKResultNormal(string result)
    {
        string applicationContextFilePath = Application.streamingAssetsPath + @"/application_context.xml";

        GameObject g = GameObject.Find("PreLoader");

        // A GameObject named PreLoader must exist. Find returns null otherwise, and the
        // SendMessage call would then throw.
        g.SendMessage("LoadApplicationContext", applicationContextFilePath);
        SdkHelper.ShowToolBar();
    }

    public void GetInitSDKResultFailed(string result)
    {
        Log("*********** Init91SDK Failed ****************");
        Application.Quit();
    }

    public void SetInitSDKResultOthers(string result)
    {
        Log("*********** Init91SDK Others ****************");
        Application.Quit();
    }

    public void OnLoginResult(string result)
    {
        Log("xxxxxxxxxxxxxxxxxAndroidSDK  OnLoginResult xxxxxxxxxxxxxxxxxxx");
        Log(result);
        if (string.IsNullOrEmpty(result))
        {
            U2D.DesignPattern.Singleton<LoginMgr>.Instance.BackToLoginScene("登录91失败，没有登录结果", 1);
            return;
        }

        // For example, "status=1&nick=abc&uin=42&session=s&token=t" splits into five parts, and
        // the first part must be the status pair.
        string[] resultInfos = result.Split('&');
        if (resultInfos == null || resultInfos.Length < 1)
        {
            U2D.DesignPattern.Singleton<LoginMgr>.Instance.BackToLoginScene("登录91失败，返回信息有误", 1);
            return;
        }

        string[] statusInfo = resultInfos[0].Split('=');
        // Takes the text after the first "=", so "status=1" gives 1. An entry with no "=" or a
        // non-numeric value throws here.
        int loginStatus = int.Parse(statusInfo[1]);
        // Status values other than 0, 1 and 2 match no case, and nothing happens.
        switch (loginStatus)
        {
            case 0:     //登录失败
                U2D.DesignPattern.Singleton<LoginMgr>.Instance.BackToLoginScene("登录91失败", 1);
                break;
            case 1:     //登录成功
			    DlgMgr.SendMsg("RuneLoginDlg", null, 2, 0, 0);
                StartAccountLogin(result, resultInfos);
                break;
            case 2:     //登录取消
                U2D.DesignPattern.Singleton<LoginMgr>.Instance.BackToLoginScene();
                break;
        }
    }

    /// <summary>
    /// 具体执行的登录操作
    /// </summary>
    /// <param name="result">有效的91SDK登录结果</param>
    public void StartAccountLogin(string result, string[] infos)
    {
        // All four fields start empty, so a key that never appears is caught by the check below.
        string nickname = string.Empty;
        string uin = string.Empty;
        string session = string.Empty;
        string token = string.Empty;

        // Keys are matched by prefix, and a later entry with the same prefix overwrites an earlier
        // one. An entry that does not split into exactly two parts, such as "token=a=b", stops the
        // whole scan, so the fields after it stay empty.
        foreach (string info in infos)
        {
            if (info.StartsWith("nick"))
            {
                string[] nicknames = info.Split('=');
                if (nicknames == null || nicknames.Length != 2)
                {
                    break;
                }
                nickname = nicknames[1];
            }
            else if (info.StartsWith("uin"))
            {
                string[] uins = info.Split('=');
                if (uins == null || uins.Length != 2)
                {
                    break;
                }
                uin = uins[1];
            }
            else if (info.StartsWith("session"))
            {
                string[] sessions = info.Split('=');
                if (sessions == null || sessions.Length != 2)
                {
                    break;
                }
                session = sessions[1];
            }
            else if (info.StartsWith("token"))
            {
                string[] tokens = info.Split('=');
                if (tokens == null || tokens.Length != 2)
                {
                    break;
                }
                token = tokens[1];
            }
            else
            {

            }
        }


        // All four fields must be non-empty, or login stops and the login dialog comes back with a prompt.
        if (string.IsNullOrEmpty(nickname) || string.IsNullOrEmpty(uin) || string.IsNullOrEmpty(session) || string.IsNullOrEmpty(token))
        {
            U2D.DesignPattern.Singleton<LoginMgr>.Instance.BackToLoginScene("信息有误，登录失败。", 2);
            return;
        }
        
        // Shows the loading dialog before login starts. The delegate passed here disconnects all
        // connections and sends the enter and exit button messages to LoginDlg.
        GlobalFunction.ShowLoadingDlg("LoginDlg", true, delegate()
        {
            LoginMgr.Instance.DisconnectAll();
            DlgMgr.SendMsg("LoginDlg", "ShowEnter/EnterBtn", 3, true, 0);
            DlgMgr.SendMsg("LoginDlg", "ShowEnter/ExitBtn", 3, true, 0);
        });

        // The server address and port come from the global properties aaa_ip and aaa_port.
        // int.Parse throws if the port is missing or not numeric.
        U2D.DesignPattern.Singleton<LoginMgr>.Instance.StartLogin(uin, session, nickname, U2D.Kernel.Global.GetProperty("aaa_ip"), int.Parse(U2D.Kernel.Global.GetProperty("aaa_port")));
    }

    /// <summary>
    /// 初始化SDK
    /// </summary>
    public static void InitSDK()
    {
        // When SDK_Config91 enables debug mode, it is requested before initSDK is called.
        if (SDK_Config91.isDebugMode)
        {
            CallMethod("setDebugMode");
        }
        CallMethod(@"initSDK");
    }

    /// <summary>
    /// 执行登录系列操作
    /// </summary>
    public static void DoLogin()
    {
        CallMethod(@"accountLogin");
    }

    /// <summary>
    /// 展示悬浮按钮
    /// </summary>
    public static void ShowPause()
    {
        CallMethod(@"showPause");
    }

    public static void ShowToolBar()
    {
        CallMethod(@"showToolBar");
    }

    /// <summary>
    /// 隐藏悬浮按钮
    /// </summary>
    public static void HideToolBar()
    {
    }

    /// <summary>
    /// 关闭SDK
    /// </summary>
    public static void SDKExit()
    {
        CallMethod(@"ExitSDK");
    }

    /// <summary>
    /// 进行充值操作
    /// </summary>
    public static void DoCharge(string uuid, int num)
    {
        // Builds the single string parameter: uuid "abc" with num 5 gives "abc&5".
        string param = uuid + "&"  + num.ToString();
        CallMethod(@"charge", param);
    }

    /// <summary>
    /// 91平台账号管理
    /// </summary>
    public static void AccountManager()
    {
        CallMethod(@"enterAccountManage");
    }
    /// <summary>
    /// 注销
    /// </summary>
    public static void Logout()
    {
        CallMethod(@"logout");
    }
    /// <summary>
    /// 注销加重启
    /// </summary>
    public static void LogoutAndReset() 
    {
        CallMethod(@"logoutAndReset");
    }

    private static void CallMethod(string methodName)
    {
        // Looks up UnityPlayer.currentActivity and invokes the named parameterless Java method on
        // it. AndroidJavaClass works only when running on Android.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(methodName);
    }

    private static void CallMethod(string methodName, string para)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(methodName, para);
    }

    public static void Log(object info)
    {
    }
}
