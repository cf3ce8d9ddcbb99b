/*
 * Holds a monster's combat data and packs it to and from a byte stream as a count byte followed by
 * id-tagged fields. Each property setter raises its own changed flag, which the has methods report
 * and Merge uses to copy only assigned values. Serialize ignores those flags and writes whatever
 * ids the caller passes. Deserialize fills a caller-supplied object through its properties. The
 * general list nests CombatGeneralImpl records, each written with that type's full field list.
 */
using U2D.Communication;

public class CombatMonsterImpl : CombatMonsterInf
{

	/// <summary>
	/// Wire ids for each field. Serialize writes them as one byte and Deserialize switches on them,
	/// so renumbering one breaks both ends of the stream.
	/// </summary>
	public const int FIELD_COMBATID = 1;
	public const int FIELD_CLASSID = 2;
	public const int FIELD_NAME = 3;
	public const int FIELD_COMBATGENERALLIST = 4;
	public const int FIELD_LEVEL = 5;
	public const int FIELD_ICON = 6;

	private int _combatId;
	/// <summary>
	/// Each flag turns true on the first assignment, even of a default value, and nothing here
	/// resets it.
	/// </summary>
	private bool iscombatIdChanged = false;

	private int _classId;
	private bool isclassIdChanged = false;

	private string _name;
	private bool isnameChanged = false;

	private CombatGeneralInf[] _combatGeneralList;
	private bool iscombatGeneralListChanged = false;

	private int _level;
	private bool islevelChanged = false;

	private string _icon;
	private bool isiconChanged = false;

	public CombatMonsterImpl()
	{
	}

	/// <summary>
	/// Every field id in wire order; passing it to Serialize writes the whole record.
	/// </summary>
	public static int[] FIELD_COMBATMONSTER_ARR = new int[] { FIELD_COMBATID, FIELD_CLASSID, FIELD_NAME, FIELD_COMBATGENERALLIST, FIELD_LEVEL, FIELD_ICON };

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

	public bool hasClassId()
	{
		return isclassIdChanged;
	}

	public int classId
	{
		get
		{
			return this._classId;
		}
		set
		{
			this.isclassIdChanged = true;
			this._classId = value;
		}
	}

	public bool hasName()
	{
		return isnameChanged;
	}

	public string name
	{
		get
		{
			return this._name;
		}
		set
		{
			this.isnameChanged = true;
			this._name = value;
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

	public bool hasIcon()
	{
		return isiconChanged;
	}

	public string icon
	{
		get
		{
			return this._icon;
		}
		set
		{
			this.isiconChanged = true;
			this._icon = value;
		}
	}

	/// <summary>
	/// Writes a count byte, then for each field id its id byte and its value. A null object writes
	/// a single 0 count. An empty fields array also writes a single 0 count.
	/// </summary>
	public static void Serialize(PackOutstream packStream, CombatMonsterInf packOb, int[] fields)
	{
		// The null check comes before fields.Length, so a null object never touches the fields
		// array, while a non-null object needs a non-null array.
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
			// The id byte goes out even for an id this switch does not know, with no value after
			// it. Deserialize's default case reads nothing more, so both sides stay aligned. A
			// repeated id is written twice, and on reading the last value wins.
			packStream.WriteUint8((uint)field);
			switch (field)
			{

				case CombatMonsterImpl.FIELD_COMBATID:
					packStream.WriteInt32(packOb.combatId);
					break;
				case CombatMonsterImpl.FIELD_CLASSID:
					packStream.WriteInt16(packOb.classId);
					break;
				case CombatMonsterImpl.FIELD_NAME:
					packStream.WriteString(packOb.name);
					break;
				case CombatMonsterImpl.FIELD_COMBATGENERALLIST:
					CombatGeneralInf[] combatGeneralList = packOb.combatGeneralList;
					// Null writes 0,0 and an empty array writes 0,1. Three generals write 3
					// followed by three nested records, with no marker byte.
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
				case CombatMonsterImpl.FIELD_LEVEL:
					// classId and level travel as 16-bit values and combatId as 32-bit. Each Read
					// must use the same width as its Write, or every later field shifts.
					packStream.WriteInt16(packOb.level);
					break;
				case CombatMonsterImpl.FIELD_ICON:
					packStream.WriteString(packOb.icon);
					break;
				default:
					break;
			}
		}
	}

	public static CombatMonsterInf Deserialize(PackInstream packStream, CombatMonsterInf recvObj)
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
				case CombatMonsterImpl.FIELD_COMBATID:
					recvObj.combatId = packStream.ReadInt32();
					break;
				case CombatMonsterImpl.FIELD_CLASSID:
					recvObj.classId = packStream.ReadInt16();
					break;
				case CombatMonsterImpl.FIELD_NAME:
					recvObj.name = packStream.ReadString();
					break;
				case CombatMonsterImpl.FIELD_COMBATGENERALLIST:
					CombatGeneralInf[] combatGeneralList;
					int combatGeneralListLen = (int)packStream.ReadUint8();
					// The && short-circuits, so the marker byte is read only after a zero length.
					// 0,0 gives null and 0,1 gives an empty array. A length of 2 gives two new
					// CombatGeneralImpl objects, with no marker consumed.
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
				case CombatMonsterImpl.FIELD_LEVEL:
					recvObj.level = packStream.ReadInt16();
					break;
				case CombatMonsterImpl.FIELD_ICON:
					recvObj.icon = packStream.ReadString();
					break;
				default:
					break;
			}
		}

		return recvObj;
	}

	/// <summary>
	/// Only fields set on srcOb are copied. The list is assigned by reference, so both objects
	/// share one array afterwards.
	/// </summary>
	public static void Merge(CombatMonsterImpl srcOb, CombatMonsterInf mergeOb)
	{
		if (srcOb.hasCombatId())
		{
			mergeOb.combatId = srcOb.combatId;
		}
		if (srcOb.hasClassId())
		{
			mergeOb.classId = srcOb.classId;
		}
		if (srcOb.hasName())
		{
			mergeOb.name = srcOb.name;
		}
		if (srcOb.hasCombatGeneralList())
		{
			mergeOb.combatGeneralList = srcOb.combatGeneralList;
		}
		if (srcOb.hasLevel())
		{
			mergeOb.level = srcOb.level;
		}
		if (srcOb.hasIcon())
		{
			mergeOb.icon = srcOb.icon;
		}
	}
}
