/*
 * Animates a fighter's life bar in the fight dialog as one ExecuteNode step, from the current life
 * toward the life left after a given damage. The hero bar is used when the player's gameId matches
 * the local combat player; otherwise the monster bar is used. The step ends when the tween
 * finishes, and then the optional callback runs. player.curLife itself is not changed here.
 */
using U2D.ViewModel;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using UnityEngine;

public class TweenLifeAction : ExecuteNode
{
    public delegate void VoidDelegate();

    /// <summary>
    /// Default tween length, used by the two shorter constructors.
    /// </summary>
    const float DURATION = 0.1f;
    int id;
    int damage;
    float duration;
    VoidDelegate onFinish;

    public TweenLifeAction(int id, int damage)
        : this(id, damage, null)
    {
    }

    public TweenLifeAction(int id, int damage, VoidDelegate onFinish)
        : this(id, damage, DURATION, onFinish)
    {
    }

    public TweenLifeAction(int id, int damage, float duration, VoidDelegate onFinish)
    {
        this.id = id;
        this.damage = damage;
        this.duration = duration;
        this.onFinish = onFinish;
    }

    #region derive from ExecuteNode
    public override void Running()
    {
        FightDlg dlg = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget<FightDlg>("FightDlg");
        if (null == dlg)
        {
            // Without the dialog only _start is set; _isEnd is left as it was.
            _start = true;
            return;
        }

        ShowPlayer player = dlg.GetShowPlayerById(id);

        string objName;
        if (player.gameId == CombatRoomMgr.Instance.GetMyCombatPlayerId())
        {
            objName = "HeroLifePro/HeroLife";
        }
        else
        {
            objName = "monsterLifePro/monsterLife";
        }

        int fromValue = player.curLife;
        // Example: curLife 30, damage 50 and maxLife 100 give max(-20, 0) = 0, then min(0, 100) =
        // 0. A damage of -90 from 30 gives 120, which is capped to 100.
        int toValue = Mathf.Min(Mathf.Max(player.curLife - damage, 0), player.maxLife);
        TweenNumber tween = TweenNumber.Begin((GameObject)dlg, duration, fromValue, toValue);
        tween.onUpdateNumber = (factor, from, to)=>
        {
            // Each update writes the interpolated life, truncated to an integer, to the chosen
            // bar.
            dlg.ChangeBarValue(objName, (int)Mathf.Lerp((int)from, (int)to, factor));
        };
        tween.onFinished = (UITweener)=>
        {
            // The step is marked ended before the callback runs, so the callback already sees a
            // finished step.
            _isEnd = true;
            if(null!=onFinish)
            {
                onFinish();
            }
        };
        _start = true;
    }
    #endregion
}
