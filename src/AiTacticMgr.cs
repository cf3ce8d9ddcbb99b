/*
 * Picks the computer-controlled side's move in a rune-swap combat whenever NpcTactic or
 * GuideCombatMonsterTactic is called. For every swap listed in the room's AllCollisionInfo, it
 * copies the board, applies the swap and the cascades RuneMgr reports, and records the outcome in
 * a SingleMoveSimuResult. A kill check runs first. Otherwise a strategy, chosen by combat type and
 * dungeon level, walks an ordered chain of tries: active skills, moves with larger or
 * skeleton-bearing matches, moves that yield polars a general needs, and removal of listed
 * debuffs. The chain stops at the first try that acts, through room.SwitchRune or a skill tactic's
 * UseSkill, and ties are broken with the room's FRandom after sorting. Init must run before any
 * tactic so that the debuff id list exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.Model.Feature.Common;
using U2D.DesignPattern;

/// <summary>
/// The only state kept between calls is the debuff id list; each tactic call reads the board,
/// characters and combat info fresh from the player's room.
/// </summary>
public class AiTacticMgr : U2D.Mgrs.BaseMgrSingleton<AiTacticMgr> {

	/// <summary>
	/// Status ids that TryToRemoveStatus and DoWhenOpInDebuffStatus treat as removable debuffs;
	/// this stays null until Init calls InitDebuffStatus.
	/// </summary>
	private List<int> debuffStatus;


	public AiTacticMgr() {

	}

	/// <summary>
	/// base.Init runs before the list is built, and every status check below reads debuffStatus, so
	/// tactics must not be called before Init.
	/// </summary>
	public override void Init() {
		base.Init ();
		InitDebuffStatus ();
	}

	public override void Dispose () {
		base.Dispose ();
	}

	/// <summary>
	/// True when damage reaches or exceeds the remaining Life; for example, Life 40 and damage 40
	/// count as a kill. NpcTactic feeds it the simulated skeletonAttack total.
	/// </summary>
	private bool CheckCanKillOther(SgmrzCombatCharacter opponent, int damage) {  
		return opponent.Life <= damage;
	}

	/// <summary>
	/// Fills a fixed set of five status ids; callers only use Contains, so only membership matters,
	/// not order.
	/// </summary>
	private void InitDebuffStatus() {
		debuffStatus = new List<int> ();
		debuffStatus.Add (6);
		debuffStatus.Add (7);
		debuffStatus.Add (9);
		debuffStatus.Add (8);
		debuffStatus.Add (10);
	}

	/// <summary>
	/// Returns the field itself, not a copy, so a caller that edits the list changes what every
	/// later status check sees.
	/// </summary>
	public List<int> GetDebuffStatus() {
		return debuffStatus;
	}

	// ai战术集群
	public void NpcTactic(SgmrzCombatCharacter player) {
		// Without a combat room as parent, the AI makes no move this turn.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}

		// 对手
		int opponentId = player.OpponentId;
		// The opponent is looked up by id through IdMgr and reached as the parent of that PId; an
		// unknown id ends the turn with no move.
		PId opponentPid = (PId)IdMgr.Instance.GetObjectById(opponentId);
		if(opponentPid == null){
			return;
		}
		SgmrzCombatCharacter opponent = opponentPid.GetParents<SgmrzCombatCharacter> ();

		// 看看能不能用技能收人头
		if (DoSkillTactics (player, true, null, null)) {
			// A skill whose computed damage finishes the opponent was cast, so no board swap is
			// simulated or made.
			return;
		}

		// 最大连爆步数
		int maxCount = player.Level / 10;

		// maxCount is Level/10 with integer division and caps the cascade rounds. Level 35 gives
		// 3, so after the first collision set at most two more checkCollision rounds run; below
		// level 20 no extra round runs.
		Rune[] resultRuneList = room.GetRuneList ();
		// Each key is two board indices joined by a comma and maps to the collision list stored
		// for that swap; only swaps present as keys are considered.
		Dictionary<string, List<CollisionInfo>> allCollisionInfo = room.AllCollisionInfo;
		List<SingleMoveSimuResult> allMoveResult = new List<SingleMoveSimuResult> ();
		// 遍历每个可能的移动方式
		foreach (string key in allCollisionInfo.Keys) {
			// Empty parts are dropped, so "12,13" yields indices 12 and 13; every key must hold
			// two integers.
			string[] indexArray = key.Split (new string[]{ "," }, StringSplitOptions.RemoveEmptyEntries);
			int index1 = int.Parse (indexArray [0]);
			int index2 = int.Parse (indexArray [1]);

			Rune operatorRune1 = resultRuneList [index1];
			Rune operatorRune2 = resultRuneList [index2];
			// Swaps that touch an empty cell are skipped.
			if (operatorRune1 == null || operatorRune2 == null) {
				continue;
			}
				
			// 执行移动操作
			Rune[] simuRuneList = resultRuneList.Clone () as Rune[];

			// 获得这次操作的连爆信息
			List<CollisionInfo> simuCollisionInfoList = allCollisionInfo [key];

			// 连爆结果记录
			SingleMoveSimuResult moveResult = new SingleMoveSimuResult (player, index1, index2);

			// Clone made a shallow copy of the array, so swapping slots here reorders only the
			// copy while the Rune objects stay shared with the room's board.
			Rune simuOp = resultRuneList [index1];
			simuRuneList [index1] = resultRuneList [index2];
			simuRuneList [index2] = simuOp;

			// The stored collisions are applied to the swapped copy, their effects are added into
			// moveResult, and the returned changed indices seed the next cascade check.
			List<int> modifiedList = RuneMgr.Instance.executeCollisionWhenCalcAI (simuRuneList, simuCollisionInfoList, moveResult);

			// 测试下一步操作
			for (int i = 1; i < maxCount; i++) {
				// 检测符文的移动是否使符文连爆
				simuCollisionInfoList = RuneMgr.Instance.checkCollision (simuRuneList, modifiedList);
				// An empty collision list means the cascade has settled, so the remaining rounds
				// are skipped.
				if (simuCollisionInfoList == null || simuCollisionInfoList.Count <= 0) {
					break;
				}
				// 执行符文的移动
				modifiedList = RuneMgr.Instance.executeCollisionWhenCalcAI (simuRuneList, simuCollisionInfoList, moveResult);
			}

			// statResult is called once the chain has settled and before skeletonAttack is read
			// for the kill test.
			moveResult.statResult ();

			// 可以做杀人操作
			if (CheckCanKillOther (opponent, moveResult.skeletonAttack)) {
				// The first simulated swap, in key order, whose skeleton attack reaches the
				// opponent's Life is played at once and ends the search.
				DoSwitch (player, moveResult);
				return;
			}

			// Non-lethal results are kept, one per simulated swap, for the strategy chosen below.
			allMoveResult.Add (moveResult);
		}

		// Dungeon combats choose a chain by level band, and the bands are wider than the method
		// names: 36-45 uses SelectTactics36_40, 46-55 uses SelectTactics46_50, and 56-65, 71-75
		// and 81-90 use SelectTactics56_60. 91-100 uses SelectTactics91_95, and levels outside
		// 1-100 use the common chain.
		if (room.GetCombatType () == GlobalConst.COMBAT_TYPE_DJWS) {
			int stair = room.GetDungeonLevel ();
			if(stair >=1 && stair <= 5) {
				SelectTactics1_5 (player, allMoveResult);
			} else if(stair >= 6 && stair <= 10) {
				SelectTactics6_10 (player, allMoveResult);
			} else if(stair >= 11 && stair <= 15) {
				SelectTactics11_15 (player, allMoveResult);
			} else if(stair >= 16 && stair <= 25) {
				SelectTactics16_25 (player, allMoveResult);
			} else if(stair >= 26 && stair <= 30) {
				SelectTactics26_30 (player, allMoveResult);
			} else if(stair >= 31 && stair <= 35) {
				SelectTactics31_35 (player, allMoveResult);
			} else if(stair >= 36 && stair <= 45) {
				SelectTactics36_40 (player, allMoveResult);
			} else if(stair >= 46 && stair <= 55) {
				SelectTactics46_50 (player, allMoveResult);
			} else if((stair >= 56 && stair <= 65) || (stair >= 71 && stair <= 75) || (stair >= 81 && stair <= 90)) {
				SelectTactics56_60 (player, allMoveResult);
			} else if(stair >= 66 && stair <= 70) {
				SelectTactics66_70 (player, allMoveResult);
			} else if(stair >= 76 && stair <= 80) {
				SelectTactics76_80 (player, allMoveResult);
			} else if(stair >= 91 && stair <= 100) {
				SelectTactics91_95 (player, allMoveResult);
			} else {
				SelectCommonTactics(player, allMoveResult);
			}
		} else if(room.GetCombatType () == GlobalConst.COMBAT_TYPE_LHLS) {
			// The LHLS combat type has its own chain; every other type uses the common one.
			linHuaiLuSuAiTactics (player, allMoveResult);
		} else {
			SelectCommonTactics(player, allMoveResult);
		}
	}

	// 林淮露宿ai战术
	private void linHuaiLuSuAiTactics(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		// The chain is a skill on a roll below 60, then larger matches at rate 40, then three-rune
		// skeleton matches at rate 40, then plain matches, and finally the common chain.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}
		// && short-circuits, so DoSkillTactics is only called when the roll passes.
		if (room.GetFRandom ().Random (100) < 60 && DoSkillTactics (player, false, null, null)) {
			return;
		}
		if (TryToUserSpecialTactics (player, allMoveResult, 40)) {
			return;
		}
		if (tryToUserThreeSkeletonTactics (player, allMoveResult, 40)) {
			return;
		}
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}
		SelectCommonTactics (player, allMoveResult);
	}

	private void SelectLowAiTactics(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		// Low-difficulty chain: a skill only on a roll below 10, then larger or skeleton matches
		// at rate 5 each, then a plain move picked by tryToLowAiTacticsNormalPolar.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}

		// 对手
		int opponentId = player.OpponentId;
		PId opponentPid = (PId)IdMgr.Instance.GetObjectById(opponentId);
		if(opponentPid == null){
			return;
		}
		SgmrzCombatCharacter opponent = opponentPid.GetParents<SgmrzCombatCharacter> ();

		// 小于10%，有几率使用技能收人头或破盾
		if (room.GetFRandom ().Random (100) < 10 && DoSkillTactics (player, false, null, null)) {
			return;
		}

		// 使用三消使技能和骷髅攻击尽量低
		if (TryToUserSpecialTactics (player, allMoveResult, 5)) {
			return;
		}

		if (tryToUserThreeSkeletonTactics (player, allMoveResult, 5)) {
			return;
		}

		// 两只能破对方盾的技能
		List<string> breakPolarList = new List<string> ();
		// Gathers, without repeats, every polar key needed by the position-0 active skill of each
		// opponent general; the low AI weighs plain moves by whether they yield one of these.
		List<SgmrzCombatGeneral> opAllGen =  opponent.GetAllCombatGeneral();
		foreach (SgmrzCombatGeneral gen in opAllGen) {
			CombatActiveSkill skill = gen.GetSkillByPos<CombatActiveSkill>(0);
			Dictionary<string, int> polarDict = skill.NeedPolarValue;
			foreach (string polarKey in polarDict.Keys) {
				if (!breakPolarList.Contains (polarKey)) {
					breakPolarList.Add (polarKey);
				}
			}
		}
		// Falls back to the common chain when no plain move qualifies or the polar list is empty.
		if (tryToLowAiTacticsNormalPolar (player, allMoveResult, breakPolarList)) {
			return;
		}
		SelectCommonTactics (player, allMoveResult);
	}

	// 切换方块
	private void DoSwitch(SgmrzCombatCharacter player, SingleMoveSimuResult moveResult) {
		// 做移动
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}
		// The swap uses the two board indices recorded when the move was simulated.
		room.SwitchRune (player.Id, moveResult.index1, moveResult.index2);
	}

	/// <summary>
	/// operatorPlayer makes the swap, while player is the character whose statuses are inspected;
	/// the callers shown pass the same character for both. Returns true only when a swap was made.
	/// </summary>
	private bool TryToRemoveStatus(SgmrzCombatCharacter operatorPlayer, SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult, bool canKill) {
		// 获得所有debuffID集合
		int[] statusIdList = player.GetFCombatCharacterStatus().GetAllStatus();
		List<SingleMoveSimuResult> moveResultUsedList = new List<SingleMoveSimuResult>();

		// 对需要祛除的状态记下来，并且算伤害
		List<int> removeStatusId = new List<int> ();
		// Only statuses present in debuffStatus are kept; with none of them the method returns
		// false before looking at any move.
		for (int i = 0; i < statusIdList.Length; i++) {
			int status = statusIdList [i];
			if(!debuffStatus.Contains(status)) {
				continue;
			}

			removeStatusId.Add (status);
		}
		if (removeStatusId.Count == 0) {
			return false;
		}

		// In kill mode the summed "damage" of the kept statuses must reach the character's Life.
		// For example, damages 30 and 25 against Life 60 total 55, so the method returns false.
		if (canKill) {
			int totalDamage = 0;
			// 若总伤害不足以杀死对方，则返回
			for (int i = 0; i < removeStatusId.Count; i++) {
				int status = removeStatusId [i];
				Hashtable statusInfo = player.GetFCombatCharacterStatus().GetStatusInfo (status);
				totalDamage += (int)statusInfo ["damage"];
			}
			if (totalDamage < player.Life) {
				return false;
			}

			// RemoveStatusPolarTime is reset to 0 before the statuses are checked, clearing any
			// flag from an earlier call; the results in allMoveResult are changed in place.
			for (int allMResultIndex = 0; allMResultIndex < allMoveResult.Count; allMResultIndex++) {
				SingleMoveSimuResult moveResult = allMoveResult [allMResultIndex];
				moveResult.RemoveStatusPolarTime = 0;
				for (int removeStatusIndex = 0; removeStatusIndex < removeStatusId.Count; removeStatusIndex++) {
					int status = removeStatusId [removeStatusIndex];
					Hashtable statusInfo = player.GetFCombatCharacterStatus ().GetStatusInfo (status);
					RemoveSingleStatusResult (statusInfo, moveResult);
				}

				// Only moves that yield the polar of at least one kept status become candidates,
				// and among them the highest polarNum wins.
				if (moveResult.RemoveStatusPolarTime > 0) {
					moveResultUsedList.Add (moveResult);
				}
			}

			// 使用其他操作可以杀死对方
			SingleMoveSimuResult maxResult = GetMaxPolarMoveResult (player, moveResultUsedList);
			if (maxResult != null) {
				DoSwitch (operatorPlayer, maxResult);
				return true;
			}
		} else {
			// Same candidate filtering and choice as the kill branch, without the damage
			// requirement.
			for (int allMResultIndex = 0; allMResultIndex < allMoveResult.Count; allMResultIndex++) {
				SingleMoveSimuResult moveResult = allMoveResult [allMResultIndex];
				moveResult.RemoveStatusPolarTime = 0;
				for (int removeStatusIndex = 0; removeStatusIndex < removeStatusId.Count; removeStatusIndex++) {
					int status = removeStatusId [removeStatusIndex];
					Hashtable statusInfo = player.GetFCombatCharacterStatus ().GetStatusInfo (status);
					RemoveSingleStatusResult (statusInfo, moveResult);
				}

				if (moveResult.RemoveStatusPolarTime > 0) {
					moveResultUsedList.Add (moveResult);
				}
			}

			SingleMoveSimuResult maxResult = GetMaxPolarMoveResult (player, moveResultUsedList);
			if (maxResult != null) {
				DoSwitch (operatorPlayer, maxResult);
				return true;
			}
		}

		return false;
	}

	// 瞬秒状态
	private void RemoveSingleStatusResult(Hashtable statusInfo, SingleMoveSimuResult e) {
		// Sets the flag to 1 whenever the move's subPolarTime has the status's "polar" key. It
		// never counts higher, so several matching statuses still give 1.
		string removeStatusPolar = (string)statusInfo ["polar"];
		if (e.subPolarTime.ContainsKey (removeStatusPolar)) {
			e.RemoveStatusPolarTime = 1;
		}
	}

	// 使用特殊三消使技能（骷髅人合成装武器类，攻击提升类）
	private bool tryToUserThreeSkeletonTactics(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult, int rate) {
		// Picks among moves whose largest single group is exactly three runes and that deal
		// skeleton attack, preferring the most skeleton attack.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return false;
		}
		// rate is a threshold for one Random(100) roll. With -1 it is derived from the combat's
		// dungeonStar; for example, star 2 gives 2*10+50 = 70.
		if (rate == -1) {
			int dungeonStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
			rate = dungeonStar * 10 + 50;
		}
		// The roll below is drawn even when no move qualifies, so FRandom advances the same way
		// either way; an empty list makes GetMaxSkeletonMoveResult return null.
		List<SingleMoveSimuResult> moveResultList = new List<SingleMoveSimuResult> ();
		for (int allMResultIndex = 0; allMResultIndex < allMoveResult.Count; allMResultIndex++) {
			SingleMoveSimuResult moveResult = allMoveResult [allMResultIndex];
			if (moveResult == null)
				continue;
			if (moveResult.maxSingleRune == 3 && moveResult.skeletonAttack > 0) {
				moveResultList.Add (moveResult);
			}
		}

		// 操作
		if (room.GetFRandom ().Random (100) < rate) {
			SingleMoveSimuResult maxResult = GetMaxSkeletonMoveResult (player, moveResultList);
			if (maxResult != null) {
				DoSwitch (player, maxResult);
				return true;
			}
		}
		return false;
	}

	// 使用特殊的三消类别四消或地洞
	private bool TryToUserSpecialTactics(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult, int rate) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return false;
		}
		// With -1 the threshold is dungeonStar*10+10, so star 3 gives 40; both rolls below use
		// this same threshold.
		if (rate == -1) {
			int dungeonStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
			rate = dungeonStar * 10 + 10;
		}
		List<SingleMoveSimuResult> moveResultList = new List<SingleMoveSimuResult> ();
		List<SingleMoveSimuResult> probMoveResultList = new List<SingleMoveSimuResult> ();
		for (int allMResultIndex = 0; allMResultIndex < allMoveResult.Count; allMResultIndex++) {
			SingleMoveSimuResult moveResult = allMoveResult [allMResultIndex];
			if (moveResult == null)
				continue;
			// Moves whose single group is larger than three are split: those with skeleton attack
			// go to the first list, the rest to the second.
			if (moveResult.maxSingleRune > 3) {
				if (moveResult.skeletonAttack > 0) {
					moveResultList.Add (moveResult);
				} else {
					probMoveResultList.Add (moveResult);
				}
			}
		}

		// 先操作骷髅
		if (room.GetFRandom ().Random (100) < rate) {
			// There are two independent rolls: the first tries skeleton moves by most skeleton
			// attack, the second tries the others by most polarNum. If neither acts, the method
			// returns false.
			SingleMoveSimuResult maxResult = GetMaxSkeletonMoveResult (player, moveResultList);
			if (maxResult != null) {
				DoSwitch (player, maxResult);
				return true;
			}
		}

		// 操作概率
		if (room.GetFRandom ().Random (100) < rate) {
			SingleMoveSimuResult maxResult = GetMaxPolarMoveResult (player, probMoveResultList);
			if (maxResult != null) {
				DoSwitch (player, maxResult);
				return true;
			}
		}

		return false;
	}
		
	private bool DoNormalPolar(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		// Plain moves only, meaning groups of at most three runes and no skeleton attack; the one
		// with the most polarNum is played.
		List<SingleMoveSimuResult> resultList = new List<SingleMoveSimuResult> ();
		for (int allMResultIndex = 0; allMResultIndex < allMoveResult.Count; allMResultIndex++) {
			SingleMoveSimuResult moveResult = allMoveResult [allMResultIndex];
			if (moveResult == null)
				continue;
			if (moveResult.maxSingleRune > 3) {
				continue;
			}
			if (moveResult.skeletonAttack > 0) {
				continue;
			}
			resultList.Add (moveResult);
		}

		SingleMoveSimuResult maxResult = GetMaxPolarMoveResult (player, resultList);
		if (maxResult != null) {
			DoSwitch (player, maxResult);
			return true;
		}
		return false;
	}

	// 技能应用模块，
	private bool DoSkillTactics(SgmrzCombatCharacter player, bool canKill, List<SgmrzCombatGeneral> useOrderList, List<SgmrzCombatGeneral> noUseList) {
		// Only each general's first active skill counts, and only if it reports IsActive.
		// activeSkillList and allUseSkillGenList stay index-aligned for the rate table below.
		List<SgmrzCombatGeneral> backGenList = player.GetAllCombatGeneral ();
		if (backGenList == null || backGenList.Count == 0) {
			return false;
		}
		List<SgmrzCombatGeneral> allUseSkillGenList = new List<SgmrzCombatGeneral> ();
		List<CombatActiveSkill> activeSkillList = new List<CombatActiveSkill> ();

		foreach (SgmrzCombatGeneral gen in backGenList) {
			CombatActiveSkill skill = gen.getAllSkill<CombatActiveSkill> () [0];
			if (skill == null) {
				continue;
			}
			if(!skill.getFActive().IsActive) {
				continue;
			}
			activeSkillList.Add (skill);
			allUseSkillGenList.Add(gen);
		}
		// With no usable skill the method returns false without drawing any random number.
		if (allUseSkillGenList.Count == 0) {
			return false;
		}

		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		// 收人头
		if (canKill) {
			// In kill mode, the first "damage"-type skill in general order whose effect reaches
			// the opponent's Life is cast. No roll is involved, and other skill types are ignored.
			int opponentId = player.OpponentId;
			PId opponentPid = (PId)IdMgr.Instance.GetObjectById(opponentId);
			SgmrzCombatCharacter opponent = opponentPid.GetParents<SgmrzCombatCharacter>();
			foreach (SgmrzCombatGeneral gen in allUseSkillGenList) {
				CombatActiveSkill skill = gen.getAllSkill<CombatActiveSkill> () [0];
				String skillType = skill.GetDataObject<SkillData> ().SkillType;
				if(!skillType.Equals("damage")) {
					continue;
				}
				// The effect value from UtilFormula is cast to int before it is compared with
				// Life.
				int damage = (int)UtilFormula.calcSkillEffectX((SgmrzGeneral)gen, (ActiveSkill)skill);
				if(damage >= opponent.Life) {
					AISkillTactics aiTacticin1 = SkillAIRateMgr.Instance.getAiSkillTactics (skill);
					aiTacticin1.UseSkill(player, gen, room.GetRuneList());
					return true;
				}
			}
			return false;
		}


		// 不是收人头时
		int count = allUseSkillGenList.Count;
		// Outside kill mode, each usable skill gets a rate. Generals in noUseList and skills
		// without an AISkillTactics get 0; the rest get the tactic's getRate for the current
		// board.
		AISkillTactics[] aiTacticList = new AISkillTactics[count];
		int[] rateList = new int[count];
		for(int i = 0; i < count; i++) {
			CombatActiveSkill skill = activeSkillList [i];
			SgmrzCombatGeneral gen = allUseSkillGenList [i];
			if (noUseList != null && noUseList.Contains (gen)) {
				rateList [i] = 0;
				continue;
			}
			AISkillTactics aiTacticn = SkillAIRateMgr.Instance.getAiSkillTactics (skill);
			aiTacticList [i] = aiTacticn;
			if(aiTacticn == null) {
				rateList [i] = 0;
			} else {
				rateList [i] = aiTacticn.getRate (player, allUseSkillGenList [i], room.GetRuneList());
			}
		}

		// 使用技能指令po
		if (useOrderList != null && useOrderList.Count > 0) {
			// useOrderList gives priority: the first listed general that is usable and has a
			// positive rate casts at once. Listed generals that are not usable are skipped.
			foreach (SgmrzCombatGeneral useOrderGen in useOrderList) {
				int order = allUseSkillGenList.IndexOf (useOrderGen);
				if (order == -1) {
					continue;
				}
				if(rateList[order] > 0) {
					AISkillTactics aiTacticn = aiTacticList[order];
					aiTacticn.UseSkill(player, allUseSkillGenList[order], room.GetRuneList());
					return true;
				}
			}
		}

		// 尝试消耗技能
		int selectIndex = room.GetFRandom().RandomSelect(rateList);
		if (selectIndex == -1) {
			return false;
		}
		AISkillTactics aiTactic = aiTacticList [selectIndex];

		aiTactic.UseSkill(player, allUseSkillGenList[selectIndex], room.GetRuneList());
		return true;
	}

	private void SelectCommonTactics(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}

		// The order is a status removal whose summed damage is lethal, a non-lethal removal when
		// Random(2) gives 0, larger matches, a skill, three-rune skeleton matches, plain matches,
		// and last a random adjacent swap. Each step returns as soon as it acts.
		if (TryToRemoveStatus (player, player, allMoveResult, true)) {
			return;
		}

		// The Random(2) check comes first, so the second removal search runs only on a 0.
		if (room.GetFRandom ().Random (2) == 0 && TryToRemoveStatus (player, player, allMoveResult, false)) {
			return;
		}

		// 使用特殊的三消类别四消或地洞
		if (TryToUserSpecialTactics (player, allMoveResult, -1)) {
			return;
		}

		// 尝试使用技能
		if (DoSkillTactics (player, false, null, null)) {
			return;
		}

		// 尝试消耗骷髅
		if (tryToUserThreeSkeletonTactics (player, allMoveResult, -1)) {
			return;
		}

		// 执行其余操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		DefaultSelectTactic (player);
	}

	/// <summary>
	/// Chooses from a list of tied results: null for an empty list, the sole entry for one, and
	/// otherwise a random entry.
	/// </summary>
	private SingleMoveSimuResult GetMoveResultFromMaxList(SgmrzCombatCharacter player, List<SingleMoveSimuResult> list) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return null;
		}
		// 执行最大概率的操作
		if (list.Count <= 0) {
			return null;
		}
		if (list.Count == 1) {
			return list [0];
		}
		// 目前是随机选一个
		list.Sort(new MoveIndexComparer());
		// The list was just sorted in place by swap indices, so the draw depends only on which
		// moves tied and on the FRandom state, not on the order they were gathered.
		int index = room.GetFRandom().Random(list.Count);
		return list [index];
	}
		
	/// <summary>
	/// Uses the same two-pass tie search as GetMaxPolarMoveResult, keyed on RemoveStatusPolarTime.
	/// </summary>
	private SingleMoveSimuResult GetMaxRemoveStatusResult(SgmrzCombatCharacter player, List<SingleMoveSimuResult> list) {
		// 获得去除状态的概率
		int maxPolarNum = 0;
		if (list != null) {
			foreach (SingleMoveSimuResult result in list) {
				if (result == null)
					continue;
				if (maxPolarNum < result.RemoveStatusPolarTime) {
					maxPolarNum = result.RemoveStatusPolarTime;
				}
			}
		}

		// 执行最大概率的操作
		List<SingleMoveSimuResult> resultList = new List<SingleMoveSimuResult>(list.Count);
		if (list != null) {
			foreach (SingleMoveSimuResult result in list) {
				if (result == null)
					continue;
				if (maxPolarNum == result.RemoveStatusPolarTime) {
					resultList.Add (result);
				}
			}
		}

		return GetMoveResultFromMaxList (player, resultList);
	}

	/// <summary>
	/// The first pass finds the highest polarNum and the second keeps every result equal to it. For
	/// example, polarNums 4, 6 and 6 keep the two 6s, and one is drawn at random. The maximum
	/// starts at 0, so results with a negative polarNum never qualify.
	/// </summary>
	public SingleMoveSimuResult GetMaxPolarMoveResult(SgmrzCombatCharacter player, List<SingleMoveSimuResult> list) {
		// 获得最多同属性概率
		int maxPolarNum = 0;
		if (list != null) {
			foreach (SingleMoveSimuResult result in list) {
				if (result == null)
					continue;
				if (maxPolarNum < result.polarNum) {
					maxPolarNum = result.polarNum;
				}
			}
		}

		// 执行同属性概率最大的操作
		List<SingleMoveSimuResult> resultList = new List<SingleMoveSimuResult>(list.Count);
		if (list != null) {
			foreach (SingleMoveSimuResult result in list) {
				if (result == null)
					continue;
				if (maxPolarNum == result.polarNum) {
					resultList.Add (result);
				}
			}
		}

		return GetMoveResultFromMaxList (player, resultList);
	}

	/// <summary>
	/// Only plain moves count (no skeleton attack, groups of at most three). Moves that yield a
	/// polar in polarList go to resultList and the rest to resultNotAttackList, each tracking its
	/// lowest polarNum. An empty polarList classifies nothing, so the method returns false.
	/// </summary>
	private bool tryToLowAiTacticsNormalPolar(SgmrzCombatCharacter player, List<SingleMoveSimuResult> list, List<string> polarList) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return false;
		}
		// 分类不带骷髅和带有骷髅
		int minPolarInList = 1000;
		int minPolarInListOneStep = 1000;
		List<SingleMoveSimuResult> resultNotAttackList = new List<SingleMoveSimuResult>(list.Count);
		List<SingleMoveSimuResult> resultList = new List<SingleMoveSimuResult>(list.Count);

		if (list != null) {
			foreach (SingleMoveSimuResult result in list) {
				if (result == null)
					continue;
				if (result.hasSkeletonAttack) {
					continue;
				}
				if (result.maxSingleRune > 3) {
					continue;
				}
				// 先挑出能破盾的
				if (polarList.Count > 0) {
					bool isInPList = false;
					foreach (string p in polarList) {
						if (result.subPolarDict.ContainsKey (p)) {
							resultList.Add (result);
							if (minPolarInList > result.polarNum) {
								minPolarInList = result.polarNum;
							}
							isInPList = true;
							break;
						}
					}
					if (!isInPList) {
						resultNotAttackList.Add (result);
						if (minPolarInListOneStep > result.polarNum) {
							minPolarInListOneStep = result.polarNum;
						}
					}
				}
			}
		}

		// 加权计算，带骷髅的概率
		int weightWithSkeleton = 30;
		// 不带骷髅的权值
		int weightWithoutSkeleton = 60;
		// The 30 weight belongs to resultList and the 60 weight to resultNotAttackList; an empty
		// list gets weight 0, and two empty lists return false.
		if (resultList.Count == 0) {
			weightWithSkeleton = 0;
		}
		if (resultNotAttackList.Count == 0) {
			weightWithoutSkeleton = 0;
		}
		int sum = weightWithSkeleton + weightWithoutSkeleton;
		if (sum == 0) {
			return false;
		}

		List<SingleMoveSimuResult> usedList = new List<SingleMoveSimuResult>(resultList.Count);
		List<SingleMoveSimuResult> resultNotAttackUsedList = new List<SingleMoveSimuResult>(resultNotAttackList.Count);
		// Only moves at each list's lowest polarNum stay, so this AI prefers the smallest yield.
		foreach (SingleMoveSimuResult result in resultList) {
			if (minPolarInList == result.polarNum) {
				usedList.Add (result);
			}
		}
		foreach (SingleMoveSimuResult result in resultNotAttackList) {
			if (minPolarInListOneStep == result.polarNum) {
				resultNotAttackUsedList.Add (result);
			}
		}

		SingleMoveSimuResult maxResultOne = GetMoveResultFromMaxList(player, usedList);
		SingleMoveSimuResult maxResultTwo = GetMoveResultFromMaxList(player, resultNotAttackUsedList);

		// With both lists filled, sum is 90 and a roll below 60 plays the non-polar move.
		// Otherwise, or when that pick is null, the polar-list move is played if one exists.
		if (room.GetFRandom ().Random (sum) < weightWithoutSkeleton && maxResultTwo != null) {
			DoSwitch (player, maxResultTwo);
			return true;
		} else if(maxResultOne != null){
			DoSwitch (player, maxResultOne);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Uses the same tie search keyed on skeletonAttack; since the maximum starts at 0, a list
	/// whose entries are all 0 keeps all of them.
	/// </summary>
	private SingleMoveSimuResult GetMaxSkeletonMoveResult(SgmrzCombatCharacter player, List<SingleMoveSimuResult> list) {
		// 获得最大骷髅数目
		int maxSkeletonNum = 0;
		if (list != null) {
			foreach (SingleMoveSimuResult result in list) {
				if (result == null)
					continue;
				if (maxSkeletonNum < result.skeletonAttack) {
					maxSkeletonNum = result.skeletonAttack;
				}
			}
		}

		// 执行同属性概率最大的操作
		List<SingleMoveSimuResult> resultList = new List<SingleMoveSimuResult>(list.Count);
		if (list != null) {
			foreach (SingleMoveSimuResult result in list) {
				if (result == null)
					continue;
				if (maxSkeletonNum == result.skeletonAttack) {
					resultList.Add (result);
				}
			}
		}
		
		return GetMoveResultFromMaxList(player, resultList);
	}
		
	/// <summary>
	/// Casts the given skill through the room. If generalId resolves to nothing, a random adjacent
	/// swap is made instead so the turn still acts.
	/// </summary>
	public void UseSkill(SgmrzCombatCharacter player, int generalId, int skillPos, int[] runeIndexs) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}
		PId generalPid = (PId)IdMgr.Instance.GetObjectById(generalId);
		if(generalPid == null){
			DefaultSelectTactic (player);
			return;
		}
		room.UseSkill (player.Id, generalId, skillPos, runeIndexs);
	}
		
	// 计算下一步的结果
	private void GetNextResult(BaseCombatRoom room, SgmrzCombatCharacter opponent, Rune[] runeList, List<int> modifiedList, int thinkDepth, SingleMoveSimuResult moveResult){
		// For each pair from checkSwitchRune, the swap is simulated for the opponent on a private
		// board copy, with up to thinkDepth-1 extra cascade rounds, and each outcome is merged
		// into moveResult through addResult.
		List<string>  pairsCanToSwitch = RuneMgr.Instance.checkSwitchRune(room, runeList, modifiedList);
		if(pairsCanToSwitch == null || pairsCanToSwitch.Count <= 0){	//没有找到任意符文可以进行移动
			return;
		}
			
		//遍历可以移动的符文对
		foreach(string key in pairsCanToSwitch)  {
			string[] indexArray = key.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
			int index1 = int.Parse(indexArray[0]);
			int index2 = int.Parse(indexArray[1]);

			// 获得结果信息
			SingleMoveSimuResult result = new SingleMoveSimuResult(opponent, index1, index2);

			// 执行移动操作
			Rune[] simuRuneList = runeList.Clone() as Rune[];

			//检测符文的移动是否使符文连爆
			List<CollisionInfo> simuCollisionInfoList = RuneMgr.Instance.CheckCollision(simuRuneList, index1, index2);
			List<int> pModifiedList = RuneMgr.Instance.executeCollisionWhenCalcAI (simuRuneList, simuCollisionInfoList, result);

			// 测试下一步操作
			for (int i = 1; i < thinkDepth; i++) {
				// 检测符文的移动是否使符文连爆
				simuCollisionInfoList = RuneMgr.Instance.checkCollision(simuRuneList, pModifiedList);
				if (simuCollisionInfoList == null || simuCollisionInfoList.Count <= 0) {
					break;
				}
				// 执行符文的移动
				pModifiedList = RuneMgr.Instance.executeCollisionWhenCalcAI (simuRuneList, simuCollisionInfoList, result);
			}
			moveResult.addResult(result);
		}
	}
		
	// 默认的选择战术,只是去消符文
	private void DefaultSelectTactic(SgmrzCombatCharacter player) {
		// This last-resort move draws random cells until it finds a non-null rune whose right
		// neighbour exists (GetIndexByDir gives -1 past the edge) and is also non-null.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;

		// 调换未知棋格
		Rune[] runeList = room.GetRuneList ();
		Rune opRune1 = null;
		Rune opRune2 = null;
		while (true) {
			int index = room.GetFRandom().Random(runeList.Length);
			opRune1 = runeList [index];
			if (opRune1 == null) {
				continue;
			}
			int index2 = RuneMgr.Instance.GetIndexByDir (index, ALLDIR.RIGHT);
			if(index2 == -1) {
				continue;
			}
			opRune2 = runeList [index2];
			if (runeList [index2] != null) {
				break;
			}
		}

		// 做移动
		room.SetState(CombatStateType.WaitOperate);
		room.SwitchRune(player.Id, opRune1.pos, opRune2.pos);
	}

	// 随机选择字符串列表中的字符串
	public String RandomStringList(FRandom fRandom, List<string> list) {
		// Sorting in place first makes the pick depend only on the list's contents and the FRandom
		// state; the caller's list is left reordered.
		list.Sort();
		int index = fRandom.Random (list.Count);
		return list [index];
	}

	public void GuideCombatMonsterTactic(SgmrzCombatCharacter player) {
		// Runs the same swap simulation as NpcTactic, but with a fixed cap of 10 cascade rounds,
		// no kill test and no skill use. Only a plain move can be played.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}

		// 最大连爆步数
		int maxCount = 10;

		Rune[] resultRuneList = room.GetRuneList ();
		Dictionary<string, List<CollisionInfo>> allCollisionInfo = room.AllCollisionInfo;
		List<SingleMoveSimuResult> allMoveResult = new List<SingleMoveSimuResult> ();
		// 遍历每个可能的移动方式
		foreach (string key in allCollisionInfo.Keys) {
			string[] indexArray = key.Split (new string[]{ "," }, StringSplitOptions.RemoveEmptyEntries);
			int index1 = int.Parse (indexArray [0]);
			int index2 = int.Parse (indexArray [1]);

			Rune operatorRune1 = resultRuneList [index1];
			Rune operatorRune2 = resultRuneList [index2];
			if (operatorRune1 == null || operatorRune2 == null) {
				continue;
			}

			// 执行移动操作
			Rune[] simuRuneList = resultRuneList.Clone () as Rune[];

			// 获得这次操作的连爆信息
			List<CollisionInfo> simuCollisionInfoList = allCollisionInfo [key];

			// 连爆结果记录
			SingleMoveSimuResult moveResult = new SingleMoveSimuResult (player, index1, index2);

			Rune simuOp = resultRuneList [index1];
			simuRuneList [index1] = resultRuneList [index2];
			simuRuneList [index2] = simuOp;

			List<int> modifiedList = RuneMgr.Instance.executeCollisionWhenCalcAI (simuRuneList, simuCollisionInfoList, moveResult);

			// 测试下一步操作
			for (int i = 1; i < maxCount; i++) {
				// 检测符文的移动是否使符文连爆
				simuCollisionInfoList = RuneMgr.Instance.checkCollision (simuRuneList, modifiedList);
				if (simuCollisionInfoList == null || simuCollisionInfoList.Count <= 0) {
					break;
				}
				// 执行符文的移动
				modifiedList = RuneMgr.Instance.executeCollisionWhenCalcAI (simuRuneList, simuCollisionInfoList, moveResult);
			}

			moveResult.statResult ();

			allMoveResult.Add (moveResult);
		}

		// DoNormalPolar returns false when no plain move exists, and in that case the round is
		// ended instead of making a random swap.
		if (!DoNormalPolar (player, allMoveResult)) {
			room.EndRound ();
		}
	}
		
	// 主动去打破对方的盾（通过属性）
	private bool DoNeedPolar(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult, List<string> needPolarList, bool isOnlyNormal) {
		// 计算每个操作能破盾的多点
		List<SingleMoveSimuResult> moveOpList = new List<SingleMoveSimuResult> ();
		// A move qualifies when its subPolarDict holds any polar from needPolarList, and break
		// keeps it from being added once per match. With isOnlyNormal, moves with a group above
		// three or with skeleton attack are skipped. The qualifying move with the most polarNum is
		// played.
		foreach(SingleMoveSimuResult resultMoveOp in allMoveResult) {
			foreach (string polarKey in needPolarList) {
				if (isOnlyNormal) {
					if (resultMoveOp.maxSingleRune > 3) {
						continue;
					}
					if (resultMoveOp.skeletonAttack > 0) {
						continue;
					}
				}
				// 破盾的
				if (resultMoveOp.subPolarDict.ContainsKey (polarKey)) {
					moveOpList.Add (resultMoveOp);
					break;
				}
			}
		}

		// 获得较近点的
		SingleMoveSimuResult maxResultOne = GetMaxPolarMoveResult(player, moveOpList);
		if (maxResultOne != null) {
			DoSwitch (player, maxResultOne);
			return true;
		}
		return false;
	}

	// 获得某个副将需要的能量
	public List<string> GetAssignGeneralPolarList(SgmrzCombatCharacter player, string type) {
		// Unites, in first-seen order and without repeats, the polar keys needed by the first
		// active skill of every general whose type equals type; no match gives an empty list.
		List<SgmrzCombatGeneral> backGenList = player.GetAllCombatGeneral ();
		List<string> needPolarList = new List<string> ();
		foreach (SgmrzCombatGeneral gen in backGenList) {
			String genType = gen.GetGeneralType();
			if (!type.Equals (genType)) {
				continue;
			}
			Dictionary<string, int> needPolarValue = gen.getAllSkill<CombatActiveSkill>()[0].NeedPolarValue;
			foreach (string polarKey in needPolarValue.Keys) {
				if (!needPolarList.Contains (polarKey)) {
					needPolarList.Add (polarKey);
				}
			}
		}
		return needPolarList;
	}

	/// <summary>
	/// Returns a new list on each call, so callers may append to it; the list is empty when the
	/// room is missing or no general has the type.
	/// </summary>
	private List<SgmrzCombatGeneral> GetAssignGeneralList(SgmrzCombatCharacter player, string generalType) {
		List<SgmrzCombatGeneral> genList = new List<SgmrzCombatGeneral> ();
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return genList;
		}
		List<SgmrzCombatGeneral> backGenList = player.GetAllCombatGeneral ();
		foreach (SgmrzCombatGeneral gen in backGenList) {
			if (gen.GetGeneralType ().Equals (generalType)) {
				genList.Add (gen);
			}
		}
		return genList;
	}

	// 第一主将
	private List<SgmrzCombatGeneral> GetBossGeneralList(SgmrzCombatCharacter player) {
		List<SgmrzCombatGeneral> genList = new List<SgmrzCombatGeneral> ();
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return genList;
		}
		// FirstG in the combat info names the general type treated as the boss; a missing or empty
		// value gives an empty list.
		string genIndex = (string)room.ReadCombatInfo ("FirstG");
		if (String.IsNullOrEmpty (genIndex)) {
			return genList;
		}
		List<SgmrzCombatGeneral> backGenList = player.GetAllCombatGeneral ();
		foreach (SgmrzCombatGeneral gen in backGenList) {
			if (gen.GetGeneralType ().Equals (genIndex)) {
				genList.Add (gen);
			}
		}
		return genList;
	}

	// 获得需要破除的属性列表
	public List<string> GetNeedPolarList(SgmrzCombatCharacter player) {
		List<string> needPolarList = new List<string>();
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return needPolarList;
		}
		// 试着去破对方需要属性较小的盾和技能
		List<SgmrzCombatGeneral> bossGenList = GetBossGeneralList (player);
		foreach (SgmrzCombatGeneral bossGen in bossGenList) {
			Dictionary<string, int> needPolarValue = bossGen.getAllSkill<CombatActiveSkill>()[0].NeedPolarValue;
			foreach (string polarKey in needPolarValue.Keys) {
				if (!needPolarList.Contains (polarKey)) {
					needPolarList.Add (polarKey);
				}
			}
		}
		return needPolarList;
	}

	// 对方中了状态
	private bool DoWhenOpInDebuffStatus(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult, int rate) {
		// Reads the opponent's statuses, not the player's. The move search allows any group size
		// and skeleton attack.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		//对手
		int opponentId = player.OpponentId;
		PId opponentPid = (PId)IdMgr.Instance.GetObjectById(opponentId);
		SgmrzCombatCharacter opponent = opponentPid.GetParents<SgmrzCombatCharacter>();
		// 获得所有debuffID集合
		int[] statusIdList = opponent.GetFCombatCharacterStatus().GetAllStatus();

		// 对需要祛除的状态记下来
		List<int> removeStatusId = new List<int> ();
		// Only statuses in debuffStatus are kept; because && evaluates left to right, the roll
		// below is drawn only when at least one was found.
		for (int i = 0; i < statusIdList.Length; i++) {
			int status = statusIdList [i];
			if(!debuffStatus.Contains(status)) {
				continue;
			}

			removeStatusId.Add (status);
		}

		// 一定几率，操作祛除属性
		if (removeStatusId.Count > 0 && room.GetFRandom ().Random (100) < rate) {
			List<string> needPolarList = new List<string>();
			for (int i = 0; i < removeStatusId.Count; i++) {
				int status = removeStatusId [i];
				Hashtable statusInfo = opponent.GetFCombatCharacterStatus().GetStatusInfo (status);
				string needPolarKey = (string)statusInfo ["polar"];
				if (!needPolarList.Contains (needPolarKey)) {
					needPolarList.Add (needPolarKey);
				}
			}

			// 主动去打破对方的盾（通过属性）
			if (DoNeedPolar (player, allMoveResult, needPolarList, false)) {
				return true;
			}
		}

		return false;
	}

	private bool DoAssignPolar(BaseCombatRoom room, SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult, List<string> generalTypes, int rate, bool isOnlyNormal) {
		// Returns before rolling when there are no general types, so no random draw is spent.
		if (generalTypes == null || generalTypes.Count == 0) {
			return false;
		}
		// 一定几率，操作祛除属性
		if (room.GetFRandom ().Random (100) < rate) {
			List<string> needPolarList = new List<string>();
			// The polars needed by all listed general types are merged before a move producing any
			// of them is sought.
			foreach (string generalType in generalTypes) {
				List<string> generalNeedPolarList = GetAssignGeneralPolarList (player, generalType);
				foreach (string polarKey in generalNeedPolarList) {
					if (!needPolarList.Contains (polarKey)) {
						needPolarList.Add (polarKey);
					}
				}
			}

			// 主动去打破对方的盾（通过属性）
			if (DoNeedPolar (player, allMoveResult, needPolarList, isOnlyNormal)) {
				return true;
			}
		}

		return false;
	}

	private bool DoAssignPolar(BaseCombatRoom room, SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult, int order, bool isOnlyNormal) {
		// order 1 reads FirstG and FirstRate, and order 2 reads SecondG and SecondRate. Any other
		// order, or either value missing, returns false without rolling.
		string assignGenName = String.Empty;
		string assignRate = String.Empty;
		if (order == 1) {
			assignGenName = (string)room.ReadCombatInfo ("FirstG");
			assignRate = (string)room.ReadCombatInfo ("FirstRate");
		} else if(order == 2) {
			assignGenName = (string)room.ReadCombatInfo ("SecondG");
			assignRate = (string)room.ReadCombatInfo ("SecondRate");
		} else {
			return false;
		}
		if (String.IsNullOrEmpty(assignGenName) || String.IsNullOrEmpty(assignRate)) {
			return false;
		}

		// The rate string is parsed as a whole-number threshold; for example, "40" lets the search
		// run when Random(100) is below 40.
		int assignRateInt = int.Parse (assignRate);
		// 一定几率，操作祛除属性
		if (room.GetFRandom ().Random (100) < assignRateInt) {
			List<string> needPolarList = GetAssignGeneralPolarList (player, assignGenName);

			// 主动去打破对方的盾（通过属性）
			if (DoNeedPolar (player, allMoveResult, needPolarList, isOnlyNormal)) {
				return true;
			}
		}

		return false;
	}

	#region 副本1-5
	/// <summary>
	/// Levels 1-5 try a plain move first and only then the full common chain.
	/// </summary>
	private void SelectTactics1_5(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		// 执行最大的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}
		// 如果没有满足上述操作的，则随机调换一个棋格
		SelectCommonTactics(player, allMoveResult);
	}
	#endregion

	#region 副本6-10
	private void SelectTactics6_10(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		// Levels 6-10 try a skill on a roll below 60, then a plain move that yields the boss
		// general's polars, then any plain move, then the common chain.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}
		// 尝试使用技能
		if (room.GetFRandom ().Random (100) < 60 && DoSkillTactics (player, false, null, null)) {
			return;
		}

		// 主将OP(封锁)
		if (DoAssignPolar(room, player, allMoveResult, 1, true)) {
			return;
		}

		// 执行最大的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}
		// 如果没有满足上述操作的，则随机调换一个棋格
		SelectCommonTactics(player, allMoveResult);
	}
	#endregion

	#region 副本11-15
	private void SelectTactics11_15(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		// Levels 11-15 try a skill on a roll below 50, then any move that yields the boss polars,
		// then the common chain.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}
		// 尝试使用技能
		if (room.GetFRandom ().Random (100) < 50 && DoSkillTactics (player, false, null, null)) {
			return;
		}

		// 主将OP破能量
		if (DoAssignPolar(room, player, allMoveResult, 1, false)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		SelectCommonTactics(player, allMoveResult);
	}
	#endregion

	#region 副本16-25
	private void SelectTactics16_25(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		// Levels 16-25 try a skill every turn before the boss polar search, then the common chain.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}
		// 尝试使用技能
		if (DoSkillTactics (player, false, null, null)) {
			return;
		}
		// 主将OP
		if (DoAssignPolar(room, player, allMoveResult, 1, false)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		SelectCommonTactics(player, allMoveResult);
	}
	#endregion

	#region 副本26-30
	private void SelectTactics26_30(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}
		// 如果己方有湿润状态，水属性能量小于15的情况下，每次60%的概率优先消方块消除1-6水属性，其次优先消其他属性
		bool isHaveWaterStatus = player.GetFCombatCharacterStatus ().HasStatus (3);
		// Status id 3 is checked on the player itself. With it present and a Water polar below 15,
		// a roll below 60 looks for a Water-producing move; otherwise FirstRate gates a search for
		// the boss's polars plus Water.
		if (isHaveWaterStatus && player.GetFPolar().GetPolar("Water") < 15) {
			if (room.GetFRandom ().Random (100) < 60) {
				// 能量给出数，需要的属性
				List<string> needPolarList = new List<string>();
				needPolarList.Add ("Water");
				if (DoNeedPolar (player, allMoveResult, needPolarList, false)) {
					return;
				}
			}
		} else {
			// 按一定概率消除主将1需要的属性方块
			string waterPolarRateString = (string)room.ReadCombatInfo ("FirstRate");
			// A missing FirstRate skips this search entirely.
			if (!String.IsNullOrEmpty (waterPolarRateString)) {
				int probability = int.Parse (waterPolarRateString);
				if (room.GetFRandom ().Random (100) < probability) {
					// 试着去破对方需要属性较小的盾和技能
					List<string> needPolarList = GetNeedPolarList (player);
					if (!needPolarList.Contains ("Water")) {
						needPolarList.Add ("Water");
					}

					// 主动去打破对方的盾（通过属性）
					if (DoNeedPolar (player, allMoveResult, needPolarList, false)) {
						return;
					}
				}
			}
		}

		List<SgmrzCombatGeneral> useSkillList = new List<SgmrzCombatGeneral> ();
		List<SgmrzCombatGeneral> bOSSGenList = GetBossGeneralList (player);
		List<SgmrzCombatGeneral> backGenList = player.GetAllCombatGeneral ();
		// While status 3 is present, generals whose skill needs Water go into the exclusion list
		// for DoSkillTactics, and boss generals are given priority order.
		if (isHaveWaterStatus) {
			foreach (SgmrzCombatGeneral gen in backGenList) {
				CombatActiveSkill skill = gen.getAllSkill<CombatActiveSkill> () [0];
				if (skill.NeedPolarValue.ContainsKey ("Water")) {
					useSkillList.Add (gen);
				}
			}
		}

		// From here the chain follows SelectCommonTactics without the status-removal steps, and
		// the skill step uses the lists built above.
		if (TryToUserSpecialTactics (player, allMoveResult, -1)) {
			return;
		}

		// 尝试使用技能
		if (DoSkillTactics (player, false, bOSSGenList, useSkillList)) {
			return;
		}

		// 尝试消耗骷髅
		if (tryToUserThreeSkeletonTactics (player, allMoveResult, -1)) {
			return;
		}

		// 执行其余的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		DefaultSelectTactic (player);
	}
	#endregion

	#region 副本31-35
	private void SelectTactics31_35(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}
		// Levels 31-35 try larger and three-rune skeleton matches at rate 50 each, then boss-first
		// skills and boss polars. Next comes a move toward the opponent's debuff polars on a roll
		// below 60, then a plain move, then a random swap.
		if (TryToUserSpecialTactics (player, allMoveResult, 50)) {
			return;
		}

		if (tryToUserThreeSkeletonTactics (player, allMoveResult, 50)) {
			return;
		}

		// 尝试使用技能
		List<SgmrzCombatGeneral> bOSSGenList = GetBossGeneralList (player);
		if (DoSkillTactics (player, false, bOSSGenList, null)) {
			return;
		}
			
		// 主将OP
		if (DoAssignPolar(room, player, allMoveResult, 1, false)) {
			return;
		}

		// 每次60%概率消除方块给对方造成步数状态
		if (DoWhenOpInDebuffStatus (player, allMoveResult, 60)) {
			return;
		}

		// 执行其余的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		DefaultSelectTactic (player);
	}
	#endregion

	#region 副本36-40
	private void SelectTactics36_40(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		// Levels 36-45 try the boss polar search before any special match, and the special and
		// skeleton rates are derived from dungeonStar.
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}

		// 主将OP
		if (DoAssignPolar(room, player, allMoveResult, 1, false)) {
			return;
		}

		// 使用特殊的三消类别四消或地洞
		if (TryToUserSpecialTactics (player, allMoveResult, -1)) {
			return;
		}

		// 尝试消耗骷髅
		if (tryToUserThreeSkeletonTactics (player, allMoveResult, -1)) {
			return;
		}

		// 尝试使用技能
		List<SgmrzCombatGeneral> bOSSGenList = GetBossGeneralList (player);
		if (DoSkillTactics (player, false, bOSSGenList, null)) {
			return;
		}

		// 执行其余的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		DefaultSelectTactic (player);
	}
	#endregion

	#region 副本46-50
	private void SelectTactics46_50(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}
		// Levels 46-55 give skill priority to boss generals and then SecondG generals, appended to
		// the fresh list GetBossGeneralList returns.
		if (TryToUserSpecialTactics (player, allMoveResult, 50)) {
			return;
		}

		if (tryToUserThreeSkeletonTactics (player, allMoveResult, 50)) {
			return;
		}

		// 尝试使用技能
		// 主将和op的大技
		List<SgmrzCombatGeneral> opBOSSGenList = GetBossGeneralList (player);
		string assignGenName = (string)room.ReadCombatInfo ("SecondG");
		List<SgmrzCombatGeneral> opAssignGenList = GetAssignGeneralList (player, assignGenName);
		foreach (SgmrzCombatGeneral gen in opAssignGenList) {
			opBOSSGenList.Add (gen);
		}

		if (DoSkillTactics (player, false, opBOSSGenList, null)) {
			return;
		}

		// 主将OP
		if (DoAssignPolar(room, player, allMoveResult, 1, false)) {
			return;
		}

		// 60%概率消除对方所中状态的属性方块
		if (DoWhenOpInDebuffStatus (player, allMoveResult, 60)) {
			return;
		}

		// 主将OP
		if (DoAssignPolar(room, player, allMoveResult, 2, false)) {
			return;
		}

		// 执行其余的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		DefaultSelectTactic (player);
	}
	#endregion

	#region 副本56-60
	private void SelectTactics56_60(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}

		// Levels 56-65, 71-75 and 81-90 use the 46-55 chain without the opponent-debuff step, with
		// rates of 60.
		if (TryToUserSpecialTactics (player, allMoveResult, 60)) {
			return;
		}

		if (tryToUserThreeSkeletonTactics (player, allMoveResult, 60)) {
			return;
		}

		// 尝试使用技能
		// 主将和op的大技
		List<SgmrzCombatGeneral> opBOSSGenList = GetBossGeneralList (player);
		string assignGenName = (string)room.ReadCombatInfo ("SecondG");
		List<SgmrzCombatGeneral> opAssignGenList = GetAssignGeneralList (player, assignGenName);
		foreach (SgmrzCombatGeneral gen in opAssignGenList) {
			opBOSSGenList.Add (gen);
		}

		if (DoSkillTactics (player, false, opBOSSGenList, null)) {
			return;
		}

		// 主将OP
		if (DoAssignPolar(room, player, allMoveResult, 1, false)) {
			return;
		}

		// 主将OP
		if (DoAssignPolar(room, player, allMoveResult, 2, false)) {
			return;
		}

		// 执行其余的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		DefaultSelectTactic (player);
	}
	#endregion

	#region 副本66-70
	private void SelectTactics66_70(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}

		if (TryToUserSpecialTactics (player, allMoveResult, 60)) {
			return;
		}

		if (tryToUserThreeSkeletonTactics (player, allMoveResult, 60)) {
			return;
		}

		// 主将和op的大技
		string bossGenName = (string)room.ReadCombatInfo ("FirstG");
		string opGenName = (string)room.ReadCombatInfo ("SecondG");
		// The general type recorded for this round, or for the previous round when this round has
		// none, decides whether FirstG or SecondG skills lead.
		int round = room.GetRound();
		// 获得上回合AI使用了的技能
		string lastRoundAiUseSkillGen = player.GetUsedSkillbyRound(round);
		if (String.IsNullOrEmpty (lastRoundAiUseSkillGen)) {
			lastRoundAiUseSkillGen = player.GetUsedSkillbyRound (round - 1);
		}
		// With more than 8 Earth runes on the board the threshold is 50, and otherwise 100; for
		// example, 10 Earth runes give 50.
		int earthRuneCount = RuneMgr.Instance.GetRunesByPolar(room, "Earth").Count;
		int earthRuneCountRate = earthRuneCount > 8 ? 50 : 100;

		List<SgmrzCombatGeneral> allMainGenList = null;
		List<SgmrzCombatGeneral> allMainSubGenList = null;
		List<SgmrzCombatGeneral> oneMainGenList = new List<SgmrzCombatGeneral> ();
		List<SgmrzCombatGeneral> oneMainGenNotUseList = new List<SgmrzCombatGeneral> ();
		// If FirstG cast last, SecondG generals lead and FirstG generals follow when the roll
		// passes, or are excluded when it fails. If SecondG cast last, FirstG leads and SecondG
		// follows. Otherwise FirstG leads or is excluded by the same roll, and SecondG follows.
		if (bossGenName.Equals(lastRoundAiUseSkillGen)) {
			allMainGenList = GetAssignGeneralList (player, opGenName);
			if (room.GetFRandom ().Random (100) < earthRuneCountRate) {
				allMainSubGenList = GetAssignGeneralList (player, bossGenName);
			} else {
				oneMainGenNotUseList = GetAssignGeneralList (player, bossGenName);
			}
		} else if (opGenName.Equals(lastRoundAiUseSkillGen)) {
			allMainGenList = GetAssignGeneralList (player, bossGenName);
			allMainSubGenList = GetAssignGeneralList (player, opGenName);
		} else {
			if (room.GetFRandom ().Random (100) < earthRuneCountRate) {
				allMainGenList = GetAssignGeneralList (player, bossGenName);
			} else {
				oneMainGenNotUseList = GetAssignGeneralList (player, bossGenName);
			}
			allMainSubGenList = GetAssignGeneralList (player, opGenName);
		}

		if (allMainGenList != null) {
			foreach (SgmrzCombatGeneral gen in allMainGenList) {
				oneMainGenList.Add (gen);
			}
		}

		if (allMainSubGenList != null) {
			foreach (SgmrzCombatGeneral gen in allMainSubGenList) {
				oneMainGenList.Add (gen);
			}
		}

		// 尝试使用技能
		if (DoSkillTactics (player, false, oneMainGenList, oneMainGenNotUseList)) {
			return;
		}
			
		// 主将OP
		List<string> needPolarList = new List<string> ();
		// This list holds general type names, which the list overload of DoAssignPolar turns into
		// their needed polars.
		needPolarList.Add (bossGenName);
		needPolarList.Add (opGenName);
		string assignRate = (string)room.ReadCombatInfo ("FirstRate");
		// FirstRate gates this search, and the step is skipped when FirstRate is missing.
		if (assignRate != null && assignRate.Length > 0) {
			int assignRateInt = int.Parse (assignRate);
			// 破盾
			if (DoAssignPolar(room, player, allMoveResult, needPolarList, assignRateInt, false)) {
				return;
			}
		}

		// 执行其余的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		DefaultSelectTactic (player);
	}
	#endregion

	#region 副本76-80
	private void SelectTactics76_80(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}

		if (TryToUserSpecialTactics (player, allMoveResult, 60)) {
			return;
		}

		// 尝试使用技能
		List<SgmrzCombatGeneral> oneMainGenList = GetBossGeneralList (player);
		if (DoSkillTactics (player, false, oneMainGenList, null)) {
			return;
		}

		// 技能无法打破再尝试打破对方
		bool canBreakPolar = false;
		// The boss polar search below runs only if the player's own value for at least one
		// boss-needed polar is under 12.
		List<string> needPolarList = GetNeedPolarList (player);
		foreach (string polar in needPolarList) {
			if (player.GetFPolar ().GetPolar (polar) < 12) {
				canBreakPolar = true;
				break;
			}
		}

		// 主将OP
		if (canBreakPolar && DoAssignPolar(room, player, allMoveResult, 1, false)) {
			return;
		}

		// Here the three-rune skeleton matches come after the polar search, at rate 50.
		if (tryToUserThreeSkeletonTactics (player, allMoveResult, 50)) {
			return;
		}

		// 执行其余的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		DefaultSelectTactic (player);
	}
	#endregion

	#region 副本91-95
	private void SelectTactics91_95(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult) {
		BaseCombatRoom room = player.Parent as BaseCombatRoom;
		if (room == null) {
			return;
		}

		if (TryToUserSpecialTactics (player, allMoveResult, 60)) {
			return;
		}

		if (tryToUserThreeSkeletonTactics (player, allMoveResult, 60)) {
			return;
		}

		// 尝试使用技能
		string assignGenName = (string)room.ReadCombatInfo ("FirstG");
		string assignGenName2 = (string)room.ReadCombatInfo ("SecondG");
		List<SgmrzCombatGeneral> assignGenList1 = GetAssignGeneralList (player, assignGenName);
		List<SgmrzCombatGeneral> assignGenList2 = GetAssignGeneralList (player, assignGenName2);
		List<SgmrzCombatGeneral> firstUseGenList = null;
		List<SgmrzCombatGeneral> secondUseGenList = null;
		// Only the first general of each of the FirstG and SecondG types is read. The board's rune
		// count for each skill's EffectMap polar decides which general goes first.
		CombatActiveSkill skill1 = assignGenList1[0].getAllSkill<CombatActiveSkill>()[0];
		CombatActiveSkill skill2 = assignGenList2[0].getAllSkill<CombatActiveSkill>()[0];
		string polar1 = skill1.EffectMap ["polar"];
		string polar2 = skill2.EffectMap ["polar"];
		int count1 = RuneMgr.Instance.GetRunesByPolar(room, polar1).Count;
		int count2 = RuneMgr.Instance.GetRunesByPolar(room, polar2).Count;
		// If the FirstG skill's type is "debuff", the general whose polar has fewer runes goes
		// first; otherwise it goes second. For example, counts 5 and 9 with a non-debuff first
		// skill put SecondG first. Ties put SecondG first for debuff and FirstG first otherwise.
		if (skill1.GetDataObject<SkillData>().SkillType.Equals("debuff")) {
			if (count1 < count2) {
				firstUseGenList = assignGenList1;
				secondUseGenList = assignGenList2;
			} else {
				firstUseGenList = assignGenList2;
				secondUseGenList = assignGenList1;
			}
		} else {
			if (count1 < count2) {
				firstUseGenList = assignGenList2;
				secondUseGenList = assignGenList1;
			} else {
				firstUseGenList = assignGenList1;
				secondUseGenList = assignGenList2;
			}
		}

		List<SgmrzCombatGeneral> oneMainGenList = new List<SgmrzCombatGeneral> ();
		if (firstUseGenList != null) {
			foreach (SgmrzCombatGeneral gen in firstUseGenList) {
				oneMainGenList.Add (gen);
			}
		}
		if (secondUseGenList != null) {
			foreach (SgmrzCombatGeneral gen in secondUseGenList) {
				oneMainGenList.Add (gen);
			}
		}

		if (DoSkillTactics (player, false, oneMainGenList, null)) {
			return;
		}

		// 主将和op大技后的破盾
		List<string> needPolarList = new List<string> ();
		// As in levels 66-70, the list carries general type names for the polar merge.
		needPolarList.Add (assignGenName);
		needPolarList.Add (assignGenName2);
		string assignRate = (string)room.ReadCombatInfo ("FirstRate");
		if (assignRate != null && assignRate.Length > 0) {
			int assignRateInt = int.Parse (assignRate);
			// 破盾
			if (DoAssignPolar(room, player, allMoveResult, needPolarList, assignRateInt, false)) {
				return;
			}
		}

		// After the boss polar step comes a move toward the opponent's debuff polars on a roll
		// below 60.
		if (DoWhenOpInDebuffStatus (player, allMoveResult, 60)) {
			return;
		}

		// 执行其余的操作
		if (DoNormalPolar (player, allMoveResult)) {
			return;
		}

		// 如果没有满足上述操作的，则随机调换一个棋格
		DefaultSelectTactic (player);
	}
	#endregion


	/// <summary>
	/// Orders moves by their two indices through zero-padded text, so (3,12) becomes "03-12" and
	/// sorts before "10-02". This gives GetMoveResultFromMaxList a fixed order before its random
	/// draw.
	/// </summary>
	public class MoveIndexComparer : IComparer<SingleMoveSimuResult> { 
		public int Compare(SingleMoveSimuResult x, SingleMoveSimuResult y) 
		{ 
			string keyx = String.Format("{0:D2}-{1:D2}", x.index1, x.index2);
			string keyy = String.Format("{0:D2}-{1:D2}", y.index1, y.index2); 

			return keyx.CompareTo(keyy); 
		} 
	} 


}
