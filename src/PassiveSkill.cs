public class PassiveSkill : BaseSkill
{
	public PassiveSkill(int _classId)
		: base(_classId)
	{
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	/// <summary>
	/// Passive skills have no derived text, so a level change does nothing here.
	/// </summary>
	public override void UpdateInfo()
	{
	}
}
