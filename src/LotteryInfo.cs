/// <summary>
/// Pairs a class id with a flag saying whether it can be selected, both set once by the
/// constructor.
/// </summary>
public class LotteryInfo
{
	public int classId;
	public bool canSelect;
	public LotteryInfo(int _classId, bool _canSelect)
	{
		classId = _classId;
		canSelect = _canSelect;
	}
}
