/// <summary>
/// Base type for one result of a move. count is the size of the group.
/// </summary>
public abstract class ResultDesc
{
	public int count;

	protected ResultDesc()
	{
		//nothing to do
	}


}
