/*
 * Holds the parameters of a combat request and packs them to and from a byte stream. Unlike the
 * types that take a field list from the caller, Serialize builds its own list from the changed
 * flags, so only properties that were assigned are sent. Deserialize assigns each field it reads
 * through recvObj's properties. Merge copies across only the set fields of its source.
 */
using U2D.Communication;

public class CombatParaImpl : CombatParaInf
{

	/// <summary>
	/// One-byte wire ids; the reader's switch must use the same numbers.
	/// </summary>
	public const int FIELD_COMBATTYPE = 1;
	public const int FIELD_DUNGEONID = 2;
	public const int FIELD_GID = 3;
	public const int FIELD_CLASSID = 4;
	public const int FIELD_SUBCOMBATTYPE = 5;
	public const int FIELD_ISCHECKRESULT = 6;
	public const int FIELD_ZHUISHA = 7;

	private int _combatType;
	private bool iscombatTypeChanged = false;

	private int _dungeonId;
	private bool isdungeonIdChanged = false;

	private string _gid;
	private bool isgidChanged = false;

	private int _classId;
	private bool isclassIdChanged = false;

	private int _subCombatType;
	private bool issubCombatTypeChanged = false;

	private bool _isCheckResult;
	private bool isisCheckResultChanged = false;

	private bool _zhuiSha;
	private bool iszhuiShaChanged = false;

	public CombatParaImpl()
	{
	}

	/// <summary>
	/// Its length sizes the scratch array in Serialize, so it must hold every field id.
	/// </summary>
	public static int[] FIELD_COMBATPARA_ARR = new int[] { FIELD_COMBATTYPE, FIELD_DUNGEONID, FIELD_GID, FIELD_CLASSID, FIELD_SUBCOMBATTYPE, FIELD_ISCHECKRESULT, FIELD_ZHUISHA };

	public bool hasCombatType()
	{
		return iscombatTypeChanged;
	}

	public int combatType
	{
		get
		{
			return this._combatType;
		}
		set
		{
			this.iscombatTypeChanged = true;
			this._combatType = value;
		}
	}

	public bool hasDungeonId()
	{
		return isdungeonIdChanged;
	}

	public int dungeonId
	{
		get
		{
			return this._dungeonId;
		}
		set
		{
			this.isdungeonIdChanged = true;
			this._dungeonId = value;
		}
	}

	public bool hasGid()
	{
		return isgidChanged;
	}

