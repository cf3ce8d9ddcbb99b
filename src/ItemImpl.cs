/// <summary>
/// Holds an item's id, class id and amount, each with a flag raised by its setter so that only
/// assigned fields are sent. Serialize writes the set fields as a count byte plus key and value
/// pairs, Deserialize reads that layout into a caller-supplied object, and Merge copies the set
/// fields from one object to another.
/// </summary>
public class ItemImpl : ItemInf
{
    /// <summary>
    /// The type notes give the wire widths: id and amount are 32 bits and classId is 16 bits,
    /// matching both Serialize and Deserialize.
    /// </summary>
    public const int FIELD_ID = 1; //TYPE_INT32
    public const int FIELD_CLASSID = 2; //TYPE_INT16
    public const int FIELD_AMOUNT = 3; //TYPE_INT32

    public static int[] FIELD_ITEM_ARR = {
        FIELD_ID,
        FIELD_CLASSID,
        FIELD_AMOUNT
    };
    /// <summary>
    /// A flag becomes true on any assignment, including 0, and nothing in this class resets it.
    /// </summary>
    private int _id;
    private bool isidChanged;
    private int _classId;
    private bool isclassIdChanged;
    private int _amount;
    private bool isamountChanged;
    public bool hasId()
    {
        return isidChanged;
    }

    public int id
    {
        set
        {
            isidChanged = true;
	        _id = value;
        }
        get
        {
            return _id;
        }
    }
    public bool hasClassId()
    {
        return isclassIdChanged;
    }

    public int classId
    {
        set
        {
            isclassIdChanged = true;
	        _classId = value;
        }
        get
        {
            return _classId;
        }
    }
    public bool hasAmount()
    {
        return isamountChanged;
    }

    public int amount
    {
        set
        {
            isamountChanged = true;
	        _amount = value;
        }
        get
        {
            return _amount;
        }
    }

    /// <summary>
    /// Writes a one-byte count, then a key byte and value for each set field in tag order. Example:
    /// with id and amount set, it writes 2, 1, the int32 id, 3, the int32 amount, which is eleven
    /// bytes. A null item writes a single zero byte. An item with nothing set also writes a single zero byte.
    /// </summary>
    public static void Serialize(U2D.Communication.PackOutstream packStream, ItemImpl packOb)
    {
        if (null == packOb)
        {
            packStream.WriteUint8(0);
            return;
        }
	
	    // Overwritten from the front with the set keys in tag order. With only amount set, it
	    // becomes 3, 2, 3 and i ends at 1, so the copied prefix is just key 3.
	    int[] tmp_field_arr = {
            FIELD_ID,
            FIELD_CLASSID,
            FIELD_AMOUNT
        };
	
	    int i = 0;
	    if (packOb.hasId())
		    tmp_field_arr[i++] = (int)(FIELD_ID);
	    if (packOb.hasClassId())
		    tmp_field_arr[i++] = (int)(FIELD_CLASSID);
	    if (packOb.hasAmount())
		    tmp_field_arr[i++] = (int)(FIELD_AMOUNT);

        int[] field_arr = new int[i];
        for (int szArr = 0; szArr < i; ++szArr)
            field_arr[szArr] = tmp_field_arr[szArr];

        int fieldLen = field_arr.Length;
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
            case FIELD_ID:
                packStream.WriteInt32(packOb.id);
	            break;
            case FIELD_CLASSID:
                packStream.WriteInt16(packOb.classId);
	            break;
            case FIELD_AMOUNT:
                packStream.WriteInt32(packOb.amount);
	            break;
            default:
                break;
            }
        }
    }

    /// <summary>
    /// Returns the same recvObj it was given, so fields absent from the stream keep their earlier
    /// values; a zero count reads nothing more.
    /// </summary>
    public static ItemInf Deserialize(U2D.Communication.PackInstream packStream, ItemInf recvObj)
    {
        uint fieldRealLen = packStream.ReadUint8();
        int fieldLen = (int)(fieldRealLen);
        if (fieldLen <= 0)
        {
            return recvObj;
		}
		
        for (int x = 0; x < fieldLen; ++x)
        {
            // An unrecognised key consumes no value bytes, so writer and reader must share this
            // key-to-width table.
            int field = (int)packStream.ReadUint8();
			switch (field)
			{
			case FIELD_ID:
                recvObj.id = packStream.ReadInt32();
				break;
			case FIELD_CLASSID:
                recvObj.classId = packStream.ReadInt16();
				break;
			case FIELD_AMOUNT:
                recvObj.amount = packStream.ReadInt32();
				break;
			default:
				break;
			}
		}
        return recvObj;
    }
	
    /// <summary>
    /// Example: a srcOb with id set to 7 and amount unset changes only mergeOb.id to 7, and an
    /// ItemImpl target then reports hasId true.
    /// </summary>
    public static void Merge(ItemImpl srcOb, ItemInf mergeOb)
    {
		if (srcOb.hasId())
			mergeOb.id = srcOb.id;
		if (srcOb.hasClassId())
			mergeOb.classId = srcOb.classId;
		if (srcOb.hasAmount())
			mergeOb.amount = srcOb.amount;
    }
}
