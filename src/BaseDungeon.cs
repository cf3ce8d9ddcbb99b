/*
 * Runs the shared setup and messaging for the rune combats below. It unpacks the server's combat
 * data, builds the hero, and pushes start, id, player and round messages to CombatMgr and the
 * fight dialog. Subclasses call CreateHero before CreateMonster, so the hero's id is first in
 * CombatCharacterIdList, and then send the start messages in order. Each new round checks rune
 * refresh and, on the player's turn, arms a timer that may show a move hint; EndGame clears that
 * timer.
 */
using System;
using System.Collections;
using U2D.Mgrs ;
using U2D.Model ;
using U2D.Model.Feature.Common ;
using U2D.DesignPattern ;
using U2D.ViewModel.ViewMgrs ;
using U2D.ViewModel ;
using U2D.Mgrs.Log ;

public class BaseDungeon : BaseCombatRoom {
    public BaseDungeon(int classId): base(classId) {}

    public override void Dispose() {
        base.Dispose();
    }

    public override bool Init(Hashtable combatInfo) {
        if (!base.Init(combatInfo))
            return false ;

        UpPackInfoFromServer(combatInfo) ;
        return true ;
    }

    public override void StartCombat() {
        base.StartCombat();
    }

    public override void StartNewRound() {
        base.StartNewRound();
        Singleton<RuneMgr>.Instance.CheckRuneRefresh(this);
        CreateMoveRunePromptTimer() ;
    }

    public override void EndRound() {
        base.EndRound();
    }

    public override void EndGame(int id) {
        // The hint timer is cleared before base.EndGame, so no move hint fires after the game has
        // ended.
        ClearPromptTimer();
        base.EndGame(id);
    }

    protected void SendStartGame() {
        Hashtable msgInfo = new Hashtable() ;
        msgInfo["type"] = GameMessageType.StartGame ;
        Singleton<CombatMgr>.Instance.SetGameMessage(msgInfo);
    }

    protected void SendIdInfo() {
        U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("FightDlg", null, UICtlMsg.CM_SET_VISIBLED, true);

        SgmrzCombatPlayer player = GetCombatPlayer() ;
        SgmrzCombatMonster monster = GetCombatMonster() ;
        Hashtable data = new Hashtable() ;
        data["heroId"] = player.Id ;
        data["monsterId"] = monster.Id ;
        Singleton<CombatMgr>.Instance.PlayerIdInfo(data);
    }

    protected void SendStartNewRound(int id, bool changeFlag) {
        Hashtable msgInfo = new Hashtable() ;
        msgInfo["type"] = GameMessageType.StartNewRound ;
        msgInfo["id"] = id ;
        msgInfo["isChange"] = changeFlag ;
        Singleton<CombatMgr>.Instance.SetGameMessage(msgInfo);
    }

    /// <summary>
    /// Sends the same start sequence as the subclasses' StartCombat, with SendRuneList in place of
    /// InitRune, and always as a new turn (changeFlag true) for curId.
    /// </summary>
    protected void SendShowDataToDlg() {
        SendStartGame();
        SendIdInfo();
        Singleton<RuneMgr>.Instance.SendRuneList(this);
        SendPlayerInfo();
        SendStartNewRound(curId, true);
    }

    /// <summary>
    /// Attaches a PId component built from the server's combatId. combatInfo must hold a CombatImpl
    /// under "infoFromServer", or the cast or the field read fails.
    /// </summary>
    public void UpPackInfoFromServer(Hashtable combatInfo) {
        CombatImpl infoFromServer = (CombatImpl)combatInfo["infoFromServer"] ;
        AddComponent<PId>(new object[]{infoFromServer.combatId}) ;
    }

    protected void SendPlayerInfo() {
        foreach (int id in CombatCharacterIdList) {
            Hashtable msgInfo = new Hashtable() ;
            msgInfo["type"] = PlayerAniType.SetPlayerInfo ;
            msgInfo["id"] = id ;
            Singleton<CombatMgr>.Instance.AddPlayerAni(msgInfo);
        }
    }

    /// <summary>
    /// Returns false when the server data has no player, and then adds nothing to
    /// CombatCharacterIdList; selfPlayer.RoomId is set before that check.
    /// </summary>
    protected virtual bool CreateHero() {
        SgmrzPlayer selfPlayer = Singleton<MeMgr>.Instance.GetMe() ;
        selfPlayer.RoomId = Id ;
        SgmrzCombatPlayer cp = new SgmrzCombatPlayer(selfPlayer.ClassId) ;

        CombatImpl infoFromServer = (CombatImpl)combatInfo["infoFromServer"] ;
        CombatPlayerImpl player = (CombatPlayerImpl)infoFromServer.player ;
        if (player == null)
            return false ;

        Hashtable data = new Hashtable() ;
        data["id"] = player.combatId ;
        if (player.combatGeneralList != null)
            data["generalInfos"] = player.combatGeneralList ;

        cp.InitFromServer(data);
        cp.ReInit();
        CombatCharacterIdList.Add(cp.Id) ;

        cp.MoveObject(this) ;
        return true ;
    }

    /// <summary>
    /// Adds no character; subclasses that need a second combatant override it.
    /// </summary>
    protected virtual bool CreateMonster() {
        return true ;
    }

    /// <summary>
    /// Finds the character whose turn it is through its PId. On a monster's turn no timer is set,
    /// so hints come only while the hero moves.
    /// </summary>
    protected void CreateMoveRunePromptTimer() {
        PId characterPId = (PId)Singleton<IdMgr>.Instance.GetObjectById(curId);
        SgmrzCombatCharacter character = characterPId.GetParents<SgmrzCombatCharacter>();
        if (character is SgmrzCombatMonster) {
            return ;
        }
        promptTimerId = U2D.Util.TimerUtil.SetTimer(8000, 0, MoveRunePrompt, null) ;
    }

    /// <summary>
    /// Fires after 8000 ms. The timer is cleared first, and a null or empty result from
    /// GetCanMoveResult shows no prompt.
    /// </summary>
    private void MoveRunePrompt(System.Object state) {
        ClearPromptTimer();
        string result = Singleton<RuneMgr>.Instance.GetCanMoveResult(this);
        if (string.IsNullOrEmpty(result))
            return ;
        Singleton<CombatMgr>.Instance.MoveRunePrompt(result);
    }
}
