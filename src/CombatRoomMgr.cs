/*
 * Manages one combat room at a time, from the start request to the end-of-game result.
 * TryToStartCombat throttles and validates a request and sends it to the server. When the server
 * confirms, OnMsgStartCombat runs CoroutineStartCombat: it waits for CombatMgr, builds the room
 * class for the combat mode, downloads any resources batched through RegisterLoaderContext, and
 * starts the room. Rune switches and skill use are forwarded to that room. The end result arrives
 * through OnMsgEndGame, or through the GetCombatResult retry chain that falls back to
 * ForceEndGame; both pass a Hashtable to room.SendEndGame. The loading dialog keyed
 * "CombatRoomMgr" is shown on request and hidden on each success or failure path.
 */
using U2D.Communication;
using U2D.DesignPattern;
using U2D.LoadRes;
using U2D.LoadRes.Context;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Util;
using U2D.ViewModel.ViewMgrs;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton manager that keeps the current room, the start guard, the pending resource batch and
/// the result-retry timer.
/// </summary>
public class CombatRoomMgr : BaseMgrSingleton<CombatRoomMgr>
{
    /// <summary>
    /// Null outside combat; most handlers return early when it is null.
    /// </summary>
    private BaseCombatRoom room = null;

    /// <summary>
    /// Dialog that DealWithAfterStartCombat and BackToDlgBeforeCombat act on; set by
    /// SetDlgNameBeforeCombat and reset to MainLoginDlg by Init, Dispose and CfmJoinPk.
    /// </summary>
    private string dlgNameBeforeEnterCombat = "MainLoginDlg";

    /// <summary>
    /// Number of GetCombatResult calls since the last ClearGetcombatResultTimer; the third call
    /// gives up.
    /// </summary>
    private int getReusltTimes = 0;
    /// <summary>
    /// Starts at -1, meaning no timer has been set.
    /// </summary>
    private long getResultTimerId = -1;

    /// <summary>
    /// Serializes CoroutineStartCombat, so a second start message waits until the first has
    /// finished or failed.
    /// </summary>
    private bool isExeStartCombat = false;
    /// <summary>
    /// Time of the last accepted TryToStartCombat call; -1 lets the first call pass the throttle.
    /// </summary>
    private long lastStartCombatTime = -1;

    /// <summary>
    /// True from OnMsgAutoFightBonus until CoroutineGameOver has the bonus dialog open.
    /// </summary>
    private bool isInAutoFight = false;

    /// <summary>
    /// Created on demand by RegisterLoaderContext, then downloaded and set back to null by
    /// CoroutineStartCombat.
    /// </summary>
    private XmlBatchLoadContext batchContext = null;

    public override void Init()
    {
        dlgNameBeforeEnterCombat = "MainLoginDlg";
		// Every id registered here is unregistered in Dispose. The new delegates there compare
		// equal because they wrap the same method on the same instance.
		MessageDispatcher.RegisterCallback(10118, new MessageDispatcher.MessageExecutor(OnMsgEndGame));
        MessageDispatcher.RegisterCallback(10158, new MessageDispatcher.MessageExecutor(OnMsgCombatSwitchRune));
        MessageDispatcher.RegisterCallback(10160, new MessageDispatcher.MessageExecutor(OnMsgCombatUseSkill));
		MessageDispatcher.RegisterCallback(10178, new MessageDispatcher.MessageExecutor(OnMsgStartCombat));
		MessageDispatcher.RegisterCallback(10224, new MessageDispatcher.MessageExecutor(OnMsgInviteJoinPk));
		MessageDispatcher.RegisterCallback(10226, new MessageDispatcher.MessageExecutor(OnMsgForceEndPk));
		MessageDispatcher.RegisterCallback(10256, new MessageDispatcher.MessageExecutor(OnMsgAutoFightBonus));
        MessageDispatcher.RegisterCallback(10334, new MessageDispatcher.MessageExecutor(OnMsgAutoFightFail));
        MessageDispatcher.RegisterCallback(10332, new MessageDispatcher.MessageExecutor(OnMsgStartCombatFail));

        // These trap event names are the ones fired by TryToStartCombat and OnMsgEndGame.
        TrapUtil.RegisterBeobserve("OnBegin");
        TrapUtil.RegisterBeobserve("OnCompleted");
        TrapUtil.RegisterBeobserve("OnFailed");
    }

