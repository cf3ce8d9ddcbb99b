/*
 * A DjwsDungeon variant whose Init builds and links the two combatants and whose EndGame reports
 * the outcome. EndGame returns early when already in the EndGame state, decides win or loss for
 * the local player, and then either ends the room locally or sends the result with the player's
 * operation log to the server. When the connection is down, the same message is queued with the
 * relogin manager instead.
 */
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using U2D.Mgrs.Log;

public class LinHuaiLuSu : DjwsDungeon
{
	public LinHuaiLuSu(int classId)
		: base(classId)
	{
		this.combatType = 12;
	}
	
	public override void Dispose()
	{
		base.Dispose();
	}
	
	public override bool Init(System.Collections.Hashtable _combatInfo)
	{
		// Hero is created before the monster, so list index 0 is the hero and index 1 the monster.
		if (!base.Init(_combatInfo))
		{
			return false;
		}
		if (!this.CreateHero())
		{
			return false;
		}
		if (!this.CreateMonster())
		{
			return false;
		}
		PId pid = (PId)IdMgr.Instance.GetObjectById(this.CombatCharacterIdList[0]);
		SgmrzCombatCharacter characterOne = pid.GetParents<SgmrzCombatCharacter>();
		characterOne.OpponentId = this.CombatCharacterIdList[1];
		pid = (PId)IdMgr.Instance.GetObjectById(this.CombatCharacterIdList[1]);
		characterOne = pid.GetParents<SgmrzCombatCharacter>();
		characterOne.OpponentId = this.CombatCharacterIdList[0];
		RuneMgr.Instance.dealWithRuneWeight(this);
		return true;
	}
	
	public override void EndGame(int id)
	{
		// Stops a second call from reporting the result twice.
		if (this.IsInState(CombatStateType.EndGame))
		{
			return;
		}
		base.EndGame(id);
		// Combat type 9 gets no result reporting after the base end.
		if (this.GetCombatType() == 9)
		{
			return;
		}
		this.GetFCombatOperatorLog().RecordGameOver(this.GetWinerId());
		string[] opLogArray;
		CombatVerifyParaImpl result = new CombatVerifyParaImpl();
		SgmrzCombatPlayer player = this.GetCombatPlayer();
		int winnerId = this.GetWinerId();
		// A loss when there is no winner (id 0) or the winner is not the local player; no
		// operation log is sent then.
		if (id == 0 || winnerId != player.Id)
		{
			this.SetClientCombatResult(-1);
			opLogArray = null;
		}
		else
		{
			this.SetClientCombatResult(1);
			// On a win, the player's operation log is copied into an array in list order to go
			// with the result.
			LinkedList<string> opLog = this.GetFPlayerOperatorLog().GetOperatorLogList();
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
		if (!this.SendResultToServer)
		{
			CombatRoomMgr.Instance.ForceEndGame(false, this.GetClientCombatResult());
			return;
		}
		// The verify parameters are stored on the combat before being sent.
		result.result = this.GetClientCombatResult();
		result.winnerId = winnerId;
		result.combatVer = this.GetCombatVer();
		result.combatId = this.Id;
		result.combatType = this.GetCombatType();
		this.SetCombatVerifyPara(result);
		CombatRoomMgr.Instance.SetGetCombatResultTimer();
		// When connected, message 10181 carries the parameters and the log; otherwise the same
		// payload is registered for resending after reconnection, and registerPos keeps its slot.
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
			this.registerPos = ReLoginMgr.Instance.RegisterRefreshMsg((ushort)10181, new object[]
			                                                          {
			                                                          	result,
			                                                          	opLogArray
			                                                          });
		}
	}
}
