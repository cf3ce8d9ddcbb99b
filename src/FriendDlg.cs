/*
 * Shows the player's friend list, or a single search result, as rows in a scrollable grid, and
 * routes each row's buttons to friend management, chat and challenge actions. ChangeState records
 * the mode, clears the old rows and starts the ShowFriends coroutine, which builds one row per
 * entry and fills it through SetPreobInfo. Each row's child buttons are renamed to "iid,Suffix",
 * so one click handler serves every row by reading the iid back through GetIidByParam. Dispatcher
 * hooks registered in the constructor rebuild the list or refresh challenge buttons while the
 * dialog is visible, and Dispose removes them.
 */
using UnityEngine;
using System.Collections;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using U2D.Communication;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.ViewMgrs;
using U2D.Util;
using U2D.ViewModel.Dlgs.UITween;

public class FriendDlg : EmbedDlg
{
    /// <summary>
    /// Mode values for dlgState: the full friend list, or a single row for a search result.
    /// </summary>
    private const int FriendState = 1;
    private const int FindFriendState = 2;
    /// <summary>
    /// Starts as FindFriendState, but Create switches to FriendState straight away, so the list is
    /// what shows first.
    /// </summary>
    private int dlgState = FindFriendState;
    /// <summary>
    /// Rows built by the latest ShowFriends call, one slot per entry; slots stay null if building
    /// stops early.
    /// </summary>
    private CmdTarget[] preobList;
    /// <summary>
    /// Bumped by each ShowFriends call so an older call that is still waiting can tell it has been
    /// superseded.
    /// </summary>
    private int showVersion = 0;
    /// <summary>
    /// Portrait atlas object taken in Create; SetPreobInfo reads its UIAtlas for every row
    /// portrait.
    /// </summary>
    private GameObject imgs;
    /// <summary>
    /// Set while OnEnterMessageDlg is opening MessageDlg, so repeated clicks during the load are
    /// ignored.
    /// </summary>
    private bool isOpening = false;
    
