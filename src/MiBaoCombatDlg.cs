/*
 * Embedded dialog whose Create defers to EmbedDlg and, only when that succeeds, plays the opening
 * tween and returns true; otherwise it returns false without tweening.
 */
using U2D.ViewModel.Dlgs.Ctrls;

/// <summary>
/// 秘宝战斗对象列表：1 抢夺（MiBaoMgr 的抢夺列表），2 复仇（仇敌列表）。进入战斗时 CombatRoomMgr 关闭它。
/// </summary>
public class MiBaoCombatDlg : EmbedDlg
{
    public MiBaoCombatDlg(string name, CmdTarget parent) : base(name, parent)
    {
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        GlobalFunction.TweenOpenDlg(this);
        return true;
    }

    public void setDlgState(int state)
    {
    }
}
