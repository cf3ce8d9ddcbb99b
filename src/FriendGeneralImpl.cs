/*
 * Holds four numbers and a string, each with a set marker, and writes or reads them as a count
 * byte followed by id and value pairs. Serialize writes exactly the ids in the caller's list,
 * whether or not they were set. Deserialize reads them back into a given object, and Merge copies
 * marked fields from one object to another.
 */
using U2D.Communication;

/**
Desc    : FriendGeneralImpl
Created : Thu Oct 29 14:35:56 2015
Remark  :
*/
public class FriendGeneralImpl : FriendGeneralInf {
	
	/// <summary>
	/// Ids 1 to 5 are the tags written before each value.
	/// </summary>
	public const int FIELD_CLASSID = 1;		//uint16
	public const int FIELD_LEVEL = 2;		//uint16
	public const int FIELD_STAR = 3;		//uint16
	public const int FIELD_SKILLLEVEL = 4;		//uint8
	public const int FIELD_SKILLNOCOSTROUNDPOLAR = 5;		//string
	
	
	//构造函数
	public FriendGeneralImpl() 
	{
		
	}
	
	//迭代所有字段的数组
	public static int[] FIELD_FRIENDGENERAL_ARR = {
		FIELD_CLASSID,
		FIELD_LEVEL,
		FIELD_STAR,
		FIELD_SKILLLEVEL,
		FIELD_SKILLNOCOSTROUNDPOLAR
	};
	
	/** classId */
	private int _classId;
	/// <summary>
	/// Any assignment sets this flag and nothing here clears it; within this class only Merge
	/// consults it.
	/// </summary>
	private bool isclassIdChanged = false;
	
	public bool hasClassId() {
		return isclassIdChanged;
	}
	
	public int classId{
		get {
			return _classId;
		}
		set {
			isclassIdChanged = true;
			_classId = value;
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
	
	/** star */
	private int _star;
	private bool isstarChanged = false;
	
	public bool hasStar() {
		return isstarChanged;
	}
	
	public int star{
		get {
			return _star;
		}
		set {
			isstarChanged = true;
			_star = value;
		}
	}
	
	/** skillLevel */
	private int _skillLevel;
	private bool isskillLevelChanged = false;
	
	public bool hasSkillLevel() {
		return isskillLevelChanged;
	}
	
	public int skillLevel{
		get {
			return _skillLevel;
		}
		set {
			isskillLevelChanged = true;
			_skillLevel = value;
		}
	}
	
	/** skillNoCostRoundPolar */
	private string _skillNoCostRoundPolar;
	private bool isskillNoCostRoundPolarChanged = false;
	
	public bool hasSkillNoCostRoundPolar() {
		return isskillNoCostRoundPolarChanged;
	}
	
	public string skillNoCostRoundPolar{
		get {
			return _skillNoCostRoundPolar;
		}
		set {
			isskillNoCostRoundPolarChanged = true;
			_skillNoCostRoundPolar = value;
		}
	}
	
	//序列化
	public static void Serialize(PackOutstream packStream, FriendGeneralInf packOb, int[] fields) 
	{
		// A null object writes a single zero count byte.
		if ( packOb == null ) {
			packStream.WriteUint8(0);
			return;
		}
		int i_packArrLength = fields.Length;
		// An empty field list also writes only a zero count, so the reader cannot tell it from a
		// null object.
		if ( i_packArrLength < 1 ) {
			packStream.WriteUint8(0);
			return;
		}
		
		packStream.WriteUint8((uint) i_packArrLength);
		for (int i=0; i<i_packArrLength; i++)
		{
			// For example, fields {1, 5} writes count 2, id 1 with classId as Int16, then id 5
			// with the string.
			int fieldFlag = fields[i];
			packStream.WriteUint8((uint) fieldFlag);
			switch (fieldFlag) {
				case FIELD_CLASSID: 
					packStream.WriteInt16((int) packOb.classId);
					break;
				case FIELD_LEVEL: 
					packStream.WriteInt16((int) packOb.level);
					break;
				case FIELD_STAR: 
					packStream.WriteInt16((int) packOb.star);
					break;
				case FIELD_SKILLLEVEL: 
					// skillLevel goes out as Int16 like the other three numbers, and Deserialize
					// reads it back the same way.
					packStream.WriteInt16((int) packOb.skillLevel);
					break;
				case FIELD_SKILLNOCOSTROUNDPOLAR: 
					packStream.WriteString((string) packOb.skillNoCostRoundPolar);
					break;
				default: 
					break;
			} //end switch
		} //end for
	} //end func
	
	//反序列化
	public static FriendGeneralInf Deserialize(PackInstream packStream, FriendGeneralInf recvObj) 
	{
		// A zero count returns recvObj untouched.
		int len = (int) packStream.ReadUint8();
		if ( len <= 0 )
			return recvObj;
		
		for (int i=0; i<len; i++)
		{
			// Each case reads the width its Serialize case wrote; the order of ids comes from the
			// stream, not from a fixed list.
			int fieldFlag = (int) packStream.ReadUint8();
			switch (fieldFlag) {
				case FIELD_CLASSID:
					recvObj.classId = (int) packStream.ReadInt16();
					break;
				case FIELD_LEVEL:
					recvObj.level = (int) packStream.ReadInt16();
					break;
				case FIELD_STAR:
					recvObj.star = (int) packStream.ReadInt16();
					break;
				case FIELD_SKILLLEVEL:
					recvObj.skillLevel = (int) packStream.ReadInt16();
					break;
				case FIELD_SKILLNOCOSTROUNDPOLAR:
					recvObj.skillNoCostRoundPolar = (string) packStream.ReadString();
					break;
				default: 
					break;
			} //end switch
		} //end for
		
		return recvObj;
	}
	
	//合并
	public static void Merge(FriendGeneralImpl srcOb, FriendGeneralInf mergeOb) 
	{
		// Only marked fields are copied onto mergeOb, so unmarked ones keep their current values.
		if ( srcOb.hasClassId() ) {
			mergeOb.classId = srcOb.classId;
		}
		if ( srcOb.hasLevel() ) {
			mergeOb.level = srcOb.level;
		}
		if ( srcOb.hasStar() ) {
			mergeOb.star = srcOb.star;
		}
		if ( srcOb.hasSkillLevel() ) {
			mergeOb.skillLevel = srcOb.skillLevel;
		}
		if ( srcOb.hasSkillNoCostRoundPolar() ) {
			mergeOb.skillNoCostRoundPolar = srcOb.skillNoCostRoundPolar;
		}
	}
}
