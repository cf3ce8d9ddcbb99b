/// <summary>
/// An active skill that carries an FActive component from construction until Dispose.
/// </summary>
public class CombatActiveSkill : ActiveSkill
{
	public CombatActiveSkill(int _classId)
		: base(_classId)
	{
		AddComponent<FActive>();
	}

	public override void Dispose()
	{
		base.Dispose();
		RemoveComponent<FActive>();
	}

	public FActive getFActive()
	{
		return GetComponent<FActive>();
	}
}
