/// <summary>
/// Skill that turns runes into skeletons: chosen and cast as plain damage is.
/// </summary>
public class SkeletonTactics1 : PureDamageTactics {
}
