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
        U2D.DesignPattern.Singleton<AiTacticMgr>.Instance.UseSkill(player, general.Id, 0, null);
    }
}
