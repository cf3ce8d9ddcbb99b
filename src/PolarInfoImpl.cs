/*
 * Holds a polar name and an integer amount, each with a flag set by its setter, and moves them
 * over the packet streams as a count byte followed by id-and-value pairs. Serialize writes
 * whatever field ids the caller passes, Deserialize fills a given object from the ids it reads,
 * and Merge copies only flagged fields.
 */
using U2D.Communication;

/// <summary>
/// One polar requirement: the polar name and the amount of it a skill needs.
/// </summary>
public class PolarInfoImpl : PolarInfoInf
{

	public const int FIELD_POLAR = 1;
	public const int FIELD_VALUE = 2;

	private string _polar;
	private bool ispolarChanged = false;

	private int _value;
	private bool isvalueChanged = false;

	public PolarInfoImpl()
	{
	}

	public static int[] FIELD_POLARINFO_ARR = new int[] { FIELD_POLAR, FIELD_VALUE };

	public bool hasPolar()
	{
		return ispolarChanged;
	}

	public string polar
	{
		get
		{
			return this._polar;
		}
		set
		{
			this.ispolarChanged = true;
			this._polar = value;
		}
	}

	public bool hasValue()
	{
		return isvalueChanged;
	}

	public int value
	{
		get
		{
			return this._value;
		}
		set
		{
			this.isvalueChanged = true;
			this._value = value;
		}
	}

	/// <summary>
	/// Unlike PlayerImpl, the has-flags are not consulted here: every id in fields is written, so
	/// FIELD_POLARINFO_ARR produces 2, 1, the polar string, 2, then value in two bytes.
	/// </summary>
	public static void Serialize(PackOutstream packStream, PolarInfoInf packOb, int[] fields)
	{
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

				case PolarInfoImpl.FIELD_POLAR:
					packStream.WriteString(packOb.polar);
					break;
				case PolarInfoImpl.FIELD_VALUE:
					packStream.WriteInt16(packOb.value);
					break;
				default:
					break;
			}
		}
	}

	public static PolarInfoInf Deserialize(PackInstream packStream, PolarInfoInf recvObj)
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
				case PolarInfoImpl.FIELD_POLAR:
					recvObj.polar = packStream.ReadString();
					break;
				case PolarInfoImpl.FIELD_VALUE:
					// Read back in two bytes to match WriteInt16 in Serialize.
					recvObj.value = packStream.ReadInt16();
					break;
				default:
					break;
			}
		}

		return recvObj;
	}

	public static void Merge(PolarInfoImpl srcOb, PolarInfoInf mergeOb)
	{
		if (srcOb.hasPolar())
		{
			mergeOb.polar = srcOb.polar;
		}
		if (srcOb.hasValue())
		{
			mergeOb.value = srcOb.value;
		}
	}
}
