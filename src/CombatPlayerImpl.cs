/*
 * Holds a player's combat id and list of generals and packs them to and from a byte stream as a
 * count byte followed by id-tagged fields. Setters raise per-field flags that Merge checks.
 * Serialize writes the ids in the caller's array, and Deserialize restores those it finds into the
 * object it is given.
 */
using U2D.Communication;

public class CombatPlayerImpl : CombatPlayerInf
{

	public const int FIELD_COMBATID = 1;
	public const int FIELD_COMBATGENERALLIST = 2;

	private int _combatId;
	private bool iscombatIdChanged = false;

	private CombatGeneralInf[] _combatGeneralList;
	private bool iscombatGeneralListChanged = false;

	public CombatPlayerImpl()
	{
	}

	/// <summary>
	/// Full field list in wire order.
	/// </summary>
	public static int[] FIELD_COMBATPLAYER_ARR = new int[] { FIELD_COMBATID, FIELD_COMBATGENERALLIST };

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

	public bool hasCombatGeneralList()
	{
		return iscombatGeneralListChanged;
	}

	public CombatGeneralInf[] combatGeneralList
	{
		get
		{
			return this._combatGeneralList;
		}
		set
		{
			this.iscombatGeneralListChanged = true;
			this._combatGeneralList = value;
		}
	}

	/// <summary>
	/// The caller's fields array decides what is written, whether or not each field was set. An
	/// empty array writes a single 0 count.
	/// </summary>
	public static void Serialize(PackOutstream packStream, CombatPlayerInf packOb, int[] fields)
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

				case CombatPlayerImpl.FIELD_COMBATID:
					packStream.WriteInt32(packOb.combatId);
					break;
				case CombatPlayerImpl.FIELD_COMBATGENERALLIST:
					CombatGeneralInf[] combatGeneralList = packOb.combatGeneralList;
					// A null list writes 0,0 and an empty one 0,1. A non-empty list writes its
					// length, then one full CombatGeneralImpl record per element.
					if (combatGeneralList == null)
					{
						packStream.WriteUint8(0);
						packStream.WriteUint8(0);
					}
					else
					{
						packStream.WriteUint8((uint)combatGeneralList.Length);
						if (combatGeneralList.Length == 0)
						{
							packStream.WriteUint8(1);
						}
						else
						{
							for (int j = 0; j < combatGeneralList.Length; j++)
							{
								CombatGeneralImpl.Serialize(packStream, combatGeneralList[j], CombatGeneralImpl.FIELD_COMBATGENERAL_ARR);
							}
						}
					}
					break;
				default:
					break;
			}
		}
	}

	public static CombatPlayerInf Deserialize(PackInstream packStream, CombatPlayerInf recvObj)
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
				case CombatPlayerImpl.FIELD_COMBATID:
					recvObj.combatId = packStream.ReadInt32();
					break;
				case CombatPlayerImpl.FIELD_COMBATGENERALLIST:
					CombatGeneralInf[] combatGeneralList;
					int combatGeneralListLen = (int)packStream.ReadUint8();
					// The marker byte is read only after a zero length, so a length of 2 goes
					// straight to two nested records. 0,1 gives an empty array rather than null.
					if (combatGeneralListLen == 0 && packStream.ReadUint8() == 0)
					{
						combatGeneralList = null;
					}
					else
					{
						combatGeneralList = new CombatGeneralImpl[combatGeneralListLen];
						for (int j = 0; j < combatGeneralList.Length; j++) 
						{
							combatGeneralList[j] = new CombatGeneralImpl();
							CombatGeneralImpl.Deserialize(packStream, combatGeneralList[j]);
						}
					}
					recvObj.combatGeneralList = combatGeneralList;
					break;
				default:
					break;
			}
		}

		return recvObj;
	}

	/// <summary>
	/// Copies each set field. The list array is shared, not duplicated.
	/// </summary>
	public static void Merge(CombatPlayerImpl srcOb, CombatPlayerInf mergeOb)
	{
		if (srcOb.hasCombatId())
		{
			mergeOb.combatId = srcOb.combatId;
		}
		if (srcOb.hasCombatGeneralList())
		{
			mergeOb.combatGeneralList = srcOb.combatGeneralList;
		}
	}
}
