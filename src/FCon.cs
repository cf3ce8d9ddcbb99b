/*
 * Tracks an integer stock for the owning player that subCon lowers but never below zero, with a
 * ceiling looked up from the player's level and then passed through MiBaoMgr's adjustment. Setting
 * LeftUpdateTime also stores an absolute next-update time derived from it.
 */
using U2D.DesignPattern;
using U2D.Model.Feature;
using U2D.Util;

public class FCon : FComponent
{
	public FCon()
	{
	}

	public override void AfterAdd()
	{
		this._con = 0;
		this._leftUpdateTime = 0;
	}

	public override void Dispose()
	{
	}

	public int Con
	{
		get
		{
			return this._con;
		}
		set
		{
			this._con = value;
		}
	}

	public int LeftUpdateTime
	{
		get
		{
			return this._leftUpdateTime;
		}
		set
		{
			this._leftUpdateTime = value;
			this.UpdateNextTimeUpdateCon(this._leftUpdateTime);
		}
	}

	public void subCon(int subVar)
	{
		this._con -= subVar;
		// Clamp at zero: with Con 3, subCon(5) leaves 0, not -2.
		if (this._con < 0)
		{
			this._con = 0;
		}
	}

	public int getMaxCon()
	{
		SgmrzPlayer parents = base.GetParents<SgmrzPlayer>();
		int maxConByLevel = Singleton<ExpAndConMgr>.Instance.getMaxConByLevel(parents.Level);
		return Singleton<MiBaoMgr>.Instance.TryToAddMaxCon(maxConByLevel);
	}

	public void UpdateNextTimeUpdateCon(int leftTime)
	{
		// leftTime is divided by 1000 with integer division before adding to GetTime(), so 2500
		// adds 2 and anything under 1000 adds nothing.
		this.nextUpdateConTime = GlobalFunction.GetTime() + (long)(leftTime / 1000);
	}

	public long GetNextTimeUpdateCon()
	{
		return this.nextUpdateConTime;
	}

	private int _con;

	private int _leftUpdateTime;

	private long nextUpdateConTime;
}
