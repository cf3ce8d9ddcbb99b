/*
 * Holds one combat general's eight values and converts them to and from a tagged wire layout.
 * Every setter also raises a per-field flag, which hasX reports, and Merge copies only flagged
 * values into another object. Serialize writes the field ids the caller passes, not the flagged
 * ones, each as an id byte followed by its value. Deserialize reads id/value pairs in whatever
 * order they arrive and sets the values through the target's setters.
 */
using U2D.Communication;

/// <summary>
/// One general in a combat, as the server sends it inside the player or monster list.
/// needPolar is read back as a PolarInfoImpl[], so callers may cast it to that type.
/// </summary>
public class CombatGeneralImpl : CombatGeneralInf
{

	/// <summary>
	/// These are the one-byte tags that precede each value on the wire; Serialize and Deserialize
	/// must agree on the width written for each.
	/// </summary>
	public const int FIELD_ID = 1;
	public const int FIELD_CLASSID = 2;
	public const int FIELD_LEVEL = 3;
	public const int FIELD_STAR = 4;
	public const int FIELD_SKILLLEVEL = 5;
	public const int FIELD_SKILLNOCOSTROUNDPOLAR = 6;
	public const int FIELD_NEEDPOLAR = 7;
	public const int FIELD_COMBATPOS = 8;

	private int _id;
	/// <summary>
	/// Each flag starts false and turns true on any assignment, even of an unchanged value; nothing
	/// in this class resets it.
	/// </summary>
	private bool isidChanged = false;

	private int _classId;
	private bool isclassIdChanged = false;

	private int _level;
	private bool islevelChanged = false;

	private int _star;
	private bool isstarChanged = false;

	private int _skillLevel;
	private bool isskillLevelChanged = false;

	private string _skillNoCostRoundPolar;
	private bool isskillNoCostRoundPolarChanged = false;

	private PolarInfoInf[] _needPolar;
	private bool isneedPolarChanged = false;

	private int _combatPos;
	private bool iscombatPosChanged = false;

	public CombatGeneralImpl()
	{
	}

	/// <summary>
	/// Passing this array to Serialize writes all eight fields, flagged or not, in id order.
	/// </summary>
	public static int[] FIELD_COMBATGENERAL_ARR = new int[] { FIELD_ID, FIELD_CLASSID, FIELD_LEVEL, FIELD_STAR, FIELD_SKILLLEVEL, FIELD_SKILLNOCOSTROUNDPOLAR, FIELD_NEEDPOLAR, FIELD_COMBATPOS };

	public bool hasId()
	{
		return isidChanged;
	}

