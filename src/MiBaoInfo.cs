/// <summary>
/// Client state for one item of this type, filled from a MiBaoImpl by initFromMiBaoImpl.
/// </summary>
public class MiBaoInfo
{
	public int type;
	public int level;
	public long composeFinishTime;
	public bool isComposing;
	public bool isWaitGet;
	public int defensePoint;
	public bool isCanCompose;

	public void initFromMiBaoImpl(MiBaoImpl info)
	{
		type = info.type;
		level = info.level;
		// Integer division drops the last three digits of the remaining time (90500 becomes 90),
		// and the result is added to GlobalFunction.GetTime(). The finish is therefore stored as
		// an absolute value rather than a countdown.
		composeFinishTime = info.composeLeftTime / 1000 + GlobalFunction.GetTime();
		defensePoint = info.defense;

		isComposing = info.isComposing;
		isWaitGet = info.isWaitGet;
		isCanCompose = info.isCanCompose;
	}
}
