/*
 * Shows the local player's VIP level, experience and progress bar. Button clicks are routed to
 * capacity expansion, charging, a description dialog and a disabled shopping tip. The constructor
 * wires click handlers and a server message hook, which Dispose removes. Create adds button
 * tweens, fills in the VIP data and plays the open tween, and ShowVipInfo runs again whenever the
 * hooked message arrives while the dialog is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using Context = U2D.ViewModel.Dlgs.Ctrls.Context;

/// <summary>
/// Vip等级界面
/// </summary>
public class VipMainDlg : EmbedDlg
{
    public VipMainDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "AddBtn", OnAddBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "ChargeBtn", OnChargeBtn);
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", OnCloseBtn);
        // Shopping and Info use coroutine handlers, which lets OnInfoBtn wait for another dialog
        // to load before messaging it.
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "ShoppingBtn", OnShoppingBtn);
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "InfoBtn", OnInfoBtn);
        // The hook is removed only in Dispose, not in Cleanup, so it outlives a close;
        // OnHookPlayerInfo therefore checks visibility itself.
        MessageDispatcher.RegisterHook(10166, OnHookPlayerInfo);
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterHook(10166, OnHookPlayerInfo);
        base.Dispose();
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }

        UITweenUtil.AddButtonTween(GetCmdTarget("AddBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ChargeBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ShoppingBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("InfoBtn"));
        CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));

        // VIP data is filled in before the open tween starts.
        ShowVipInfo();
        GlobalFunction.TweenOpenDlg(this);
        return true;
    }

    public override void Cleanup(Context.CtlContext ctx)
    {
        // Only an initialised dialog queries VipDescDlg. If that dialog reports itself visible it
        // is hidden, so closing this one does not leave the description open.
        if (IsInit && DlgMgr.SendMsg("VipDescDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("VipDescDlg", null, UICtlMsg.CM_SET_VISIBLED, false, 0);
        }
        base.Cleanup(ctx);
    }

    /// <summary>
    /// Fades alpha from 0 to 1 and scales x from nearly 0 to 1, both over 0.2. Each of three
    /// buttons then moves through three points: Y 320 plus half its height, half its height below
    /// its resting position, and its resting position. The three calls differ only in their last
    /// argument: 0.2, 0.4 and 0.6.
    /// </summary>
    private void OpenTween()
    {
        GetComponent<UIPanel>().Refresh();

        UITweenUtil.TweenUIAlpha(this, new TweenParam<float>
			(0.0f, 1f, 0.2f));
        UITweenUtil.TweenUIScale(this, new TweenParam<Vector3>
			(new Vector3(0.00001f, 1f, 1f), new Vector3(1f, 1f, 1f), 0.2f));

        int startY = 320;
        ImageButton btn = GetCmdTarget<ImageButton>("AddBtn");
        UITweenUtil.TweenUIPosition(btn, new TweenParam3<Vector2>(
            new Vector2(btn.Pos.x, startY + btn.Height / 2f),
            new Vector2(btn.Pos.x, btn.Pos.y - btn.Height / 2f),
            btn.Pos, 0.15f, 0.1f, 0.2f));
        btn = GetCmdTarget<ImageButton>("ChargeBtn");
        UITweenUtil.TweenUIPosition(btn, new TweenParam3<Vector2>(
            new Vector2(btn.Pos.x, startY + btn.Height / 2f),
            new Vector2(btn.Pos.x, btn.Pos.y - btn.Height / 2f),
            btn.Pos, 0.15f, 0.1f, 0.4f));
        btn = GetCmdTarget<ImageButton>("ShoppingBtn");
        UITweenUtil.TweenUIPosition(btn, new TweenParam3<Vector2>(
            new Vector2(btn.Pos.x, startY + btn.Height / 2f),
            new Vector2(btn.Pos.x, btn.Pos.y - btn.Height / 2f),
            btn.Pos, 0.15f, 0.1f, 0.6f));
    }

    public void ShowVipInfo()
    {
        SgmrzPlayer player = MeMgr.Instance.GetMe();
        //vip等级
        int vipLevel = player.VipLevel;
        //vip经验
        int vipExp = player.VipExp;
        //当前等级升级的经验需求
        int leverUpExpNeed = VipMgr.Instance.GetExpToLevelUp(vipLevel);
        //显示经验
        string vipExpShow = "";
        // Level 9 and above shows max instead of a ratio; otherwise, for example, 30 exp with 120
        // needed shows 30/120.
        if (vipLevel >= 9)
        {
            vipExpShow = "max";
        }
        else
        {
            vipExpShow = string.Format("{0}/{1}", vipExp, leverUpExpNeed);
        }
        // The bar below is set to exp divided by need as floats, so 30 and 120 give 0.25.
        SendMsg("VipExp", UICtlMsg.CM_SET_TEXT, vipExpShow, 0);

        //进度条
        SendMsg("ExpBar", UICtlMsg.SLM_SET_VALUE, (float)vipExp / (float)leverUpExpNeed, 0);

        //等级图片
        string sprName = GetLevelImg(vipLevel);
        SendMsg("Level ( Sprite )", UICtlMsg.SPM_SET_SPRITE, sprName, 0);
    }

    private string GetLevelImg(int level)
    {
        // Levels 0 through 9 map to link_N, and any other value falls back to link_0.
        switch (level)
        {
            case 0:
                return "link_0";
            case 1:
                return "link_1";
            case 2:
                return "link_2";
            case 3:
                return "link_3";
            case 4:
                return "link_4";
            case 5:
                return "link_5";
            case 6:
                return "link_6";
            case 7:
                return "link_7";
            case 8:
                return "link_8";
            case 9:
                return "link_9";
            default:
                return "link_0";
        }
    }

    /// <summary>
    /// 扩充经验书包裹格子容量
    /// </summary>
    public CtlMsgObject OnAddBtn(object param, object paramEx)
    {
        string info = "是否要消耗1军令，扩充5格军营经验书包裹格？";
        // CfmAdd is passed as the callback together with an empty Hashtable; CfmAdd ignores the
        // table and asks VipMgr to try adding capacity.
        GlobalFunction.ShowCfmDlg(
            info,
            CfmAdd,
            new System.Collections.Hashtable());
        return null;
    }

    public void CfmAdd(System.Collections.Hashtable table)
    {
        VipMgr.Instance.TryAddMaterialCapacity();
    }

    /// <summary>
    /// 充值
    /// </summary>
    public CtlMsgObject OnChargeBtn(object param, object paramEx)
    {
        // ChargeDlg is opened through a coroutine started on CmdTarget.
        CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("ChargeDlg", string.Empty));
        return null;
    }

    public void CfmCharge(System.Collections.Hashtable table)
    {
        // The num entry must be a boxed int for this cast. Amounts below 1 are dropped before a
        // charge request is sent with the platform string android.
        int amount = (int)table["num"];
        if (amount < 1)
        {
            return;
        }
        CommunicateMgr.Instance.SendMessage(MessageCode.CMD_APPLY_CHARGE_CODE, amount, "android");
    }

    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        Cleanup();
        return null;
    }

    public IEnumerator OnInfoBtn(object param, object paramEx)
    {
        // The level is read before loading starts, so ShowInfo gets the level at click time.
        // ShowInfo is called by name through CM_CALL_METHOD only after the open coroutine
        // finishes.
        int curVip = MeMgr.Instance.GetMe().VipLevel;
        yield return CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("VipDescDlg", string.Empty));
        DlgMgr.SendMsg("VipDescDlg", null, UICtlMsg.CM_CALL_METHOD, "ShowInfo", curVip);
    }

    public IEnumerator OnShoppingBtn(object param, object paramEx)
    {
        // Shopping only shows the forbidden-function tip and ends the coroutine at once.
        GlobalFunction.ShowForbiddenFunctionTips();
        yield break;
    }

    #region 处理服务器消息
    /// <summary>
    /// 角色信息
    /// </summary>
    public void OnHookPlayerInfo(int msgNo)
    {
        // A hidden dialog ignores the message; ShowVipInfo reads fresh data from MeMgr on each
        // call.
        if (!Visibled)
        {
            return;
        }

        ShowVipInfo();
    }
    #endregion
}
