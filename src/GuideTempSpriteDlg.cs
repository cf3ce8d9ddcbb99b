/*
 * A dialog that adds nothing beyond the base Dialog behaviour.
 */
using U2D.ViewModel.Dlgs.Ctrls;

public class GuideTempSpriteDlg : Dialog
{
    public GuideTempSpriteDlg(string name, CmdTarget parent)
        : base(name, parent)
    {

    }
}
