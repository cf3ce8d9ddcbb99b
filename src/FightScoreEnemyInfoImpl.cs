/*
 * Holds a record of seven values (four strings, two 16-bit numbers and a flag), each marking
 * itself as set, and converts it to and from a byte stream of only the set fields. Serialize
 * gathers the ids of set fields in FIELD_FIGHTSCOREENEMYINFO_ARR order and writes their count,
 * then each id byte followed by its value. Deserialize reads that layout back into a given object
 * through its setters. Merge copies the set fields of one object onto another.
 */
using U2D.Communication;

/**
Desc    : FightScoreEnemyInfoImpl
Created : Tue May 10 16:40:54 2016
Remark  :
*/
public class FightScoreEnemyInfoImpl : FightScoreEnemyInfoInf {
	
	/// <summary>
	/// These are the one-byte ids written before each value, numbered 1 to 7 with no gaps.
	/// </summary>
	public const int FIELD_GID = 1;		//string
	public const int FIELD_LEVEL = 2;		//uint16
	public const int FIELD_ICON = 3;		//string
	public const int FIELD_NAME = 4;		//string
	public const int FIELD_WINFLAG = 5;		//bool
	public const int FIELD_IID = 6;		//string
	public const int FIELD_DUNGEONID = 7;		//uint16
	
	
	//构造函数
	public FightScoreEnemyInfoImpl() 
	{
		
	}
	
	//迭代所有字段的数组
	public static int[] FIELD_FIGHTSCOREENEMYINFO_ARR = {
		FIELD_GID,
		FIELD_LEVEL,
		FIELD_ICON,
		FIELD_NAME,
		FIELD_WINFLAG,
		FIELD_IID,
		FIELD_DUNGEONID
	};
	
	/** gid */
	private string _gid;
	/// <summary>
	/// The flag turns true on any assignment, including null or a default value, and this class
	/// never clears it.
	/// </summary>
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
	
	/** level */
	private int _level;
	private bool islevelChanged = false;
	
	public bool hasLevel() {
		return islevelChanged;
	}
	
	public int level{
		get {
			return _level;
		}
		set {
			islevelChanged = true;
			_level = value;
		}
	}
	
	/** icon */
	private string _icon;
	private bool isiconChanged = false;
	
	public bool hasIcon() {
		return isiconChanged;
	}
	
