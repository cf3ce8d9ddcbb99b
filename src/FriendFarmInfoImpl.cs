/*
 * Holds five values (two strings, a number and two flags), each with a set marker, and writes or
 * reads them as a count byte followed by id and value pairs. Serialize writes exactly the ids the
 * caller passes in and ignores the markers. Deserialize fills a given object through its setters,
 * and Merge copies only marked fields.
 */
using U2D.Communication;

/**
Desc    : FriendFarmInfoImpl
Created : Thu Oct 29 14:35:56 2015
Remark  :
*/
public class FriendFarmInfoImpl : FriendFarmInfoInf {
	
	/// <summary>
	/// These tags are written before each value, and both Serialize and Deserialize switch on them.
	/// </summary>
	public const int FIELD_NAME = 1;		//string
	public const int FIELD_FARMLEVEL = 2;		//int
	public const int FIELD_CANGET = 3;		//bool
	public const int FIELD_CANWATER = 4;		//bool
	public const int FIELD_GID = 5;		//string
	
	
	//构造函数
	public FriendFarmInfoImpl() 
	{
		
	}
	
	//迭代所有字段的数组
	public static int[] FIELD_FRIENDFARMINFO_ARR = {
		FIELD_NAME,
		FIELD_FARMLEVEL,
		FIELD_CANGET,
		FIELD_CANWATER,
		FIELD_GID
	};
	
	/** name */
	private string _name;
	/// <summary>
	/// The marker becomes true on any assignment, and within this class only Merge reads it.
	/// </summary>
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
	
	/** farmLevel */
	private int _farmLevel;
	private bool isfarmLevelChanged = false;
	
	public bool hasFarmLevel() {
		return isfarmLevelChanged;
	}
	
	public int farmLevel{
		get {
			return _farmLevel;
		}
		set {
			isfarmLevelChanged = true;
			_farmLevel = value;
		}
	}
	
	/** canGet */
	private bool _canGet;
	private bool iscanGetChanged = false;
	
	public bool hasCanGet() {
		return iscanGetChanged;
	}
	
	public bool canGet{
		get {
			return _canGet;
		}
		set {
			iscanGetChanged = true;
			_canGet = value;
		}
	}
	
	/** canWater */
	private bool _canWater;
	private bool iscanWaterChanged = false;
	
	public bool hasCanWater() {
		return iscanWaterChanged;
	}
	
	public bool canWater{
		get {
			return _canWater;
		}
		set {
			iscanWaterChanged = true;
			_canWater = value;
		}
	}
	
	/** gid */
	private string _gid;
	private bool isgidChanged = false;
	
	public bool hasGid() {
		return isgidChanged;
	}
	
	public string gid{
		get {
			return _gid;
		}
		set {
			isgidChanged = true;
			_gid = value;
		}
	}
	
	//序列化
	public static void Serialize(PackOutstream packStream, FriendFarmInfoInf packOb, int[] fields) 
	{
		// A null object writes a zero count, the same bytes as an empty field list.
		if ( packOb == null ) {
			packStream.WriteUint8(0);
			return;
		}
		int i_packArrLength = fields.Length;
		// An empty fields array is written as one zero count byte.
		if ( i_packArrLength < 1 ) {
			packStream.WriteUint8(0);
			return;
		}
		
		packStream.WriteUint8((uint) i_packArrLength);
		for (int i=0; i<i_packArrLength; i++)
		{
			// For example, fields {2, 3} writes count 2, id 2 with farmLevel as Int16, then id 3
			// with canGet as a bool. Ids with no case below write only their id byte.
			int fieldFlag = fields[i];
			packStream.WriteUint8((uint) fieldFlag);
			switch (fieldFlag) {
				case FIELD_NAME: 
					packStream.WriteString((string) packOb.name);
					break;
				case FIELD_FARMLEVEL: 
					packStream.WriteInt16((int) packOb.farmLevel);
					break;
				case FIELD_CANGET: 
					packStream.WriteBool((bool) packOb.canGet);
					break;
				case FIELD_CANWATER: 
					packStream.WriteBool((bool) packOb.canWater);
					break;
				case FIELD_GID: 
					packStream.WriteString((string) packOb.gid);
					break;
				default: 
					break;
			} //end switch
		} //end for
	} //end func
	
	//反序列化
	public static FriendFarmInfoInf Deserialize(PackInstream packStream, FriendFarmInfoInf recvObj) 
	{
		// A zero count returns recvObj unchanged.
		int len = (int) packStream.ReadUint8();
		if ( len <= 0 )
			return recvObj;
		
		for (int i=0; i<len; i++)
		{
			// Widths mirror Serialize: farmLevel is read as Int16 and the two flags as bools.
			int fieldFlag = (int) packStream.ReadUint8();
			switch (fieldFlag) {
				case FIELD_NAME:
					recvObj.name = (string) packStream.ReadString();
					break;
				case FIELD_FARMLEVEL:
					recvObj.farmLevel = (int) packStream.ReadInt16();
					break;
				case FIELD_CANGET:
					recvObj.canGet = (bool) packStream.ReadBool();
					break;
				case FIELD_CANWATER:
					recvObj.canWater = (bool) packStream.ReadBool();
					break;
				case FIELD_GID:
					recvObj.gid = (string) packStream.ReadString();
					break;
				default: 
					break;
			} //end switch
		} //end for
		
		return recvObj;
	}
	
	//合并
	public static void Merge(FriendFarmInfoImpl srcOb, FriendFarmInfoInf mergeOb) 
	{
		// Unmarked fields on srcOb leave mergeOb's values as they are.
		if ( srcOb.hasName() ) {
			mergeOb.name = srcOb.name;
		}
		if ( srcOb.hasFarmLevel() ) {
			mergeOb.farmLevel = srcOb.farmLevel;
		}
		if ( srcOb.hasCanGet() ) {
			mergeOb.canGet = srcOb.canGet;
		}
		if ( srcOb.hasCanWater() ) {
			mergeOb.canWater = srcOb.canWater;
		}
		if ( srcOb.hasGid() ) {
			mergeOb.gid = srcOb.gid;
		}
	}
}
