/// <summary>
/// Pairs a polar string with an integer value; SkillInf lists these as needPolar.
/// </summary>
public interface PolarInfoInf
{
	string polar
	{
		get;
		set;
	}
	int value
	{
		get;
		set;
	}
}
