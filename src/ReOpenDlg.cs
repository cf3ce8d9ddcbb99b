/*
 * Modal dialog whose IsClose flag is set back to false by Cleanup before the base cleanup runs.
 */
using UnityEngine;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;

public class ReOpenDlg : ModalDlg, IReOpenDlg
{
    public ReOpenDlg(string name, CmdTarget parent) : base(name, parent)
    {
    }

    public virtual bool IsClose { get; set; }

    public override void Cleanup(CtlContext ctx)
    {
       
        IsClose = false;
       
        base.Cleanup(ctx);
    }
}
