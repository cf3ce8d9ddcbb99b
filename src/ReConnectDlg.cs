/*
 * Modal prompt shown after the connection is lost. Button "0" closes it and logs in again, and
 * button "1" closes it and goes back to the login scene. Create adds both buttons' game objects to
 * UICamera.acceptInputs, and Cleanup removes them before the base cleanup runs.
 */
using UnityEngine;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;

public class ReConnectDlg : ModalDlg
{
    public ReConnectDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "0", OnReConnectBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "1", OnCancelBtn);
    }

    public override void AddAcceptInputs()
    {
        if (UICamera.acceptInputs != null)
        {
            CmdTarget reconnectCmdTarget = GetCmdTarget("0");
            CmdTarget cancelCmdTarget = GetCmdTarget("1");
            UICamera.acceptInputs.Add(reconnectCmdTarget.GetComponent<Transform>().gameObject);
            UICamera.acceptInputs.Add(cancelCmdTarget.GetComponent<Transform>().gameObject);
        }
    }

    public override bool Create()
    {
        base.Create();
        // Modal mode is switched on before the buttons are registered as accepted inputs.
        DoModal(true);
        AddAcceptInputs();
        return true;
    }
   
    public override void Cleanup(CtlContext ctx)
    {
        RemoveAcceptInputs();
        base.Cleanup(ctx);
    }

    public override void RemoveAcceptInputs()
    {
        // Does nothing before initialisation or when the list is missing, and removes each button
        // only if it is found, so a partly built dialog is handled.
        if (IsInit && UICamera.acceptInputs != null)
        {
            CmdTarget reconnectCmdTarget = GetCmdTarget("0");
            if (reconnectCmdTarget != null)
            {
                UICamera.acceptInputs.Remove(reconnectCmdTarget.GetComponent<Transform>().gameObject);
            }
            CmdTarget cancelCmdTarget = GetCmdTarget("1");
            if (cancelCmdTarget != null)
            {
                UICamera.acceptInputs.Remove(cancelCmdTarget.GetComponent<Transform>().gameObject);
            }
        }
    }

    public CtlMsgObject OnReConnectBtn(object param, object paramEx)
    {
        Cleanup();
        LoginMgr.Instance.ReLogin();
        return null;
    }

    public CtlMsgObject OnCancelBtn(object param, object paramEx)
    {
        Cleanup();
        LoginMgr.Instance.BackToLoginScene("网络断开", 3);
        return null;
    }
}
