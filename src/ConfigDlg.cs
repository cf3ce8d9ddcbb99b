/*
 * Declares a dialog that only passes its name and parent to Dialog and adds no behaviour.
 */
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Model;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;

public class ConfigDlg: Dialog
{
    public ConfigDlg(string name, CmdTarget parent)
        : base(name, parent)
	{
	}
}
