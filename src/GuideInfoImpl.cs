/// <summary>
/// Holds a string type and a count, each with a flag its setter raises. Serialize writes whichever
/// keys the caller lists, Deserialize reads the same key and value layout into a given object, and
/// Merge copies only the set fields across.
/// </summary>
public class GuideInfoImpl : GuideInfoInf
{
    /// <summary>
    /// These keys are local to this record: count is key 2 here but key 8 in GroundImpl, so each
    /// record's Serialize and Deserialize must be used as a pair.
    /// </summary>
    public const int FIELD_TYPE = 1; //TYPE_STRING
    public const int FIELD_COUNT = 2; //TYPE_INT16

    public static int[] FIELD_GUIDEINFO_ARR = {
        FIELD_TYPE,
        FIELD_COUNT
    };
    private string _type;
    private bool istypeChanged;
    private int _count;
    private bool iscountChanged;
    public bool hasType()
    {
        return istypeChanged;
    }

    public string type
    {
        set
        {
            istypeChanged = true;
	        _type = value;
        }
        get
        {
            return _type;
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

    /// <summary>
    /// Unlike the other Serialize methods, this writes exactly the keys the caller passes in
    /// fields, in that order, whether or not they are set. A null packOb writes a single zero byte.
    /// An empty fields array also writes a single zero byte.
    /// </summary>
    public static void Serialize(U2D.Communication.PackOutstream packStream, GuideInfoInf packOb, int[] fields)
    {
        if (null == packOb)
        {
            packStream.WriteUint8(0);
            return;
        }
	
        int fieldLen = fields.Length;
        if (fieldLen < 1)
        {
            packStream.WriteUint8(0);
            return;
        }
        packStream.WriteUint8((uint)fieldLen);
        for (int x = 0; x < fieldLen; ++x)
        {
            int fieldKey = fields[x];
            // A listed key other than 1 or 2 still writes its key byte but no value. Example:
            // fields of {2} writes count 1, key 2, then count as an int16, which is 0 if count was
            // never set.
            packStream.WriteUint8((uint)fieldKey);
            switch (fieldKey)
            {
            case FIELD_TYPE:
                packStream.WriteString(packOb.type);
	            break;
            case FIELD_COUNT:
                packStream.WriteInt16(packOb.count);
	            break;
            default:
                break;
            }
        }
    }

    /// <summary>
    /// Fields missing from the stream keep recvObj's existing values, and an unrecognised key is
    /// skipped without reading a value.
    /// </summary>
    public static GuideInfoInf Deserialize(U2D.Communication.PackInstream packStream, GuideInfoInf recvObj)
    {
        uint fieldRealLen = packStream.ReadUint8();
        int fieldLen = (int)(fieldRealLen);
        if (fieldLen <= 0)
        {
            return recvObj;
		}
		
        for (int x = 0; x < fieldLen; ++x)
        {
            int field = (int)packStream.ReadUint8();
			switch (field)
			{
			case FIELD_TYPE:
                recvObj.type = packStream.ReadString();
				break;
			case FIELD_COUNT:
                recvObj.count = packStream.ReadInt16();
				break;
			default:
				break;
			}
		}
        return recvObj;
    }
	
    /// <summary>
    /// Copies only set fields, so an unset type on srcOb never overwrites mergeOb.type with its
    /// default null.
    /// </summary>
    public static void Merge(GuideInfoImpl srcOb, GuideInfoInf mergeOb)
    {
		if (srcOb.hasType())
			mergeOb.type = srcOb.type;
		if (srcOb.hasCount())
			mergeOb.count = srcOb.count;
    }
}
