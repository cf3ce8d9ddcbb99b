/// <summary>
/// Pairs an int rating, getRate, with UseSkill; both take a player, a general and a rune array.
/// </summary>
public interface AISkillTactics
{
	int getRate(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList);
	void UseSkill(SgmrzCombatCharacter player, SgmrzCombatGeneral general, Rune[] runeList);
}
