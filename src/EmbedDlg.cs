/*
 * Dialog base carrying an overridable IsFinish flag, which Cleanup resets to false before the base
 * cleanup runs.
 */
using System.Security;

using U2D.Mgrs.Log;
using U2D.ViewModel;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.DesignPattern;
using U2D;
using U2D.Util;

public class EmbedDlg : Dialog,IEmbedDlg
{
	public EmbedDlg(string name, CmdTarget parent) : base(name, parent)
	{
	}
	
	public virtual bool IsFinish
	{
		get;
		set;
	}
	
	public override void Cleanup(CtlContext ctx)
	{
		IsFinish = false;
		base.Cleanup(ctx);
	}
}
