/*
 * Runs a character-creation dialog in which the player picks one of three types from a radio
 * group, types a name and confirms. Choosing a type picks an icon name, applies for its dynamic
 * atlas, and sets the portrait sprite in a coroutine once the atlas arrives; every atlas name
 * applied for is recorded so Cleanup can hand it back. Confirming checks the trimmed name against
 * the bound request's privilege, calls CreatePlayer and grays the confirm button until hook
 * message 26 arrives. BindAsynLoginRequest has to be called before confirming, because OnCfmBtn
 * uses request without a null check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Mgrs.Log;
using U2D.Util;

public class SetNameDlg : Dialog
{
    private const int TYPE_NONE = -1;
    private const int TYPE_WEI = 1;
    private const int TYPE_WU = 2;
    private const int TYPE_SU = 3;

    /// <summary>
    /// Name of the most recently selected icon; SetPlayerImg compares against it so a load that
    /// finishes after the selection changed does nothing.
    /// </summary>
    private string icon;
    /// <summary>
    /// Every atlas name applied for under the "SetNameDlg" owner, held without duplicates, and
    /// returned in Cleanup.
    /// </summary>
    private List<string> atlasNameList;
    private AsynLoginRequest request;
    /// <summary>
    /// Starts at TYPE_NONE so the first TryToChangeShowType(TYPE_WEI) in Create is never skipped as
    /// a repeat; Cleanup resets it for the same reason.
    /// </summary>
    private int showType = TYPE_NONE;

    public SetNameDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "EnterGame", OnCfmBtn);
        AddMsg(UICtlMsg.GBN_CHECKED, "groupBox", OnShowTypeBtn);
        AddMsg(UICtlMsg.CN_SETFOCUS, "Name", OnInputName);
        // Registered here and unregistered in Dispose, so the handler lives exactly as long as the
        // dialog object.
        MessageDispatcher.RegisterHook(26, OnHookMsgCreatePlayer);
    }

    public override void Dispose()
    {
        MessageDispatcher.UnregisterHook(26, OnHookMsgCreatePlayer);
        base.Dispose();
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        // The list is created here, so ShowPlayerImg must not run before Create; the call to
        // TryToChangeShowType below is the first path that reaches it.
        atlasNameList = new List<string>();
        AudioClipUtil.AddUISound(GetCmdTarget("EnterGame"), "create-char");
        AddUISound("WuBtn");
        AddUISound("WeiBtn");
        AddUISound("SuBtn");
        AddBtnTween(GetCmdTarget("EnterGame"));
        SendMsg("Name/label", UICtlMsg.CM_SET_TEXT, string.Empty, 0);
        // If setting the check also raises GBN_CHECKED, the showType guard in TryToChangeShowType
        // turns the direct call below into a no-op.
        SendMsg("groupBox", UICtlMsg.GBM_SETCHECK, TYPE_WEI, 0);
        TryToChangeShowType(TYPE_WEI);
        CmdTarget tipImg = GetCmdTarget("TipImg ( Sprite )");
        if (tipImg != null)
        {
            UITweenUtil.TweenUIAlpha(tipImg, new TweenParam<float>(1f, 0.5f, 1f, 0f, (UITweenUtil.OnFinish)null), -1);
        }
        return true;
    }

    private void AddUISound(string ctlName)
    {
        AudioClipUtil.AddUISound("SetNameDlg", ctlName, "button_click");
    }

    private void AddBtnTween(CmdTarget ctl)
    {
        UITweenUtil.AddButtonTween(ctl);
    }

    public override void Cleanup(CtlContext ctx)
    {
        if (atlasNameList != null)
        {
            foreach (string atlasName in atlasNameList)
            {
                // Uses the same owner key as ApplyFor in ShowPlayerImg, so each recorded atlas is
                // released once.
                Singleton<DynamicAtlasMgr>.Instance.Back(atlasName, "SetNameDlg");
            }
            atlasNameList.Clear();
        }
        showType = TYPE_NONE;
        base.Cleanup(ctx);
    }

    public CtlMsgObject OnShowTypeBtn(object param, object paramEx)
    {
        // paramEx carries the checked item's value as text; int.Parse throws if it is not an
        // integer, and values other than 1 to 3 fall back to the "CaoCao" icon and "WeiBtn" radio.
        int type = int.Parse(paramEx.ToString());
        TryToChangeShowType(type);
        return null;
    }

    private void TryToChangeShowType(int type)
    {
        if (type == showType)
        {
            return;
        }
        ChangeShowType(type);
    }

    private void ChangeShowType(int type)
    {
        icon = GetIconByType(type);
        ShowPlayerImg(icon);
        // The old showType is read before it is overwritten, so the previous radio is passed 0 and
        // the new one -1.
        TweenBreath(GetRadioName(showType), 0);
        showType = type;
        TweenBreath(GetRadioName(showType), -1);
        string account = GetAccount();
        // The tip image is shown only while the name field is empty.
        if (string.IsNullOrEmpty(account))
        {
            SendMsg("TipImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
        }
    }

    private string GetIconByType(int type)
    {
        switch (type)
        {
            case TYPE_WEI:
                return "CaoCao";
            case TYPE_WU:
                return "SunQuan";
            case TYPE_SU:
                return "LiuBei";
            default:
                return "CaoCao";
        }
    }

    private string GetRadioName(int type)
    {
        switch (type)
        {
            case TYPE_WEI:
                return "WeiBtn";
            case TYPE_WU:
                return "WuBtn";
            case TYPE_SU:
                return "SuBtn";
            default:
                return "WeiBtn";
        }
    }

    private void TweenBreath(string btnName, int times)
    {
    }

    private void ShowPlayerImg(string name)
    {
        icon = name;
        if (!atlasNameList.Contains(icon))
        {
            atlasNameList.Add(icon);
        }
        // On success the coroutine is started with needLoad true; on failure only a log line is
        // written and the portrait keeps its previous sprite.
        Singleton<DynamicAtlasMgr>.Instance.ApplyFor(name, "SetNameDlg", delegate(bool isDirect)
        {
            StartCoroutine(SetPlayerImg(name, true));
        }, delegate()
        {
            Singleton<LogManager>.Instance.Log("SetNameDlg 加载图集失败");
        });
    }

    public IEnumerator SetPlayerImg(string name, bool needLoad)
    {
        // Drops stale loads, loads finishing while the dialog is uninitialized or hidden, and
        // empty icon names.
        if (icon != name)
        {
            yield break;
        }
        if (!IsInit || !Visibled)
        {
            yield break;
        }
        if (string.IsNullOrEmpty(icon))
        {
            yield break;
        }
        // ShowPlayerImg always passes true, so the end-of-frame wait runs only for other callers
        // that pass false.
        if (!needLoad)
        {
            yield return new WaitForEndOfFrame();
        }
        GameObject atlas = Singleton<DynamicAtlasMgr>.Instance.Take(icon);
        if (atlas == null)
        {
            yield break;
        }
        SendMsg("PlayerImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
        SendMsg("PlayerImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, atlas.GetComponent<UIAtlas>(), 0);
        string showIcon = Singleton<GeneralMgr>.Instance.GetPlayerImgName(icon, 1);
        SendMsg("PlayerImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, showIcon, 1);
        IAtlas.Sprite sprite = atlas.GetComponent<UIAtlas>().GetSprite(showIcon);
        // Scales the sprite to 1.4 times its outer rectangle; a 100 by 80 sprite becomes 140 by
        // 112.
        SendMsg("PlayerImg ( Sprite )", UICtlMsg.STM_SET_SCALE, (float)(sprite.outer.width * 1.4), (float)(sprite.outer.height * 1.4));
    }

    private void OnHookMsgCreatePlayer(int msgNo)
    {
        if (!IsInit || !Visibled)
        {
            return;
        }
        // Re-enables confirm once the create-player hook fires, but only while the dialog is live.
        SendMsg("EnterGame", UICtlMsg.BM_SET_GRAY, false, 0);
    }

    private CtlMsgObject OnCfmBtn(object param, object paramEx)
    {
        string account = GetAccount();
        // Trim(' ') strips only space characters, not tabs or other whitespace.
        account = account.Trim(' ');
        StringBuilder error = new StringBuilder();
        if (!GlobalFunction.CheckNameVaild(request.GetPrivilege(), account, error))
        {
            // A failed check with an empty error message fails silently.
            if (error.Length != 0)
            {
                GlobalFunction.Prompt(error.ToString(), 1);
            }
            return null;
        }
        // An empty name that passes validation sends nothing.
        if (account.Length != 0)
        {
            request.CreatePlayer(account, 0, icon);
            // Grayed to block repeat submissions until hook 26 ungrays it.
            SendMsg("EnterGame", UICtlMsg.BM_SET_GRAY, true, 0);
        }
        return null;
    }

    public string GetAccount()
    {
        return SendMsg("Name", UICtlMsg.CM_GET_TEXT, string.Empty, 0).GetValue<string>();
    }

    public void BindAsynLoginRequest(AsynLoginRequest request)
    {
        this.request = request;
    }

    public CtlMsgObject OnInputName(object param, object paramEx)
    {
        // Focusing the name field hides the tip that ChangeShowType may have shown.
        SendMsg("TipImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        return null;
    }
}
