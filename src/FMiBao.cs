/*
 * Keeps a defense value and a campaign point counter for its owner. Defense is clamped at zero
 * when reduced, while campaign points stay between 0 and 5 when changed through the add and sub
 * methods. Setting leftUpdateCampaignTime stores the countdown and derives an absolute next-update
 * time from it.
 */
using U2D.Model.Feature;
using U2D.Util;

public class FMiBao : FComponent
{
	public FMiBao()
	{
	}

	public override void AfterAdd()
	{
		this._defense = 0;
		this._campaignPoint = 0;
		this._leftUpdateCampaignTime = 0;
	}

	public override void Dispose()
	{
	}

	public int defense
	{
		get
		{
			return this._defense;
		}
		set
		{
			this._defense = value;
		}
	}

	public int campaignPoint
	{
		get
		{
			return this._campaignPoint;
		}
		set
		{
			// Direct assignment bypasses the 0 to 5 range that addCampaignPoint and
			// subCampaignPoint keep.
			this._campaignPoint = value;
		}
	}

	public int leftUpdateCampaignTime
	{
		get
		{
			return this._leftUpdateCampaignTime;
		}
		set
		{
			this._leftUpdateCampaignTime = value;
			this.UpdateNextTimeUpdateCampaignPoint(value);
		}
	}

	public void subDefense(int subVar)
	{
		this._defense -= subVar;
		if (this._defense < 0)
		{
			this._defense = 0;
		}
	}

	public void subCampaignPoint(int subVar)
	{
		this._campaignPoint -= subVar;
		if (this._campaignPoint < 0)
		{
			this._campaignPoint = 0;
		}
	}

	public void addCampaignPoint(int addVar)
	{
		this._campaignPoint += addVar;
		// The cap of 5 matches getMaxCampaignPoint; with 4 points, addCampaignPoint(3) yields 5.
		if (this._campaignPoint > 5)
		{
			this._campaignPoint = 5;
		}
	}

	public int getMaxCampaignPoint()
	{
		return 5;
	}

	public void UpdateNextTimeUpdateCampaignPoint(int leftTime)
	{
		// leftTime / 1000 truncates, so 4500 adds 4 to GetTime().
		this.nextUpdateCampaignPointTime = GlobalFunction.GetTime() + (long)(leftTime / 1000);
	}

	public long GetNextTimeUpdateCampaignPoint()
	{
		return this.nextUpdateCampaignPointTime;
	}

	private int _defense;

	private int _campaignPoint;

	private int _leftUpdateCampaignTime;

	private long nextUpdateCampaignPointTime;
}
