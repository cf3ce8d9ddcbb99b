/// <summary>
/// Rune class ids the AI simulation places on the board: a skeleton is the skeleton rune of
/// class 6.
/// </summary>
public enum CombatOption
{
    Change_to_skeleton = 6,
}
