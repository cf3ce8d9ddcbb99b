/// <summary>
/// Holds the ten fields of one ground plot record, each paired with a flag that its setter raises,
/// so the object knows which fields were assigned and not only their values. Serialize writes the
/// set fields as a count byte followed by key and value pairs in tag order. Deserialize reads that
/// layout back into a caller-supplied object. Merge copies only the set fields of one object onto
/// another. The FIELD_ constants are the wire keys, and the trailing type notes give the width each
/// value is written and read with, so Serialize and Deserialize must change together.
/// </summary>
public class GroundImpl : GroundInf
{
    /// <summary>
    /// Keys go out as single unsigned bytes. A new key must stay within 0 to 255 and be added to
    /// the key list in Serialize and to the switches in Serialize and Deserialize.
    /// </summary>
    public const int FIELD_INDEX = 1; //TYPE_INT8
    public const int FIELD_ISPLANTING = 2; //TYPE_BOOL
    public const int FIELD_CANPLANT = 3; //TYPE_BOOL
    public const int FIELD_ISWAITGET = 4; //TYPE_BOOL
    public const int FIELD_PLANTLEFTTIME = 5; //TYPE_INT32
    public const int FIELD_CROPID = 6; //TYPE_INT16
    public const int FIELD_DAMAGETYPE = 7; //TYPE_INT8
    public const int FIELD_COUNT = 8; //TYPE_INT16
    public const int FIELD_ISBESTEAL = 9; //TYPE_BOOL
    public const int FIELD_FRUITNUM = 10; //TYPE_INT16

    /// <summary>
    /// All ten keys in ascending tag order, which is also the order Serialize emits set fields in.
    /// </summary>
    public static int[] FIELD_GROUND_ARR = {
        FIELD_INDEX,
        FIELD_ISPLANTING,
        FIELD_CANPLANT,
        FIELD_ISWAITGET,
        FIELD_PLANTLEFTTIME,
        FIELD_CROPID,
        FIELD_DAMAGETYPE,
        FIELD_COUNT,
        FIELD_ISBESTEAL,
        FIELD_FRUITNUM
    };
    /// <summary>
    /// Each backing field is followed by its flag. A flag starts false and only the matching setter
    /// raises it, so a field that was never assigned reads as 0 or false while its has-method
    /// reports false. Nothing in this class resets a flag.
    /// </summary>
    private int _index;
    private bool isindexChanged;
    private bool _isPlanting;
    private bool isisPlantingChanged;
    private bool _canPlant;
    private bool iscanPlantChanged;
    private bool _isWaitGet;
    private bool isisWaitGetChanged;
    private int _plantLeftTime;
    private bool isplantLeftTimeChanged;
    private int _cropId;
    private bool iscropIdChanged;
    private int _damageType;
    private bool isdamageTypeChanged;
    private int _count;
    private bool iscountChanged;
    private bool _isBeSteal;
    private bool isisBeStealChanged;
    private int _fruitNum;
    private bool isfruitNumChanged;
    public bool hasIndex()
    {
        return isindexChanged;
    }

    public int index
    {
        set
        {
            // Assigning marks the field as set even when the value is 0 or unchanged, so an
            // explicit 0 is still serialized and merged.
            isindexChanged = true;
	        _index = value;
        }
        get
        {
            return _index;
        }
    }
    public bool hasIsPlanting()
    {
        return isisPlantingChanged;
    }

    public bool isPlanting
    {
        set
        {
            isisPlantingChanged = true;
	        _isPlanting = value;
        }
        get
        {
            return _isPlanting;
        }
    }
    public bool hasCanPlant()
    {
        return iscanPlantChanged;
    }

    public bool canPlant
    {
        set
        {
            iscanPlantChanged = true;
	        _canPlant = value;
        }
        get
        {
            return _canPlant;
        }
    }
    public bool hasIsWaitGet()
    {
        return isisWaitGetChanged;
    }

    public bool isWaitGet
    {
        set
        {
            isisWaitGetChanged = true;
	        _isWaitGet = value;
        }
        get
        {
            return _isWaitGet;
        }
    }
    public bool hasPlantLeftTime()
    {
        return isplantLeftTimeChanged;
    }

    public int plantLeftTime
    {
        set
        {
            isplantLeftTimeChanged = true;
	        _plantLeftTime = value;
        }
        get
        {
            return _plantLeftTime;
        }
    }
    public bool hasCropId()
    {
        return iscropIdChanged;
    }

