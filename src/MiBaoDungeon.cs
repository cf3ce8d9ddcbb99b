/*
 * A DjwsDungeon variant whose monster is built from player data sent by the server and whose
 * EndGame reports the result. Init links the hero and monster as opponents, caches the server
 * combat info and copies the dungeon's "dungeonStar" config value into combatInfo before rune
 * weights are applied. EndGame decides win or loss for the local player and then either ends the
 * room locally or sends the result with the operation log to the server, queueing it for
 * reconnection when offline.
 */
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using U2D.Mgrs.Log;

public class MiBaoDungeon : DjwsDungeon
{
	/// <summary>
	/// Server combat data cached by Init; its dungeonId selects the config to read.
	/// </summary>
	private CombatImpl combatInfoFormServer;
	
	public MiBaoDungeon(int classId)
		: base(classId)
	{
		combatType = 9;
	}
	
	public override void Dispose()
	{
		base.Dispose();
	}
	
	public override bool Init(System.Collections.Hashtable _combatInfo)
	{
		if (!base.Init(_combatInfo))
		{
			return false;
		}
		if (!CreateHero())
		{
			return false;
		}
		if (!CreateMonster())
		{
			return false;
		}
		// Index 0 is the hero and index 1 the monster, in creation order.
		PId pid = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[0]);
		SgmrzCombatCharacter characterOne = pid.GetParents<SgmrzCombatCharacter>();
		characterOne.OpponentId = CombatCharacterIdList[1];
		pid = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[1]);
		characterOne = pid.GetParents<SgmrzCombatCharacter>();
		characterOne.OpponentId = CombatCharacterIdList[0];
		this.combatInfoFormServer = (CombatImpl)this.combatInfo["infoFromServer"];
		// The config path is "2" followed by the dungeon id, so dungeonId 15 gives "215".
		string dungeonCodePath = 2.ToString() + this.combatInfoFormServer.dungeonId;
		Hashtable readDataTable = DugeonConfigMgr.Instance.readCongfigInfo(dungeonCodePath);
		// Stored in combatInfo before the rune weights are applied.
		this.combatInfo["dungeonStar"] = readDataTable["dungeonStar"];
		RuneMgr.Instance.dealWithRuneWeight(this);
		return true;
	}
	
	protected override bool CreateMonster()
	{
		SgmrzCombatMonster combatMonster = null;
		CombatImpl combat = (CombatImpl)this.combatInfo["infoFromServer"];
		CombatMonsterImpl monsterOurse = (CombatMonsterImpl)combat.monster;
		// Without a monster entry this returns false, which makes Init fail.
		if (monsterOurse == null)
		{
			return false;
		}
		// The monster uses class 2001 and takes its stats from the server's player data at the
		// server level; ReInit runs after that.
		combatMonster = new SgmrzCombatMonster(2001);
		Hashtable info = new Hashtable();
		info.Add("level", monsterOurse.level);
		info.Add("star", 1);
		info.Add("id", monsterOurse.combatId);
		if (monsterOurse.combatGeneralList != null)
		{
			info.Add("generalInfos", monsterOurse.combatGeneralList);
		}
		combatMonster.InitFromPlayer(monsterOurse, monsterOurse.level);
		combatMonster.ReInit();
		CombatCharacterIdList.Add(combatMonster.Id);
		combatMonster.MoveObject(this);
		return true;
	}
	
	public override void EndGame(int id)
	{
		// Calls base.EndGame directly; every call that gets past it goes on to build and report a
		// result.
		base.EndGame(id);
		string[] opLogArray;
		CombatVerifyParaImpl result = new CombatVerifyParaImpl();
		SgmrzCombatPlayer player = GetCombatPlayer();
		int winnerId = GetWinerId();
		// A loss when there is no winner (id 0) or the winner is not the local player; no
		// operation log is sent then.
		if (id == 0 || winnerId != player.Id)
		{
			SetClientCombatResult(-1);
			opLogArray = null;
		}
		else
		{
			SetClientCombatResult(1);
			// On a win, the player's operation log is copied into an array in list order.
			LinkedList<string> opLog = GetFPlayerOperatorLog().GetOperatorLogList();
			if (opLog != null)
			{
				opLogArray = new string[opLog.Count];
				int index = 0;
				foreach (string s in opLog)
				{
					opLogArray[index++] = s;
				}
			}
			else
			{
				opLogArray = null;
			}
		}
		// Without server reporting, the room is ended locally with the client result.
		if (!SendResultToServer)
		{
			CombatRoomMgr.Instance.ForceEndGame(false, GetClientCombatResult());
			return;
		}
		result.result = GetClientCombatResult();
		result.combatId = Id;
		// The winner id is read again from GetWinerId.
		result.winnerId = GetWinerId();
		result.combatVer = GetCombatVer();
		result.combatType = GetCombatType();
		SetCombatVerifyPara(result);
		CombatRoomMgr.Instance.SetGetCombatResultTimer();
		// When connected, message 10181 carries the parameters and the log; otherwise the same
		// payload is registered for resending after reconnection.
		if (!CommunicateMgr.Instance.IsDisconnect())
		{
			LogManager.Instance.LogWarning("发送战斗结果检测序列给服务器检测。");
			CombatRoomMgr.Instance.TryShowLoadingDlg();
			CommunicateMgr.Instance.SendMessage((ushort)10181, new object[]
			                                    {
			                                    	result,
			                                    	opLogArray
			                                    });
		}
		else
		{
			LogManager.Instance.LogWarning("战斗结束发现与服务器断开连接，重新连接服务器。");
			registerPos = ReLoginMgr.Instance.RegisterRefreshMsg((ushort)10181, new object[]
			                                                     {
			                                                     	result,
			                                                     	opLogArray
			                                                     });
		}
	}
}
