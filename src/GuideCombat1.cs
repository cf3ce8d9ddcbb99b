/*
 * Sets up a scripted guide combat between the local player and a fixed monster, and hands the
 * monster's turns to an AI tactic. Init runs the base setup, creates the hero before the monster
 * so list index 0 is the hero and index 1 the monster, links each as the other's opponent, applies
 * rune weights and resets the "guideCombat1" guide. StartCombat gives the first turn to the hero
 * and fills the board with guide runes.
 */
using System.Collections;
using U2D.DesignPattern;
using U2D.Model.Feature.Common;
using U2D.Mgrs;

public class GuideCombat1 : DjwsDungeon
{
	public GuideCombat1(int classId)
		: base(classId)
	{
		combatType = 13;
	}
	
	public override void Dispose()
	{
		base.Dispose();
	}
	
	public override bool Init(System.Collections.Hashtable _combatInfo)
	{
		// Returns false at the first failing step, leaving the later steps undone.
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
		PId pid = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[0]);
		SgmrzCombatCharacter characterOne = pid.GetParents<SgmrzCombatCharacter>();
		characterOne.OpponentId = CombatCharacterIdList[1];
		pid = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[1]);
		characterOne = pid.GetParents<SgmrzCombatCharacter>();
		characterOne.OpponentId = CombatCharacterIdList[0];
		RuneMgr.Instance.dealWithRuneWeight(this);
		GuideMgr.Instance.ResetGuideByType("guideCombat1");
		return true;
	}
	
	protected override bool CreateHero()
	{
		SgmrzPlayer player = MeMgr.Instance.GetMe();
		// Ties the local player to this combat's Id before its combat copy is built.
		player.RoomId = Id;
		SgmrzCombatPlayer combatPlayer = new SgmrzCombatPlayer(player.ClassId);
		// combatInfo must hold a CombatImpl under "infoFromServer"; a missing entry fails at the
		// member access.
		CombatImpl combat = (CombatImpl)combatInfo["infoFromServer"];
		CombatPlayerImpl monsterOurse = (CombatPlayerImpl)combat.player;
		combatPlayer.InitGuidePlayerInfo1(monsterOurse.combatId);
		CombatCharacterIdList.Add(combatPlayer.Id);
		combatPlayer.MoveObject(this);
		return true;
	}
	
	protected override bool CreateMonster()
	{
		CombatImpl combat = (CombatImpl)combatInfo["infoFromServer"];
		CombatMonsterImpl monsterOurse = (CombatMonsterImpl)combat.monster;
		// Fixed monster class 4151, initialised with this combat's type and the server's combat
		// id.
		SgmrzCombatMonster combatMonster = new SgmrzCombatMonster(4151);
		combatMonster.InitGuideMonster(combatType, monsterOurse.combatId);
		CombatCharacterIdList.Add(combatMonster.Id);
		combatMonster.MoveObject(this);
		return true;
	}
	
	public override void StartCombat()
	{
		base.StartCombat();
		firstId = CombatCharacterIdList[0];
		curId = firstId;
		SendStartGame();
		SendIdInfo();
		SendPlayerInfo();
		RuneMgr.Instance.InitGuideRune(true, null, this);
		SendStartNewRound(curId, true);
	}
	
	public override void StartNewRound()
	{
		base.StartNewRound();
		PId pid = (PId)IdMgr.Instance.GetObjectById(curId);
		SgmrzCombatCharacter combatCharacter = pid.GetParents<SgmrzCombatCharacter>();
		// Only monster turns are driven by the guide tactic; the hero's turns wait for input.
		if (combatCharacter is SgmrzCombatMonster)
		{
			AiTacticMgr.Instance.GuideCombatMonsterTactic(combatCharacter);
		}
	}
}
