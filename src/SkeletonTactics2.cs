using System.Collections.Generic;

/// <summary>
/// Skill that works with the skeletons on the board: never cast with six or fewer, the steeper base from fifteen, as PangTongTactics counts its polar.
/// </summary>
public class SkeletonTactics2 : AISkillTactics {
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;
        int levelStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
        int count = U2D.DesignPattern.Singleton<RuneMgr>.Instance.GetRunesByPolar(room, GlobalConst.ATTACK).Count;
        if (count <= 6) {
            return 0;
        }
        if (count >= 15) {
            return 35 + levelStar * 10;
        }
        return 20 + levelStar * 20;
    }

    public void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        CombatActiveSkill skill = general.getAllSkill<CombatActiveSkill>()[0];
        // A skill that takes runes gets that many distinct random selectable ones.
        int[] skillArgs = null;
        int need = skill.GetNeedRuneNum();
        if (need > 0) {
            List<int> canSelectPos = new List<int>(runeList.Length);
            for (int i = 0; i < runeList.Length; i++) {
                Rune rune = runeList[i];
                if (rune == null || !skill.CanSelectRune(rune.classId))
                    continue;
                canSelectPos.Add(rune.pos);
            }
            skillArgs = new int[System.Math.Min(need, canSelectPos.Count)];
            for (int i = 0; i < skillArgs.Length; i++) {
                int k = room.GetFRandom().Random(canSelectPos.Count);
                skillArgs[i] = canSelectPos[k];
                canSelectPos.RemoveAt(k);
            }
        }
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, skillArgs);
    }
}
