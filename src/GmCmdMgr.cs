/*
 * Handles GM commands: a CSV table says which GM levels may use each command, commands go to the
 * server, and the server's replies are buffered for display. Init loads the table before
 * registering the reply callback, and Dispose unregisters it. Each reply is appended to infoList,
 * and GetGMReply shows the latest few of them. The GM dialog is opened, refreshed or closed
 * according to the player's GM level, which CheckGmLevel accepts from 1 to 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;


/// <summary>
/// Gm命令
/// </summary>
public class GmCmdMgr : BaseMgrSingleton<GmCmdMgr>
{
    /// <summary>
    /// Number of most recent replies returned by GetGMReply.
    /// </summary>
    private const int READ_COUNT = 10;
    /// <summary>
    /// Command name mapped to GM level, then to whether that level may use the command.
    /// </summary>
    private Dictionary<string, Dictionary<int, bool>> gmAuthorityDict;

    private GameObject gmDlgObject;
    private List<string> infoList = new List<string>();

    public GmCmdMgr()
    {
    }
    public override void Init()
    {
        base.Init();

        LoadConfig();
        MessageDispatcher.RegisterCallback(MessageCode.MSG_GM_REPLY_CODE, OnMsgGmReply);
    }
    public override void Dispose()
    {
        MessageDispatcher.UnregisterCallback(MessageCode.MSG_GM_REPLY_CODE, OnMsgGmReply);
        base.Dispose();
    }
    void LoadConfig()
    {
        gmAuthorityDict = new Dictionary<string, Dictionary<int, bool>>();

        Hashtable table = ReadFileMgr.ReadCsvConfig("GmAuthority_csv", ".txt");
        if (table == null)
        {
            return;
        }

        DealWithConfig(table);
    }
    void DealWithConfig(Hashtable table)
    {
        foreach (DictionaryEntry item in table)
        {
            Dictionary<int, bool> rowConfig = new Dictionary<int, bool>();
            var rows = (Hashtable)item.Value;
            foreach (DictionaryEntry vItem in rows)
            {
                string key = vItem.Key.ToString();
                // The "Name" column is not a level, so it is skipped; any other unknown header
                // maps to 0, and a second unknown header would throw on Add.
                if (key == "Name")continue;
                int level = GetLevelByString(key);

                // bool.Parse accepts only "true" or "false" in any letter case and throws
                // otherwise.
                rowConfig.Add(level, bool.Parse(vItem.Value.ToString()));
            }
            gmAuthorityDict.Add(item.Key.ToString(), rowConfig);
        }
    }
    int GetLevelByString(string str)
    {
        switch(str)
        {
            case "Ga":
                return 1;
            case "Gb":
                return 2;
            case "Gc":
                return 3;
            case "Gd":
                return 4;
            default :
                return 0;
        }
    }
    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }

    public override void Start()
    {
        base.Start();
    }
    public static bool gfIsGA()
    {
        return Singleton<MeMgr>.Instance.GetMe().GMLevel == 1;
    }
    public static bool gfIsGB()
    {
        return Singleton<MeMgr>.Instance.GetMe().GMLevel == 2;
    }
    public static bool gfIsGC()
    {
        return Singleton<MeMgr>.Instance.GetMe().GMLevel == 3;
    }

    public static bool gfIsGD()
    {
        return Singleton<MeMgr>.Instance.GetMe().GMLevel == 4;
    }
    // 获取当前的 gm 信息
    public string GetGMReply()
    {
        if (null == infoList)
        {
            return string.Empty;
        }
        int infoCount = infoList.Count;
        if (0 == infoCount)
        {
            return string.Empty;
        }

        string strReply = string.Empty;
        // Example: with 15 replies, startIdx is 5, so entries 5 to 14 are joined, each followed by
        // a newline.
        int startIdx = (infoCount > READ_COUNT) ? (infoCount - READ_COUNT) : 0;
        for (int i = startIdx; i < infoCount; ++i)
        {
            strReply += infoList[i];
            strReply += '\n';
        }
        return strReply;
    }

    public void TryToOpenGmDlg()
    {
        if (!CheckGmLevel())
            return;
        // Runs as a coroutine so the refresh is sent only after the dialog has finished loading.
        U2DHelper.Instance.StartCoroutine(CoroutineOpenGmDlg());
    }
    public IEnumerator CoroutineOpenGmDlg()
    {
        yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("GmCmdDlg", string.Empty));
        DlgMgr.SendMsg("GmCmdDlg", string.Empty, UICtlMsg.CM_CALL_METHOD, "RefreshDlg", null);
    }
    /// <summary>
    /// When the player still has a GM level, a visible dialog is refreshed; once the level is gone,
    /// a visible dialog is closed.
    /// </summary>
    public void OnUpdatePlayerInfo(int msgNo)
    {
        if (CheckGmLevel())
        {
            if(DlgMgr.SendMsg("GmCmdDlg", string.Empty, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
                DlgMgr.SendMsg("GmCmdDlg", string.Empty, UICtlMsg.CM_CALL_METHOD, "RefreshDlg", null);
        }
        else
        {
            if (DlgMgr.SendMsg("GmCmdDlg", string.Empty, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
                DlgMgr.SendMsg("GmCmdDlg", string.Empty, UICtlMsg.CM_CLOSE, 0, 0);
        }
    }
    public void OnMsgGmReply(Channel channel, int msgNo, params object[] args)
    {       
        // Every reply is stored, but a prompt appears only when the dialog is visible.
        infoList.Add((string)args[0]);

        if (DlgMgr.SendMsg("GmCmdDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
            GlobalFunction.Prompt((string)args[0]);
    }
    void SendGmCmd(string cmdName, string cmdParas)
    {
        Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_GM_CMD_CODE, new object[] { cmdName, cmdParas });
    }

    public bool CheckGmLevel()
    {
        switch( Singleton<MeMgr>.Instance.GetMe().GMLevel)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                return true;
            default:
                return false;
        }
    }
    void SendMsg(string info)
    {
        if (!CheckGmLevel())
        {
            return;
        }
        // Splits on the first space only. Example: "additem 1001 5" sends command "additem" with
        // parameters "1001 5"; with no space, the whole text is the command name and the
        // parameters are empty.
        int index = info.IndexOf(" ");
        if (index == -1)
        {
            SendGmCmd(info, string.Empty);
            return;
        }
        string cmdName = info.Substring(0, index);
        string cmdPara = info.Substring(index + 1, info.Length - index - 1);
        SendGmCmd(cmdName, cmdPara);
    }
    /// <summary>
    /// Unlike the single-text overload, this sends without checking the player's GM level.
    /// </summary>
    public void SendMsg( string cmdName , string para)
    {
        Debug.Log(cmdName);
        Debug.Log(para);
        SendGmCmd(cmdName, para);
    }
    public bool CheckCmdNameLevel(string cmdName)
    {
        // Commands absent from the table, or levels without a column for them, are denied.
        if (!gmAuthorityDict.ContainsKey(cmdName))
            return false;
        Dictionary<int, bool> gmLevelDict = gmAuthorityDict[cmdName];
        int level = Singleton<MeMgr>.Instance.GetMe().GMLevel;
        if (!gmLevelDict.ContainsKey(level))
            return false;
        return gmLevelDict[level];
    }
}
