/*
 * Keeps a name-keyed registry of skill AI tactics, along with tactic classes that each score how
 * likely the AI is to cast a general's active skill (getRate) and then cast it (UseSkill). The
 * manager fills its dictionary only when the post-init hook fires, so a lookup before then finds
 * nothing. Most rates grow with the room's "dungeonStar" combat value, and some also check lost
 * life, statuses, polar values or rune counts. HuangGaiTactics and LuSuTactics choose a target
 * rune position: on certain DJWS dungeon levels they simulate board moves and walk a randomized
 * priority list; otherwise they take a random eligible rune. The chosen position is passed as the
 * only skill argument.
 */
using System.Collections.Generic;
using U2D.Kernel;
using U2D.DesignPattern;

//技能影响 AI 判定Mgr
public class SkillAIRateMgr : U2D.Mgrs.BaseMgrSingleton<SkillAIRateMgr> {

    /// <summary>
    /// Maps the tactic name returned by a skill's getAiSelectTactic() to one shared tactic
    /// instance, which every caller reuses; the shown tactic classes hold no fields.
    /// </summary>
    private Dictionary<string, AISkillTactics> skillAIRateDict;

    /// <summary>
    /// The dictionary is created empty here and is filled only later, when MgrSchedule.mgrPostInit
    /// raises InitAISkillTactics.
    /// </summary>
    public override void Init() {
        base.Init();
        MgrSchedule.mgrPostInit += InitAISkillTactics;
        skillAIRateDict = new Dictionary<string, AISkillTactics>();
    }

    public override void Dispose() {
        base.Dispose();
    }

    /// <summary>
    /// Unsubscribing first makes this run at most once per subscription, since a second run would
    /// call Add with existing keys and throw. Keys must match getAiSelectTactic() exactly; the
    /// PangTongTactics instance is stored under "PangTongTactic".
    /// </summary>
    private void InitAISkillTactics() {
        MgrSchedule.mgrPostInit -= InitAISkillTactics;

        skillAIRateDict.Add("AddLifeTactics1", new AddLifeTactics1());
        skillAIRateDict.Add("AddLifeTactics2", new AddLifeTactics2());
        skillAIRateDict.Add("AntiAttackTactics", new AntiAttackTactics());
        skillAIRateDict.Add("PureDamageTactics", new PureDamageTactics());
        skillAIRateDict.Add("SkeletonTactics1", new SkeletonTactics1());
        skillAIRateDict.Add("SkeletonTactics2", new SkeletonTactics2());
        skillAIRateDict.Add("ZhouyuTactics", new ZhouyuTactics());
        skillAIRateDict.Add("PangTongTactic", new PangTongTactics());
        skillAIRateDict.Add("SunCeTactics", new SunCeTactics());
        skillAIRateDict.Add("HuangGaiTactics", new HuangGaiTactics());
        skillAIRateDict.Add("LuSuTactics", new LuSuTactics());
        skillAIRateDict.Add("ZhuGeLiangTactics", new ZhuGeLiangTactics());
        skillAIRateDict.Add("JiangWeiTactics", new JiangWeiTactics());
    }

    /// <summary>
    /// Returns null when the skill names no tactic or the name is not registered, so callers must
    /// handle null. The null check comes first because Dictionary.TryGetValue throws on a null key.
    /// </summary>
    public AISkillTactics getAiSkillTactics(CombatActiveSkill skill) {
        string tacticsName = skill.getAiSelectTactic();
        if (tacticsName == null)
            return null;
        AISkillTactics tactics;
        bool is_ok = skillAIRateDict.TryGetValue(tacticsName, out tactics);
        if (is_ok)
            return tactics;
        else
            return null;
    }
}

public class AddLifeTactics1 : AISkillTactics {
    /// <summary>
    /// Compares lost life with the heal amount lifeX taken from the general's first active skill.
    /// Example: MaxLife 1000, Life 700, lifeX 400 gives lost 300, which is above 200 and below 400,
    /// so the result is 50 or 0 depending on Random(2). Lost 400 or more returns 100; lost 200 is
    /// not above half and returns 0.
    /// </summary>
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;
        int curLife = player.Life;
        int maxLife = player.MaxLife;
        int lostLife = maxLife - curLife;
        int lifeX = (int)UtilFormula.calcSkillEffectX(general, general.getAllSkill<CombatActiveSkill>()[0]);
        if (lostLife >= lifeX) {
            return 100;
        }
        if (lostLife > lifeX * 0.5 && lostLife < lifeX) {
            int rand = room.GetFRandom().Random(2);
            if (rand == 1)
                return 50;
            else
                return 0;
        }
        return 0;
    }

    public void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        // Casts the general's skill at index 0 with no extra arguments, the same call most tactics
        // here make.
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, null);
    }
}

