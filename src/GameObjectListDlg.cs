/*
 * Dialog subclass that only passes its name and parent to the base constructor.
 */
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs;
using U2D.Util;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.ViewMgrs;

public class GameObjectListDlg : Dialog
{
    public GameObjectListDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
    }

}