    public override void Dispose()
    {
		MessageDispatcher.UnregisterCallback(10118, new MessageDispatcher.MessageExecutor(OnMsgEndGame));
        MessageDispatcher.UnregisterCallback(10158, new MessageDispatcher.MessageExecutor(OnMsgCombatSwitchRune));
        MessageDispatcher.UnregisterCallback(10160, new MessageDispatcher.MessageExecutor(OnMsgCombatUseSkill));
		MessageDispatcher.UnregisterCallback(10178, new MessageDispatcher.MessageExecutor(OnMsgStartCombat));
		MessageDispatcher.UnregisterCallback(10224, new MessageDispatcher.MessageExecutor(OnMsgInviteJoinPk));
		MessageDispatcher.UnregisterCallback(10226, new MessageDispatcher.MessageExecutor(OnMsgForceEndPk));
		MessageDispatcher.UnregisterCallback(10256, new MessageDispatcher.MessageExecutor(OnMsgAutoFightBonus));
        MessageDispatcher.UnregisterCallback(10334, new MessageDispatcher.MessageExecutor(OnMsgAutoFightFail));
        MessageDispatcher.UnregisterCallback(10332, new MessageDispatcher.MessageExecutor(OnMsgStartCombatFail));

        // Ends a running room first so that its Dispose runs before the state is reset.
        if (room != null)
        {
            this.EndGame();
        }
         dlgNameBeforeEnterCombat = "MainLoginDlg";
         isExeStartCombat = false;
         // Hides the loading dialog in case a start request was still waiting for the server.
         GlobalFunction.HideLoadingDlg("CombatRoomMgr");
        base.Dispose();    
    }

