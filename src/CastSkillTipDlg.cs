/*
 * Tip dialog for a pending rune skill: SetDlgPos places it at a fixed offset from a given point
 * and notifies the guide, and Cancel clears the skills waiting to be cast, notifies the guide and
 * closes the dialog.
 */
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;
using U2D.DesignPattern;

public class CastSkillTipDlg : Dialog
{
  public CastSkillTipDlg(string name, CmdTarget parent) : base(name, parent)
  {
    this.AddMsg(UICtlMsg.BN_CLICKED, "CancelBtn", new UIMsgTransDelegate.MsgFunc(this.OnCancelBtn));
  }

  public override bool Create()
  {
    return base.Create();
  }

  public override void Cleanup(CtlContext ctx)
  {
    base.Cleanup(ctx);
  }

  public void SetDlgPos(Vector2 pos)
  {
    // The offset is added before sending, so (100, 50) becomes (492, 63).
    pos.x += 392f;
    pos.y += 13f;
	DlgMgr.SendMsg(name, null, UICtlMsg.CM_SET_POS, pos.x, pos.y);
    GuideMgr.Instance.CSUseRuneSkill();
  }

  public CtlMsgObject OnCancelBtn(object param, object paramEx)
  {
    // Waiting skill ids are cleared before the guide is told and the dialog closes.
    ShowRuneMgr.Instance.ClearWaitSkillIds();
    GuideMgr.Instance.CSCancelRuneSkill();
    this.Cleanup();
    return null;
  }
}