	public string icon{
		get {
			return _icon;
		}
		set {
			isiconChanged = true;
			_icon = value;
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
	
	/** winFlag */
	private bool _winFlag;
	private bool iswinFlagChanged = false;
	
	public bool hasWinFlag() {
		return iswinFlagChanged;
	}
	
	public bool winFlag{
		get {
			return _winFlag;
		}
		set {
			iswinFlagChanged = true;
			_winFlag = value;
		}
	}
	
	/** iid */
	private string _iid;
	private bool isiidChanged = false;
	
	public bool hasIid() {
		return isiidChanged;
	}
	
	public string iid{
		get {
			return _iid;
		}
		set {
			isiidChanged = true;
			_iid = value;
		}
	}
	
	/** dungeonId */
	private int _dungeonId;
	private bool isdungeonIdChanged = false;
	
	public bool hasDungeonId() {
		return isdungeonIdChanged;
	}
	
	public int dungeonId{
		get {
			return _dungeonId;
		}
		set {
			isdungeonIdChanged = true;
			_dungeonId = value;
		}
	}
	
	//序列化
	public static void Serialize(PackOutstream packStream, FightScoreEnemyInfoImpl packOb) 
	{
		// A null object writes only a zero count byte.
		if ( packOb == null ) {
			packStream.WriteUint8(0);
			return;
		}
		// This array has room for all seven ids, and packNum counts those actually set.
		int[] packArr = new int[FIELD_FIGHTSCOREENEMYINFO_ARR.Length];
		int packNum = 0;
		
		// The order is fixed by these checks, so setting dungeonId and then gid still writes gid
		// (id 1) before dungeonId (id 7).
		if ( packOb.hasGid() ) {
			packArr[packNum++] = FIELD_GID;
		}
		if ( packOb.hasLevel() ) {
			packArr[packNum++] = FIELD_LEVEL;
		}
		if ( packOb.hasIcon() ) {
			packArr[packNum++] = FIELD_ICON;
		}
		if ( packOb.hasName() ) {
			packArr[packNum++] = FIELD_NAME;
		}
		if ( packOb.hasWinFlag() ) {
			packArr[packNum++] = FIELD_WINFLAG;
		}
		if ( packOb.hasIid() ) {
			packArr[packNum++] = FIELD_IID;
		}
		if ( packOb.hasDungeonId() ) {
			packArr[packNum++] = FIELD_DUNGEONID;
		}
		int[] packArrLess = new int[packNum];
		for (int i=0; i<packNum; i++) {
			packArrLess[i] = packArr[i];
		}
		int i_packArrLength = packArrLess.Length;
		// With no fields set, only a zero count byte is written.
		if ( i_packArrLength < 1 ) {
			packStream.WriteUint8(0);
			return;
		}
		
		// For example, with gid and winFlag set, the output is count 2, id 1 with the string, then
		// id 5 with the bool.
		packStream.WriteUint8((uint) i_packArrLength);
		for (int i=0; i<i_packArrLength; i++)
		{
			int fieldFlag = packArrLess[i];
			packStream.WriteUint8((uint) fieldFlag);
			switch (fieldFlag) {
				case FIELD_GID: 
					packStream.WriteString((string) packOb.gid);
					break;
				case FIELD_LEVEL: 
					// Level and dungeonId both travel as Int16, matching the ReadInt16 calls in
					// Deserialize.
					packStream.WriteInt16((int) packOb.level);
					break;
				case FIELD_ICON: 
					packStream.WriteString((string) packOb.icon);
					break;
				case FIELD_NAME: 
					packStream.WriteString((string) packOb.name);
					break;
				case FIELD_WINFLAG: 
					packStream.WriteBool((bool) packOb.winFlag);
					break;
				case FIELD_IID: 
					packStream.WriteString((string) packOb.iid);
					break;
				case FIELD_DUNGEONID: 
					packStream.WriteInt16((int) packOb.dungeonId);
					break;
				default: 
					break;
			} //end switch
		} //end for
	} //end func
	
	//反序列化
	public static FightScoreEnemyInfoInf Deserialize(PackInstream packStream, FightScoreEnemyInfoInf recvObj) 
	{
		// A zero count returns recvObj with nothing changed.
		int len = (int) packStream.ReadUint8();
		if ( len <= 0 )
			return recvObj;
		
		for (int i=0; i<len; i++)
		{
			// Each case must read exactly the width its Serialize case wrote, or every later id
			// byte is taken from the wrong place.
			int fieldFlag = (int) packStream.ReadUint8();
			switch (fieldFlag) {
				case FIELD_GID:
					recvObj.gid = (string) packStream.ReadString();
					break;
				case FIELD_LEVEL:
					recvObj.level = (int) packStream.ReadInt16();
					break;
				case FIELD_ICON:
					recvObj.icon = (string) packStream.ReadString();
					break;
				case FIELD_NAME:
					recvObj.name = (string) packStream.ReadString();
					break;
				case FIELD_WINFLAG:
					recvObj.winFlag = (bool) packStream.ReadBool();
					break;
				case FIELD_IID:
					recvObj.iid = (string) packStream.ReadString();
					break;
				case FIELD_DUNGEONID:
					recvObj.dungeonId = (int) packStream.ReadInt16();
					break;
				default: 
					break;
			} //end switch
		} //end for
		
		return recvObj;
	}
	
	//合并
	public static void Merge(FightScoreEnemyInfoImpl srcOb, FightScoreEnemyInfoInf mergeOb) 
	{
		// Only set fields are copied, so a field set to null on srcOb still overwrites mergeOb's
		// value.
		if ( srcOb.hasGid() ) {
			mergeOb.gid = srcOb.gid;
		}
		if ( srcOb.hasLevel() ) {
			mergeOb.level = srcOb.level;
		}
		if ( srcOb.hasIcon() ) {
			mergeOb.icon = srcOb.icon;
		}
		if ( srcOb.hasName() ) {
			mergeOb.name = srcOb.name;
		}
		if ( srcOb.hasWinFlag() ) {
			mergeOb.winFlag = srcOb.winFlag;
		}
		if ( srcOb.hasIid() ) {
			mergeOb.iid = srcOb.iid;
		}
		if ( srcOb.hasDungeonId() ) {
			mergeOb.dungeonId = srcOb.dungeonId;
		}
	}
}