public class AddLifeTactics2 : AISkillTactics {
    /// <summary>
    /// Returns 0 while life is at least half of max (maxLife &lt;= curLife * 2). Example: max 1000,
    /// life 500 gives 0; life 499 with dungeonStar 2 gives 35 + 20 = 55. "dungeonStar" must parse
    /// as an integer, or int.Parse throws.
    /// </summary>
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;
        int levelStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
        int curLife = player.Life;
        int maxLife = player.MaxLife;
        if (maxLife <= curLife * 2) {
            return 0;
        }
        return 35 + levelStar * 10;
    }

    public void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, null);
    }
}

public class AntiAttackTactics : AISkillTactics {
    /// <summary>
    /// Returns 0 if either the JSJG or SS status is present. Otherwise, with dungeonStar 3, a Water
    /// polar of 20 or more gives 35 + 30 = 65 and a lower one gives 20 + 60 = 80.
    /// </summary>
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;
        if (player.GetFCombatCharacterStatus().HasStatus(GsConst.STATUS_JSJG) ||
            player.GetFCombatCharacterStatus().HasStatus(GsConst.STATUS_SS)) {
            return 0;
        }
        int levelStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
        int waterPolar = player.GetFPolar().GetPolar("Water");
        if (waterPolar >= 20) {
            return 35 + levelStar * 10;
        }
        return 20 + levelStar * 20;
    }

    public void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, null);
    }
}

