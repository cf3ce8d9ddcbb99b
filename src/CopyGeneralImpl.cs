/*
 * Holds a copy id and a combat id and packs them as a count byte, then an id byte and a 32-bit
 * value for each id the caller lists. Setters record which fields were assigned, so Merge can copy
 * only those. Deserialize fills the given object from whatever ids appear.
 */
using U2D.Communication;

public class CopyGeneralImpl : CopyGeneralInf
{

	public const int FIELD_COPYID = 1;
	public const int FIELD_COMBATID = 2;

	private int _copyId;
	private bool iscopyIdChanged = false;

	private int _combatId;
	private bool iscombatIdChanged = false;

	public CopyGeneralImpl()
	{
	}

	/// <summary>
	/// Both ids in wire order; passing it writes a count of 2.
	/// </summary>
	public static int[] FIELD_COPYGENERAL_ARR = new int[] { FIELD_COPYID, FIELD_COMBATID };

	public bool hasCopyId()
	{
		return iscopyIdChanged;
	}

	public int copyId
	{
		get
		{
			return this._copyId;
		}
		set
		{
			this.iscopyIdChanged = true;
			this._copyId = value;
		}
	}

	public bool hasCombatId()
	{
		return iscombatIdChanged;
	}

	public int combatId
	{
		get
		{
			return this._combatId;
		}
		set
		{
			this.iscombatIdChanged = true;
			this._combatId = value;
		}
	}

	/// <summary>
	/// A null object or an empty fields array writes a single 0 count.
	/// </summary>
	public static void Serialize(PackOutstream packStream, CopyGeneralInf packOb, int[] fields)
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
			// Example: with the full list the stream is 2, 1, copyId, 2, combatId.
			switch (field)
			{

				case CopyGeneralImpl.FIELD_COPYID:
					packStream.WriteInt32(packOb.copyId);
					break;
				case CopyGeneralImpl.FIELD_COMBATID:
					packStream.WriteInt32(packOb.combatId);
					break;
				default:
					break;
			}
		}
	}

	public static CopyGeneralInf Deserialize(PackInstream packStream, CopyGeneralInf recvObj)
	{
		// A count of 0 leaves recvObj unchanged.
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
				case CopyGeneralImpl.FIELD_COPYID:
					recvObj.copyId = packStream.ReadInt32();
					break;
				case CopyGeneralImpl.FIELD_COMBATID:
					recvObj.combatId = packStream.ReadInt32();
					break;
				default:
					break;
			}
		}

		return recvObj;
	}

	public static void Merge(CopyGeneralImpl srcOb, CopyGeneralInf mergeOb)
	{
		if (srcOb.hasCopyId())
		{
			mergeOb.copyId = srcOb.copyId;
		}
		if (srcOb.hasCombatId())
		{
			mergeOb.combatId = srcOb.combatId;
		}
	}
}