    public int cropId
    {
        set
        {
            iscropIdChanged = true;
	        _cropId = value;
        }
        get
        {
            return _cropId;
        }
    }
    public bool hasDamageType()
    {
        return isdamageTypeChanged;
    }

    public int damageType
    {
        set
        {
            isdamageTypeChanged = true;
	        _damageType = value;
        }
        get
        {
            return _damageType;
        }
    }
    public bool hasCount()
    {
        return iscountChanged;
    }

    public int count
    {
        set
        {
            iscountChanged = true;
	        _count = value;
        }
        get
        {
            return _count;
        }
    }
    public bool hasIsBeSteal()
    {
        return isisBeStealChanged;
    }

    public bool isBeSteal
    {
        set
        {
            isisBeStealChanged = true;
	        _isBeSteal = value;
        }
        get
        {
            return _isBeSteal;
        }
    }
    public bool hasFruitNum()
    {
        return isfruitNumChanged;
    }

    public int fruitNum
    {
        set
        {
            isfruitNumChanged = true;
	        _fruitNum = value;
        }
        get
        {
            return _fruitNum;
        }
    }

    /// <summary>
    /// A null packOb writes the same single zero byte as an object with nothing set, so a reader
    /// sees both as an empty record.
    /// </summary>
    public static void Serialize(U2D.Communication.PackOutstream packStream, GroundImpl packOb)
    {
        if (null == packOb)
        {
            packStream.WriteUint8(0);
            return;
        }
	
	    // Starts as the full key list and is overwritten from the front, so only the first i
	    // entries matter after the checks below.
	    int[] tmp_field_arr = {
            FIELD_INDEX,
            FIELD_ISPLANTING,
            FIELD_CANPLANT,
            FIELD_ISWAITGET,
            FIELD_PLANTLEFTTIME,
            FIELD_CROPID,
            FIELD_DAMAGETYPE,
            FIELD_COUNT,
            FIELD_ISBESTEAL,
            FIELD_FRUITNUM
        };
	
	    // Example: with isPlanting and cropId set, i ends at 2 and the array starts 2, 6, so the
	    // output is count 2, key 2 and a bool, then key 6 and an int16.
	    int i = 0;
	    if (packOb.hasIndex())
		    tmp_field_arr[i++] = (int)(FIELD_INDEX);
	    if (packOb.hasIsPlanting())
		    tmp_field_arr[i++] = (int)(FIELD_ISPLANTING);
	    if (packOb.hasCanPlant())
		    tmp_field_arr[i++] = (int)(FIELD_CANPLANT);
	    if (packOb.hasIsWaitGet())
		    tmp_field_arr[i++] = (int)(FIELD_ISWAITGET);
	    if (packOb.hasPlantLeftTime())
		    tmp_field_arr[i++] = (int)(FIELD_PLANTLEFTTIME);
	    if (packOb.hasCropId())
		    tmp_field_arr[i++] = (int)(FIELD_CROPID);
	    if (packOb.hasDamageType())
		    tmp_field_arr[i++] = (int)(FIELD_DAMAGETYPE);
	    if (packOb.hasCount())
		    tmp_field_arr[i++] = (int)(FIELD_COUNT);
	    if (packOb.hasIsBeSteal())
		    tmp_field_arr[i++] = (int)(FIELD_ISBESTEAL);
	    if (packOb.hasFruitNum())
		    tmp_field_arr[i++] = (int)(FIELD_FRUITNUM);

        // Copies just the set-key prefix, so its length is the count written next; there are at
        // most ten keys, which fits the uint8 count.
        int[] field_arr = new int[i];
        for (int szArr = 0; szArr < i; ++szArr)
            field_arr[szArr] = tmp_field_arr[szArr];

        int fieldLen = field_arr.Length;
        // An object with nothing set writes only a lone zero count byte.
        if (fieldLen < 1)
        {
            packStream.WriteUint8(0);
            return;
        }
        packStream.WriteUint8((uint)fieldLen);
        for (int x = 0; x < fieldLen; ++x)
        {
            int fieldKey = field_arr[x];
            packStream.WriteUint8((uint)fieldKey);
            switch (fieldKey)
            {
            // Widths here must match Deserialize: plantLeftTime is 32 bits, index and damageType
            // are 8 bits, and cropId, count and fruitNum are 16 bits.
            case FIELD_INDEX:
                packStream.WriteInt8(packOb.index);
	            break;
            case FIELD_ISPLANTING:
                packStream.WriteBool(packOb.isPlanting);
	            break;
            case FIELD_CANPLANT:
                packStream.WriteBool(packOb.canPlant);
	            break;
            case FIELD_ISWAITGET:
                packStream.WriteBool(packOb.isWaitGet);
	            break;
            case FIELD_PLANTLEFTTIME:
                packStream.WriteInt32(packOb.plantLeftTime);
	            break;
            case FIELD_CROPID:
                packStream.WriteInt16(packOb.cropId);
	            break;
            case FIELD_DAMAGETYPE:
                packStream.WriteInt8(packOb.damageType);
	            break;
            case FIELD_COUNT:
                packStream.WriteInt16(packOb.count);
	            break;
            case FIELD_ISBESTEAL:
                packStream.WriteBool(packOb.isBeSteal);
	            break;
            case FIELD_FRUITNUM:
                packStream.WriteInt16(packOb.fruitNum);
	            break;
            default:
                break;
            }
        }
    }

