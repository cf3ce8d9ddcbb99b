using UnityEngine;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;
using U2D.ViewModel;
using U2D.Util;

/// <summary>    
/// 91SDK使用的配置信息    
/// </summary>    
public class SDK_Config91 {
    /// <summary>    
    /// 初始化时使用的AppId，91根据各游戏平台提供    
    /// </summary>    
    public static int appId = 0;

    /// <summary>
    /// 初始化时使用的AppKey，91根据各游戏平台提供
    /// </summary>
    public static string appKey = "YOUR_91_APP_KEY";

    /// <summary>
    /// 是否开启调试模式
    /// </summary>
    public static bool isDebugMode = false;
}