	public int id
	{
		get
		{
			return this._id;
		}
		set
		{
			this.isidChanged = true;
			this._id = value;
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

	public bool hasStar()
	{
		return isstarChanged;
	}

	public int star
	{
		get
		{
			return this._star;
		}
		set
		{
			this.isstarChanged = true;
			this._star = value;
		}
	}

	public bool hasSkillLevel()
	{
		return isskillLevelChanged;
	}

	public int skillLevel
	{
		get
		{
			return this._skillLevel;
		}
		set
		{
			this.isskillLevelChanged = true;
			this._skillLevel = value;
		}
	}

	public bool hasSkillNoCostRoundPolar()
	{
		return isskillNoCostRoundPolarChanged;
	}

	public string skillNoCostRoundPolar
	{
		get
		{
			return this._skillNoCostRoundPolar;
		}
		set
		{
			this.isskillNoCostRoundPolarChanged = true;
			this._skillNoCostRoundPolar = value;
		}
	}

	public bool hasNeedPolar()
	{
		return isneedPolarChanged;
	}

	public PolarInfoInf[] needPolar
	{
		get
		{
			return this._needPolar;
		}
		set
		{
			this.isneedPolarChanged = true;
			this._needPolar = value;
		}
	}

	public bool hasCombatPos()
	{
		return iscombatPosChanged;
	}

	public int combatPos
	{
		get
		{
			return this._combatPos;
		}
		set
		{
			this.iscombatPosChanged = true;
			this._combatPos = value;
		}
	}

	public static void Serialize(PackOutstream packStream, CombatGeneralInf packOb, int[] fields)
	{
		// A null general is written as a single 0, the same byte as an empty field list, so the
		// reader leaves its target unchanged in both cases.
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

		// Example: fields {1, 4} with id 12 and star 3 writes 2, then tag 1 with 12 as Int32, then
		// tag 4 with 3 as Int8.
		for (int i = 0; i < len; i++)
		{
			// fields should hold only the ids above; any other id gets its tag byte but no value.
			int field = fields[i];
			packStream.WriteUint8((uint)field);
			switch (field)
			{

				case CombatGeneralImpl.FIELD_ID:
					packStream.WriteInt32(packOb.id);
					break;
				case CombatGeneralImpl.FIELD_CLASSID:
					// classId, level and skillLevel use Int16, star and combatPos use Int8, and id
					// uses Int32; changing a width here requires the same change in Deserialize.
					packStream.WriteInt16(packOb.classId);
					break;
				case CombatGeneralImpl.FIELD_LEVEL:
					packStream.WriteInt16(packOb.level);
					break;
				case CombatGeneralImpl.FIELD_STAR:
					packStream.WriteInt8(packOb.star);
					break;
				case CombatGeneralImpl.FIELD_SKILLLEVEL:
					packStream.WriteInt16(packOb.skillLevel);
					break;
				case CombatGeneralImpl.FIELD_SKILLNOCOSTROUNDPOLAR:
					packStream.WriteString(packOb.skillNoCostRoundPolar);
					break;
				case CombatGeneralImpl.FIELD_NEEDPOLAR:
					// A null list is written as 0,0 and an empty one as 0,1.
					PolarInfoInf[] needPolar = packOb.needPolar;
					if (needPolar == null)
					{
						packStream.WriteUint8(0);
						packStream.WriteUint8(0);
					}
					else
					{
						packStream.WriteUint8((uint)needPolar.Length);
						if (needPolar.Length == 0)
						{
							packStream.WriteUint8(1);
						}
						else
						{
							for (int j = 0; j < needPolar.Length; j++)
							{
								// Each entry is written with every PolarInfoImpl field, so nested
								// entries do not depend on their own flags.
								PolarInfoImpl.Serialize(packStream, needPolar[j], PolarInfoImpl.FIELD_POLARINFO_ARR);
							}
						}
					}
					break;
				case CombatGeneralImpl.FIELD_COMBATPOS:
					packStream.WriteInt8(packOb.combatPos);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Deserialize fills and returns the object it is given, so recvObj must not be null when the
	/// count is nonzero; a later repeat of a tag overwrites the earlier value.
	/// </summary>
	public static CombatGeneralInf Deserialize(PackInstream packStream, CombatGeneralInf recvObj)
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
				case CombatGeneralImpl.FIELD_ID:
					recvObj.id = packStream.ReadInt32();
					break;
				case CombatGeneralImpl.FIELD_CLASSID:
					recvObj.classId = packStream.ReadInt16();
					break;
				case CombatGeneralImpl.FIELD_LEVEL:
					recvObj.level = packStream.ReadInt16();
					break;
				case CombatGeneralImpl.FIELD_STAR:
					recvObj.star = packStream.ReadInt8();
					break;
				case CombatGeneralImpl.FIELD_SKILLLEVEL:
					recvObj.skillLevel = packStream.ReadInt16();
					break;
				case CombatGeneralImpl.FIELD_SKILLNOCOSTROUNDPOLAR:
					recvObj.skillNoCostRoundPolar = packStream.ReadString();
					break;
				case CombatGeneralImpl.FIELD_NEEDPOLAR:
					PolarInfoInf[] needPolar;
					int needPolarLen = (int)packStream.ReadUint8();
					// The marker byte follows only a zero count; 0 means null, and any other value
					// means an empty array.
					if (needPolarLen == 0 && packStream.ReadUint8() == 0)
					{
						needPolar = null;
					}
					else
					{
						needPolar = new PolarInfoImpl[needPolarLen];
						for (int j = 0; j < needPolar.Length; j++)
						{
							needPolar[j] = new PolarInfoImpl();
							PolarInfoImpl.Deserialize(packStream, needPolar[j]);
						}
					}
					recvObj.needPolar = needPolar;
					break;
				case CombatGeneralImpl.FIELD_COMBATPOS:
					recvObj.combatPos = packStream.ReadInt8();
					break;
				default:
					break;
			}
		}

		return recvObj;
	}

	/// <summary>
	/// Merge copies a value only when its flag is set on srcOb, so fields never assigned on srcOb
	/// leave mergeOb's values as they were.
	/// </summary>
	public static void Merge(CombatGeneralImpl srcOb, CombatGeneralInf mergeOb)
	{
		if (srcOb.hasId())
		{
			mergeOb.id = srcOb.id;
		}
		if (srcOb.hasClassId())
		{
			mergeOb.classId = srcOb.classId;
		}
		if (srcOb.hasLevel())
		{
			mergeOb.level = srcOb.level;
		}
		if (srcOb.hasStar())
		{
			mergeOb.star = srcOb.star;
		}
		if (srcOb.hasSkillLevel())
		{
			mergeOb.skillLevel = srcOb.skillLevel;
		}
		if (srcOb.hasSkillNoCostRoundPolar())
		{
			mergeOb.skillNoCostRoundPolar = srcOb.skillNoCostRoundPolar;
		}
		if (srcOb.hasNeedPolar())
		{
			mergeOb.needPolar = srcOb.needPolar;
		}
		if (srcOb.hasCombatPos())
		{
			mergeOb.combatPos = srcOb.combatPos;
		}
	}
}
