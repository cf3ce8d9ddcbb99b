/*
 * Holds a level and score pair and packs both as 16-bit values after a count byte, each preceded
 * by its id byte. Setters flag each assigned field. Merge copies only flagged fields, and
 * Deserialize assigns whatever ids it reads.
 */
using U2D.Communication;

public class DjwsScoreInfoImpl : DjwsScoreInfoInf
{

	public const int FIELD_LEVEL = 1;
	public const int FIELD_SCORE = 2;

	private int _level;
	private bool islevelChanged = false;

	private int _score;
	private bool isscoreChanged = false;

	public DjwsScoreInfoImpl()
	{
	}

	/// <summary>
	/// Full field list; passing it writes 2, 1, level, 2, score.
	/// </summary>
	public static int[] FIELD_DJWSSCOREINFO_ARR = new int[] { FIELD_LEVEL, FIELD_SCORE };

	public bool hasLevel()
	{
		return islevelChanged;
	}

	public int level
	{
		get
		{
			return this._level;
		}
		set
		{
			this.islevelChanged = true;
			this._level = value;
		}
	}

	public bool hasScore()
	{
		return isscoreChanged;
	}

	public int score
	{
		get
		{
			return this._score;
		}
		set
		{
			this.isscoreChanged = true;
			this._score = value;
		}
	}

	/// <summary>
	/// A score beyond the 16-bit range loses its high bits when written. A null object or an
	/// empty fields array writes a single 0 count.
	/// </summary>
	public static void Serialize(PackOutstream packStream, DjwsScoreInfoInf packOb, int[] fields)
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

				case DjwsScoreInfoImpl.FIELD_LEVEL:
					packStream.WriteInt16(packOb.level);
					break;
				case DjwsScoreInfoImpl.FIELD_SCORE:
					packStream.WriteInt16(packOb.score);
					break;
				default:
					break;
			}
		}
	}

	public static DjwsScoreInfoInf Deserialize(PackInstream packStream, DjwsScoreInfoInf recvObj)
	{
		int len = (int)packStream.ReadUint8();
		// A count of 0 returns recvObj untouched.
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
				case DjwsScoreInfoImpl.FIELD_LEVEL:
					recvObj.level = packStream.ReadInt16();
					break;
				case DjwsScoreInfoImpl.FIELD_SCORE:
					recvObj.score = packStream.ReadInt16();
					break;
				// Unrecognized ids are skipped without reading a value, matching the writer.
				default:
					break;
			}
		}

		return recvObj;
	}

	/// <summary>
	/// Fields never assigned on srcOb leave mergeOb as it was.
	/// </summary>
	public static void Merge(DjwsScoreInfoImpl srcOb, DjwsScoreInfoInf mergeOb)
	{
		if (srcOb.hasLevel())
		{
			mergeOb.level = srcOb.level;
		}
		if (srcOb.hasScore())
		{
			mergeOb.score = srcOb.score;
		}
	}
}
