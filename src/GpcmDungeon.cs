/*
 * Runs a one-on-one rune combat in which matched lines of runes damage a monster and a round limit
 * decides the loser. StartCombat creates the hero and the monster, links them as opponents and
 * keeps the monster's id for damage and end checks. Each batch of collisions goes through
 * DataHandleWithDestoryRune, which converts one rune per line, applies damage for "siege" lines
 * and records the longest match in maxCount. EndRound then uses maxCount to move the round counter
 * and asks CheckEndGame whether to finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Model.Feature.Common;
using U2D.Mgrs;

public class GpcmDungeon : BaseDungeon
{
	/// <summary>
	/// Set in StartCombat; CheckEndGame and dealWithMonster read it, so neither may run before
	/// StartCombat.
	/// </summary>
	private PId monsterId;
	/// <summary>
	/// Largest collision count seen since the last EndRound, which reads it and then resets it to
	/// 0.
	/// </summary>
	private int maxCount;
	/// <summary>
	/// Round limit, replaced by combatInfo "maxRound" when that key is present.
	/// </summary>
	private int maxRound = 100;
	
	public GpcmDungeon(int classId)	: base(classId)
	{
		combatType = 7;
	}
	
	public override void Dispose()
	{
		base.Dispose();
	}
	
	public override void StartCombat()
	{
		base.StartCombat();
		
		if (!this.CreateHero())
		{
			return;
		}
		
		if (!this.CreateMonster())
		{
			return;
		}
		
		// Index 0 is the hero and index 1 the monster, in creation order; each is given the other
		// as opponent.
		PId pid = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[0]);
		SgmrzCombatCharacter combatCharacter = pid.GetParents<SgmrzCombatCharacter>();
		combatCharacter.OpponentId = CombatCharacterIdList[1];
		monsterId = (PId)IdMgr.Instance.GetObjectById(CombatCharacterIdList[1]);
		combatCharacter = monsterId.GetParents<SgmrzCombatCharacter>();
		combatCharacter.OpponentId = CombatCharacterIdList[0];
		curId = CombatCharacterIdList[0];
		SendStartGame();
		SendIdInfo();
		SendPlayerInfo();
		RuneMgr.Instance.InitRune(true, (Hashtable)this.ReadCombatInfo("initRune"), this);
		SendStartNewRound(curId,true);
		// maxRound is read after the first round has started, so it governs the end check from the
		// first EndRound on.
		if (combatInfo.ContainsKey("maxRound"))
		{
			maxRound = (int)combatInfo["maxRound"];
		}
	}
	
	public override void InvaildMove()
	{
		EndRound();
	}
	
	public override int CheckEndGame()
	{
		// Returns the winner's id, or 0 to continue. The monster's death is checked first, so a
		// kill on the final round goes to curId; reaching maxRound without a kill gives the
		// monster the win.
		SgmrzCombatCharacter objCharacter = monsterId.GetParents<SgmrzCombatCharacter>();
		if (objCharacter.Life <= 0)
		{
			return curId;
		}
		if (round >= maxRound)
		{
			return objCharacter.Id;
		}
		return 0;
		
	}
	
	public override void EndRound()
	{
		base.EndRound();
		int res;
		// Moves the round counter by this round's longest match: 5 or more gives a round back
		// (never below 0), exactly 4 leaves it, shorter adds one. Example: maxRound 100, round 10,
		// maxCount 5 gives round 9, so 91 rounds are reported as left.
		if (maxCount >= 5)
		{
			round = Math.Max(0, round - 1);
		}
		else if (maxCount == 4)
		{
			
		}
		else
		{
			round ++;
		}
		// Cleared so the next round's matches start from zero.
		maxCount = 0;
		Hashtable info = new Hashtable();
		info["type"] = 9;
		info["round"] = maxRound - round;
		info["maxRound"] = maxRound;
		CombatMgr.Instance.SetGameMessage(info);
		// The end check runs after the counter moves, so a round that reaches maxRound ends the
		// game at once.
		if ((res = CheckEndGame()) != 0)
		{
			EndGame(res);
		}
		else
		{
			SendEndAction();
			SendStartNewRound(curId, false);
		}
	}
	
	/// <summary>
	/// For each collision, converts one rune of the line through createSiege, damages the monster
	/// when the line's polar is "siege", and keeps the largest count for EndRound.
	/// </summary>
	public override void DataHandleWithDestoryRune(List<CollisionInfo> collisionList, Hashtable destoryRuneByIndex, int damage, bool addPolarFlag, bool skeletonDamageFlag)
	{
		Rune rune = null;
		List<Rune> createList = new List<Rune>();
		foreach (CollisionInfo info in collisionList)
		{
			int count = info.count;
			string polar = info.polar;
			if ((rune = createSiege(11, info)) != null)
			{
				createList.Add(rune);
			}
			if (polar == "siege")
			{
				dealWithMonster(info);
			}
			if (maxCount < count)
			{
				maxCount = count;
			}
		}
		// Converted runes lose their status effects and are removed from destoryRuneByIndex by
		// position, so they stay on the board instead of being destroyed.
		foreach (Rune rune1 in createList)
		{
			SpecialEffectMgr.Instance.DeleteStatus(rune1);
			int index = rune1.pos;
			destoryRuneByIndex.Remove(index);
		}
	}
	
	private void dealWithMonster(CollisionInfo info)
	{
		int count = info.count;
		int damage, life_temp;
		PId pid = (PId)IdMgr.Instance.GetObjectById(curId);
		SgmrzCombatCharacter objCharacter = pid.GetParents<SgmrzCombatCharacter>();
		SgmrzCombatCharacter opponent = monsterId.GetParents<SgmrzCombatCharacter>();
		// Damage comes from the current character and the match count, truncated to int; life is
		// clamped at 0, so life 30 taking 50 ends at 0.
		damage = (int)UtilFormula.calcGpcmDamage(objCharacter, count);
		life_temp = opponent.Life;
		opponent.Life = Math.Max(0, life_temp - damage);
		this.runeAttack(opponent.Id, curId, damage);
	}
	
	/// <summary>
	/// Finds the first usable rune in a matched line and changes it to classId, or returns null.
	/// Only directions 3 and 2 are handled. An empty cell is skipped, and for a non-"siege" line so
	/// is a rune already "siege". The walk stops once i reaches count; with count 3, the first two
	/// cells are examined.
	/// </summary>
	private Rune createSiege(int classId, CollisionInfo info)
	{
		int i = 0;
		int dir = info.dir;
		int count = info.count;
		int index = info.index;
		string polar = info.polar;
		Rune[] runeList = GetRuneList();
		if (dir == 3)
		{
			// Direction 3 first steps count-1 cells along the line from info.index, then searches
			// from there in direction 0.
			for (i = 1; i <= count-1; ++i)
			{
				index = RuneMgr.Instance.GetIndexByDir(index, dir);
			}
			i = 1;
			while (true)
			{
				Rune tempRune = runeList[index] as Rune;
				if (tempRune == null || (polar != "siege" && tempRune.polar == "siege"))
				{
					index = RuneMgr.Instance.GetIndexByDir(index, 0);
					++i;
				}
				else
				{
					tempRune.changeRune(classId);
					return tempRune;
				}
				if (i >= count)
				{
					return null;
				}
			}
		}
		else if (dir == 2)
		{
			// Direction 2 searches from info.index itself, stepping in direction 2.
			i = 1;
			while (true)
			{
				Rune tempRune = runeList[index] as Rune;
				if (tempRune == null || (polar != "siege" && tempRune.polar == "siege"))
				{
					index = RuneMgr.Instance.GetIndexByDir(index, dir);
					++i;
				}
				else
				{
					tempRune.changeRune(classId);
					return tempRune;
				}
				if (i >= count)
				{
					return null;
				}
			}
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Queues a type 1 animation record whose "id" is id1 and whose "info" maps id2 to the damage.
	/// </summary>
	private void runeAttack(int id1, int id2, int damage)
	{
		Hashtable info = new Hashtable();
		Dictionary<int, int> dict = new Dictionary<int, int>();
		info["type"] = 1;
		info["id"] = id1;
		dict.Add(id2, damage);
		info["info"] = dict;
		CombatMgr.Instance.AddPlayerAni(info);
	}
}
