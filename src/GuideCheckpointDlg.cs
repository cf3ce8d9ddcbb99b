/*
 * Guide checkpoint screen with three buttons, each starting its own combat type on dungeon 1, and
 * a forward button that opens the regular checkpoint dialog. Create adds click sounds and press
 * tweens, then plays the opening tween. Only once that tween finishes are the guide managers told
 * to continue, so tutorial steps fire on a fully shown dialog.
 */
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;
using U2D.Util;
using U2D.ViewModel.Dlgs.UITween;

public class GuideCheckpointDlg : Dialog
{
    public GuideCheckpointDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "GCBtn1", OnGCBtn1);
        AddMsg(UICtlMsg.BN_CLICKED, "GCBtn2", OnGCBtn2);
        AddMsg(UICtlMsg.BN_CLICKED, "GCBtn3", OnGCBtn3);
        AddMsg(UICtlMsg.BN_CLICKED, "ForwardBtn", OnForwardBtn);
    }
    public override void Dispose()
    {
        base.Dispose();
    }
    public override bool Create()
    {
        if (!base.Create())
            return false;
        AddUiSound();
        AddBtnTween();
        // The callback runs after the open tween, and each manager call is made in this order on
        // every open.
        GlobalFunction.TweenOpenDlg(this, () =>
        {
            Singleton<GuideEnterCombat1Mgr>.Instance.GEC1TryClkGc1Btn();
            Singleton<GuideEnterCombat2Mgr>.Instance.GEC2TryClkGc2Btn();
            Singleton<GuideEnterCombat3Mgr>.Instance.GEC3TryClkGc3Btn();
            Singleton<GuideMgr>.Instance.GuideClickJunYing();
            Singleton<GuideStrengthGeneralMgr>.Instance.GSGTryClkJunYing();
			MDShowBtnDlg.TryShowZhanYiBtn();
        });
        return true;
    }
    public override void Cleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        base.Cleanup(ctx);
    }
    private void AddUiSound()
    {
        // The sounds are registered under the "ActivityDlg" name together with the button names.
        U2D.Util.AudioClipUtil.AddUISound("ActivityDlg", "GCBtn1", "button_click");
        U2D.Util.AudioClipUtil.AddUISound("ActivityDlg", "GCBtn2", "button_click");
        U2D.Util.AudioClipUtil.AddUISound("ActivityDlg", "GCBtn3", "button_click");
    }
    private void AddBtnTween()
    {
        UITweenUtil.AddButtonTween(GetCmdTarget("GCBtn1"));
        UITweenUtil.AddButtonTween(GetCmdTarget("GCBtn2"));
        UITweenUtil.AddButtonTween(GetCmdTarget("GCBtn3"));
    }
    public CtlMsgObject OnGCBtn1(object param, object paramEx)
    {
        // The dialog name is recorded before the guide step and the start check, so it is set even
        // when the combat does not start.
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat("GuideCheckpointDlg");
        Singleton<GuideEnterCombat1Mgr>.Instance.GEC1CsClkGc1Btn();
        CombatParaImpl cpi = new CombatParaImpl();
        cpi.combatType = GlobalConst.COMBAT_TYPE_G1;
        cpi.dungeonId = 1;
        SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
        // If the check fails, the handler returns without starting combat, but the guide manager
        // has already been notified.
        if (!Singleton<CombatRoomMgr>.Instance.CanStartDjwsCombat(me, cpi))
            return null;
        Singleton<CombatRoomMgr>.Instance.TryToStartCombat(cpi);
        return null;
    }
    public CtlMsgObject OnGCBtn2(object param, object paramEx)
    {
        // Same flow as OnGCBtn1, differing only in the guide manager and COMBAT_TYPE_G2.
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat("GuideCheckpointDlg");
        Singleton<GuideEnterCombat2Mgr>.Instance.GEC2CsClkGc2Btn();
        CombatParaImpl cpi = new CombatParaImpl();
        cpi.combatType = GlobalConst.COMBAT_TYPE_G2;
        cpi.dungeonId = 1;
        SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
        if (!Singleton<CombatRoomMgr>.Instance.CanStartDjwsCombat(me, cpi))
            return null;
        Singleton<CombatRoomMgr>.Instance.TryToStartCombat(cpi);
        return null;
    }
    public CtlMsgObject OnGCBtn3(object param, object paramEx)
    {
        // Same flow with the third guide manager and COMBAT_TYPE_G3.
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat("GuideCheckpointDlg");
        Singleton<GuideEnterCombat3Mgr>.Instance.GEC3CsClkGc3Btn();
        CombatParaImpl cpi = new CombatParaImpl();
        cpi.combatType = GlobalConst.COMBAT_TYPE_G3;
        cpi.dungeonId = 1;
        SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe();
        if (!Singleton<CombatRoomMgr>.Instance.CanStartDjwsCombat(me, cpi))
            return null;
        Singleton<CombatRoomMgr>.Instance.TryToStartCombat(cpi);
        return null;
    }
    public CtlMsgObject OnForwardBtn(object param, object paramEx)
    {
        // ShowDungeonId is set before the open call, so it is already 1 when CheckpointDlg is
        // opened.
        Singleton<MeMgr>.Instance.GetMe().ShowDungeonId = 1;
        MainDlg.OpenDlg("CheckpointDlg");
        return null;

    }
}
