/*
 * A combat variant built on DjwsDungeon that fights a monster supplied by the server. Init runs
 * the base setup, creates the hero and monster, links them as opponents, looks up the dungeon's
 * star configuration and sets the rune weights. EndGame decides the client-side result. It then
 * either ends the game locally or sends the result and the player's operation log to the server
 * for checking, registering it for resend when disconnected.
 */
using System.Collections;
using U2D.Mgrs.Log;
using U2D.Model;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using System.Collections.Generic;

public class ZjqcDungeon : DjwsDungeon
{
    /// <summary>
    /// The server's CombatImpl, saved in Init to read the dungeon id.
    /// </summary>
    CombatImpl combatInfoFormServer;
    public ZjqcDungeon(int classId) :base(classId)
    {
        combatType = GlobalConst.COMBAT_TYPE_ZJQC;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public override bool Init(Hashtable _combatInfo)
	{
        if(!base.Init(_combatInfo))
        {
            return false;
        }
        if(!CreateHero())
        {
            return false;
        }
        if(!CreateMonster())
        {
            return false;
        }
        // Relies on CreateHero and CreateMonster having put the hero at index 0 and the monster at
        // index 1.
        var heroIdObject = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[0]);
        var heroIdParentsObject = heroIdObject.GetParents<SgmrzCombatCharacter>();
        heroIdParentsObject.OpponentId = CombatCharacterIdList[1];
        var monsterIdObject = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[1]);
        var monsterparentsObject = monsterIdObject.GetParents<SgmrzCombatCharacter>();
        monsterparentsObject.OpponentId = CombatCharacterIdList[0];
        combatInfoFormServer = (CombatImpl)combatInfo[MsgProperty.INFOFROMSERVER];
        // The config key is the text "2" followed by the dungeon id, so dungeonId 37 gives "237".
        string keyStr = 2.ToString() + combatInfoFormServer.dungeonId;
        Hashtable configInfo = DugeonConfigMgr.Instance.readCongfigInfo(keyStr);
        // Copies the star setting into combatInfo so it sits alongside the other combat settings.
        combatInfo[MsgProperty.DUNGEONSTAR] = configInfo[MsgProperty.DUNGEONSTAR];
        RuneMgr.Instance.dealWithRuneWeight(this);
        return true;
    }
    /// <summary>
    /// Returns false when the server sent no monster, which makes Init fail.
    /// </summary>
    protected override bool CreateMonster()
    {
        SgmrzCombatMonster monster = null;
        CombatImpl combatInfo = (CombatImpl)this.combatInfo[MsgProperty.INFOFROMSERVER];
        CombatMonsterImpl monsterImpl = (CombatMonsterImpl)combatInfo.monster;
        if(monsterImpl == null)
        {
            return false;
        }

        monster = new SgmrzCombatMonster(Definer.ENEMY_HAND_OF_GOD);
        Hashtable skillInitInfo = new Hashtable();
        skillInitInfo[MsgProperty.LEVEL] = monsterImpl.level;
        skillInitInfo[MsgProperty.STAR] = 1;
        skillInitInfo[MsgProperty.ID] = monsterImpl.combatId;

        if (monsterImpl.combatGeneralList != null)
        {
            skillInitInfo[MsgProperty.GENERALINFOS] = monsterImpl.combatGeneralList;
        }
        monster.InitFromPlayer(monsterImpl, monsterImpl.level);
        monster.ReInit();
        // The monster's id is added after the hero's in CombatCharacterIdList, where Init expects
        // it at index 1.
        CombatCharacterIdList.Add(monster.Id);
        monster.MoveObject(this);
        return true;
    }

    public override void EndGame(int id)
    {
        base.EndGame(id);
        string[] podLog;
        CombatVerifyParaImpl combatVerifyParaInfo = new CombatVerifyParaImpl();
        SgmrzCombatPlayer player = GetCombatPlayer();
        int winnerId = GetWinerId();
        // An id of 0, or any winner other than the player, counts as a loss, and no operation log
        // is sent.
        if(id == 0 || winnerId != player.Id)
        {
            SetClientCombatResult(GlobalConst.COMBAT_RESULT_FAILED);
            podLog = null;
        }
        else
        {
            SetClientCombatResult(GlobalConst.COMBAT_RESULT_WIN);
            // On a win, the operation log is copied in order into an array for the server to
            // verify.
            LinkedList<string> operLogList = GetFPlayerOperatorLog().GetOperatorLogList();
            if(operLogList != null)
            {
                podLog = new string[operLogList.Count];
                int i = 0;
                foreach (string log in operLogList)
                {
                    podLog[i++] = log;
                }
            }
            else
            {
                podLog = null;
            }
           
        }
        // Without server reporting, the game ends locally with the client result.
        if(!SendResultToServer)
        {
            CombatRoomMgr.Instance.ForceEndGame(false, GetClientCombatResult());
            return;
        }
        combatVerifyParaInfo.result = GetClientCombatResult();
        combatVerifyParaInfo.combatId = Id;
        combatVerifyParaInfo.winnerId = GetWinerId();
        combatVerifyParaInfo.combatVer = GetCombatVer();
        combatVerifyParaInfo.combatType = GetCombatType();
        SetCombatVerifyPara(combatVerifyParaInfo);
        CombatRoomMgr.Instance.SetGetCombatResultTimer();
       
        // When connected, the check is sent immediately. Otherwise it is registered with
        // ReLoginMgr, and registerPos keeps the returned value.
        if(!CommunicateMgr.Instance.IsDisconnect())
        {
            LogManager.Instance.LogWarning("发送战斗结果检测序列给服务器检测。");
            CombatRoomMgr.Instance.TryShowLoadingDlg();
            CommunicateMgr.Instance.SendMessage(MessageCode.CMD_CHECK_COMBAT_RESULT_CODE, combatVerifyParaInfo, podLog);
        }
        else
        {
            LogManager.Instance.LogWarning("战斗结束发现与服务器断开连接，重新连接服务器。");
            registerPos = ReLoginMgr.Instance.RegisterRefreshMsg(MessageCode.CMD_CHECK_COMBAT_RESULT_CODE, combatVerifyParaInfo, podLog);
        }
    }
}
