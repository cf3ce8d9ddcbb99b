/*
 * Challenge menu with PK, Yzz and Close buttons. It opens with a 0.1-second fade and a scale-up
 * from zero, and it closes through a two-step squash before the base cleanup. PK only shows a
 * prompt. Yzz needs player level 20 and then opens the shadow combat dialog and closes this one.
 */
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.Mgrs;
using UnityEngine;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;

/// <summary>
/// 挑战对话框
/// </summary>
public class ChallengeDlg : Dialog
{
   
  public ChallengeDlg(string name, CmdTarget parent)
    : base(name, parent)
  {
    //注册消息
    this.AddMsg(UICtlMsg.BN_CLICKED, "PK", new UIMsgTransDelegate.MsgFunc(OnPKBtn));
    this.AddMsg(UICtlMsg.BN_CLICKED, "Yzz", new UIMsgTransDelegate.MsgFunc(OnYzzBtn));
    this.AddMsg(UICtlMsg.BN_CLICKED, "Close", new UIMsgTransDelegate.MsgFunc(OnClose));
  }
	
	public override bool Create()
  {
    if (!base.Create()) return false;
	
	UITweenUtil.AddButtonTween(GetCmdTarget("PK"));
	UITweenUtil.AddButtonTween(GetCmdTarget("Yzz"));
	UITweenUtil.AddButtonTween(GetCmdTarget("Close"));

	GetComponent<UIPanel>().Refresh();
	// Fade and scale run together over 0.1 seconds for the opening effect.
	UITweenUtil.TweenUIAlpha(this, new TweenParam<float>(0, 1, 0.1f));
	UITweenUtil.TweenUIScale(this, new TweenParam<Vector3>(Vector3.zero, Vector3.one, 0.1f));
    CreateCoverImg();
    return true;
  }

  private void CreateCoverImg()
  {
      GlobalFunction.CreateCommonCoverImg(this);
  }
	
 public override void Cleanup(CtlContext ctx)
	{
	   // The animated close runs only when the dialog is visible and the context does not ask for
	   // an immediate cleanup; every other case cleans up at once.
	   if (this.Visibled && !ctx.GetValue<CtlCleanupContext>().CleanupImmediately)
	    {
	    // First squashes y from 1 to 0.3 in 0.1 seconds, then from that finish shrinks to zero in
	    // another 0.1 seconds.
	    TweenParam<Vector3> param = new TweenParam<Vector3>(Vector3.one, new Vector3(1f, 0.3f, 1f),
	        0.1f);
		    param.OnFinish = (cmdTarget) =>
		    {
		        param = new TweenParam<Vector3>(new Vector3(1f, 0.3f, 1f), new Vector3(0f, 0f, 1f), 0.1f);
			    param.OnFinish = (cmdTarget1) =>
			    {
			        // Base cleanup runs only when the second tween finishes, so the dialog stays
			        // until about 0.2 seconds have passed.
			        base.Cleanup(ctx);
			    };
			    UITweenUtil.TweenUIScale(this, param);
		    };
		    UITweenUtil.TweenUIScale(this, param);
		}
    else
    {
      base.Cleanup(ctx);
    }
	}
 	
	#region 挑战对话框特殊消息派发
    /// <summary>
    /// 点击PK按钮
    /// </summary>
    private CtlMsgObject OnPKBtn(object param, object paramEx)
    {
        GlobalFunction.Prompt("该功能尚未开放！", 3);
        return null;
    }

    /// <summary>
    /// 点击异志谏按钮
    /// </summary>
    private CtlMsgObject OnYzzBtn(object param, object paramEx)
    {
        MeMgr meMgr = Singleton<MeMgr>.Instance;
        int level = meMgr.GetMe().Level;
        //等级未满足条件，提示
        if (level < 20)
        {
            GlobalFunction.Prompt(string.Format("该系统{0}级开放。", 20), 1);
            return null;
        }
        // The shadow combat dialog is opened before this one cleans itself up.
        ShadowCombatMgr.Instance.OpenShadowCombatDlg();
        //关闭挑战窗口
        this.Cleanup();
        return null;
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    private CtlMsgObject OnClose(object param, object paramEx)
    {
        this.Cleanup();
        return null;
    }

    #endregion

}
