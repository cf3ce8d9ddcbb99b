/*
 * Holds two integer balances for an entity, both reset to zero when the component is added; the
 * setters store values without any checks.
 */
using U2D.Model.Feature;

public class FEconomy : FComponent
{
	public FEconomy()
	{
	}

	public override void AfterAdd()
	{
		this.cash = 0;
		this.goldCoin = 0;
	}

	public override void Dispose()
	{
	}

	public int Cash
	{
		get
		{
			return this.cash;
		}
		set
		{
			this.cash = value;
		}
	}

	public int GoldCoin
	{
		get
		{
			return this.goldCoin;
		}
		set
		{
			this.goldCoin = value;
		}
	}

	private int cash;

	private int goldCoin;
}