    /// <summary>
    /// Fills the object the caller passes and returns that same object, so fields absent from the
    /// stream keep recvObj's earlier values. A zero count reads nothing past the count byte.
    /// </summary>
    public static GroundInf Deserialize(U2D.Communication.PackInstream packStream, GroundInf recvObj)
    {
        uint fieldRealLen = packStream.ReadUint8();
        int fieldLen = (int)(fieldRealLen);
        if (fieldLen <= 0)
        {
            return recvObj;
		}
		
        for (int x = 0; x < fieldLen; ++x)
        {
            // A key outside 1 to 10 falls to default and consumes no value bytes, so both sides
            // must share this key-to-width table. A key repeated in the stream leaves the last
            // value read.
            int field = (int)packStream.ReadUint8();
			switch (field)
			{
			case FIELD_INDEX:
                // Assignment goes through the setter, so when recvObj is a GroundImpl, each field
                // read here also becomes set for a later Serialize or Merge.
                recvObj.index = packStream.ReadInt8();
				break;
			case FIELD_ISPLANTING:
                recvObj.isPlanting = packStream.ReadBool();
				break;
			case FIELD_CANPLANT:
                recvObj.canPlant = packStream.ReadBool();
				break;
			case FIELD_ISWAITGET:
                recvObj.isWaitGet = packStream.ReadBool();
				break;
			case FIELD_PLANTLEFTTIME:
                recvObj.plantLeftTime = packStream.ReadInt32();
				break;
			case FIELD_CROPID:
                recvObj.cropId = packStream.ReadInt16();
				break;
			case FIELD_DAMAGETYPE:
                recvObj.damageType = packStream.ReadInt8();
				break;
			case FIELD_COUNT:
                recvObj.count = packStream.ReadInt16();
				break;
			case FIELD_ISBESTEAL:
                recvObj.isBeSteal = packStream.ReadBool();
				break;
			case FIELD_FRUITNUM:
                recvObj.fruitNum = packStream.ReadInt16();
				break;
			default:
				break;
			}
		}
        return recvObj;
    }
	
    /// <summary>
    /// Copies only the fields srcOb has set and leaves the rest of mergeOb as it was. Example: if
    /// srcOb has only count set to 5, mergeOb.count becomes 5 and nothing else changes.
    /// </summary>
    public static void Merge(GroundImpl srcOb, GroundInf mergeOb)
    {
		if (srcOb.hasIndex())
			mergeOb.index = srcOb.index;
		if (srcOb.hasIsPlanting())
			mergeOb.isPlanting = srcOb.isPlanting;
		if (srcOb.hasCanPlant())
			mergeOb.canPlant = srcOb.canPlant;
		if (srcOb.hasIsWaitGet())
			mergeOb.isWaitGet = srcOb.isWaitGet;
		if (srcOb.hasPlantLeftTime())
			mergeOb.plantLeftTime = srcOb.plantLeftTime;
		if (srcOb.hasCropId())
			mergeOb.cropId = srcOb.cropId;
		if (srcOb.hasDamageType())
			mergeOb.damageType = srcOb.damageType;
		if (srcOb.hasCount())
			mergeOb.count = srcOb.count;
		if (srcOb.hasIsBeSteal())
			mergeOb.isBeSteal = srcOb.isBeSteal;
		if (srcOb.hasFruitNum())
			mergeOb.fruitNum = srcOb.fruitNum;
    }
}
