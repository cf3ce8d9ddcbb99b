/*
 * Holds a type and amount pair and packs it to and from a byte stream: one count byte, then an id
 * byte and a value for each listed field. Setters mark fields as set for Merge.
 */
using U2D.Communication;

public class DailyInfoImpl : DailyInfoInf
{

	public const int FIELD_TYPE = 1;
	public const int FIELD_AMOUNT = 2;

	private int _type;
	private bool istypeChanged = false;

	private int _amount;
	private bool isamountChanged = false;

	public DailyInfoImpl()
	{
	}

	public static int[] FIELD_DAILYINFO_ARR = new int[] { FIELD_TYPE, FIELD_AMOUNT };

	public bool hasType()
	{
		return istypeChanged;
	}

	public int type
	{
		get
		{
			return this._type;
		}
		set
		{
			this.istypeChanged = true;
			this._type = value;
		}
	}

	public bool hasAmount()
	{
		return isamountChanged;
	}

	public int amount
	{
		get
		{
			return this._amount;
		}
		set
		{
			this.isamountChanged = true;
			this._amount = value;
		}
	}

	public static void Serialize(PackOutstream packStream, DailyInfoInf packOb, int[] fields)
	{
		// Null writes a single 0 count before fields is touched. Otherwise fields must not be
		// null, and an empty array also writes 0.
		if (packOb == null)
		{
			packStream.WriteUint8(0);
			return;
		}

		int len = fields.Length;
		if (len < 1)
		{
			packStream.WriteUint8(0);
			return;
		}
		packStream.WriteUint8((uint)len);

		for (int i = 0; i < len; i++)
		{
			int field = fields[i];
			packStream.WriteUint8((uint)field);
			switch (field)
			{

				case DailyInfoImpl.FIELD_TYPE:
					// Both values go out as 8-bit and are read back with ReadInt8, so the widths
					// must stay matched.
					packStream.WriteInt8(packOb.type);
					break;
				case DailyInfoImpl.FIELD_AMOUNT:
					packStream.WriteInt8(packOb.amount);
					break;
				default:
					break;
			}
		}
	}

	public static DailyInfoInf Deserialize(PackInstream packStream, DailyInfoInf recvObj)
	{
		int len = (int)packStream.ReadUint8();
		if (len <= 0)
		{
			return recvObj;
		}

		int field;
		for (int i = 0; i < len; i++)
		{
			field = (int)packStream.ReadUint8();
			switch (field)
			{
				case DailyInfoImpl.FIELD_TYPE:
					recvObj.type = packStream.ReadInt8();
					break;
				case DailyInfoImpl.FIELD_AMOUNT:
					recvObj.amount = packStream.ReadInt8();
					break;
				default:
					break;
			}
		}

		return recvObj;
	}

	/// <summary>
	/// Copies only the fields assigned on srcOb.
	/// </summary>
	public static void Merge(DailyInfoImpl srcOb, DailyInfoInf mergeOb)
	{
		if (srcOb.hasType())
		{
			mergeOb.type = srcOb.type;
		}
		if (srcOb.hasAmount())
		{
			mergeOb.amount = srcOb.amount;
		}
	}
}
