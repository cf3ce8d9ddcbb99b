/*
 * Holds one farm operation log entry with five properties that record whether they were set, and
 * writes or reads it as a count byte followed by id and value pairs. Unlike the farm record,
 * Serialize takes the ids to write from the caller, as FarmImpl does by passing
 * FIELD_FARMOPERLOG_ARR, and ignores the changed flags. Deserialize fills an existing entry
 * through its setters, and Merge copies only the flagged fields.
 */
using U2D.Communication;

/**
Desc    : FarmOperLogImpl
Created : Thu Oct 29 14:36:10 2015
Remark  :
*/
public class FarmOperLogImpl : FarmOperLogInf {
	
	/// <summary>
	/// Ids 1 to 5 tag values on the stream, and both switches below match on them, so renumbering
	/// one side breaks the other.
	/// </summary>
	public const int FIELD_TYPE = 1;		//int
	public const int FIELD_NAME = 2;		//string
	public const int FIELD_CASH = 3;		//uint32
	public const int FIELD_FRUITID = 4;		//int
	public const int FIELD_FRUITNUM = 5;		//int
	
	
	//构造函数
	public FarmOperLogImpl() 
	{
		
	}
	
	//迭代所有字段的数组
	public static int[] FIELD_FARMOPERLOG_ARR = {
		FIELD_TYPE,
		FIELD_NAME,
		FIELD_CASH,
		FIELD_FRUITID,
		FIELD_FRUITNUM
	};
	
	/** type */
	private int _type;
	/// <summary>
	/// Any assignment sets this flag, including those made by Deserialize; within this class only
	/// Merge reads the flags.
	/// </summary>
	private bool istypeChanged = false;
	
	public bool hasType() {
		return istypeChanged;
	}
	
	public int type{
		get {
			return _type;
		}
		set {
			istypeChanged = true;
			_type = value;
		}
	}
	
	/** name */
	private string _name;
	private bool isnameChanged = false;
	
	public bool hasName() {
		return isnameChanged;
	}
	
	public string name{
		get {
			return _name;
		}
		set {
			isnameChanged = true;
			_name = value;
		}
	}
	
	/** cash */
	private int _cash;
	private bool iscashChanged = false;
	
	public bool hasCash() {
		return iscashChanged;
	}
	
	public int cash{
		get {
			return _cash;
		}
		set {
			iscashChanged = true;
			_cash = value;
		}
	}
	
	/** fruitId */
	private int _fruitId;
	private bool isfruitIdChanged = false;
	
	public bool hasFruitId() {
		return isfruitIdChanged;
	}
	
	public int fruitId{
		get {
			return _fruitId;
		}
		set {
			isfruitIdChanged = true;
			_fruitId = value;
		}
	}
	
	/** fruitNum */
	private int _fruitNum;
	private bool isfruitNumChanged = false;
	
	public bool hasFruitNum() {
		return isfruitNumChanged;
	}
	
	public int fruitNum{
		get {
			return _fruitNum;
		}
		set {
			isfruitNumChanged = true;
			_fruitNum = value;
		}
	}
	
	//序列化
	public static void Serialize(PackOutstream packStream, FarmOperLogInf packOb, int[] fields) 
	{
		if ( packOb == null ) {
			packStream.WriteUint8(0);
			return;
		}
		// Every id in fields is written, whether or not it was set, and an empty fields array
		// writes a zero count.
		int i_packArrLength = fields.Length;
		if ( i_packArrLength < 1 ) {
			packStream.WriteUint8(0);
			return;
		}
		
		packStream.WriteUint8((uint) i_packArrLength);
		for (int i=0; i<i_packArrLength; i++)
		{
			// For example, the full list writes count 5, then id 1 with type as one byte, id 2
			// with name, id 3 with cash as Int32, and ids 4 and 5 with fruitId and fruitNum as
			// Int16. An id with no case below writes only its id byte.
			int fieldFlag = fields[i];
			packStream.WriteUint8((uint) fieldFlag);
			switch (fieldFlag) {
				case FIELD_TYPE: 
					packStream.WriteInt8((int) packOb.type);
					break;
				case FIELD_NAME: 
					packStream.WriteString((string) packOb.name);
					break;
				case FIELD_CASH: 
					packStream.WriteInt32((int) packOb.cash);
					break;
				case FIELD_FRUITID: 
					packStream.WriteInt16((int) packOb.fruitId);
					break;
				case FIELD_FRUITNUM: 
					packStream.WriteInt16((int) packOb.fruitNum);
					break;
				default: 
					break;
			} //end switch
		} //end for
	} //end func
	
	//反序列化
	public static FarmOperLogInf Deserialize(PackInstream packStream, FarmOperLogInf recvObj) 
	{
		// A zero count, as written for a null entry or an empty field list, returns recvObj
		// unchanged.
		int len = (int) packStream.ReadUint8();
		if ( len <= 0 )
			return recvObj;
		
		for (int i=0; i<len; i++)
		{
			// Values are read with the same widths Serialize writes, so the two switches must
			// change together.
			int fieldFlag = (int) packStream.ReadUint8();
			switch (fieldFlag) {
				case FIELD_TYPE:
					recvObj.type = (int) packStream.ReadInt8();
					break;
				case FIELD_NAME:
					recvObj.name = (string) packStream.ReadString();
					break;
				case FIELD_CASH:
					recvObj.cash = (int) packStream.ReadInt32();
					break;
				case FIELD_FRUITID:
					recvObj.fruitId = (int) packStream.ReadInt16();
					break;
				case FIELD_FRUITNUM:
					recvObj.fruitNum = (int) packStream.ReadInt16();
					break;
				default: 
					break;
			} //end switch
		} //end for
		
		return recvObj;
	}
	
	//合并
	public static void Merge(FarmOperLogImpl srcOb, FarmOperLogInf mergeOb) 
	{
		// Fields never set on srcOb leave mergeOb's values alone.
		if ( srcOb.hasType() ) {
			mergeOb.type = srcOb.type;
		}
		if ( srcOb.hasName() ) {
			mergeOb.name = srcOb.name;
		}
		if ( srcOb.hasCash() ) {
			mergeOb.cash = srcOb.cash;
		}
		if ( srcOb.hasFruitId() ) {
			mergeOb.fruitId = srcOb.fruitId;
		}
		if ( srcOb.hasFruitNum() ) {
			mergeOb.fruitNum = srcOb.fruitNum;
		}
	}
}
