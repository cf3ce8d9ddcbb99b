using System.Collections.Generic;

/// <summary>
/// Sun Ce's skill (Zhou Yu's and Zhuge Liang's too): the rate follows the dungeon star as for plain damage.
/// </summary>
public class SunCeTactics : AISkillTactics {
    public int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList) {
        BaseCombatRoom room = player.Parent as BaseCombatRoom;
        if (room == null)
            return 0;
        int levelStar = int.Parse(room.ReadCombatInfo("dungeonStar").ToString());
        return 35 + levelStar * 10;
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
