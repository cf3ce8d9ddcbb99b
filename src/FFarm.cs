/*
 * Tracks action points for the owning player, clamped at zero when spent. The maximum comes from
 * the level of the farm that FarmMgr finds by the player's Gid. Setting LeftUpdateTime also stores
 * an absolute next-update time computed from it.
 */
using U2D.DesignPattern;
using U2D.Model.Feature;
using U2D.Util;

public class FFarm : FComponent
{
	public FFarm()
	{
	}

	public override void AfterAdd()
	{
		this.actionPoint = 0;
		this.leftUpdateTime = 0;
	}

	public override void Dispose()
	{
	}

	public int ActionPoint
	{
		get
		{
			return this.actionPoint;
		}
		set
		{
			// No range check here; only subActionPoint clamps the value.
			this.actionPoint = value;
		}
	}

	public int LeftUpdateTime
	{
		get
		{
			return this.leftUpdateTime;
		}
		set
		{
			this.leftUpdateTime = value;
			this.UpdateNextTimeUpdate(this.leftUpdateTime);
		}
	}

	public void subActionPoint(int subVar)
	{
		this.actionPoint -= subVar;
		if (this.actionPoint < 0)
		{
			this.actionPoint = 0;
		}
	}

	public int getMaxActionPoint()
	{
		SgmrzPlayer parents = base.GetParents<SgmrzPlayer>();
		Farm farmByGid = Singleton<FarmMgr>.Instance.GetFarmByGid(parents.Gid);
		return Singleton<FarmMgr>.Instance.GetFarmMaxActionPoint(farmByGid.Level);
	}

	public void UpdateNextTimeUpdate(int leftTime)
	{
		// Integer division by 1000 truncates: a leftTime of 1999 adds only 1 to GetTime().
		this.nextUpdateTime = GlobalFunction.GetTime() + (long)(leftTime / 1000);
	}

	public long GetNextTimeUpdate()
	{
		return this.nextUpdateTime;
	}

	private int actionPoint;

	private int leftUpdateTime;

	private long nextUpdateTime;
}
