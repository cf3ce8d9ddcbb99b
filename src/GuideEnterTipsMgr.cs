/*
 * Shows a one-time welcome message for the guide type "enterWorldTips" and, once it is closed,
 * ends that guide and starts the first step of GuideEnterCombat1Mgr. GETTryEnterWorldTips checks
 * that the guide is unfinished and current, that its stored step is 0 and that input can be
 * locked. It then runs a coroutine that opens SystemMessageDlg and fills in its text.
 * GETCsEnterWorldTips clears the input limits, marks the guide finished, saves it and chains to
 * the next guide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.ViewModel;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Model;

//进入游戏世界时，弹出欢迎提示的新手引导相关逻辑
public class GuideEnterTipsMgr : BaseMgrSingleton<GuideEnterTipsMgr>
{
    #region 变量
    private const int GET_ENTERWORLD_TIPS = 0;

    /// <summary>
    /// Set from GuideMgr by GETTryEnterWorldTips; the close handler compares this cached value with
    /// 0.
    /// </summary>
    private int curGETState = 0;
    #endregion

    #region 接口函数
    public override void Init()
    {
        base.Init();
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public override bool  CanReInitialized
    {
        get
        {
            return true;
        }        
    }
    #endregion

    #region 接口函数
    //尝试EnterWorld弹出提示窗口
    public void GETTryEnterWorldTips()
    {
        if (GuideMgr.Instance.IsFinishGuideByType("enterWorldTips"))
            return;

        if (!GuideMgr.Instance.IsCurGuideType("enterWorldTips"))
            return;

        curGETState = GuideMgr.Instance.GetGuideStateByType("enterWorldTips");
        if (curGETState != GET_ENTERWORLD_TIPS)
            return;

        if (!GuideMgr.Instance.SetLimitAllInput())
            return;

        GuideMgr.Instance.SetCurGuideType("enterWorldTips");

        U2DHelper.Instance.StartCoroutine(GETEnterWorldTips());
    }

    IEnumerator GETEnterWorldTips()
    {
        // The open tween and the text are both sent only after the dialog has finished opening.
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.OpenDlg(DlgName.SystemMessageDlg));
        DlgMgr.SendMsg(DlgName.SystemMessageDlg, null,
         26,"OpenTween", null);

        string text = "欢迎来到《斗妞》世界，这是一款三消类回合制游戏，快去战斗，体验一下游戏操作规则吧！";        
        DlgMgr.SendMsg(DlgName.SystemMessageDlg, null,
        26, "SetSystemText", text);
    }

    //点击SystemMessageDlg关闭按钮
    public void GETCsEnterWorldTips()
    {
        if (GuideMgr.Instance.IsFinishGuideByType("enterWorldTips"))
            return;

        // Only the cached step is checked here; the current guide type is not checked.
        if (curGETState != GET_ENTERWORLD_TIPS)
            return;

        GuideMgr.Instance.ClearAcceptInput();

        GuideMgr.Instance.SetGuideEnd("enterWorldTips");
        GuideMgr.Instance.SaveGuideInfoToServer("enterWorldTips", true);

        // The next guide's first step is started only after this guide has been saved as finished.
        GuideEnterCombat1Mgr.Instance.GEC1TryClkZhanYiBtn();
    }
    #endregion
}
