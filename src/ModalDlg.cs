/*
 * Modal dialog base whose two empty virtual hooks subclasses override to add or remove input
 * acceptance.
 */
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls;

public class ModalDlg : Dialog, IModalDlg
{
	public ModalDlg(string name, CmdTarget parent) : base(name, parent)
    {
    }
	
	public virtual void AddAcceptInputs()
	{
		// Override it
	}
	
	public virtual void RemoveAcceptInputs()
	{
		// Override it
	}
}
