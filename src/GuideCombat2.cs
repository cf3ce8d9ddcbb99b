/*
 * Sets up the second scripted guide combat: the local player against a fixed monster, with the
 * monster's turns driven by an AI tactic. Init runs the base setup, creates the hero before the
 * monster so list index 0 is the hero and index 1 the monster, links them as opponents, applies
 * rune weights and resets the "guideCombat2" guide. Unlike a plain hero, the player here is also
 * given the id of the first general sent by the server.
 */
using System.Collections;
using U2D.DesignPattern;
using U2D.Model.Feature.Common;
using U2D.Mgrs;

public class GuideCombat2 : DjwsDungeon
{
	public GuideCombat2(int classId)
		: base(classId)
	{
		this.combatType = 14;
	}
	
	public override void Dispose()
	{
		base.Dispose();
	}
	
	public override bool Init(Hashtable _combatInfo)
	{
		// Returns false at the first failing step, leaving the later steps undone.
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
		GuideMgr.Instance.ResetGuideByType("guideCombat2");
		return true;
	}
	
	public override void StartCombat()
	{
		base.StartCombat();
		// The hero, created first, always takes the first turn.
		this.firstId = this.CombatCharacterIdList[0];
		this.curId = this.firstId;
		this.SendStartGame();
		this.SendIdInfo();
		this.SendPlayerInfo();
		RuneMgr.Instance.InitGuideRune(true, null, this);
		this.SendStartNewRound(this.curId, true);
	}
	
	protected override bool CreateHero()
	{
		SgmrzPlayer player = MeMgr.Instance.GetMe();
		player.RoomId = this.Id;
		SgmrzCombatPlayer combatPlayer = new SgmrzCombatPlayer(player.ClassId);
		// combatInfo must hold a CombatImpl under "infoFromServer"; a missing entry fails at the
		// member access.
		CombatImpl combat = (CombatImpl)this.combatInfo["infoFromServer"];
		CombatPlayerImpl monsterOurse = (CombatPlayerImpl)combat.player;
		// combatGeneralList needs at least one entry; only the first general's id is passed on.
		CombatGeneralImpl generalInfo = (CombatGeneralImpl)monsterOurse.combatGeneralList[0];
		combatPlayer.InitGuidePlayerInfo2(monsterOurse.combatId, generalInfo.id);
		this.CombatCharacterIdList.Add(combatPlayer.Id);
		combatPlayer.MoveObject(this);
		return true;
	}
	
	protected override bool CreateMonster()
	{
		CombatImpl combat = (CombatImpl)this.combatInfo["infoFromServer"];
		CombatMonsterImpl monsterOurse = (CombatMonsterImpl)combat.monster;
		// Fixed monster class 4151, initialised with combatType 14 and the server's combat id.
		SgmrzCombatMonster combatMonster = new SgmrzCombatMonster(4151);
		combatMonster.InitGuideMonster(this.combatType, monsterOurse.combatId);
		this.CombatCharacterIdList.Add(combatMonster.Id);
		combatMonster.MoveObject(this);
		return true;
	}
	
	public override void StartNewRound()
	{
		base.StartNewRound();
		PId pid = (PId)IdMgr.Instance.GetObjectById(this.curId);
		SgmrzCombatCharacter combatCharacter = pid.GetParents<SgmrzCombatCharacter>();
		// Only monster turns are driven by the guide tactic.
		if (combatCharacter is SgmrzCombatMonster)
		{
			AiTacticMgr.Instance.GuideCombatMonsterTactic(combatCharacter);
		}
	}
}
