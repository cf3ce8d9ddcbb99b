/*
 * Holds a farm record whose eight properties each set a private changed flag, and converts it to
 * and from a byte stream that carries only the flagged fields. Serialize gathers the ids of
 * flagged fields in FIELD_FARM_ARR order and writes a count byte, then each id byte followed by
 * its value. Grounds and logs go out as length-prefixed arrays through the element types' own
 * Serialize, and the guard record goes through SentryImpl with its full field list. Deserialize
 * reads the same layout back into an existing object through its setters, and Merge copies only
 * flagged fields onto another object.
 */
using U2D.Communication;

/**
Desc    : FarmImpl
Created : Thu Oct 29 14:36:10 2015
Remark  :
*/
public class FarmImpl : FarmInf {
	
	/// <summary>
	/// These are the one-byte ids written before each value, and Deserialize matches on the same
	/// numbers; id 5 is not assigned here.
	/// </summary>
	public const int FIELD_LEVEL = 1;		//uint16
	public const int FIELD_EXP = 2;		//uint32
	public const int FIELD_EXPTONEXTLEVEL = 3;		//uint32
	public const int FIELD_GROUNDS = 4;		//GroundInf数组
	public const int FIELD_OWNERNAME = 6;		//string
	public const int FIELD_SENTRY = 7;		//SentryInf
	public const int FIELD_OWNERGID = 8;		//string
	public const int FIELD_LOGS = 9;		//FarmOperLogInf数组
	
	
	//构造函数
	public FarmImpl() 
	{
		
	}
	
	//迭代所有字段的数组
	public static int[] FIELD_FARM_ARR = {
		FIELD_LEVEL,
		FIELD_EXP,
		FIELD_EXPTONEXTLEVEL,
		FIELD_GROUNDS,
		FIELD_OWNERNAME,
		FIELD_SENTRY,
		FIELD_OWNERGID,
		FIELD_LOGS
	};
	
	/** level */
	private int _level;
	/// <summary>
	/// The flag turns true on any assignment, even of zero or an unchanged value, and nothing in
	/// this class clears it, so once set the field is serialized and merged every time.
	/// </summary>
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
	
	/** exp */
	private int _exp;
	private bool isexpChanged = false;
	
	public bool hasExp() {
		return isexpChanged;
	}
	
	public int exp{
		get {
			return _exp;
		}
		set {
			isexpChanged = true;
			_exp = value;
		}
	}
	
	/** expToNextLevel */
	private int _expToNextLevel;
	private bool isexpToNextLevelChanged = false;
	
	public bool hasExpToNextLevel() {
		return isexpToNextLevelChanged;
	}
	
	public int expToNextLevel{
		get {
			return _expToNextLevel;
		}
		set {
			isexpToNextLevelChanged = true;
			_expToNextLevel = value;
		}
	}
	
	/** grounds */
	private GroundInf[] _grounds;
	/// <summary>
	/// Assigning null still sets the flag; Serialize then writes the null marker for the array.
	/// </summary>
	private bool isgroundsChanged = false;
	
	public bool hasGrounds() {
		return isgroundsChanged;
	}
	
	public GroundInf[] grounds{
		get {
			return _grounds;
		}
		set {
			isgroundsChanged = true;
			_grounds = value;
		}
	}
	
	/** ownerName */
	private string _ownerName;
	private bool isownerNameChanged = false;
	
	public bool hasOwnerName() {
		return isownerNameChanged;
	}
	
	public string ownerName{
		get {
			return _ownerName;
		}
		set {
			isownerNameChanged = true;
			_ownerName = value;
		}
	}
	
	/** sentry */
	private SentryInf _sentry;
	private bool issentryChanged = false;
	
	public bool hasSentry() {
		return issentryChanged;
	}
	
	public SentryInf sentry{
		get {
			return _sentry;
		}
		set {
			issentryChanged = true;
			_sentry = value;
		}
	}
	
	/** ownerGid */
	private string _ownerGid;
	private bool isownerGidChanged = false;
	
	public bool hasOwnerGid() {
		return isownerGidChanged;
	}
	
	public string ownerGid{
		get {
			return _ownerGid;
		}
		set {
			isownerGidChanged = true;
			_ownerGid = value;
		}
	}
	
	/** logs */
	private FarmOperLogInf[] _logs;
	private bool islogsChanged = false;
	
	public bool hasLogs() {
		return islogsChanged;
	}
	
	public FarmOperLogInf[] logs{
		get {
			return _logs;
		}
		set {
			islogsChanged = true;
			_logs = value;
		}
	}
	
