/*
 * Player sprite for the hero side. A click sends a call-method message that asks the FightDlg
 * dialog to run OnHeroClick.
 */
using UnityEngine;
using U2D.ViewModel;
using U2D.ViewModel.Dlgs.Ctrls;

public class ShowHero : ShowPlayer
{
    public ShowHero()
    {
    }

    public bool IsHero()
    {
        return true;
    }

    public void OnClick()
    {
        // The message carries no argument, so the dialog must identify the hero on its own.
        CtlMsgObject msg = U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("FightDlg", null, UICtlMsg.CM_CALL_METHOD, "OnHeroClick", null);
    }

}