    /// <summary>
    /// Reports true to the base singleton's re-initialization check.
    /// </summary>
    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }

    public BaseCombatRoom GetRoom()
    {
        return room;
    }

    /// <summary>
    /// Picks a validator by combatType; for example, type 2 goes to CanStartDjwsCombat. Types 13 to
    /// 15 pass without checks, and any unlisted type prompts the player and returns false.
    /// </summary>
    private bool CanStartCombat( SgmrzPlayer player, CombatParaImpl para)
    {
        switch (para.combatType)
        {
            case 2:
                return this.CanStartDjwsCombat(player, para);
            case 8:
                return this.CanStartYzzCombat(player, para);
			case 1:
				return this.CanStartPKCombat(player, para.gid);
            case 9:
                return this.CanStartMiBaoCombat(player, para);
            case 11:
                return this.CanStartFightScoreCombat(player, para);
            case 10:
                return this.CanStartJDZHCombat(player, para);
            case 12:
                return this.CanStartLHLSCombat(player, para);
            case 13:
            case 14:
            case 15:
                return true;
			default:
				break;
        }
        GlobalFunction.Prompt("错误的战斗类型。", 1);
        return false;
    }

    private bool CanStartJDZHCombat(SgmrzPlayer player, CombatParaImpl para)
    {
        return true;
    }

    private bool CanStartLHLSCombat(SgmrzPlayer player, CombatParaImpl para)
    {
        // The floor key is dungeonId / 10 with integer division, so dungeonId 37 reads the "con"
        // value of floor 3 and compares the player's Con with it.
        int floorCon = ActivityMgr.Instance.GetLhlsAttrib(para.dungeonId / 10, "con");
        int myCon = player.GetFCon().Con;
        if (myCon < floorCon)
        {
            GlobalFunction.Prompt("体力不足，无法进入战斗。", 2);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds a progress check to the Djws checks: with player.DungeonId 11, dungeonId 11 passes and
    /// dungeonId 12 is refused.
    /// </summary>
    public bool CanStartAutoCombat(SgmrzPlayer player, CombatParaImpl para)
    {
        if (!CanStartDjwsCombat(player, para))
        {
            return false;
        }

        int fightLevel = para.dungeonId;
        int hasFinishedLevel = player.DungeonId;
        if (fightLevel > hasFinishedLevel)
        {
            GlobalFunction.Prompt("挑战胜利才能自动战斗",1);
            return false;
        }
        return true;
    }

	public bool CanStartDjwsCombat( SgmrzPlayer player, CombatParaImpl para)
	{
        // Refuses the combat once the book count has reached the player's MaterialCapacity.
        if (BookMgr.Instance.GetBookNum() >= MeMgr.Instance.GetMe().MaterialCapacity)
        {
			GlobalFunction.Prompt("你军营中的经验书数量已满，不能进入战斗", 1);
			return false;
		}

        // The general limit applies only to dungeons whose id is a multiple of 5 (such as 10 or
        // 15), and only once 100 or more generals are held.
        if ( para.dungeonId % 5 == 0 && 100 <= GeneralMgr.Instance.GetGeneralNum())
        {
			GlobalFunction.Prompt("您的武将已达到最大限制，请先整理军营中的武将", 1);
			return false;
		}

        // The config key is "2" followed by the dungeon id, so dungeonId 15 reads record "215". A
        // missing record or missing needCon entry makes these lines throw instead of returning
        // false.
        Hashtable result = DugeonConfigMgr.Instance.readCongfigInfo(2.ToString() + para.dungeonId);
        int needCon = int.Parse(result["needCon"].ToString());
        if (player.GetFCon().Con < needCon)
        {
            GlobalFunction.Prompt("体力不足，无法进入战斗。", 1);
            return false;
        }
        return true;
    }

	public bool CanStartYzzCombat( SgmrzPlayer player, CombatParaImpl para)
    {
        return true;
	}

    public bool CanStartMiBaoCombat(SgmrzPlayer player, CombatParaImpl para)
    {
        return true;
    }

    public bool CanStartFightScoreCombat(SgmrzPlayer player, CombatParaImpl para)
    {
        return true;
    }
	
	public bool CanStartPKCombat(SgmrzPlayer player, string gid)
	{
		// Both the player and the invited friend need level 30. The friend is checked only when
		// FriendMgr knows the gid, so an unknown gid passes.
		if (player.Level < 30)
		{
			GlobalFunction.Prompt(string.Format("{0}级以上才能参加PK战斗。", 30), 1);
			return false;
		}

		FriendInfo friendInfo = FriendMgr.Instance.GetFriendInfoByGid(gid);
		if( friendInfo != null && friendInfo.level < 30)
        {
			GlobalFunction.Prompt(string.Format("{0}的等级小于{1}级，无法参加PK战斗。", friendInfo.name, 30), 1);
			return false;
		}		

		return true;
	}

	/// <summary>
	/// Sends only the gid with message 10155.
	/// </summary>
	public void InviteJoinPKCombat(SgmrzPlayer player, String gid)
	{
        //1：邀请玩家参加PK战斗
        CommunicateMgr.Instance.SendMessage(10155, gid);
	}
	
    public void TryToStartCombat(CombatParaImpl para)
    {
        TryToStartCombat(para, false);
    }

    /// <summary>
    /// 进入战斗分发函数
    /// </summary>
    public void TryToStartCombat(CombatParaImpl para, bool isAutoFight)
    {
        // Rejects a call when now - 2 < lastStartCombatTime. With last = 100, now = 101 is
        // rejected (99 < 100) and now = 102 is accepted. The time is stored before the later
        // checks, so a request refused by validation still starts a new window.
        long now = GlobalFunction.GetTime();
        if ((now - 2) < lastStartCombatTime)
        {
            GlobalFunction.Prompt("战斗正在加载中，请稍后。", 2);
            return;
        }

        lastStartCombatTime = now;

        SgmrzPlayer player = MeMgr.Instance.GetMe();
        // Refuses while the player is still marked as in combat, so that an unfinished earlier
        // combat is not overlapped.
        if (player.IsInCombat())
        {
            GlobalFunction.Prompt("已经在战斗中，或者旧战斗没有处理，稍后重试。", 1);
            return;
        }

        if (!this.CanStartCombat(player, para))
        {
            return;
        }

        string str = "发送 CMD_START_COMBAT_CODE,";                                                                           //Debug 输出
        str += "combatType : " + para.combatType;                                                                             //Debug 输出
        str += "dungeonLevel : " + para.dungeonId;                                                                            //Debug 输出
        LogManager.Instance.Log(str);                                                                                         //Debug 输出

        // This dialog is hidden by DealWithAfterStartCombat, OnMsgStartCombatFail,
        // OnMsgAutoFightFail, OnMsgAutoFightBonus or the CoroutineStartCombat failure paths.
        GlobalFunction.ShowLoadingDlg("CombatRoomMgr");
        // An auto-fight sends only the dungeon id with 10191 and fires no OnBegin trap; a normal
        // start sends the whole para with 10025.
        if ( isAutoFight)
        {
            CommunicateMgr.Instance.SendMessage(10191, para.dungeonId);
        }
        else
        {
            //2: 进入战斗
            CommunicateMgr.Instance.SendMessage(10025, para);
            // Type 8 uses the bare type as its trap label; other types use "type_dungeon", such as
            // "2_15". OnMsgEndGame builds the same labels.
            if ( 8 == para.combatType)
            {
                TrapUtil.Trap("OnBegin", para.combatType.ToString());
            }
            else
            {
                TrapUtil.Trap("OnBegin", string.Format("{0}_{1}", para.combatType, para.dungeonId));
            }
        }
    }

    /// <summary>
    /// Returns true while the book count is below capacity; otherwise it shows the clear-camp
    /// confirmation and returns false.
    /// </summary>
    public bool IsNeedToAddMaterialCapacity()
    {
        int curNum = BookMgr.Instance.GetBookNum();
        if (curNum < MeMgr.Instance.GetMe().MaterialCapacity)
        {
            return true;
        }

        CfmClearCamp();
        return false;
    }

    public void CfmClearCamp()
    {
        string tip = "军营已满，无法进入战斗。可以去军营扩大经验书包裹，或者使用经验书强化武将。";
        // When the player confirms, CfmClear runs with this empty table.
        GlobalFunction.ShowCfmDlg(tip, CfmClear, new Hashtable());
    }

    public void CfmClear(Hashtable table)
    {
        U2DHelper.Instance.StartCoroutine(DoQuickEnterCamp());

    }

    IEnumerator DoQuickEnterCamp()
    {
        // Waits until GeneralListDlg has opened. EnterCombatDlg then gets message 2 only if it
        // answers true to message 4.
        yield return U2DHelper.Instance.StartCoroutine(MainDlg.CoroutineOpenDlg("GeneralListDlg"));
        if (DlgMgr.SendMsg("EnterCombatDlg", null, 4).GetValue<bool>())
        {
            DlgMgr.SendMsg("EnterCombatDlg", null, 2);
        }
    }

	public void OnMsgStartCombat( Channel channel, int msgNo, params object[] args)
	{
        // Runs as a coroutine because building the room waits across frames.
        U2DHelper.Instance.StartCoroutine(CoroutineStartCombat(channel, msgNo, args));
	}

    private IEnumerator CoroutineStartCombat(Channel channel, int msgNo, params object[] args)
    {
        // Waits one frame per loop while an earlier start is still in progress.
        while ( this.isExeStartCombat )
        {
            yield return 0;
        }
        this.isExeStartCombat = true;
        // Stops a result-retry chain left over from a previous combat.
        ClearGetcombatResultTimer();

        GameMgr.Instance.ChangeState(GameMgr.ScenesState.SS_FIGHT_STATE);

        // Creates CombatMgr if needed and waits until it reports IsCreated, then prepares it and
        // waits for IsReadyForCombat.
        if (!CombatMgr.Instance.IsCreated)
        {
            CombatMgr.Instance.Create();
        }
        while (!CombatMgr.Instance.IsCreated)
        {
            yield return 0;
        }

        CombatMgr.Instance.DealBeforeCreateNewCombat();
        while ( !CombatMgr.Instance.IsReadyForCombat)
        {
            yield return 0;
        }
        // 构造 room 

        CombatImpl info = (CombatImpl)args[0];
        // The mode decides the room class and matches the types accepted by CanStartCombat. Modes
        // 13 to 15 overwrite info.seed with 1 before the room receives info, and a mode outside
        // this list assigns no room.
        int combatMode = info.combatMode;
        int dungeonId = info.dungeonId;
        switch ( combatMode )
        {
            case 1:
                this.room = new PkCombat(-1);
                break;
            case 2:
				this.room = new DjwsDungeon(-1);
                break;
			case 8:
				this.room = new YzzDungeon(-1);
				break;
            case 9:
                this.room = new MiBaoDungeon(-1);
                break;
            case 11:
                this.room = new ZjqcDungeon(-1);
                break;
            case 10:
                this.room = new JiangDongZhiHu(-1);
                break;
            case 12:
                this.room = new LinHuaiLuSu(-1);
                break;
            case 13:
                info.seed = 1;
                this.room = new GuideCombat1(-1);
                break;
            case 14:
                info.seed = 1;
                this.room = new GuideCombat2(-1);
                break;
            case 15:
                info.seed = 1;
                this.room = new GuideCombat3(-1);
                break;
        }
        // Without a room, returns to the earlier dialog, which also clears isExeStartCombat, and
        // hides the loading dialog.
        if ( null == this.room )
        {
            this.BackToDlgBeforeCombat();
            this.isExeStartCombat = false;
            GlobalFunction.HideLoadingDlg("CombatRoomMgr");
            yield break;
        }

        //0:开始本地模拟
        string configRecordName = combatMode.ToString() + dungeonId.ToString();
        // The key is the mode followed by the dungeon id; for example, mode 2 with dungeon 15
        // gives "215". A missing record becomes an empty table, so Init still receives the server
        // info under "infoFromServer".
        Hashtable combatInfo = DugeonConfigMgr.Instance.readCongfigInfo(configRecordName);
        if (null == combatInfo)
        {
            combatInfo = new Hashtable();
        }
        combatInfo["infoFromServer"] = info;
        // If Init fails, the room is disposed and the client backs out. BackToDlgBeforeCombat
        // releases isExeStartCombat.
        if (!this.room.Init(combatInfo))
        {
            this.room.Dispose();
            this.BackToDlgBeforeCombat();
            GlobalFunction.HideLoadingDlg("CombatRoomMgr");
            yield break;
        }
        // Tells FightDlg to load the skill resources of this room before the batch download.
        DlgMgr.SendMsg("FightDlg", string.Empty, 26, "LoadSkillRes", this.room);

        // Resources registered since the last start are downloaded together with the two combat
        // sounds; only the first context of each audio array is added. The batch is cleared
        // afterwards so the next registration starts a new one.
        if (this.batchContext != null)
        {
            ILoadContext[] cc = AudioClipUtil.GetAuidoLoadContext("start-combat", AudioType.WAV);
            this.batchContext.Add(cc[0]);
            cc = AudioClipUtil.GetAuidoLoadContext("rune-reset", AudioType.WAV);
            this.batchContext.Add(cc[0]);
            yield return U2DHelper.Instance.StartCoroutine(LoadResMgr.Instance.CoroutineRequestDownload(this.batchContext));
            this.batchContext = null;
        }

        // DealWithAfterStartCombat releases isExeStartCombat, so this order lets a queued start
        // run only after this one has finished.
        this.room.StartCombat();
        this.DealWithAfterStartCombat();
    }

    public void DealWithAfterStartCombat()
    {
        // Sends message 2 to the dialog shown before combat, substituting MiBaoCombatDlg for
        // MiBaoDlg, then restores UI visibility and sends message 3 to the player info dialog.
        GuideMgr.Instance.ResetOperRoundWhenStartCombat();
        //1:打开战斗对话框
        if (this.dlgNameBeforeEnterCombat.Equals("MiBaoDlg"))
        {
            DlgMgr.SendMsg("MiBaoCombatDlg", null, 2);
        }
        else
        {
            DlgMgr.SendMsg(this.dlgNameBeforeEnterCombat, null, 2);
        }
        GameMgr.Instance.SetUIVisible();
        //2:打开战斗相关的界面
        DlgMgr.SendMsg("CombatPlayerInfoDlg", null, 3, true);

        GlobalFunction.HideLoadingDlg("CombatRoomMgr");


        // Releasing the guard lets a waiting CoroutineStartCombat continue.
        this.isExeStartCombat = false;

        SoundMgr.Instance.PlaySound("start-combat");
    }

    public XmlBatchLoadContext RegisterLoaderContext(ILoadContext ctx)
    {
        if ( null == this.batchContext)
        {
            // The version is parsed from the same basePath string; TryParse leaves 0 when that
            // string is not numeric.
            int version = 0;
            int.TryParse(U2dLoadResCache.Instance.GetResource<string>("basePath"), out version);
            this.batchContext = new XmlBatchLoadContext(U2dLoadResCache.Instance.GetResource<string>("basePath"), version);
        }
        // Later calls add to the same batch until CoroutineStartCombat consumes it.
        this.batchContext.Add(ctx);
        return this.batchContext;
    }

	public void OnMsgCombatSwitchRune( Channel channel, int msgNo, params object[] args)
	{
        if ( null == this.room )
        {
            return;
        }
        // The server sends the player id and two positions as boxed ints in this order; the
        // message is ignored when no room exists.
        int playerId = (int)args[0];
        int pos1 = (int)args[1];
        int pos2 = (int)args[2];
        this.room.SwitchRune(playerId, pos1, pos2);
	}

	public void OnMsgCombatUseSkill( Channel channel, int msgNo, params object[] args)
	{
        if ( null == this.room )
        {
            return;
        }
        int playerId = (int)args[0];
        int generalId = (int)args[1];
        int skillPos = (int)args[2];
        // Same pattern as the rune switch, with the rune indexes as an int array in args[3].
        int[] runeIndexs = (int[])args[3];
        this.room.UseSkill( playerId, generalId, skillPos, runeIndexs);
    }
	
    /// <summary>
    /// 自动或手动结束战斗都用这个接口
    /// </summary>
	public void EndGame()
	{
        // Disposes the room and clears the field; with no room it only assigns null.
        if ( null != room )
        {
            this.room.Dispose();
        }
		this.room = null;
    }
	

	private void OnMsgEndGame(Channel channel, int msgNo, params object[] args)
	{
         // Hides the loading dialog first, so that it closes even when there is no room.
         GlobalFunction.HideLoadingDlg("CombatRoomMgr");
		string logInfo = "收到服务器MsgEndCombat消息";
		LogManager.Instance.Log( logInfo);		

		if ( null == this.room )
		{
			LogManager.Instance.LogWarning("收到服务器发送的战斗结束消息，但是客户端战斗对象已经不在了。");
			return;
		}


        // The flag means an earlier end message was already handled, so a duplicate only stops the
        // retry timer.
        if (this.room.GetGetReusltFlag())
        {
			ClearGetcombatResultTimer();
			return;
		}


		LogManager.Instance.LogWarning("客户端处理战斗结束相关显示信息。");
        // The flag is set before anything else, so a duplicate message or a pending
        // GetCombatResult call stops early.
        this.room.SetGetReusltFlag(true);
        ClearGetcombatResultTimer();
		CommunicateMgr.Instance.SendMessage(10195, this.room.Id);

        GuideMgr.Instance.RemoveCurGuideUseSkillType();
        GuideMgr.Instance.RemoveGuideUseRuneSkill();

        // A value of -1 means no refresh message was registered.
        int refreshPos = this.room.GetRegisterRefreshPos();
        if (refreshPos != -1)
        {
            ReLoginMgr.Instance.UnReginsterRefreshMsg(refreshPos);
        }
    


        // When the server result differs from the client's, the winner is recorded in the operator
        // log.
        int result = (int)args[0];
        if (result != this.room.GetClientCombatResult())
        {
            this.room.GetFCombatOperatorLog().RecordGameOver(this.room.GetWinerId());
        }
        
        // -1 fires OnFailed, with "flee" when the winner id is 0 and "lose" otherwise. 1 fires
        // OnCompleted. Any other value fires no trap.
        if (result == -1)
        {
            if (this.room.GetWinerId() == 0)
            {
                if (this.room.GetCombatType() == 8)
                {
                    TrapUtil.Trap("OnFailed", this.room.GetCombatType().ToString(), "flee");
                }
                else
                {
                    TrapUtil.Trap("OnFailed", string.Format("{0}_{1}", this.room.GetCombatType(), this.room.GetDungeonLevel()), "flee");
                }
            }
            else
            {
                if (this.room.GetCombatType() == 8)
                {
                    TrapUtil.Trap("OnFailed", this.room.GetCombatType().ToString(), "lose");
                }
                else
                {
                    TrapUtil.Trap("OnFailed", string.Format("{0}_{1}", this.room.GetCombatType(), this.room.GetDungeonLevel()), "lose");
                }
            }
        }
        else if (result == 1)
        {
            if (this.room.GetCombatType() == 8)
            {
                TrapUtil.Trap("OnCompleted", this.room.GetCombatType().ToString());
            }
            else
            {
                TrapUtil.Trap("OnCompleted", string.Format("{0}_{1}", this.room.GetCombatType(), this.room.GetDungeonLevel()));
            }
        }

		// The message carries the bonus in args[1] and the tips string in args[2].
		BonusImpl bonusInfo = (BonusImpl)args[1];
        string tips = (string)args[2];

        Hashtable table = new Hashtable();
        table["result"] = result;
        table["bonusInfo"] = bonusInfo;
        table["combatType"] = this.room.GetCombatType();
        table["tips"] = tips;
        table["dungeonLevel"] = this.room.GetDungeonLevel();
        table["cleanFightDlg"] = true;
        // The score dialog is shown only for a type 2 win.
        if (this.room.GetCombatType() == 2 && result == 1)
        {
            table["showScoreDlg"] = true;
        }
        else
        {
            table["showScoreDlg"] = false;
        }

        // bonusMsg is added only when the bonus has showMsg equal to 1 and the room's combat info
        // contains a "msg" entry.
        if (bonusInfo.hasShowMsg() && bonusInfo.showMsg == 1 )
        {
            object bonusMsg = this.room.ReadCombatInfo("msg");
            if (null != bonusMsg)
            {
                table["bonusMsg"] = bonusMsg;
            }
        }
        this.room.SendEndGame( table);
	}

    public void ForceEndGame(bool showCombatBonusDlg, int ret)
    {
        // Ends the game without a server result: no bonus and no tips, and the caller decides
        // whether to show the bonus dialog. It needs a non-null room.
        ClearGetcombatResultTimer();
        Hashtable table = new Hashtable();
        table["result"] = ret;
        table["bonusInfo"] = null;
        table["combatType"] = this.room.GetCombatType();
        table["showCombatBonusDlg"] = showCombatBonusDlg;
        table["dungeonLevel"] = this.room.GetDungeonLevel();
        table["cleanFightDlg"] = true;
        table["showScoreDlg"] = false;
        this.room.SendEndGame( table);
    }

	public void SwithRune(int pos1, int pos2)
    {
        if (null == this.room)
        {
            return;
        }
        // Uses the id of the player whose turn it is, whereas UseSkill uses the local combat
        // player id.
        this.room.SwitchRune(this.room.GetCurId(), pos1, pos2);
    }

	public void UseSkill(int generalId, int skillPos, int[] runeIndexs)
	{
        if (null == this.room)
        {
            return;
        }
        this.room.UseSkill(this.GetMyCombatPlayerId(), generalId, skillPos, runeIndexs);
    }

	public void DoFlee()
	{
        // Ends the room with 0; it needs a non-null room.
        this.room.EndGame(0);
	}

	public void OnMsgInviteJoinPk( Channel channel, int msgNo, params object[] args)
	{
        // The invitation carries the inviter's name and gid; the gid travels in the confirm table
        // to CfmJoinPk.
        string name = (string)args[0];
        string gid = (string)args[1];
		//1：收到此消息
		string tip = string.Format("{0}想邀请你一起参加PK战斗。你确认参加该战斗吗？", name);
        Hashtable table = new Hashtable();
        table["gid"] = gid;
        GlobalFunction.ShowCfmDlg(tip, CfmJoinPk, table);
	}

    public void CfmJoinPk(Hashtable table)
    {
        string gid = (string)table["gid"];
        //2 : 自动进入战斗
        this.dlgNameBeforeEnterCombat = "MainLoginDlg";
        GameMgr.Instance.ChangeState(GameMgr.ScenesState.SS_FIGHT_STATE);
        CombatParaImpl para = new CombatParaImpl();
        para.combatType = 1;
        para.gid = gid;
        this.TryToStartCombat(para);
    }

	public void OnMsgForceEndPk( Channel channel, int msgNo, params object[] args)
	{
	}

    public void OnMsgAutoFightBonus(Channel channel, int msgNo, params object[] args)
    {
        // The flag is set before the in-combat check, so it stays true when this handler returns
        // early.
        this.isInAutoFight = true;
        GlobalFunction.HideLoadingDlg("CombatRoomMgr");
        SgmrzPlayer player = MeMgr.Instance.GetMe();
        if (player.IsInCombat())
        {
            return;
        }


        // Builds a win result for combat type 2 that leaves the fight dialog in place and shows no
        // score dialog.
        int result = 1;

        int dungeonId = (int)args[0];
        BonusImpl bonus = (BonusImpl)args[1];
        Hashtable table = new Hashtable();
        table["result"] = result;
        table["bonusInfo"] = bonus;
        table["combatType"] = 2;
        table["dungeonLevel"] = dungeonId;
        table["cleanFightDlg"] = false;
        table["showScoreDlg"] = false;
        U2DHelper.Instance.StartCoroutine(this.CoroutineGameOver(table));
    }

    public IEnumerator CoroutineGameOver(Hashtable table)
    {
        // Opens CombatBonusDlg only when it answers false to message 4, then passes the table
        // through SetCombatResult and clears isInAutoFight.
        if ( !DlgMgr.SendMsg("CombatBonusDlg", null, 4).GetValue<bool>())
        {
            yield return U2DHelper.Instance.StartCoroutine(LoadUtil.CoroutineTryOpenDlg("CombatBonusDlg", string.Empty));
        }

        this.isInAutoFight = false;
        DlgMgr.SendMsg("CombatBonusDlg", null, 26, "SetCombatResult", table);
    }

    public void SetDlgNameBeforeCombat(string dlgName)
    {
        this.dlgNameBeforeEnterCombat = dlgName;
    }

    public string GetDlgNameBeforeEnterCombat()
    {
        return this.dlgNameBeforeEnterCombat;
    }

    public void BackToDlgBeforeCombat()
    {
        // The synchronous variant also closes FightDlg, releases isExeStartCombat and notifies
        // ShowRuneMgr; the coroutine variant below only changes state and waits for the dialog to
        // open.
        GameMgr.Instance.ChangeState(GameMgr.ScenesState.SS_NORMAL_STATE);
        MainDlg.ClearCurShowDlg();
        MainDlg.OpenDlg(dlgNameBeforeEnterCombat);
        DlgMgr.SendMsg("FightDlg", null, 2);
        this.isExeStartCombat = false;
        ShowRuneMgr.Instance.GameOver();
        GameMgr.Instance.SetUIVisible();
    }

    public IEnumerator CoroutineBackToDlgBeforeCombat()
    {
        GameMgr.Instance.ChangeState(GameMgr.ScenesState.SS_NORMAL_STATE);
        MainDlg.ClearCurShowDlg();
        yield return U2DHelper.Instance.StartCoroutine(MainDlg.CoroutineOpenDlg(dlgNameBeforeEnterCombat));
    }

	public bool IsMyRound()
	{
        // Returns false without a room or when the local combat player id is 0, and otherwise
        // compares the local id with the id of the player whose turn it is.
        if ( null == this.room )
        {
            return false;
        }
		int curId = this.room.GetCurId();
		int myPlayerId = this.GetMyCombatPlayerId();
        if ( myPlayerId == 0 )
        {
            return false;
        }
		return (curId == myPlayerId);
	}

	public bool IsMyAttack { get; set; }
	

	public int GetMyCombatPlayerId()
	{
        // 0 stands for no room or no combat player, and IsMyRound treats it that way.
        if ( null == room )
        {
            return 0;
        }
		SgmrzCombatPlayer player = room.GetCombatPlayer();
        if (null == player )
        {
            return 0;
        }
        return player.Id;
	}

    public void SetGetCombatResultTimer()
    {
        // Does nothing without a room; GetCombatResult re-arms the timer itself with the same
        // arguments.
        if ( null == this.room )
        {
            return;
        }
        this.getResultTimerId = TimerUtil.SetTimer(10000, 0, GetCombatResult, null);
    }


	public void ClearGetcombatResultTimer()
	{
        // Resets the attempt counter and deletes the timer if one was ever set.
        this.getReusltTimes = 0;
		if ( this.getResultTimerId != -1)
		{
			TimerUtil.DeleteTimer(this.getResultTimerId);
		}
	}


    private void GetCombatResult(object state)
    {

        // Stops the chain once the room is gone or a result has arrived.
        if ( null == this.room )
        {
            ClearGetcombatResultTimer();
            return;
        }
        if (this.room.GetGetReusltFlag())
        {
            ClearGetcombatResultTimer();
            return;
        }
        // The counter is incremented before the comparison: calls 1 and 2 send a query, and call 3
        // prompts the player, hides the loading dialog and forces the end with the client's own
        // result.
        if (++getReusltTimes < 3)
        {
            CombatVerifyParaImpl para = this.room.GetVerifyPara();
            // Reuses the room's verification parameters and asks only for the result.
            para.onlyGetResult = true;
            GlobalFunction.ShowLoadingDlg("CombatRoomMgr", true);
            CommunicateMgr.Instance.SendMessage(10181, para, null);
        }
        else
        {
            GlobalFunction.Prompt("目前处于断网状态，战斗无法得到奖励，请再次检查网络是否畅通", 5);
            GlobalFunction.HideLoadingDlg("CombatRoomMgr");
            int result = this.room.GetClientCombatResult();
            ForceEndGame(true, result);
            return;
        }
        // Re-arms the timer only after a query has been sent.
        getResultTimerId = TimerUtil.SetTimer(10000, 0, GetCombatResult, null);
    }

	public void TryShowLoadingDlg()
	{
		ParSequence par_seq = SeqMgr.Instance.StartNewParSeq();
		// Queues ShowLoadingDlg in a new parallel sequence instead of calling it directly.
		par_seq.Add(-1, new ActionChangeData(ShowLoadingDlg, null));
	}

	private void ShowLoadingDlg(Hashtable table)
	{
        // Shows the dialog only while no result has arrived and it is not already visible; it
        // needs a non-null room.
        if (!this.room.GetGetReusltFlag() && !GlobalFunction.IsShowLoadingDlg("CombatRoomMgr") )
        {
            GlobalFunction.ShowLoadingDlg("CombatRoomMgr", true);
		}
	}

    public void OnMsgAutoFightFail(Channel channel, int msgNo, params object[] args)
    {
        // Only hides the loading dialog; lastStartCombatTime is left as it is.
        GlobalFunction.HideLoadingDlg("CombatRoomMgr");
    }

    public void OnMsgStartCombatFail(Channel channel, int msgNo, params object[] args)
    {
        GlobalFunction.HideLoadingDlg("CombatRoomMgr");
    }

    public bool GetIsInAutoFight()
    {
        return this.isInAutoFight;
    }
}