	public string gid
	{
		get
		{
			return this._gid;
		}
		set
		{
			this.isgidChanged = true;
			this._gid = value;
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

	public bool hasSubCombatType()
	{
		return issubCombatTypeChanged;
	}

	public int subCombatType
	{
		get
		{
			return this._subCombatType;
		}
		set
		{
			this.issubCombatTypeChanged = true;
			this._subCombatType = value;
		}
	}

	public bool hasIsCheckResult()
	{
		return isisCheckResultChanged;
	}

	public bool isCheckResult
	{
		get
		{
			return this._isCheckResult;
		}
		set
		{
			this.isisCheckResultChanged = true;
			this._isCheckResult = value;
		}
	}

	public bool hasZhuiSha()
	{
		return iszhuiShaChanged;
	}

	public bool zhuiSha
	{
		get
		{
			return this._zhuiSha;
		}
		set
		{
			this.iszhuiShaChanged = true;
			this._zhuiSha = value;
		}
	}

	/// <summary>
	/// A null object writes a single 0. An object with no fields set also writes a single 0, so the
	/// reader sees a count of zero.
	/// </summary>
	public static void Serialize(PackOutstream packStream, CombatParaImpl packOb)
	{
		if (packOb == null)
		{
			packStream.WriteUint8(0);
			return;
		}

		int[] tmpfields = new int[FIELD_COMBATPARA_ARR.Length];
		int fieldCount = 0;
		// Ids are gathered in declaration order, not in the order the properties were assigned.
		// Example: with only gid and zhuiSha set, fieldCount ends at 2 and the stream is 2, 3, the
		// string, 7, the bool.
		if (packOb.hasCombatType())
		{
			tmpfields[fieldCount++] = FIELD_COMBATTYPE;
		}
		if (packOb.hasDungeonId())
		{
			tmpfields[fieldCount++] = FIELD_DUNGEONID;
		}
		if (packOb.hasGid())
		{
			tmpfields[fieldCount++] = FIELD_GID;
		}
		if (packOb.hasClassId())
		{
			tmpfields[fieldCount++] = FIELD_CLASSID;
		}
		if (packOb.hasSubCombatType())
		{
			tmpfields[fieldCount++] = FIELD_SUBCOMBATTYPE;
		}
		if (packOb.hasIsCheckResult())
		{
			tmpfields[fieldCount++] = FIELD_ISCHECKRESULT;
		}
		if (packOb.hasZhuiSha())
		{
			tmpfields[fieldCount++] = FIELD_ZHUISHA;
		}

		// Copies the gathered ids into an array of exactly fieldCount entries, so the count byte
		// written below equals the number of set fields.
		int[] fields = new int[fieldCount];
		for (int k = 0; k < fieldCount; k++)
		{
			fields[k] = tmpfields[k];
		}

		int len = fields.Length;
		// Reached when no property was ever assigned and fieldCount is 0.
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

				case CombatParaImpl.FIELD_COMBATTYPE:
					// combatType and subCombatType go out as 8-bit values, and dungeonId and
					// classId as 16-bit. ReadInt8 and ReadInt16 in Deserialize must stay paired
					// with these widths.
					packStream.WriteInt8(packOb.combatType);
					break;
				case CombatParaImpl.FIELD_DUNGEONID:
					packStream.WriteInt16(packOb.dungeonId);
					break;
				case CombatParaImpl.FIELD_GID:
					packStream.WriteString(packOb.gid);
					break;
				case CombatParaImpl.FIELD_CLASSID:
					packStream.WriteInt16(packOb.classId);
					break;
				case CombatParaImpl.FIELD_SUBCOMBATTYPE:
					packStream.WriteInt8(packOb.subCombatType);
					break;
				case CombatParaImpl.FIELD_ISCHECKRESULT:
					packStream.WriteBool(packOb.isCheckResult);
					break;
				case CombatParaImpl.FIELD_ZHUISHA:
					packStream.WriteBool(packOb.zhuiSha);
					break;
				default:
					break;
			}
		}
	}

	public static CombatParaInf Deserialize(PackInstream packStream, CombatParaInf recvObj)
	{
		// A zero count returns recvObj with nothing changed.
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
				case CombatParaImpl.FIELD_COMBATTYPE:
					recvObj.combatType = packStream.ReadInt8();
					break;
				case CombatParaImpl.FIELD_DUNGEONID:
					recvObj.dungeonId = packStream.ReadInt16();
					break;
				case CombatParaImpl.FIELD_GID:
					recvObj.gid = packStream.ReadString();
					break;
				case CombatParaImpl.FIELD_CLASSID:
					recvObj.classId = packStream.ReadInt16();
					break;
				case CombatParaImpl.FIELD_SUBCOMBATTYPE:
					recvObj.subCombatType = packStream.ReadInt8();
					break;
				case CombatParaImpl.FIELD_ISCHECKRESULT:
					recvObj.isCheckResult = packStream.ReadBool();
					break;
				case CombatParaImpl.FIELD_ZHUISHA:
					recvObj.zhuiSha = packStream.ReadBool();
					break;
				// Unknown ids are skipped without reading a value, matching a writer that sends no
				// value for them.
				default:
					break;
			}
		}

		return recvObj;
	}

	/// <summary>
	/// A field unset on srcOb leaves mergeOb's value as it was.
	/// </summary>
	public static void Merge(CombatParaImpl srcOb, CombatParaInf mergeOb)
	{
		if (srcOb.hasCombatType())
		{
			mergeOb.combatType = srcOb.combatType;
		}
		if (srcOb.hasDungeonId())
		{
			mergeOb.dungeonId = srcOb.dungeonId;
		}
		if (srcOb.hasGid())
		{
			mergeOb.gid = srcOb.gid;
		}
		if (srcOb.hasClassId())
		{
			mergeOb.classId = srcOb.classId;
		}
		if (srcOb.hasSubCombatType())
		{
			mergeOb.subCombatType = srcOb.subCombatType;
		}
		if (srcOb.hasIsCheckResult())
		{
			mergeOb.isCheckResult = srcOb.isCheckResult;
		}
		if (srcOb.hasZhuiSha())
		{
			mergeOb.zhuiSha = srcOb.zhuiSha;
		}
	}
}
