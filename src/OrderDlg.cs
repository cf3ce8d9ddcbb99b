/*
 * Lets the player pick one of two order types and passes the choice to another dialog. Button "1"
 * sends ChangeOrderType 0 and button "2" sends ChangeOrderType 1. Each handler is a coroutine, so
 * it can wait for the target dialog to open when that dialog is not visible, then call the method
 * and close this dialog. SetInfo sets the target name and shows this dialog, so it must run before
 * either button is used.
 */
using System.Collections;
using U2D.Kernel;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using System.Collections.Generic;

public class OrderDlg : Dialog
{
    /// <summary>
    /// Name of the dialog that receives ChangeOrderType; it stays null until SetInfo runs.
    /// </summary>
    private string dlgName;

    public OrderDlg(string name, CmdTarget parent) : base(name, parent)
    {
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "2", OnDetialBtn);
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "1", onSimpleBtn);
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        AudioClipUtil.AddUISound("OrderDlg", "2", "button_click");
        AudioClipUtil.AddUISound("OrderDlg", "1", "button_click");
        return true;
    }



    public void SetInfo(string _dlgName)
    {
        dlgName = "GeneralListDlg";
        DlgMgr.SendMsg("OrderDlg",null, UICtlMsg.CM_SET_VISIBLED, true);
    }

    public IEnumerator OnDetialBtn(object param, object paramEx)
    {
        if (!DlgMgr.SendMsg(dlgName, null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg(dlgName));
        }
        DlgMgr.SendMsg(dlgName, null, UICtlMsg.CM_CALL_METHOD, "ChangeOrderType", 1);
        Cleanup();
    }

    public IEnumerator onSimpleBtn(object param, object paramEx)
    {
        if (!DlgMgr.SendMsg(dlgName, null, UICtlMsg.CM_GET_VISIBLED).GetValue<bool>())
        {
            yield return StartCoroutine(LoadUtil.CoroutineTryOpenDlg(dlgName));
        }
        DlgMgr.SendMsg(dlgName, null, UICtlMsg.CM_CALL_METHOD, "ChangeOrderType", 0);
        Cleanup();
    }

}
