/// <summary>
/// Plain data record for one daily task: name, index, star, end flag, current and maximum times,
/// description and bonus text.
/// </summary>
public class DailyTask
{
	public string TaskName;

	public int TaskIndex;

	public int TaskStar;

	public bool IsEnd;

	public int CurTimes;

	public int MaxTimes;

	public int JunLing;

	public string TaskDesc;

	public string TaskBonus;
}