	public FriendDlg(string name, CmdTarget parent) : base(name, parent)
	{
        // The message and find buttons use coroutine handlers because they wait for a dialog to
        // load; the challenge button's handler returns at once.
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "MessageBtn", OnEnterMessageDlg);
        AddCoroutineMsg(UICtlMsg.BN_CLICKED, "FindBtn", onFindFriendDlg);
        AddMsg(UICtlMsg.BN_CLICKED, "QieCuoBtn", OnEnterFightScoreCombatDlg);
        // The three friend-list messages all trigger a full rebuild; the fight-score message only
        // updates challenge buttons on the existing rows.
        MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_FRIEND_LIST_CODE, HookRefreshFriendList);
        MessageDispatcher.RegisterHook(MessageCode.MSG_REMOVE_FRIEND_CODE, HookRefreshFriendList);
        MessageDispatcher.RegisterHook(MessageCode.MSG_ADD_FRIEND_CODE, HookRefreshFriendList);
        MessageDispatcher.RegisterHook(MessageCode.MSG_REFRESH_FIGHTSCORE_FRIEND_LIST_CODE, HookRefreshQieCuoBtns);
	}

    public override void Dispose()
    {
        // Each registration made in the constructor is removed here, so the hooks cannot reach
        // this dialog after it is disposed.
        MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_FRIEND_LIST_CODE, HookRefreshFriendList);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_REMOVE_FRIEND_CODE, HookRefreshFriendList);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_ADD_FRIEND_CODE, HookRefreshFriendList);
        MessageDispatcher.UnregisterHook(MessageCode.MSG_REFRESH_FIGHTSCORE_FRIEND_LIST_CODE, HookRefreshQieCuoBtns);
        base.Dispose();
    }

    // 在这个函数里初始化成员对象
    // 系统保证调用进入此函数前调用过构造函数
    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        
        // Must be taken before ChangeState below, because the rows it builds read their portraits
        // from this atlas.
        imgs = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");
        CreateCmdTarget("Back", "BackImg1Dlg/Back2", GetCmdTarget("CommonBack"));

        AudioClipUtil.AddUISound("FriendDlg", "MessageBtn", "button_click");
        AudioClipUtil.AddUISound("FriendDlg", "FindBtn", "button_click");
        AudioClipUtil.AddUISound("FriendDlg", "QieCuoBtn", "button_click");

        UITweenUtil.AddButtonTween(GetCmdTarget("MessageBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("FindBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("QieCuoBtn"));

        // Builds the initial friend list; ChangeState also fills the MyIid label.
        ChangeState(FriendState, null);

        GlobalFunction.TweenOpenDlg(this);

        return true;
    }

    public override void Cleanup(U2D.ViewModel.Dlgs.Ctrls.Context.CtlContext ctx)
    {
        // Rows are disposed first, then the base cleanup runs.
        CleanFriends();
        base.Cleanup(ctx);
    }

    /// <summary>
    /// Alpha goes from 0 to 1 and vertical scale from 0.01 to 1 over 0.2 seconds. Each button
    /// starts off to the right at x = 960 plus its width and moves back to its own position. The
    /// three button tweens differ only in their last value: 0.4, 0.3 and 0.2.
    /// </summary>
    private void OpenTween()
    {
        GetComponent<UIPanel>().Refresh();
        UITweenUtil.TweenUIAlpha(this, new TweenParam<float>(0, 1, 0.2f));
        UITweenUtil.TweenUIScale(this, new TweenParam<Vector3>(new Vector3(1, 0.01f, 1), new Vector3(1, 1, 1), 0.2f));
        var messageBtn = GetCmdTarget<ImageButton>("MessageBtn");
        UITweenUtil.TweenUIPosition(messageBtn, new TweenParam<Vector2>(new Vector2(960 + messageBtn.Size.x, messageBtn.Pos.y), messageBtn.Pos, 0.2f, 0.4f));

        var findBtn = GetCmdTarget<ImageButton>("FindBtn");
        UITweenUtil.TweenUIPosition(findBtn, new TweenParam<Vector2>(new Vector2(960 + findBtn.Size.x, findBtn.Pos.y), findBtn.Pos, 0.2f, 0.3f));

        var qieCuoBtn = GetCmdTarget<ImageButton>("QieCuoBtn");
        UITweenUtil.TweenUIPosition(qieCuoBtn, new TweenParam<Vector2>(new Vector2(960 + qieCuoBtn.Size.x, qieCuoBtn.Pos.y), qieCuoBtn.Pos, 0.2f, 0.2f));
    }

    // 清除好友信息列表
    public void CleanFriends()
    {
        // 清除记录
        if (preobList != null
            && preobList.Length > 0)
        {
            // Each row is disposed and the array is dropped, so a hook firing later sees null;
            // HookRefreshQieCuoBtns checks for that.
            for (int i = 0; i < preobList.Length; i++)
            {
                var cmd = preobList[i];
                if (null != cmd)
                    cmd.Dispose();
            }
            preobList = null;
        }

        // The grid is repositioned after the rows are removed so it lays out what is left.
        var GridObj = GetCmdTarget("Panel/Grid");
        if (null != GridObj)
        {
	  	    var Grid = GridObj.GetComponent<UIGrid>();
	   		Grid.Reposition();
        }
    }

    // 显示好友列表
    public IEnumerator ShowFriends(FriendInfo friendInfo)
    {
        // Example: two ChangeState calls in one frame start versions 1 and 2; after the wait the
        // first sees showVersion 2 and stops, so only the second builds rows. The check is made
        // once, after the wait.
        int version = ++showVersion;
        yield return new WaitForEndOfFrame();
        if (version != showVersion)
            yield break;
        var Grid = GetCmdTarget("Panel/Grid");
        var Panel = GetCmdTarget("Panel");
        int i = 0;

        // 创建记录
        if (dlgState == FriendState)
        {
            // Sized to the friend count up front; entries are stored in slot i as they are built.
            var iidList = Singleton<FriendMgr>.Instance.GetFriendList();

            preobList = new CmdTarget[iidList.Count];
            foreach (var info in iidList)
            {
                // 防止创建过程中退出窗口
                if (!this.Visibled)
                    yield break;

                // The row is created under the friend's iid, so the "Panel/Grid/{iid}/..." paths
                // below and in SetPreobInfo find it.
                var ob = CreateCmdTarget(info.iid, "FriendInfo", Grid);
                ob.Visibled = true;

                var back = GetCmdTarget(string.Format("Panel/Grid/{0}/background", ob.name));
                // Makes dragging on a row background scroll the panel instead of being taken by
                // the row.
                back.AddComponent<UIDragPanelContents>().draggablePanel = Panel.GetComponent<UIDraggablePanel>();

                var apply = GetCmdTarget(string.Format("Panel/Grid/{0}/ApplyBtn", ob.name));
                // The renamed button is what SetPreobInfo looks up and binds by name, and
                // GetIidByParam later takes the iid from the text before the comma.
                apply.name = info.iid + ",ApplyBtn";
                UITweenUtil.AddButtonTween(apply);

                var del = GetCmdTarget(string.Format("Panel/Grid/{0}/DeleteBtn", ob.name));
                del.name = info.iid + ",DeleteBtn";
                UITweenUtil.AddButtonTween(del);

                var talk = GetCmdTarget(string.Format("Panel/Grid/{0}/TalkBtn", ob.name));
                talk.name = info.iid + ",TalkBtn";
                UITweenUtil.AddButtonTween(talk);

                var qieCuo = GetCmdTarget(string.Format("Panel/Grid/{0}/QieCuoBtn", ob.name));
                qieCuo.name = info.iid + ",QieCuoBtn";
                UITweenUtil.AddButtonTween(qieCuo);

                preobList[i] = ob;

                SetPreobInfo(ob, info);
                i++;
                // Rows are built hidden and only shown after the grid is laid out.
                ob.Visibled = false;
            }

		    // With hideInactive off, the grid still places the hidden rows, so each one already
		    // has its slot when it is shown.
		    Grid.GetComponent<UIGrid>().hideInactive = false;
			Grid.GetComponent<UIGrid>().Reposition();


            for (i = 0; i < preobList.Length; i++)
            {
                var ob = preobList[i];
                if (null != ob)
                {
                    ob.Visibled = true;
                }
            }
            // Resets the scroll position so the rebuilt list is shown from its start.
            Panel.GetComponent<UIDraggablePanel>().ResetPosition();
        }
        else
        {
            // With no search result, no row is built and the grid stays empty after CleanFriends.
            if (null == friendInfo)
                yield break;

            preobList = new CmdTarget[1];

            // Created without a name here, then renamed to the iid so the same path lookups work
            // as in the list branch.
            var ob = CreateCmdTarget("FriendInfo", Grid);
            ob.name = friendInfo.iid;
            ob.Visibled = true;

            var back = GetCmdTarget(string.Format("Panel/Grid/{0}/background", ob.name));
            back.AddComponent<UIDragPanelContents>().draggablePanel = Panel.GetComponent<UIDraggablePanel>();

            var apply = GetCmdTarget(string.Format("Panel/Grid/{0}/ApplyBtn", ob.name));
            apply.name = friendInfo.iid + ",ApplyBtn";
            UITweenUtil.AddButtonTween(apply);

            var del = GetCmdTarget(string.Format("Panel/Grid/{0}/DeleteBtn", ob.name));
            del.name = friendInfo.iid + ",DeleteBtn";
            UITweenUtil.AddButtonTween(del);

            var talk = GetCmdTarget(string.Format("Panel/Grid/{0}/TalkBtn", ob.name));
            talk.name = friendInfo.iid + ",TalkBtn";
            UITweenUtil.AddButtonTween(talk);

            var qieCuo = GetCmdTarget(string.Format("Panel/Grid/{0}/QieCuoBtn", ob.name));
            qieCuo.name = friendInfo.iid + ",QieCuoBtn";
            UITweenUtil.AddButtonTween(qieCuo);

            preobList[0] = ob;

            SetPreobInfo(ob, friendInfo);
        }
    }

    public void TryToChangeState(int state, FriendInfo info)
    {
        // Only a repeated request for the list is skipped; a find request always rebuilds, so a
        // new search result replaces the old row.
        if (state == dlgState && dlgState == FriendState)
            return;

        ChangeState(state, info);
    }

    public void ChangeState(int state, FriendInfo info)
    {
        dlgState = state;
        GetCmdTarget<Label>("MyIid").Text = string.Empty + Singleton<MeMgr>.Instance.GetMe().Iid;

        CleanFriends();

        // CleanFriends runs right away, but the new rows appear only after the coroutine's
        // end-of-frame wait.
        CmdTarget.StartCoroutine(ShowFriends(info));
    }

    public void ShowTip(string msg)
    {
        GlobalFunction.Prompt(msg, 1);
    }


    /// <summary>
    /// Relies on the row and its buttons already being named from info.iid, as ShowFriends does.
    /// </summary>
    private void SetPreobInfo(CmdTarget ob, FriendInfo info)
    {
        string path = string.Format("Panel/Grid/{0}/", info.iid);

        // 设置头像截取图片
        var img = GetCmdTarget<U2D.ViewModel.Dlgs.Ctrls.Sprite>(path + "PlayerImg ( Sprite )");
        img.OnSetUIAtlas(imgs.GetComponent<UIAtlas>());
        img.OnSetSprite(Singleton<GeneralMgr>.Instance.ChangePlayerIconName(info.icon));

        // 设置名字
        var n = GetCmdTarget<Label>(path + "Name");
        n.Text = info.name;

        // 设置ID
        var i = GetCmdTarget<Label>(path + "Iid");
        i.Text = info.iid;

        // 设置等级
        var l = GetCmdTarget<Label>(path + "Level");
        l.Text = "LV:" + info.level.ToString();

        // Someone already on the friend list gets delete, talk and challenge buttons; anyone else
        // gets only the add button.
        if (Singleton<FriendMgr>.Instance.IsMyFriend(info.iid) == true)
        {
            GetCmdTarget(path + info.iid + ",ApplyBtn").Visibled = false;
            GetCmdTarget(path + info.iid + ",DeleteBtn").Visibled = true;
            // The handler is bound on the row under the renamed button's name, so every row gets
            // its own binding for the same method.
            ob.AddMsg(UICtlMsg.BN_CLICKED, info.iid + ",DeleteBtn", OnDeleteFriend);

            GetCmdTarget(path + info.iid + ",TalkBtn").Visibled = true;
			ob.AddCoroutineMsg(UICtlMsg.BN_CLICKED, info.iid + ",TalkBtn", OnTalkFriend);

            GetCmdTarget(path + info.iid + ",QieCuoBtn").Visibled = true;
            ob.AddMsg(UICtlMsg.BN_CLICKED, info.iid + ",QieCuoBtn", OnQieCuoFriend);

            // Sends true or false to the challenge button depending on whether the friend's gid is
            // in the fight-score friend list; HookRefreshQieCuoBtns repeats this for every row.
            if (Singleton<FightScoreCombatMgr>.Instance.getFightScoreFriendList().Contains(info.gid))
            {
                SendMsg(string.Format("Panel/Grid/{0}/{0},QieCuoBtn", info.iid, info.iid), 120, true);
            }
            else
            {
                SendMsg(string.Format("Panel/Grid/{0}/{0},QieCuoBtn", info.iid, info.iid), 120, false);
            }
        }
        else
        {
            GetCmdTarget(path + info.iid + ",ApplyBtn").Visibled = true;
            ob.AddMsg(UICtlMsg.BN_CLICKED, info.iid + ",ApplyBtn", OnAddFriend);

            GetCmdTarget(path + info.iid + ",DeleteBtn").Visibled = false;

            GetCmdTarget(path + info.iid + ",TalkBtn").Visibled = false;

            // 该好友不好对决
            GetCmdTarget(path + info.iid + ",QieCuoBtn").Visibled = false;
        }
    }

    private IEnumerator OnEnterMessageDlg(object param, object paramEx)
    {
        if (isOpening)
            yield break;

        // isOpening is cleared only once the opening coroutine has finished.
        isOpening = true;

        yield return CmdTarget.StartCoroutine(MainDlg.CoroutineOpenDlg("MessageDlg"));

        isOpening = false;
    }


    /// <summary>
    /// After adding, the dialog switches to list mode; a find-mode view becomes the list, and an
    /// existing list is not rebuilt by this call.
    /// </summary>
    private CtlMsgObject OnAddFriend(object param, object paramEx)
    {
        var iid = GetIidByParam((string)param);
        if (null == iid)
            return null;

        Singleton<FriendMgr>.Instance.AddFriend(iid);
        TryToChangeState(FriendState, null);

        return null;
    }

    /// <summary>
    /// Stops unless the iid parses, the friend is known and CombatRoomMgr allows the fight. The
    /// dialog name is recorded before the dialog is cleaned up and the game enters the fight state,
    /// and only then is the invite sent.
    /// </summary>
    private CtlMsgObject OnPkFriend(object param, object paramEx)
    {
        var iid = GetIidByParam((string)param);
        if (null == iid)
            return null;

        var friend = Singleton<FriendMgr>.Instance.GetFriendInfoByIid(iid);
        if (null == friend)
            return null;

        string gid = friend.gid;

        // 检查玩家自己的状态
        var me = Singleton<MeMgr>.Instance.GetMe();
        if (Singleton<CombatRoomMgr>.Instance.CanStartPKCombat(me, gid) == false)
        {
            return null;
        }

        // 记下当前打开的战斗准备界面的名称
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat(name);

        // 关闭当前窗口
        base.Cleanup();

        // 转换到战斗状态下
        Singleton<GameMgr>.Instance.ChangeState(GameMgr.ScenesState.SS_FIGHT_STATE);

        // 发送组队战斗请求
        Singleton<CombatRoomMgr>.Instance.InviteJoinPKCombat(me, gid);

        return null;
    }

    private CtlMsgObject OnDeleteFriend(object param, object paramEx)
    {
        var iid = GetIidByParam((string)param);
        if (null == iid)
            return null;

        // The iid goes into a Hashtable because ShowCfmDlg passes that table to ConfirmToDelete on
        // confirmation.
        Hashtable table = new Hashtable();
        table["iid"] = iid;
        GlobalFunction.ShowCfmDlg("你确定要删除该好友吗？", ConfirmToDelete, table);

        return null;
    }

    /// <summary>
    /// Returns the text before the first comma, or null if there is none; "123,DeleteBtn" yields
    /// "123". A name containing no comma makes every handler here return without acting.
    /// </summary>
    private string GetIidByParam (string param)
    {
        var p = param.ToString();
        if (!p.Contains(","))
            return null;

        var targets = p.Split(',');
        string iid = targets[0];

        return iid;
    }

    public void ConfirmToDelete(Hashtable table)
    {
        // Only the FriendMgr call is made here; any list refresh is left to the dispatcher hooks.
        string iid = table["iid"].ToString();
        Singleton<FriendMgr>.Instance.DeleteFriend(iid);
    }

    private IEnumerator OnTalkFriend(object param, object paramEx)
    {
        var iid = GetIidByParam((string)param);

		if (null == iid)
			yield break;

        // Waits until FriendTalkDlg is loaded before showing it and passing the iid to its
        // SetTalkInfo.
        yield return CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("FriendTalkDlg"));
        DlgMgr.SendMsg("FriendTalkDlg", null, UICtlMsg.CM_SET_VISIBLED, true);
        DlgMgr.SendMsg("FriendTalkDlg", null, UICtlMsg.CM_CALL_METHOD, "SetTalkInfo", iid);
    }

    public CtlMsgObject OnQieCuoFriend(object param, object paramEx)
    {
        var iid = GetIidByParam((string)param);
        if (null == iid)
            return null;

        var friend = Singleton<FriendMgr>.Instance.GetFriendInfoByIid(iid);
        if (null == friend)
            return null;

		// Challenges only when FightScoreCombatMgr allows it; the dialog name is recorded before
		// the challenge is sent by gid.
		if (Singleton<FightScoreCombatMgr>.Instance.CanEnterFriendFightScoreCombat(friend) == false)
        { 
			return null;	
		}

        // 记下当前打开的战斗准备界面的名称
        Singleton<CombatRoomMgr>.Instance.SetDlgNameBeforeCombat(name);

		Singleton<FightScoreCombatMgr>.Instance.ChallengeFriend(friend.gid);

		return null;
    }

    private IEnumerator onFindFriendDlg(object param, object paramEx)
    {
        // Loads FindFriendDlg before making it visible and calling its SetInfo with null.
        yield return CmdTarget.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("FindFriendDlg"));
        DlgMgr.SendMsg("FindFriendDlg", null, UICtlMsg.CM_SET_VISIBLED, true);
        DlgMgr.SendMsg("FindFriendDlg", null, UICtlMsg.CM_CALL_METHOD, "SetInfo", null);
    }

    /// <summary>
    /// Switches to find mode with a single row for info; since TryToChangeState never skips find
    /// mode, each call replaces the shown row.
    /// </summary>
    public void ShowFindFriend(FriendInfo info)
    {
        TryToChangeState(FindFriendState, info);
    }

    public void HookRefreshFriendList(int msgNo)
    {
        // Hidden dialogs ignore list changes, and find mode keeps its single row; visible list
        // mode rebuilds from FriendMgr.
        if (!Visibled)
            return;

        if (dlgState == FriendState)
            ChangeState(dlgState, null);
    }
    public CtlMsgObject OnEnterFightScoreCombatDlg(object param, object paramEx)
    {
        Singleton<FightScoreCombatMgr>.Instance.OpenFightScoreCombatDlg();

        return null;
    }

    public void HookRefreshQieCuoBtns(int msgNo)
    {
        if (!Visibled)
            return;

        if (dlgState == FriendState)
        {
            var fightScoreFriend = Singleton<FightScoreCombatMgr>.Instance.getFightScoreFriendList();

            // preobList is null until ShowFriends fills it, and an interrupted fill leaves null
            // slots.
            if (null == preobList)
                return;
            for (int i = 0; i < preobList.Length; i++)
            {
                var _preobList = preobList[i];
                if (null == _preobList)
                    continue;
                // The row name is the friend's iid, as ShowFriends set it, so it can be used to
                // look up FriendInfo and build the button path.
                var iid = _preobList.name;
                var _friendInfo = Singleton<FriendMgr>.Instance.GetFriendInfoByIid(iid);
                // Rows whose friend is no longer known to FriendMgr are skipped and keep their
                // last challenge state.
                if (null == _friendInfo)
                    continue;

                if (fightScoreFriend.Contains(_friendInfo.gid))
                {
                    SendMsg(string.Format("Panel/Grid/{0}/{0},QieCuoBtn", iid, iid), 120, true);
                }
                else
                {
                    SendMsg(string.Format("Panel/Grid/{0}/{0},QieCuoBtn", iid, iid), 120, false);
                }
            }
        }
    }
}
