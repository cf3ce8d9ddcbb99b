/*
 * Holds the red and white counts of an attack outcome, both starting at zero, which
 * SingleMoveSimuResult passes to the damage formula.
 */
using U2D.Util;

public class AttackResultDesc : ResultDesc
{

	public int white;
	public int red;

	public AttackResultDesc()
	{
		white = 0;
		red = 0;
	}

	public object[] calc()
	{
		return null;
	}
}