public class HuangGaiTactics : AISkillTactics {
    /// <summary>
    /// The rate depends only on the star level: 15 + 10 * dungeonStar, e.g. star 2 gives 35.
    /// </summary>
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;
        int levelStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
        return 15 + levelStar * 10;
    }

    /// <summary>
    /// Scripted targeting applies only in DJWS combat on dungeon levels 46–55 or 71–75. A result of
    /// -1 from those helpers, or any other level, falls through to the default AI. The final
    /// position goes to AiTacticMgr as a one-element argument array.
    /// </summary>
    public void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;

        int idx = -1;
        int corpsId = room.GetDungeonLevel();
        if (room.GetCombatType() == GlobalConst.COMBAT_TYPE_DJWS) {
            if (corpsId >= 46 && corpsId <= 55) {
                idx = useSkill46_50(player, general, runeList);
            } else if (corpsId >= 71 && corpsId <= 75) {
                idx = useSkill71_75(player, general, runeList);
            }
        }
        if (idx == -1) {
            idx = useDefaultAi(player, general, runeList);
        }

        int[] skillArgs = new int[] { idx };
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, skillArgs);
    }

    /// <summary>
    /// Gathers positions of non-null runes whose polar is not "attack" and that the skill can
    /// select, then picks one uniformly with the room's RNG. When nothing qualifies it returns
    /// position 0.
    /// </summary>
    private int useDefaultAi(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        int selectedPos = 0;
        CombatActiveSkill skill = general.getAllSkill<CombatActiveSkill>()[0];
        List<int> noAttackRunePos = new List<int>(runeList.Length);
        for (int i = 0; i < runeList.Length; i++) {
            Rune rune = runeList[i];
            if (rune == null)
                continue;
            string runePolar = rune.polar;
            if (runePolar.Equals("attack")) {
                continue;
            }
            if (!skill.CanSelectRune(rune.classId)) {
                continue;
            }
            noAttackRunePos.Add(rune.pos);
        }
        if (noAttackRunePos.Count != 0) {
            selectedPos = noAttackRunePos[room.GetFRandom().Random(noAttackRunePos.Count)];
        }
        return selectedPos;
    }

    //49，50 技能 增加受伤爆炸半径，提高爆炸概率
    //可产生爆炸的基础概率	60%\
    //如果产生爆炸，则爆炸符石从所有可被爆炸消灭的符石中随机选取
    //如果不产生爆炸，则从所需元素的主属性符石中随机选取元素（规则同49、75.1）
    private int useSkill46_50(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        // Whichever branch runs, positions are deduplicated, and when any exist the lowest one is
        // returned (e.g. {12, 3, 7} gives 3); with none it returns -1.
        int idx = -1;
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        CombatActiveSkill skill = general.getAllSkill<CombatActiveSkill>()[0]; //八卦炉只有一个技能
        List<int> resultPos = new List<int>();

        // A roll below 60 from Random(100) uses the polars AiTacticMgr reports the player needs.
        // Otherwise it uses the keys of the skill's own NeedPolarValue.
        if (room.GetFRandom().Random(100) < 60) {
            List<string> needPolarList = U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.GetNeedPolarList(player);
            foreach (string needPolar in needPolarList) {
                List<Rune> runeListByPolar = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetRunesByPolar(room, needPolar);
                if (runeListByPolar.Count > 0) {
                    foreach (Rune rune in runeListByPolar) {
                        int pos = rune.pos;
                        if (!resultPos.Contains(pos)) {
                            resultPos.Add(pos);
                        }
                    }
                }
            }

        } else {
            Dictionary<string, int> needPolarDict = skill.NeedPolarValue;
            foreach (string polarName in needPolarDict.Keys) {
                List<Rune> runeListByPolar = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetRunesByPolar(room, polarName);
                if (runeListByPolar.Count > 0) {
                    foreach (Rune rune in runeListByPolar) {
                        int pos = rune.pos;
                        if (!resultPos.Contains(pos)) {
                            resultPos.Add(pos);
                        }
                    }
                }
            }
        }
        if (resultPos.Count > 1) {
            resultPos.Sort();
            idx = resultPos[0];
        } else if (resultPos.Count == 1) {
            idx = resultPos[0];
        }
        return idx;
    }

    //71-75 部队关，将2张卡武力改为2张法术
    //可产生爆炸的基础概率	60%
    //有符石消除的基础概率 60%
    //优先级 1普通攻击 >2 骷髅电击 >3召唤恢复骷髅的两个属性 >4两张武将恢复符石 >5召唤不会回血的骷髅
    private int useSkill71_75(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        // Reads the general type ids stored as "FirstG" and "SecondG" and looks up each one's
        // polars. Steps 1–4 each make their own independent roll (60, 60, 60 and 30 out of 100),
        // and the first step that yields a position wins, so later steps run only after earlier
        // rolls miss or find nothing.
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        List<SingleMoveSimuResult> allMoveResult = GetAllMoveResult(room, player, runeList);
        string firstGeneralId = (string)room.ReadCombatInfo("FirstG");
        string secondGeneralId = (string)room.ReadCombatInfo("SecondG");
        List<string>  resurrectPolarList =
			U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.GetAssignGeneralPolarList (player, firstGeneralId);
        List<string> selectPolarList =
			U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.GetAssignGeneralPolarList (player, secondGeneralId);

        int idx;
        //1
        if (room.GetFRandom().Random(100) < 60) {
            // Keeps only simulated moves that make a group of four or more and trigger no skeleton
            // attack, with no polar filter.
            idx = getIndexByRule(player, allMoveResult, null, true, false);
            if (idx != -1) {
                return idx;
            }
        }
        //2
        if (room.GetFRandom().Random(100) < 60) {
            // Keeps only simulated moves whose cascade recorded a skeleton attack.
            idx = getIndexByRule(player, allMoveResult, null, false, true);
            if (idx != -1) {
                return idx;
            }
        }
        //3
        if (room.GetFRandom().Random(100) < 60) {
            idx = getIndexByNeedPolar(room, resurrectPolarList);
            if (idx != -1) {
                return idx;
            }
        }
        //4
        if (room.GetFRandom().Random(100) < 30) {
            idx = getIndexByNeedPolar(room, selectPolarList);
            if (idx != -1) {
                return idx;
            }
        }
        //5
        List<SgmrzCombatGeneral> generals = player.GetAllCombatGeneral();
        int lifeX = 0;
        foreach (SgmrzCombatGeneral g in generals) {
            string generalTypeId = g.GetGeneralType();
            if (secondGeneralId.Equals(generalTypeId)) {
                lifeX = (int)UtilFormula.calcSkillEffectX(g, g.getAllSkill<CombatActiveSkill>()[0]);
                break;
            }
        }
        if (lifeX > 0 && player.MaxLife - player.Life >= lifeX) {
            idx = getIndexByNeedPolar(room, selectPolarList);
            return idx;
        }
        return -1;
    }

    /// <summary>
    /// Simulates one move per board index, starting at GetMaxColumn(), so the first GetMaxColumn()
    /// indices are never tried. For each index it copies the column above i down one cell,
    /// overwriting i, and clears the cell at index x1. It then runs the collision check and its
    /// effects on a shallow Array.Clone of the board, so the real board array is left unchanged.
    /// </summary>
    private List<SingleMoveSimuResult> GetAllMoveResult(BaseCombatRoom room, SgmrzCombatCharacter player, Rune[] runeList) {
        List<SingleMoveSimuResult> ret = new List<SingleMoveSimuResult>(64);
        int maxTurn = 2; //连着连击回合

        for (int i = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetMaxColumn(); i < runeList.Length; i++) {
            Rune[] newRuleList = runeList.Clone() as Rune[];
            SingleMoveSimuResult singleMoveRet = new SingleMoveSimuResult(player, i, i);
            List<int> change = new List<int>(35);
            //模拟移动一张卡片
            int x1 = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetX(i);
            int y1 = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetY(i);
            for (int j = y1; j > 0; j--) {
                int preIdx = U2D.DesignPattern.Singleton<RuneMgr>.Instance.BuildIndex(x1, j - 1);
                int curIdx = U2D.DesignPattern.Singleton<RuneMgr>.Instance.BuildIndex(x1, j);
                newRuleList[curIdx] = newRuleList[preIdx];

                // Records as changed every cell within two columns of x1 on each shifted row,
                // clamped to the board width; the loop variable named row walks columns here.
                int startColumn = System.Math.Max(0, x1 - 2);
                int tailColumn = System.Math.Min(U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetMaxColumn(), x1 + 2 + 1);
                for (int row = startColumn; row < tailColumn; row++) {
                    int changedIndex = U2D.DesignPattern.Singleton<RuneMgr>.Instance.BuildIndex(row, j);
                    if (!change.Contains(changedIndex)) {
                        change.Add(changedIndex);
                    }
                }
            }
            newRuleList[x1] = null;

            //a 检测消除结果
            List<CollisionInfo> collisionResult = U2D.DesignPattern.Singleton<RuneMgr>.Instance.checkCollision(newRuleList, change);
            //b 优化判断
            change = U2D.DesignPattern.Singleton<RuneMgr>.Instance.executeCollisionWhenCalcAI(newRuleList, collisionResult, singleMoveRet);
            // With maxTurn 2 the loop runs at most once, so each move gets one collision pass plus
            // at most one cascade pass. It stops early when a pass finds no collision.
            int j2 = 1;
            while (j2 < maxTurn) {
                j2++;
                collisionResult = U2D.DesignPattern.Singleton<RuneMgr>.Instance.checkCollision(newRuleList, change);
                if (collisionResult == null || collisionResult.Count <= 0) {
                    break;
                }
                change = U2D.DesignPattern.Singleton<RuneMgr>.Instance.executeCollisionWhenCalcAI(newRuleList, collisionResult, singleMoveRet);
            }
            //c
            singleMoveRet.statResult();
            ret.Add(singleMoveRet);
        }
        return ret;
    }

    /// <summary>
    /// Each move lands in exactly one bucket. Moves with a skeleton attack are kept only when
    /// isSkeletonDamage is set. Moves with a group of 4+ are kept only when isFourRune is set. All
    /// other moves are kept only when both flags are false. A null or empty needPolarList means no
    /// polar filter; otherwise subPolarDict must hold at least one listed polar.
    /// GetMaxPolarMoveResult picks among the kept moves, and -1 means it returned null.
    /// </summary>
    private int getIndexByRule(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult, List<string> needPolarList, bool isFourRune, bool isSkeletonDamage) {
        List<SingleMoveSimuResult> canUse = new List<SingleMoveSimuResult>(allMoveResult.Count);
        foreach (SingleMoveSimuResult singleMoveRet in allMoveResult) {
            if (singleMoveRet.skeletonAttack > 0) {
                if (isSkeletonDamage == true) {
                    canUse.Add(singleMoveRet);
                }
                continue;
            }
            if (singleMoveRet.maxSingleRune >= 4) {
                if (isFourRune == true) {
                    if (needPolarList != null && needPolarList.Count > 0) {
                        foreach (string needPolar in needPolarList) {
                            if (singleMoveRet.subPolarDict.ContainsKey(needPolar)) {
                                canUse.Add(singleMoveRet);
                                break;
                            }
                        }
                    } else {
                        canUse.Add(singleMoveRet);
                    }

                }
            } else {
                if (isFourRune || isSkeletonDamage) {
                    continue;
                }
                if (needPolarList != null && needPolarList.Count > 0) {
                    foreach (string needPolar in needPolarList) {
                        if (singleMoveRet.subPolarDict.ContainsKey(needPolar)) {
                            canUse.Add(singleMoveRet);
                            break;
                        }
                    }
                } else {
                    canUse.Add(singleMoveRet);
                }
            }
        }
        SingleMoveSimuResult finalRet = U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.GetMaxPolarMoveResult(player, canUse);
        if (finalRet != null) {
            return finalRet.index1;
        } else {
            return -1;
        }
    }

    /// <summary>
    /// Collects distinct positions of runes with any listed polar and returns -1 if there are none.
    /// Sorting before the random pick means a given RNG draw maps to the same rune whatever order
    /// GetRunesByPolar returns.
    /// </summary>
    private int getIndexByNeedPolar(BaseCombatRoom room, List<string> needPolarList) {
        List<int> resultPos = new List<int>();
        foreach (string needPolar in needPolarList) {
            List<Rune> runeListByPolar = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetRunesByPolar(room, needPolar);
            foreach (Rune rune in runeListByPolar) {
                if (!resultPos.Contains(rune.pos)) {
                    resultPos.Add(rune.pos);
                }
            }
        }
        if(resultPos.Count == 0) {
			return -1;
		}
        resultPos.Sort();
        return resultPos[room.GetFRandom().Random(resultPos.Count)];
    }
}

