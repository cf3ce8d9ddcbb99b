/*
 * Runs the login screen in two groups. The enter group starts SDK login or quits; the login group
 * holds the account, password and server fields plus a list of remembered accounts. accountList
 * maps each remembered account to its password, and accountOrderList keeps the accounts most
 * recent first. LoadLocalInfo fills both from LocalStoreUtil, SaveAccount updates them on each
 * connect, and SaveLocalInfo writes them back with the last form values. Saving happens on connect
 * and again on Cleanup once the dialog is initialised.
 */
using System.Collections.Generic;
using U2D.Kernel;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls.Context;

/// <summary>
/// 符文登录对话框
/// </summary>
public class RuneLoginDlg : Dialog
{
    /// <summary>
    /// Only the first 8 stored accounts are offered in the popup list; every account is still kept
    /// and saved.
    /// </summary>
    const int SHOW_ACCOUT_NUM = 8;

    /// <summary>
    /// Both stay null until LoadLocalInfo runs; SaveLocalInfo checks for that before it writes
    /// anything.
    /// </summary>
    private Dictionary<string, string> accountList = null;
    private List<string> accountOrderList = null;

    public RuneLoginDlg(string name, CmdTarget parent) : base(name, parent)
    {
    }

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }

        ShowEnterGroup();
        return true;
    }


    public override void Cleanup(CtlContext ctx)
    {
        if (IsInit)
        {
            SaveLocalInfo();
        }
        // OnEnterGame opens the loading dialog under this dialog's name, and this call hides it by
        // the same name.
        GlobalFunction.HideLoadingDlg(name);
        base.Cleanup(ctx);
    }

    public void ShowEnterGroup()
    {
        SendMsg("ShowEnter", UICtlMsg.CM_SET_VISIBLED, true);
        SendMsg("ShowLogin", UICtlMsg.CM_SET_VISIBLED, false);
        
        CmdTarget enterGroupCmd = GetCmdTarget("ShowEnter");
        // Handlers are attached to the group's target with child names, so EnterBtn and ExitBtn
        // are found inside ShowEnter.
        enterGroupCmd.AddMsg(UICtlMsg.BN_CLICKED, "EnterBtn", OnEnterBtn);
        enterGroupCmd.AddMsg(UICtlMsg.BN_CLICKED, "ExitBtn", OnExitBtn);
    }

    public CtlMsgObject OnEnterBtn(object param, object paramEx)
    {
        SdkHelper.LoginSdk();
        // Both buttons are hidden after SDK login starts, so neither can be pressed again while it
        // runs.
        SendMsg("ShowEnter/EnterBtn", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("ShowEnter/ExitBtn", UICtlMsg.CM_SET_VISIBLED, false);
        return null;
    }

    public CtlMsgObject OnExitBtn(object param, object paramEx)
    {
        UnityEngine.Application.Quit();
        return null;
    }

    public void ShowLoginGroup()
    {
        SendMsg("ShowLogin/AccountPopupList/Label", UICtlMsg.CM_SET_TEXT, "点击输入账号");
        SendMsg("ShowLogin/Password/label", UICtlMsg.CM_SET_TEXT, "点击输入密码");
        SendMsg("ShowEnter", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("ShowLogin", UICtlMsg.CM_SET_VISIBLED, true);
        AudioClipUtil.AddUISound(GetCmdTarget("ShowLogin/Connect"), "button_click");
        AudioClipUtil.AddUISound(GetCmdTarget("ShowLogin/Reg"), "button_click");
        UITweenUtil.AddButtonTween(GetCmdTarget("ShowLogin/Connect"));
        UITweenUtil.AddButtonTween(GetCmdTarget("ShowLogin/Reg"));
        // The account list toggle starts unchecked, so the popup is closed when the form appears.
        SendMsg("ShowLogin/AccountList", UICtlMsg.CBM_SETCHECK, false);
        LoadLocalInfo();
        CmdTarget loginGroupCmd = GetCmdTarget("ShowLogin");
        loginGroupCmd.AddMsg(UICtlMsg.BN_CLICKED, "Connect", OnEnterGame);
        loginGroupCmd.AddMsg(UICtlMsg.BN_CLICKED, "Reg", OnRegAccount);
        loginGroupCmd.AddMsg(UICtlMsg.CN_SETFOCUS, "Account", OnAccountSelect);
        loginGroupCmd.AddMsg(UICtlMsg.CBN_CHECKED, "AccountList", OnAccountCk);
        loginGroupCmd.AddMsg(UICtlMsg.CBN_UNCHECKED, "AccountList", OnAccountUnCk);
        loginGroupCmd.AddMsg(UICtlMsg.CN_SETFOCUS, "AccountList", OnAccountSelect);
        loginGroupCmd.AddMsg(UICtlMsg.PLN_SELECTION_CHANGE, "AccountPopupList", OnAccountSelectChange);
        // This runs after LoadLocalInfo, so the server field ends up empty and hidden whatever ip
        // was stored.
        SendMsg("ShowLogin/ServerIp", UICtlMsg.CM_SET_TEXT, string.Empty);
        SendMsg("ShowLogin/ServerIp", UICtlMsg.CM_SET_VISIBLED, false);
        SendMsg("ShowLogin/Tips", UICtlMsg.CM_SET_TEXT, string.Empty);
        SendMsg("ShowLogin/Tips", UICtlMsg.CM_SET_VISIBLED, false);
    }

    CtlMsgObject OnEnterGame(object param, object paramEx)
    {
        // canLogin stays true only when validation fails; once a login starts it is set false and
        // the loading callback handles the Connect collider.
        bool canLogin = true;

        SendMsg("ShowLogin/Connect", UICtlMsg.CM_SET_COLLIDER_ENABLED, true);
        string account = SendMsg("ShowLogin/Account", UICtlMsg.CM_GET_TEXT, string.Empty).GetValue<string>();
        string password = SendMsg("ShowLogin/Password", UICtlMsg.CM_GET_TEXT, string.Empty).GetValue<string>();
        string ip = SendMsg("ShowLogin/ServerIp", UICtlMsg.CM_GET_TEXT, string.Empty).GetValue<string>();

        if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
        {
            GlobalFunction.Prompt("账户、密码不能为空", 2);
        }
        else
        {
            // Fallback port; aaa_port replaces it when the ip field is empty, and a port written
            // after the ip replaces it too.
            int port = 8000;
            
            if (string.IsNullOrEmpty(ip))
            {
                ip = Global.GetProperty("aaa_ip");
                // int.Parse throws if the aaa_port property is not a whole number.
                port = int.Parse(Global.GetProperty("aaa_port"));
                SendMsg("ShowLogin/Tips", UICtlMsg.CM_SET_TEXT, string.Format("ip不输入则为默认服务器({0})！", ip));
            }

            // With Save password unchecked, the account is remembered with an empty password, and
            // SaveLocalInfo then removes that password key.
            if (SendMsg("ShowLogin/SavePassword", UICtlMsg.CBM_GETCHECK).GetValue<bool>())
            {
                SaveAccount(account, password);
            }
            else
            {
                SaveAccount(account, string.Empty);
            }

            SaveLocalInfo();
            // Splits "host:9001" into ip "host" and port 9001; text without exactly one colon is
            // kept whole and the port stays as it was.
            string[] ipAddr = ip.Split(':');
            if (ipAddr != null && ipAddr.Length == 2)
            {
                ip = ipAddr[0];
                port = int.Parse(ipAddr[1]);
            }

            
            // The callback given to the loading dialog drops all existing connections and disables
            // Connect so it cannot be pressed again.
            GlobalFunction.ShowLoadingDlg(name, true,()=>
            {
                LoginMgr.Instance.DisconnectAll();       
                SendMsg("ShowLogin/Connect", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
            });
            canLogin = false;
        }

        if (canLogin)
        {
            SendMsg("ShowLogin/Connect", UICtlMsg.CM_SET_COLLIDER_ENABLED, false);
        }
        return null;
    }


    private void LoadLocalInfo()
    {
        SendMsg("ShowLogin/AccountPopupList", UICtlMsg.PLM_CLEARITEM);
        accountList = new System.Collections.Generic.Dictionary<string, string>();
        accountOrderList = new System.Collections.Generic.List<string>();
        int count = 0;
        // With no acc_count stored, count is 0 and the loop adds nothing.
        if (LocalStoreUtil.HasKey("acc_count"))
        {
            count = (int)LocalStoreUtil.Get("acc_count");
        }

        string strKey = string.Empty;
        string account = string.Empty;
        string password = string.Empty;
        for (int i = 0; i < count; i++)
        {
            strKey = string.Format("account_{0}", i);
            account = LocalStoreUtil.Get(strKey) as string;
            strKey = string.Format("password_{0}", i);

            if (LocalStoreUtil.HasKey(strKey))
            {
                password = LocalStoreUtil.Get(strKey) as string;
            }
            else
            {
                password = string.Empty;
            }
            // A stored value that is not a string becomes null through the as cast and is turned
            // into an empty password here.
            password = password == null ? string.Empty : password;

            // If an account appears twice, the first index's password and position win.
            if (!accountList.ContainsKey(account))
            {
                accountList.Add(account, password);
            }

            if (!accountOrderList.Contains(account))
            {
                accountOrderList.Add(account);
            }

            // Popup entries follow the stored index, so indices 0 to 7 are added even when one of
            // them repeats an earlier account.
            if (i < SHOW_ACCOUT_NUM)
            {
                SendMsg("ShowLogin/AccountPopupList", UICtlMsg.PLM_ADDITEM, account);
            }
        }

        // The last account, password, server and checkbox state are restored after the list is
        // built, so PLM_SETCURSEL can point at an item that is already there.
        account = (string)LocalStoreUtil.Get("account");
        if (account != null)
        {
            SendMsg("ShowLogin/Account", UICtlMsg.CM_SET_TEXT, account);
            SendMsg("ShowLogin/AccountPopupList", UICtlMsg.PLM_SETCURSEL, account);
        }

        password = (string)LocalStoreUtil.Get("password");
        if (password != null)
        {
            SendMsg("ShowLogin/Password", UICtlMsg.CM_SET_TEXT, password);
        }

        string tempIP = (string)LocalStoreUtil.Get("ip");
        if (tempIP != null)
        {
            SendMsg("ShowLogin/ServerIp", UICtlMsg.CM_SET_TEXT, tempIP);
        }

        if (LocalStoreUtil.HasKey("SavePassword"))
        {
            SendMsg("ShowLogin/SavePassword", UICtlMsg.CBM_SETCHECK, (bool)LocalStoreUtil.Get("SavePassword"));
        }
    }

    private void SaveLocalInfo()
    {
        if (null == accountList || null == accountOrderList)
        {
            return;
        }

        // Writes accounts in order as account_0, account_1 and so on, together with acc_count;
        // LoadLocalInfo reads only indexes below acc_count, so keys left from a longer earlier
        // list are ignored.
        int count = accountOrderList.Count;
        LocalStoreUtil.Put("acc_count", count);
        string strKey = string.Empty;
        string password = string.Empty;


        int tempCount = 0;
        foreach (string str in accountOrderList)
        {
            strKey = string.Format("account_{0}", tempCount);
            LocalStoreUtil.Put(strKey, str);

            strKey = string.Format("password_{0}", tempCount);
            password = accountList[str];

            // An empty password removes its key, and LoadLocalInfo reads a missing key back as an
            // empty password.
            if (!string.IsNullOrEmpty(password))
            {
                LocalStoreUtil.Put(strKey, password);
            }
            else
            {
                LocalStoreUtil.Remove(strKey);
            }

            tempCount++;
        }

        // The last form values are stored apart from the list; the password is kept only while the
        // checkbox is on.
        string account = SendMsg("ShowLogin/Account", UICtlMsg.CM_GET_TEXT).GetValue<string>();
        password = SendMsg("ShowLogin/Password", UICtlMsg.CM_GET_TEXT).GetValue<string>();
        bool isSavePassword = SendMsg("ShowLogin/SavePassword", UICtlMsg.CBM_GETCHECK).GetValue<bool>();
        string ip = SendMsg("ShowLogin/ServerIp", UICtlMsg.CM_GET_TEXT).GetValue<string>();

        LocalStoreUtil.Put("account", account);
        if (isSavePassword)
        {
            LocalStoreUtil.Put("password", password);
        }
        else
        {
            LocalStoreUtil.Remove("password");
        }

        if (string.IsNullOrEmpty(ip))
        {
            LocalStoreUtil.Remove("ip");
        }
        else
        {
            LocalStoreUtil.Put("ip", ip);
        }

        // The checkbox state is stored so that the next LoadLocalInfo can restore it.
        LocalStoreUtil.Put("SavePassword", isSavePassword);

        LocalStoreUtil.Save();
    }

    private void SaveAccount(string account, string password)
    {
        // Moves the account to the front, e.g. order [b, a, c] with a saved becomes [a, b, c]; a
        // new account goes in at index 0, and its password is set or replaced.
        if (accountOrderList.Contains(account))
        {
            accountOrderList.Remove(account);
        }
        accountOrderList.Insert(0, account);

        if (accountList.ContainsKey(account))
        {
            accountList[account] = password;
        }
        else
        {
            accountList.Add(account, password);
        }


    }

    public CtlMsgObject OnRegAccount(object param, object paramEx)
    {
        GlobalFunction.Prompt("直接输入账号和密码即可注册", 2);
        return null;
    }

    public CtlMsgObject OnAccountSelect(object param, object paramEx)
    {
        // paramEx carries the focus state; losing focus closes the popup and unchecks the list
        // toggle.
        bool bSelect = (bool)paramEx;
        if (!bSelect)
        {
            SendMsg("ShowLogin/AccountPopupList", UICtlMsg.PLM_POPUP_LIST, false);
            SendMsg("ShowLogin/AccountList", UICtlMsg.CBM_SETCHECK, false);
        }
        return null;
    }

    public CtlMsgObject OnAccountCk(object param, object paramEx)
    {
        string account = SendMsg("ShowLogin/Account", UICtlMsg.CM_GET_TEXT).GetValue<string>();
        // Opens the popup with the typed account selected when that account is in the list.
        SendMsg("ShowLogin/AccountPopupList", UICtlMsg.PLM_SETCURSEL, account);
        SendMsg("ShowLogin/AccountPopupList", UICtlMsg.PLM_POPUP_LIST);
        return null;
    }

    public CtlMsgObject OnAccountUnCk(object param, object paramEx)
    {
        SendMsg("ShowLogin/AccountPopupList", UICtlMsg.PLM_POPUP_LIST, false);
        return null;
    }

    public CtlMsgObject OnAccountSelectChange(object param, object paramEx)
    {
        // Copies the selected account into the account field and fills the password field with its
        // stored password, or with empty text if none is stored.
        string account = paramEx as string;
        SendMsg("ShowLogin/Account", UICtlMsg.CM_SET_TEXT, paramEx);
        string password;
        if (accountList.TryGetValue(account, out password))
        {
            SendMsg("ShowLogin/Password", UICtlMsg.CM_SET_TEXT, password);
        }
        else
        {
            SendMsg("ShowLogin/Password", UICtlMsg.CM_SET_TEXT, string.Empty);
        }
        return null;
    }

    private void SetGrayButton(bool gray)
    {
        SendMsg("ShowLogin/Connect", UICtlMsg.BM_SET_GRAY, gray);
    }
}
