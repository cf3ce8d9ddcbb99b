/*
 * Carries the data for verifying a combat outcome and packs it to and from a byte stream.
 * Serialize derives its field list from the changed flags raised by the property setters, so
 * unassigned properties are left off the wire. Deserialize assigns only the ids it finds, through
 * recvObj's properties. Merge copies set fields from one object onto another.
 */
using U2D.Communication;

public class CombatVerifyParaImpl : CombatVerifyParaInf
{

	public const int FIELD_COMBATTYPE = 1;
	public const int FIELD_COMBATID = 2;
	public const int FIELD_RESULT = 3;
	public const int FIELD_WINNERID = 4;
	public const int FIELD_COMBATVER = 5;
	public const int FIELD_ONLYGETRESULT = 6;

	private int _combatType;
	private bool iscombatTypeChanged = false;

	private int _combatId;
	private bool iscombatIdChanged = false;

	private int _result;
	private bool isresultChanged = false;

	private int _winnerId;
	private bool iswinnerIdChanged = false;

	private string _combatVer;
	private bool iscombatVerChanged = false;

	private bool _onlyGetResult;
	private bool isonlyGetResultChanged = false;

	public CombatVerifyParaImpl()
	{
	}

	/// <summary>
	/// Sizes the scratch buffer in Serialize. A new field id must be added here as well as to the
	/// flag checks.
	/// </summary>
	public static int[] FIELD_COMBATVERIFYPARA_ARR = new int[] { FIELD_COMBATTYPE, FIELD_COMBATID, FIELD_RESULT, FIELD_WINNERID, FIELD_COMBATVER, FIELD_ONLYGETRESULT };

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

	public bool hasResult()
	{
		return isresultChanged;
	}

	public int result
	{
		get
		{
			return this._result;
		}
		set
		{
			this.isresultChanged = true;
			this._result = value;
		}
	}

	public bool hasWinnerId()
	{
		return iswinnerIdChanged;
	}

	public int winnerId
	{
		get
		{
			return this._winnerId;
		}
		set
		{
			this.iswinnerIdChanged = true;
			this._winnerId = value;
		}
	}

	public bool hasCombatVer()
	{
		return iscombatVerChanged;
	}

	public string combatVer
	{
		get
		{
			return this._combatVer;
		}
		set
		{
			this.iscombatVerChanged = true;
			this._combatVer = value;
		}
	}

	public bool hasOnlyGetResult()
	{
		return isonlyGetResultChanged;
	}

	public bool onlyGetResult
	{
		get
		{
			return this._onlyGetResult;
		}
		set
		{
			this.isonlyGetResultChanged = true;
			this._onlyGetResult = value;
		}
	}

	/// <summary>
	/// Null writes a single 0 count. With nothing set, a single 0 count is written as well.
	/// </summary>
	public static void Serialize(PackOutstream packStream, CombatVerifyParaImpl packOb)
	{
		if (packOb == null)
		{
			packStream.WriteUint8(0);
			return;
		}

		int[] tmpfields = new int[FIELD_COMBATVERIFYPARA_ARR.Length];
		int fieldCount = 0;
		// Set fields are collected in a fixed order. Example: with only combatId and result set,
		// fieldCount is 2 and the stream is 2, 2, a 32-bit id, 3, an 8-bit result.
		if (packOb.hasCombatType())
		{
			tmpfields[fieldCount++] = FIELD_COMBATTYPE;
		}
		if (packOb.hasCombatId())
		{
			tmpfields[fieldCount++] = FIELD_COMBATID;
		}
		if (packOb.hasResult())
		{
			tmpfields[fieldCount++] = FIELD_RESULT;
		}
		if (packOb.hasWinnerId())
		{
			tmpfields[fieldCount++] = FIELD_WINNERID;
		}
		if (packOb.hasCombatVer())
		{
			tmpfields[fieldCount++] = FIELD_COMBATVER;
		}
		if (packOb.hasOnlyGetResult())
		{
			tmpfields[fieldCount++] = FIELD_ONLYGETRESULT;
		}

		// Trims the scratch buffer to the fieldCount entries actually filled.
		int[] fields = new int[fieldCount];
		for (int k = 0; k < fieldCount; k++)
		{
			fields[k] = tmpfields[k];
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

				case CombatVerifyParaImpl.FIELD_COMBATTYPE:
					// combatType and result are 8-bit on the wire, while combatId and winnerId are
					// 32-bit. The matching Read calls must keep these widths.
					packStream.WriteInt8(packOb.combatType);
					break;
				case CombatVerifyParaImpl.FIELD_COMBATID:
					packStream.WriteInt32(packOb.combatId);
					break;
				case CombatVerifyParaImpl.FIELD_RESULT:
					packStream.WriteInt8(packOb.result);
					break;
				case CombatVerifyParaImpl.FIELD_WINNERID:
					packStream.WriteInt32(packOb.winnerId);
					break;
				case CombatVerifyParaImpl.FIELD_COMBATVER:
					packStream.WriteString(packOb.combatVer);
					break;
				case CombatVerifyParaImpl.FIELD_ONLYGETRESULT:
					packStream.WriteBool(packOb.onlyGetResult);
					break;
				default:
					break;
			}
		}
	}

	public static CombatVerifyParaInf Deserialize(PackInstream packStream, CombatVerifyParaInf recvObj)
	{
		// A zero count returns recvObj as passed in.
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
				case CombatVerifyParaImpl.FIELD_COMBATTYPE:
					recvObj.combatType = packStream.ReadInt8();
					break;
				case CombatVerifyParaImpl.FIELD_COMBATID:
					recvObj.combatId = packStream.ReadInt32();
					break;
				case CombatVerifyParaImpl.FIELD_RESULT:
					recvObj.result = packStream.ReadInt8();
					break;
				case CombatVerifyParaImpl.FIELD_WINNERID:
					recvObj.winnerId = packStream.ReadInt32();
					break;
				case CombatVerifyParaImpl.FIELD_COMBATVER:
					recvObj.combatVer = packStream.ReadString();
					break;
				case CombatVerifyParaImpl.FIELD_ONLYGETRESULT:
					recvObj.onlyGetResult = packStream.ReadBool();
					break;
				// An unknown id has no value after it, so nothing more is read.
				default:
					break;
			}
		}

		return recvObj;
	}

	/// <summary>
	/// Only assigned source fields are copied; mergeOb keeps the rest.
	/// </summary>
	public static void Merge(CombatVerifyParaImpl srcOb, CombatVerifyParaInf mergeOb)
	{
		if (srcOb.hasCombatType())
		{
			mergeOb.combatType = srcOb.combatType;
		}
		if (srcOb.hasCombatId())
		{
			mergeOb.combatId = srcOb.combatId;
		}
		if (srcOb.hasResult())
		{
			mergeOb.result = srcOb.result;
		}
		if (srcOb.hasWinnerId())
		{
			mergeOb.winnerId = srcOb.winnerId;
		}
		if (srcOb.hasCombatVer())
		{
			mergeOb.combatVer = srcOb.combatVer;
		}
		if (srcOb.hasOnlyGetResult())
		{
			mergeOb.onlyGetResult = srcOb.onlyGetResult;
		}
	}
}