	//序列化
	public static void Serialize(PackOutstream packStream, FarmImpl packOb) 
	{
		// A null farm is written as one zero count byte, which Deserialize reads as no fields.
		if ( packOb == null ) {
			packStream.WriteUint8(0);
			return;
		}
		// This scratch array has room for every id, since at most eight flags can be set; packNum
		// counts how many are.
		int[] packArr = new int[FIELD_FARM_ARR.Length];
		int packNum = 0;
		
		// Ids are gathered in this fixed order, not in setter-call order; setting ownerName and
		// then level still yields id 1 before id 6.
		if ( packOb.hasLevel() ) {
			packArr[packNum++] = FIELD_LEVEL;
		}
		if ( packOb.hasExp() ) {
			packArr[packNum++] = FIELD_EXP;
		}
		if ( packOb.hasExpToNextLevel() ) {
			packArr[packNum++] = FIELD_EXPTONEXTLEVEL;
		}
		if ( packOb.hasGrounds() ) {
			packArr[packNum++] = FIELD_GROUNDS;
		}
		if ( packOb.hasOwnerName() ) {
			packArr[packNum++] = FIELD_OWNERNAME;
		}
		if ( packOb.hasSentry() ) {
			packArr[packNum++] = FIELD_SENTRY;
		}
		if ( packOb.hasOwnerGid() ) {
			packArr[packNum++] = FIELD_OWNERGID;
		}
		if ( packOb.hasLogs() ) {
			packArr[packNum++] = FIELD_LOGS;
		}
		// This is a trimmed copy holding only the packNum gathered ids.
		int[] packArrLess = new int[packNum];
		for (int i=0; i<packNum; i++) {
			packArrLess[i] = packArr[i];
		}
		int i_packArrLength = packArrLess.Length;
		// When nothing was set, a single zero count byte is written, the same as for a null farm.
		if ( i_packArrLength < 1 ) {
			packStream.WriteUint8(0);
			return;
		}
		
		// For example, with level = 5 and ownerName set, the output is count byte 2, id byte 1, 5
		// as Int16, id byte 6, then the string.
		packStream.WriteUint8((uint) i_packArrLength);
		for (int i=0; i<i_packArrLength; i++)
		{
			int fieldFlag = packArrLess[i];
			packStream.WriteUint8((uint) fieldFlag);
			switch (fieldFlag) {
				case FIELD_LEVEL: 
					// Level is written as Int16 and both experience values as Int32, the same
					// widths Deserialize reads.
					packStream.WriteInt16((int) packOb.level);
					break;
				case FIELD_EXP: 
					packStream.WriteInt32((int) packOb.exp);
					break;
				case FIELD_EXPTONEXTLEVEL: 
					packStream.WriteInt32((int) packOb.expToNextLevel);
					break;
				case FIELD_GROUNDS: 
					GroundInf[] objArray = packOb.grounds;
					// A second byte tells null from empty. Null writes length 0 then 0, and an
					// empty array writes 0 then 1. A non-empty array writes its length and then
					// the elements, with no extra byte.
					if (objArray == null) {
						packStream.WriteUint8(0);
						packStream.WriteUint8(0);
					}else {
						packStream.WriteUint8((uint) objArray.Length);
						if ( objArray.Length == 0) {
							packStream.WriteUint8(1);
							break;
						}
						for(int i_0=0; i_0<objArray.Length; i_0++)
						{
							// Each element is cast to GroundImpl and written by
							// GroundImpl.Serialize, back to back after the length byte.
							GroundImpl.Serialize(packStream, (GroundImpl) objArray[i_0]);
						}
					}
					break;
				case FIELD_OWNERNAME: 
					packStream.WriteString((string) packOb.ownerName);
					break;
				case FIELD_SENTRY: 
					// The guard is written with SentryImpl's full field list rather than by its
					// own changed flags.
					SentryImpl.Serialize(packStream, (SentryInf) packOb.sentry, SentryImpl.FIELD_SENTRY_ARR);
					break;
				case FIELD_OWNERGID: 
					packStream.WriteString((string) packOb.ownerGid);
					break;
				case FIELD_LOGS: 
					FarmOperLogInf[] objArray_1 = packOb.logs;
					if (objArray_1 == null) {
						packStream.WriteUint8(0);
						packStream.WriteUint8(0);
					}else {
						packStream.WriteUint8((uint) objArray_1.Length);
						if ( objArray_1.Length == 0) {
							packStream.WriteUint8(1);
							break;
						}
						for(int i_1=0; i_1<objArray_1.Length; i_1++)
						{
							// Each log entry is written with all five of its fields, flagged or
							// not.
							FarmOperLogImpl.Serialize(packStream, objArray_1[i_1], FarmOperLogImpl.FIELD_FARMOPERLOG_ARR);
						}
					}
					break;
				default: 
					break;
			} //end switch
		} //end for
	} //end func
	
