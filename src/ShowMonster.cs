/*
 * Player sprite for the monster side, carrying the monsterDiffculty string. A click asks the
 * FightDlg dialog to run OnMonsterClick, in the same way ShowHero does for the hero.
 */
using UnityEngine;
using U2D.ViewModel;
using U2D.ViewModel.Dlgs.Ctrls;

public class ShowMonster : ShowPlayer
{
    string _monsterDiffculty;
    public ShowMonster()
    {
    }

    #region 属性
    public string monsterDiffculty {
        set { _monsterDiffculty = value;}
        get { return _monsterDiffculty; } 
    }
    #endregion

    public bool IsMonster()
    {
        return true;
    }

    public void OnClick()
    {
        CtlMsgObject msg = U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("FightDlg", null, UICtlMsg.CM_CALL_METHOD, "OnMonsterClick", null);
    }

}
