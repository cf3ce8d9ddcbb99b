/*
 * Describes a polar outcome with its polar key and rate; calc turns the inherited count and the
 * rate into rune energy through UtilFormula.calcRuneEnergy.
 */
using U2D.Util;

public class PolarResultDesc : ResultDesc
{
	public double wjyRate;
	public string polar;

	public PolarResultDesc()
	{
		polar = null;
	}

	public int calc()
	{
		return UtilFormula.calcRuneEnergy(count, wjyRate);
	}
}