	//反序列化
	public static FarmInf Deserialize(PackInstream packStream, FarmInf recvObj) 
	{
		// A zero count, as written for a null or unset farm, leaves recvObj untouched and returns
		// it.
		int len = (int) packStream.ReadUint8();
		if ( len <= 0 )
			return recvObj;
		
		for (int i=0; i<len; i++)
		{
			// The id byte decides how many bytes are read next, so each case must match
			// Serialize's width for that id.
			int fieldFlag = (int) packStream.ReadUint8();
			switch (fieldFlag) {
				case FIELD_LEVEL:
					recvObj.level = (int) packStream.ReadInt16();
					break;
				case FIELD_EXP:
					recvObj.exp = (int) packStream.ReadInt32();
					break;
				case FIELD_EXPTONEXTLEVEL:
					recvObj.expToNextLevel = (int) packStream.ReadInt32();
					break;
				case FIELD_GROUNDS:
					int len_0 = (int) packStream.ReadUint8();
					GroundInf[] objArray;
					// The && reads the marker byte only when the length is 0. So 0 then 0 gives
					// null, 0 then 1 gives an empty array, and a length of 3 goes straight to
					// reading three elements.
					if (len_0 == 0 && packStream.ReadUint8() == 0)
					{
						objArray = null;
					}
					else
					{
						// Each element is a new GroundImpl filled in place, and the resulting
						// array replaces any grounds already on recvObj.
						objArray = new GroundImpl[len_0];
						for(int i_0=0; i_0<objArray.Length; i_0++)
						{
							objArray[i_0] = new GroundImpl();
							GroundImpl.Deserialize(packStream, (GroundImpl) objArray[i_0]);
						}
					}
					recvObj.grounds = objArray;
					break;
				case FIELD_OWNERNAME:
					recvObj.ownerName = (string) packStream.ReadString();
					break;
				case FIELD_SENTRY:
					// The existing guard, if any, is passed in, so received guard fields merge into
					// it instead of replacing it.
					recvObj.sentry = SentryImpl.Deserialize(packStream, recvObj.sentry ?? new SentryImpl());
					break;
				case FIELD_OWNERGID:
					recvObj.ownerGid = (string) packStream.ReadString();
					break;
				case FIELD_LOGS:
					int len_1 = (int) packStream.ReadUint8();
					FarmOperLogInf[] objArray_1;
					// This follows the same null and empty marker rule as grounds.
					if (len_1 == 0 && packStream.ReadUint8() == 0)
					{
						objArray_1 = null;
					}
					else
					{
						objArray_1 = new FarmOperLogImpl[len_1];
						for(int i_1=0; i_1<objArray_1.Length; i_1++)
						{
							objArray_1[i_1] = new FarmOperLogImpl();
							// Each entry is a new FarmOperLogImpl filled in place before the array
							// replaces recvObj.logs.
							FarmOperLogImpl.Deserialize(packStream, (FarmOperLogImpl) objArray_1[i_1]);
						}
					}
					recvObj.logs = objArray_1;
					break;
				default: 
					break;
			} //end switch
		} //end for
		
		return recvObj;
	}
	
	//合并
	public static void Merge(FarmImpl srcOb, FarmInf mergeOb) 
	{
		// Only flagged fields are copied, so unset fields leave mergeOb as it is. Grounds, sentry
		// and logs are assigned as references, so both objects then share the same arrays and
		// guard instance.
		if ( srcOb.hasLevel() ) {
			mergeOb.level = srcOb.level;
		}
		if ( srcOb.hasExp() ) {
			mergeOb.exp = srcOb.exp;
		}
		if ( srcOb.hasExpToNextLevel() ) {
			mergeOb.expToNextLevel = srcOb.expToNextLevel;
		}
		if ( srcOb.hasGrounds() ) {
			mergeOb.grounds = srcOb.grounds;
		}
		if ( srcOb.hasOwnerName() ) {
			mergeOb.ownerName = srcOb.ownerName;
		}
		if ( srcOb.hasSentry() ) {
			mergeOb.sentry = srcOb.sentry;
		}
		if ( srcOb.hasOwnerGid() ) {
			mergeOb.ownerGid = srcOb.ownerGid;
		}
		if ( srcOb.hasLogs() ) {
			mergeOb.logs = srcOb.logs;
		}
	}
}