public class JiangWeiTactics : AISkillTactics {
    /// <summary>
    /// Returns 0 while the player has the BBCY status; otherwise 35 + 10 * dungeonStar, e.g. star 4
    /// gives 75.
    /// </summary>
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;

        if (player.GetFCombatCharacterStatus().HasStatus(GsConst.STATUS_BBCY)) {
            return 0;
        }
        int levelStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
        return 35 + levelStar * 10;
    }

    public void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, null);
    }
}

public class LuSuTactics : AISkillTactics {
    /// <summary>
    /// The rate ignores the board: star 0 gives 35 and star 5 gives 85.
    /// </summary>
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;
        int levelStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
        return 35 + levelStar * 10;
    }

    //41、44、45 技能，优先搜索所需元素的符石，再搜索非所需元素符石，最后在全盘搜索的符石中随机选取
    public void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;

        // Starts at -1. Outside levels 41-45, or when useSkill41_45 returns -1, the default AI
        // picks the target.
        int idx = -1;
        int corpsId = room.GetDungeonLevel();
        // Only DJWS combat on dungeon levels 41–45 uses the move simulation.
        if (room.GetCombatType() == GlobalConst.COMBAT_TYPE_DJWS) {
            if (corpsId >= 41 && corpsId <= 45) {
                idx = useSkill41_45(player, general, runeList);
            }
        }
        if (idx == -1) {
            idx = useDefaultAi(player, general, runeList);
        }

        // The position is passed as the only skill argument, the same as in HuangGaiTactics.
        int[] skillArgs = new int[] { idx };
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, skillArgs);
    }

    /// <summary>
    /// Unlike the HuangGaiTactics version, this one does not skip runes whose polar is "attack";
    /// any non-null rune the skill can select qualifies. It returns 0 when none does.
    /// </summary>
    private int useDefaultAi(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        CombatActiveSkill skill = general.getAllSkill<CombatActiveSkill>()[0]; //八卦炉只有一个技能
        int selectedPos = 0;
        List<int> canSelectPos = new List<int>(runeList.Length);
        for (int i = 0; i < runeList.Length; i++) {
            Rune rune = runeList[i];
            if (rune == null)
                continue;
            if (!skill.CanSelectRune(rune.classId)) {
                continue;
            }
            canSelectPos.Add(rune.pos);
        }
        if (canSelectPos.Count != 0) {
            selectedPos = canSelectPos[room.GetFRandom().Random(canSelectPos.Count)];
        }
        return selectedPos;
    }

    //对所有可产生爆炸、
    //所有可吃掉的符石进行分数排序
    private int useSkill41_45(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        // Splits GsConst.POlAR_LIST, in its own order, into polars that are keys of the skill's
        // NeedPolarValue and all others. Needed polars that are not in POlAR_LIST are ignored.
        // Steps 1–4 each roll 60 out of 100 on their own; step 5 always runs.
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        List<SingleMoveSimuResult> allMoveResult = GetAllMoveResult(room, player, runeList);

        CombatActiveSkill skill = general.getAllSkill<CombatActiveSkill>()[0]; //八卦炉只有一个技能
        Dictionary<string, int> needPolarDict = skill.NeedPolarValue;

        List<string> needPolarList = new List<string>(5);
        List<string> otherPolarList = new List<string>(5);
        for (int i = 0; i < GsConst.POlAR_LIST.Length; i++) {
            string polarName = GsConst.POlAR_LIST[i];

            if (needPolarDict.ContainsKey(polarName)) {
                needPolarList.Add(polarName);
            } else {
                otherPolarList.Add(polarName);
            }
        }

        int idx;
        //优先级1 所需元素的爆炸符文
        if (room.GetFRandom().Random(100) < 60) {
            // Needs a 4+ group with no skeleton attack that touches a needed polar.
            idx = getIndexByRule(player, allMoveResult, needPolarList, true, false);
            if (idx != -1) {
                return idx;
            }
        }
        //优先级2 一般爆炸符文
        if (room.GetFRandom().Random(100) < 60) {
            // Same as step 1, but the move must touch a polar outside the skill's needs.
            idx = getIndexByRule(player, allMoveResult, otherPolarList, true, false);
            if (idx != -1) {
                return idx;
            }
        }
        //优先级3 移动后有属性符文特效的
        if (room.GetFRandom().Random(100) < 60) {
            // Skeleton-attack moves only; the null list means no polar filter is applied.
            idx = getIndexByRule(player, allMoveResult, null, false, true);
            if (idx != -1) {
                return idx;
            }
        }
        //优先级4是所需元素中的属性符文
        if (room.GetFRandom().Random(100) < 60) {
            // Moves with neither a skeleton attack nor a 4+ group that touch a needed polar.
            idx = getIndexByRule(player, allMoveResult, needPolarList, false, false);
            if (idx != -1) {
                return idx;
            }
        }
        //优先级5
        idx = getIndexByRule(player, allMoveResult, otherPolarList, false, false);
        if (idx != -1) {
            return idx;
        }
        return -1;
    }

    /// <summary>
    /// Unlike HuangGaiTactics' version, this covers every index and moves nothing. It places a
    /// fresh clone of the Change_to_skeleton prototype at i, with pos i and a new id from the
    /// room's id generator, so each simulated index uses up one id from that generator.
    /// </summary>
    private List<SingleMoveSimuResult> GetAllMoveResult(BaseCombatRoom room, SgmrzCombatCharacter player, Rune[] runeList) {
        List<SingleMoveSimuResult> ret = new List<SingleMoveSimuResult>(64);
        int maxTurn = 2; //连着连击回合

        for (int i = 0; i < runeList.Length; i++) {
            Rune[] newRuleList = runeList.Clone() as Rune[];
            SingleMoveSimuResult singleMoveRet = new SingleMoveSimuResult(player, i, i);
            Rune special = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.CloneObject<Rune>((int)CombatOption.Change_to_skeleton);
            special.id = room.GetFRuneIdGenMgr().allocateId(special);
            special.pos = i;
            newRuleList[i] = special;

            // The changed set is a cross through (x1, y1): up to two cells each way along row y1
            // and column x1, clamped to the board, and deduplicated because the centre appears in
            // both.
            List<int> change = new List<int>(8);

            int x1 = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetX(i);
            int y1 = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetY(i);

            for (int j = System.Math.Max(0, x1 - 2); j < System.Math.Min(U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetMaxColumn(), x1 + 2 + 1); j++) {
                int changedIndex = U2D.DesignPattern.Singleton<RuneMgr>.Instance.BuildIndex(j, y1);
                if (!change.Contains(changedIndex)) {
                    change.Add(changedIndex);
                }
            }
            for (int j = System.Math.Max(0, y1 - 2); j < System.Math.Min(U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetMaxRow(), y1 + 2 + 1); j++) {
                int changedIndex = U2D.DesignPattern.Singleton<RuneMgr>.Instance.BuildIndex(x1, j);
                if (!change.Contains(changedIndex)) {
                    change.Add(changedIndex);
                }
            }
            // Same flow as HuangGaiTactics: one collision pass and at most one cascade pass on the
            // copied board, then statResult.
            List<CollisionInfo> collisionResult = U2D.DesignPattern.Singleton<RuneMgr>.Instance.checkCollision(newRuleList, change);

            change = U2D.DesignPattern.Singleton<RuneMgr>.Instance.executeCollisionWhenCalcAI(newRuleList, collisionResult, singleMoveRet);
            int j2 = 1;
            while (j2 < maxTurn) {
                j2++;
                collisionResult = U2D.DesignPattern.Singleton<RuneMgr>.Instance.checkCollision(newRuleList, change);
                if (collisionResult == null || collisionResult.Count <= 0) {
                    break;
                }
                change = U2D.DesignPattern.Singleton<RuneMgr>.Instance.executeCollisionWhenCalcAI(newRuleList, collisionResult, singleMoveRet);
            }
            singleMoveRet.statResult();
            ret.Add(singleMoveRet);
        }

        return ret;
    }

    //isSkeletonDamage:是否为骷髅电击
    //isFourRune:是否产生有4个及以上爆炸消除
    private int getIndexByRule(SgmrzCombatCharacter player, List<SingleMoveSimuResult> allMoveResult, List<string> needPolarList, bool isFourRune, bool isSkeletonDamage) {
        List<SingleMoveSimuResult> canUse = new List<SingleMoveSimuResult>(allMoveResult.Count);
        foreach (SingleMoveSimuResult singleMoveRet in allMoveResult) {
            if (singleMoveRet.skeletonAttack > 0) {
                if (isSkeletonDamage == true) {
                    canUse.Add(singleMoveRet);
                }
                continue;
            }
            if (singleMoveRet.maxSingleRune >= 4) {
                if (isFourRune == true) {
                    if (needPolarList != null && needPolarList.Count > 0) {
                        foreach (string needPolar in needPolarList) {
                            if (singleMoveRet.subPolarDict.ContainsKey(needPolar)) {
                                canUse.Add(singleMoveRet);
                                break;
                            }
                        }
                    } else {
                        canUse.Add(singleMoveRet);
                    }

                }
            } else {
                if (isFourRune || isSkeletonDamage) {
                    continue;
                }
                if (needPolarList != null && needPolarList.Count > 0) {
                    foreach (string needPolar in needPolarList) {
                        if (singleMoveRet.subPolarDict.ContainsKey(needPolar)) {
                            canUse.Add(singleMoveRet);
                            break;
                        }
                    }
                } else {
                    canUse.Add(singleMoveRet);
                }
            }
        }
        SingleMoveSimuResult finalRet = U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.GetMaxPolarMoveResult(player, canUse);
        if (finalRet != null) {
            return finalRet.index1;
        } else {
            return -1;
        }
    }
}

public class PangTongTactics : AISkillTactics {
    /// <summary>
    /// Counts runes of the polar named under "polar" in the skill's EffectMap; that key must exist,
    /// or the indexer throws. With dungeonStar 2: 6 or fewer gives 0, 7–14 gives 20 + 40 = 60, and
    /// 15 or more gives 35 + 20 = 55.
    /// </summary>
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;
        int levelStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());

        CombatActiveSkill skill = general.getAllSkill<CombatActiveSkill>()[0]; //武将技能只有一个
        Dictionary<string, string> effectdict = skill.EffectMap;
        string skillEffectPolar = effectdict["polar"];
        List<Rune> runeListByPolar = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetRunesByPolar(room, skillEffectPolar);
        int count = runeListByPolar.Count;
        if (count <= 6) {
            return 0;
        }
        if (count >= 15) {
            return 35 + levelStar * 10;
        }
        return 20 + levelStar * 20;
    }

    public void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, null);
    }
}

public class PureDamageTactics : AISkillTactics {
    /// <summary>
    /// The rate ignores board and health: 35 + 10 * dungeonStar, e.g. star 1 gives 45.
    /// </summary>
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;
        int levelStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
        return 35 + levelStar * 10;
    }

    public void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, null);
    }
}
