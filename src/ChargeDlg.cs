/*
 * A dialog for picking one of four charge tiers that also shows the player's GoldCoin balance. The
 * constructor wires three events on each tier button: press-down records the tier in curType and
 * lights that tier's selection sprite, press-up hides every selection sprite, and click maps the
 * button name to a tier, then to an amount passed to VipMgr.DoCharge. A player-info hook
 * registered in the constructor and removed in Dispose re-reads the balance, but only while the
 * dialog is visible.
 */
using UnityEngine;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.Util;


public class ChargeDlg : Dialog {

	/// <summary>
	/// Holds 1 to 4 after a button press; until then it is -1, so the ShowSelectImg call in Create
	/// lights none of the four selection sprites.
	/// </summary>
	int curType = -1;

	public ChargeDlg(string name, CmdTarget parent) : base(name, parent) {
		AddMsg( UICtlMsg.BN_CLICKED, "Type1Btn", OnTypeBtn );
		AddMsg( UICtlMsg.BN_CLICKED, "Type2Btn", OnTypeBtn );
		AddMsg( UICtlMsg.BN_CLICKED, "Type3Btn", OnTypeBtn );
		AddMsg( UICtlMsg.BN_CLICKED, "Type4Btn", OnTypeBtn );

		AddMsg( UICtlMsg.BN_PRESS_UP, "Type1Btn", OnClickBtnUp );
		AddMsg( UICtlMsg.BN_PRESS_UP, "Type2Btn", OnClickBtnUp );
		AddMsg( UICtlMsg.BN_PRESS_UP, "Type3Btn", OnClickBtnUp );
		AddMsg( UICtlMsg.BN_PRESS_UP, "Type4Btn", OnClickBtnUp );

		AddMsg( UICtlMsg.BN_PRESS_DOWN, "Type1Btn", OnClickBtnDown );
		AddMsg( UICtlMsg.BN_PRESS_DOWN, "Type2Btn", OnClickBtnDown );
		AddMsg( UICtlMsg.BN_PRESS_DOWN, "Type3Btn", OnClickBtnDown );
		AddMsg( UICtlMsg.BN_PRESS_DOWN, "Type4Btn", OnClickBtnDown );

		AddMsg( UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn );
		// This hook stays registered until Dispose removes it, so every constructor call must be
		// paired with a Dispose.
		MessageDispatcher.RegisterHook( MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHookPlayerInfo );
	}
	public override void Dispose() {
		MessageDispatcher.UnregisterHook( MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHookPlayerInfo );
		base.Dispose ();
	}
	/// <summary>
	/// Controls can only be addressed once base.Create succeeds; a failure is passed on as false
	/// before any label is filled.
	/// </summary>
	public override bool Create() {
		if (false == base.Create ()) {
			return false;
		}
		ShowDesc();
		ShowMyJunLing();

		AddUiSound ();
		GlobalFunction.CreateCommonCoverImg(this);
		ShowSelectImg( curType );
		return true;
	}

	public void AddBtnTween() {
		UITweenUtil.AddButtonTween( GetCmdTarget( "Type1Btn" ) );
		UITweenUtil.AddButtonTween( GetCmdTarget( "Type2Btn" ) );
		UITweenUtil.AddButtonTween( GetCmdTarget( "Type3Btn" ) );
		UITweenUtil.AddButtonTween( GetCmdTarget( "Type4Btn" ) );
		UITweenUtil.AddButtonTween( GetCmdTarget( "CloseBtn" ) );
	}

	public void AddUiSound() {
		AudioClipUtil.AddUISound("ChargeDlg", "Type1Btn", "button_click");
		AudioClipUtil.AddUISound("ChargeDlg", "Type2Btn", "button_click");
		AudioClipUtil.AddUISound("ChargeDlg", "Type3Btn", "button_click");
		AudioClipUtil.AddUISound("ChargeDlg", "Type4Btn", "button_click");
		AudioClipUtil.AddUISound("ChargeDlg", "CloseBtn", "button_click");
	}

	public void ShowDesc() {
		SendMsg("Desc1", UICtlMsg.CM_SET_TEXT, "91豆10", 0);
		SendMsg("Desc2", UICtlMsg.CM_SET_TEXT, "91豆50", 0);
		SendMsg("Desc3", UICtlMsg.CM_SET_TEXT, "91豆100", 0);
		SendMsg("Desc4", UICtlMsg.CM_SET_TEXT, "91豆500", 0);
	}

	/// <summary>
	/// Called from Create and from the player-info hook, so the label always shows the GoldCoin
	/// value read at the latest of those calls.
	/// </summary>
	public void ShowMyJunLing() {
		SgmrzPlayer me = Singleton<MeMgr>.Instance.GetMe ();
		string jl = me.GetFEconomy().GoldCoin.ToString();
		SendMsg("MyJunLing", UICtlMsg.CM_SET_TEXT, jl, 0);
	}

	/// <summary>
	/// Traced for Type3Btn: the name maps to tier 3, tier 3 maps to 200, and VipMgr.DoCharge
	/// receives 200; curType is also overwritten here.
	/// </summary>
	public CtlMsgObject OnTypeBtn(object param, object paramEx) {
		string ctlName = (string)param;
		curType = GetTypeByCtlName( ctlName );
        int value = GetChargeValue( curType );
        DoCharge( value );
		return null;
	}

	public CtlMsgObject OnClickBtnDown( object param, object paramEx) {
		string ctlName = (string)param;
		curType = GetTypeByCtlName( ctlName );
		ShowSelectImg( curType );
		return null;
	}

	public CtlMsgObject OnClickBtnUp( object param, object paramEx) {
		HideSelectImg();
		return null;
	}

	public CtlMsgObject OnCloseBtn( object param, object paramEx) {
		Cleanup ();
		return null;
	}

	/// <summary>
	/// Each sprite's visibility is the result of comparing its index with type, so any value
	/// outside 1 to 4, such as the initial -1, hides all four.
	/// </summary>
	public void ShowSelectImg( int type) {
		SendMsg("Select1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, type == 1, 0);
		SendMsg("Select2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, type == 2, 0);
		SendMsg("Select3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, type == 3, 0);
		SendMsg("Select4 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, type == 4, 0);
	}

	public void HideSelectImg() {
		SendMsg("Select1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
		SendMsg("Select2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
		SendMsg("Select3 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
		SendMsg("Select4 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
	}

	/// <summary>
	/// Any name other than the four tier buttons falls through to tier 4.
	/// </summary>
	public int GetTypeByCtlName(string ctlName) {
		if ( ctlName == "Type1Btn" ) {
			return 1;
		}
		if ( ctlName == "Type2Btn" ) {
			return 2;
		}
		if ( ctlName == "Type3Btn" ) {
			return 3;
		}
		if ( ctlName == "Type4Btn" ) {
			return 4;
		}
		return 4;
	}

	/// <summary>
	/// Any type outside 1 to 4 falls back to 20, the tier 1 amount.
	/// </summary>
	public int GetChargeValue(int type) {
		if (type == 1) {
			return 20;
		}
		if (type == 2) {
			return 100;
		}
		if (type == 3) {
			return 200;
		}
		if (type == 4) {
			return 1000;
		}
		return 20;
	}

	public void DoCharge(int num) {
		VipMgr.Instance.DoCharge( num );
	}

	public void OnHookPlayerInfo(int msgNo) {
		// Skipping the refresh while hidden is safe because Create calls ShowMyJunLing again
		// whenever the dialog is built.
		if (!visibled) {
			return;
		}
		ShowMyJunLing();
	}


}
