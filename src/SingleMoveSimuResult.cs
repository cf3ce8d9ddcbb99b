/*
 * Collects what one simulated move produces. addResult(ResultDesc) appends polar and attack
 * outcomes, and statResult folds them into rune energy, skeleton damage and per-polar tallies.
 * addResult(SingleMoveSimuResult) links follow-up results, and statNextResult runs statResult on
 * each of them and keeps the best single count and whether any dealt damage. player is passed to
 * the damage formula, and aiScore and RemoveStatusPolarTime are never written in this class.
 */
using System;
using System.Collections.Generic;

using U2D.Util;

public class SingleMoveSimuResult
{
	public List<ResultDesc> list;
	public int maxSingleRune;

	public List<SingleMoveSimuResult> nextList;
	public int polarNum;
	public int skeletonAttack;

	public int maxNextSingleRune;
	public bool hasSkeletonAttack;

	public int index1;
	public int index2;

	public int aiScore;
	public SgmrzCombatCharacter player;

	//2016-01-07修改：用于记录连珠次数、一珠消除后额外连珠几次的属性数量，AI和AISP使用
	public int RemoveStatusPolarTime = 0;

	/// <summary>
	/// Keyed by polar: total energy from calc, number of descs, and largest single count.
	/// </summary>
	public Dictionary<string, int> subPolarDict = new Dictionary<string, int>();
	public Dictionary<string, int> subPolarTime = new Dictionary<string, int>();
	public Dictionary<string, int> subPolarMaxCount = new Dictionary<string, int>();

	public SingleMoveSimuResult(SgmrzCombatCharacter player, int index1, int index2)
	{
		list = new List<ResultDesc>();
		nextList = new List<SingleMoveSimuResult>();
		this.player = player;
		this.index1 = index1;
		this.index2 = index2;
	}

	public void addResult(ResultDesc desc)
	{
		list.Add(desc);
	}

	// 统计计算本次走棋的结果
	public void statResult()
	{
		// Only these three totals are reset on each call.
		polarNum = 0;
		skeletonAttack = 0;
		maxSingleRune = 0;

		for (int i = 0; i < list.Count; i++)
		{
			ResultDesc desc = list[i];
			if (desc == null)
			{
				continue;
			}

			// Taken over every desc, including attack descs, since count comes from ResultDesc.
			if (maxSingleRune < desc.count)
			{
				maxSingleRune = desc.count;
			}

			if (desc is PolarResultDesc)
			{
				PolarResultDesc polarDesc = (PolarResultDesc)desc;
				Int32 curNum = polarDesc.calc();
				polarNum += curNum;

				int currValue;
				// polar must be set before this runs, because a null dictionary key throws. For
				// example, two descs with the same polar, calc values 4 and 6 and counts 3 and 5,
				// give 10 energy, 2 occurrences and a maximum count of 5.
				if (subPolarDict.ContainsKey(polarDesc.polar))
				{
					currValue = subPolarDict[polarDesc.polar];
					currValue += curNum;
					subPolarDict[polarDesc.polar] = currValue;
				}
				else
				{
					subPolarDict.Add(polarDesc.polar, curNum);
				}

				//2015-10-03添加：统计每个属性出现的次数，用于AI判断子属性情况
				if (subPolarTime.ContainsKey(polarDesc.polar))
				{
					currValue = subPolarTime[polarDesc.polar];
					currValue++;
					subPolarTime[polarDesc.polar] = currValue;
				}
				else
				{
					subPolarTime[polarDesc.polar] = 1;
				}

				if (subPolarMaxCount.ContainsKey(polarDesc.polar))
				{
					currValue = subPolarMaxCount[polarDesc.polar];
					if (polarDesc.count > currValue)
					{
						subPolarMaxCount[polarDesc.polar] = polarDesc.count;
					}
				}
				else
				{
					subPolarMaxCount[polarDesc.polar] = polarDesc.count;
				}
			}
			else if (desc is AttackResultDesc)
			{
				AttackResultDesc attackDesc = (AttackResultDesc)desc;
				// Damage comes from the red and white counts and the player; every attack desc
				// adds to the total.
				Int32 attackNum = UtilFormula.calcSkeletonDamage(player, attackDesc.red, attackDesc.white);
				skeletonAttack += attackNum;
			}
			else
			{
				//nothing to do
			}
		}
	}

	// 统计评估本次走棋之后可能引发的多步走棋的结果
	public void statNextResult()
	{
		// maxNextSingleRune and hasSkeletonAttack are never reset here, so repeated calls can only
		// raise them.
		for (int i = 0; i < nextList.Count; i++)
		{
			SingleMoveSimuResult result = nextList[i];
			if (result == null)
			{
				continue;
			}

			result.statResult();

			if (maxNextSingleRune < result.maxSingleRune)
			{
				maxNextSingleRune = result.maxSingleRune;
			}

			if (result.skeletonAttack != 0)
			{
				hasSkeletonAttack = true;
			}
		}
	}


	/// <summary>
	/// This overload appends a follow-up move to nextList, not to list.
	/// </summary>
	public void addResult(SingleMoveSimuResult desc)
	{
		nextList.Add(desc);
	}
}
