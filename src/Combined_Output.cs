/*
 * Defines three field-tracked records (benefit, bonus, book) and a set of command messages, all
 * written to and read from the PackOutstream/PackInstream binary streams. Each record writes a
 * one-byte field count, then a one-byte field id before each value, and Deserialize fills a
 * caller-supplied object by switching on those ids. Benefit and bonus records choose the fields to
 * write from flags that their property setters raise, and Merge copies only the flagged values
 * into another object. Each command writes a fixed prefix, its opcode and a two-byte length
 * placeholder, then its arguments, and finally back-patches the length. On receipt a command reads
 * its arguments in the same order it writes them and hands them to
 * MessageDispatcher.ProcessCommand.
 */
using System;
using System.Net.Sockets;
using U2D.Communication;

/// <summary>
/// Each property setter raises a matching flag. No shown code clears a flag, so a field stays
/// marked once it has been assigned, even if it was assigned null.
/// </summary>
public class BenefitImpl : BenefitInf {
	/// <summary>
	/// These ids are the bytes written before each value and the cases Deserialize switches on.
	/// Renumbering one changes the wire format on both sides.
	/// </summary>
	public const int FIELD_NAME = 1;
	public const int FIELD_TYPE = 2;
	public const int FIELD_NUM = 3;
	public const int FIELD_MAXNUM = 4;
	private string _name;
	/// <summary>
	/// This flag is set by the name setter and read by hasName, Serialize and Merge. It means the
	/// name was assigned, not that it is non-null.
	/// </summary>
	private bool isnameChanged;
	private string _type;
	private bool istypeChanged;
	private int _num;
	private bool isnumChanged;
	private int _maxNum;
	private bool ismaxNumChanged;

	public BenefitImpl ()
	{

	}

	/// <summary>
	/// Serialize sizes its scratch array from this array's length. A new field therefore needs its
	/// id here as well as a has-check, or the scratch array can be too short.
	/// </summary>
	public static int[] FIELD_BENEFIT_ARR = new int[]{FIELD_NAME,FIELD_TYPE,FIELD_NUM,FIELD_MAXNUM};

	/**
	* Checks to see if the value has been set.
	*/
	public bool hasName()
	{
		// True once the name setter has run on this object, whatever value it stored.
		return isnameChanged;
	}

	/**
	 * 
	 * 奖励的称号
	 */
	public string name
	{
		get{ return _name;}
		// Raising the flag inside the setter is what lets Serialize and Merge include this field
		// without a separate call.
		set{isnameChanged = true;_name = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasType()
	{
		return istypeChanged;
	}

	/**
	 * 
	 * 奖励的称号对应的 label
	 */
	public string type
	{
		get{ return _type;}
		set{istypeChanged = true;_type = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasNum()
	{
		return isnumChanged;
	}

	/**
	 * 
	 * 奖励数量
	 */
	public int num
	{
		get{ return _num;}
		set{isnumChanged = true;_num = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasMaxNum()
	{
		return ismaxNumChanged;
	}

	/**
	 * 
	 * 上限
	 */
	public int maxNum
	{
		get{ return _maxNum;}
		set{ismaxNumChanged = true;_maxNum = value;}
	}

	/*
	*	序列化方法
	*/
	public static void Serialize(PackOutstream packStream, BenefitImpl packOb)
	{
		// A null record is written as a single zero count byte. Deserialize reads that as "no
		// fields" and returns the receiving object untouched.
		if (packOb == null)
		{
			packStream.WriteUint8(0);
			return;
		}

		// Set fields are gathered in a fixed order: name, type, num, maxNum. The wire order
		// therefore follows this list, not the order in which properties were assigned.
		int serializeCount = 0;
		int[] serializeFields = new int[FIELD_BENEFIT_ARR.Length];

		//序列化name
		if ( packOb.hasName() )
			serializeFields[serializeCount++] = FIELD_NAME;
		//序列化type
		if ( packOb.hasType() )
			serializeFields[serializeCount++] = FIELD_TYPE;
		//序列化num
		if ( packOb.hasNum() )
			serializeFields[serializeCount++] = FIELD_NUM;
		//序列化maxNum
		if ( packOb.hasMaxNum() )
			serializeFields[serializeCount++] = FIELD_MAXNUM;

		// Copies the collected ids into an array of exact length. For example, with name and num
		// set, serializeCount is 2, the array is {1, 3} and fieldCount is 2.
		int[] serializeFieldss = new int[serializeCount];
		for (int i = 0; i < serializeCount; i++) {
			serializeFieldss[i] = serializeFields[i];
		}
		int fieldCount = serializeFieldss.Length;
		// When no field has been set, a lone zero count is written, the same bytes as the null
		// case above.
		if (fieldCount < 1) 
		{
			packStream.WriteUint8(0);
			return;
		}
		// Wire layout example for name and num set: byte 2, byte 1, the name string, byte 3, then
		// num as Int16.
		packStream.WriteUint8((uint)fieldCount);
		for (int i = 0; i < fieldCount; i++) 
		{
			int field = (int)serializeFieldss[i];
			packStream.WriteUint8((uint)field);
			switch(field)
			{
			case FIELD_NAME:
				packStream.WriteString(packOb.name);
				break;
			case FIELD_TYPE:
				packStream.WriteString(packOb.type);
				break;
			case FIELD_NUM:
				// num and maxNum are written as Int16, and Deserialize reads them with ReadInt16.
				// Both sides must change together if the width changes.
				packStream.WriteInt16(packOb.num);
				break;
			case FIELD_MAXNUM:
				packStream.WriteInt16(packOb.maxNum);
				break;
			default:
				break;
			}		
		}
	}

	/*
	*	反序列化方法
	*/
	public static BenefitInf Deserialize(PackInstream packStream, BenefitInf recvObj)
	{
		// The count is read as one unsigned byte, so fieldcount is 0 to 255, and only 0 takes the
		// early return.
		int fieldcount = (int)packStream.ReadUint8();
		// recvObj is neither created nor checked here. With a non-zero count the caller must pass
		// a real object, or the first property assignment throws.
		if( fieldcount <= 0 ) return recvObj;
		
		for(int i=0;i<fieldcount;i++)
		{
			int field = (int)packStream.ReadUint8();
			switch(field)
			{
				//反序列化name
			case FIELD_NAME:
				// Values are assigned through the interface. When recvObj is a BenefitImpl, each
				// assignment also raises its flag, so fields received here are carried by a later
				// Serialize or Merge.
				recvObj.name = packStream.ReadString();
				break;
				//反序列化type
			case FIELD_TYPE:
				recvObj.type = packStream.ReadString();
				break;
				//反序列化num
			case FIELD_NUM:
				recvObj.num = packStream.ReadInt16();
				break;
				//反序列化maxNum
			case FIELD_MAXNUM:
				recvObj.maxNum = packStream.ReadInt16();
				break;
			default:
				break;
			}
		}
		
		return recvObj;
	}

	/// <summary>
	/// Only fields flagged on srcOb overwrite mergeOb, so unflagged fields on mergeOb keep their
	/// values. A null srcOb throws on the first has-call.
	/// </summary>
	public static void Merge(BenefitImpl srcOb, BenefitInf mergeOb)
	{
		if (srcOb.hasName())
			mergeOb.name = srcOb.name;
		if (srcOb.hasType())
			mergeOb.type = srcOb.type;
		if (srcOb.hasNum())
			mergeOb.num = srcOb.num;
		if (srcOb.hasMaxNum())
			mergeOb.maxNum = srcOb.maxNum;
	}
}// End Class
/// <summary>
/// Same flagged-field scheme as BenefitImpl, over ten fields. Three of them are arrays, which use a
/// length byte with a null/empty marker.
/// </summary>
public class BonusImpl : BonusInf {
	public const int FIELD_EXP = 1;
	public const int FIELD_CASH = 2;
	public const int FIELD_ITEMS = 3;
	public const int FIELD_GENERALIDS = 4;
	public const int FIELD_GOLDCOIN = 5;
	public const int FIELD_FIGHTSCORE = 6;
	public const int FIELD_SHOWMSG = 7;
	public const int FIELD_ZHANGONG = 8;
	public const int FIELD_ISCHAOYUE = 9;
	public const int FIELD_BOOKIDS = 10;
	/// <summary>
	/// Each value field is paired with the flag after it. The pair is read by its hasX method,
	/// Serialize and Merge.
	/// </summary>
	private int _exp;
	private bool isexpChanged;
	private int _cash;
	private bool iscashChanged;
	private ItemInf[] _items;
	private bool isitemsChanged;
	private int[] _generalIds;
	private bool isgeneralIdsChanged;
	private int _goldCoin;
	private bool isgoldCoinChanged;
	private int _fightScore;
	private bool isfightScoreChanged;
	private int _showMsg;
	private bool isshowMsgChanged;
	private int _zhanGong;
	private bool iszhanGongChanged;
	private bool _isChaoYue;
	private bool isisChaoYueChanged;
	private int[] _bookIds;
	private bool isbookIdsChanged;

	public BonusImpl ()
	{

	}

	/// <summary>
	/// Sets the length of Serialize's scratch array to ten, one slot per has-check below.
	/// </summary>
	public static int[] FIELD_BONUS_ARR = new int[]{FIELD_EXP,FIELD_CASH,FIELD_ITEMS,FIELD_GENERALIDS,FIELD_GOLDCOIN,FIELD_FIGHTSCORE,FIELD_SHOWMSG,FIELD_ZHANGONG,FIELD_ISCHAOYUE,FIELD_BOOKIDS};

	/**
	* Checks to see if the value has been set.
	*/
	public bool hasExp()
	{
		return isexpChanged;
	}

	/**
	 * 
	 * 金气
	 */
	public int exp
	{
		get{ return _exp;}
		set{isexpChanged = true;_exp = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasCash()
	{
		return iscashChanged;
	}

	/**
	 * 
	 * 元宝
	 */
	public int cash
	{
		get{ return _cash;}
		set{iscashChanged = true;_cash = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasItems()
	{
		return isitemsChanged;
	}

	/**
	 * 
	 * 道具
	 */
	public ItemInf[] items
	{
		get{ return _items;}
		set{isitemsChanged = true;_items = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasGeneralIds()
	{
		return isgeneralIdsChanged;
	}

	/**
	 * 
	 * 武将列表
	 */
	public int[] generalIds
	{
		get{ return _generalIds;}
		set{isgeneralIdsChanged = true;_generalIds = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasGoldCoin()
	{
		return isgoldCoinChanged;
	}

	/**
	 * 
	 * 银币
	 */
	public int goldCoin
	{
		get{ return _goldCoin;}
		set{isgoldCoinChanged = true;_goldCoin = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasFightScore()
	{
		return isfightScoreChanged;
	}

	/**
	 * 
	 * 战将
	 */
	public int fightScore
	{
		get{ return _fightScore;}
		set{isfightScoreChanged = true;_fightScore = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasShowMsg()
	{
		return isshowMsgChanged;
	}

	/**
	 * 
	 * 是否显示提示
	 */
	public int showMsg
	{
		get{ return _showMsg;}
		set{isshowMsgChanged = true;_showMsg = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasZhanGong()
	{
		return iszhanGongChanged;
	}

	/**
	 * 
	 * 战功
	 */
	public int zhanGong
	{
		get{ return _zhanGong;}
		set{iszhanGongChanged = true;_zhanGong = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasIsChaoYue()
	{
		return isisChaoYueChanged;
	}

	/**
	 * 
	 * 是否进入超越模式
	 */
	public bool isChaoYue
	{
		get{ return _isChaoYue;}
		set{isisChaoYueChanged = true;_isChaoYue = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasBookIds()
	{
		return isbookIdsChanged;
	}

	/**
	 * 
	 * 兵法Id
	 */
	public int[] bookIds
	{
		get{ return _bookIds;}
		set{isbookIdsChanged = true;_bookIds = value;}
	}

	/*
	*	序列化方法
	*/
	public static void Serialize(PackOutstream packStream, BonusImpl packOb)
	{
		if (packOb == null)
		{
			packStream.WriteUint8(0);
			return;
		}

		int serializeCount = 0;
		// Scratch array with room for every field. Only its first serializeCount slots are
		// meaningful.
		int[] serializeFields = new int[FIELD_BONUS_ARR.Length];

		//序列化exp
		if ( packOb.hasExp() )
			serializeFields[serializeCount++] = FIELD_EXP;
		//序列化cash
		if ( packOb.hasCash() )
			serializeFields[serializeCount++] = FIELD_CASH;
		//序列化items
		if ( packOb.hasItems() )
			serializeFields[serializeCount++] = FIELD_ITEMS;
		//序列化generalIds
		if ( packOb.hasGeneralIds() )
			serializeFields[serializeCount++] = FIELD_GENERALIDS;
		//序列化goldCoin
		if ( packOb.hasGoldCoin() )
			serializeFields[serializeCount++] = FIELD_GOLDCOIN;
		//序列化fightScore
		if ( packOb.hasFightScore() )
			serializeFields[serializeCount++] = FIELD_FIGHTSCORE;
		//序列化showMsg
		if ( packOb.hasShowMsg() )
			serializeFields[serializeCount++] = FIELD_SHOWMSG;
		//序列化zhanGong
		if ( packOb.hasZhanGong() )
			serializeFields[serializeCount++] = FIELD_ZHANGONG;
		//序列化isChaoYue
		if ( packOb.hasIsChaoYue() )
			serializeFields[serializeCount++] = FIELD_ISCHAOYUE;
		//序列化bookIds
		if ( packOb.hasBookIds() )
			serializeFields[serializeCount++] = FIELD_BOOKIDS;

		int[] serializeFieldss = new int[serializeCount];
		for (int i = 0; i < serializeCount; i++) {
			serializeFieldss[i] = serializeFields[i];
		}
		int fieldCount = serializeFieldss.Length;
		// A bonus with no field set is a count of 0, as Deserialize reads it.
		packStream.WriteUint8((uint)fieldCount);
		for (int i = 0; i < fieldCount; i++) 
		{
			int field = (int)serializeFieldss[i];
			packStream.WriteUint8((uint)field);
			switch(field)
			{
			case FIELD_EXP:
				packStream.WriteInt32(packOb.exp);
				break;
			case FIELD_CASH:
				packStream.WriteInt32(packOb.cash);
				break;
			case FIELD_ITEMS:
				// Array encoding: null is written as length 0 followed by marker 0. An empty array
				// is length 0 followed by marker 1. Any other array is its length byte followed by
				// each element, with no marker. For example, {7, 8} is written as byte 2, then 7
				// and 8.
				ItemInf[] items = packOb.items;
				if (items == null) 
				{
					packStream.WriteUint8(0);
		            packStream.WriteUint8(0);
				} 
				else 
				{
					// The array length travels in a single unsigned byte, matching the ReadUint8
					// that Deserialize uses for the length.
					packStream.WriteUint8((uint)items.Length);
					if(items.Length == 0)
						packStream.WriteUint8(1);
					else
					{
						for (int j = 0; j < items.Length; j++) 
						{
							// Each element is cast to ItemImpl, so an element of any other ItemInf
							// class throws InvalidCastException here.
							ItemImpl.Serialize(packStream, (ItemImpl)items[j]);
						}
					}
				}	
				break;
			case FIELD_GENERALIDS:
				int[] generalIds = packOb.generalIds;
				if (generalIds == null) 
				{
					packStream.WriteUint8(0);
		            packStream.WriteUint8(0);
				} 
				else 
				{
					packStream.WriteUint8((uint)generalIds.Length);
					if(generalIds.Length == 0)
						packStream.WriteUint8(1);
					else
					{
						for (int j = 0; j < generalIds.Length; j++) 
						{
							packStream.WriteInt32(generalIds[j]);
						}
					}
				}	
				break;
			case FIELD_GOLDCOIN:
				packStream.WriteInt32(packOb.goldCoin);
				break;
			case FIELD_FIGHTSCORE:
				packStream.WriteInt32(packOb.fightScore);
				break;
			case FIELD_SHOWMSG:
				// showMsg goes out as Int8, and Deserialize reads it back with ReadInt8.
				packStream.WriteInt8(packOb.showMsg);
				break;
			case FIELD_ZHANGONG:
				packStream.WriteInt32(packOb.zhanGong);
				break;
			case FIELD_ISCHAOYUE:
				// isChaoYue is the only bool field. It is paired with ReadBool on the receiving
				// side.
				packStream.WriteBool(packOb.isChaoYue);
				break;
			case FIELD_BOOKIDS:
				int[] bookIds = packOb.bookIds;
				if (bookIds == null) 
				{
					packStream.WriteUint8(0);
		            packStream.WriteUint8(0);
				} 
				else 
				{
					packStream.WriteUint8((uint)bookIds.Length);
					if(bookIds.Length == 0)
						packStream.WriteUint8(1);
					else
					{
						for (int j = 0; j < bookIds.Length; j++) 
						{
							packStream.WriteInt32(bookIds[j]);
						}
					}
				}	
				break;
			default:
				break;
			}		
		}
	}

	/*
	*	反序列化方法
	*/
	public static BonusInf Deserialize(PackInstream packStream, BonusInf recvObj)
	{
		// As in BenefitImpl, a zero count leaves recvObj as passed. That covers both a null bonus
		// and a bonus with no fields set.
		int fieldcount = (int)packStream.ReadUint8();
		if( fieldcount <= 0 ) return recvObj;
		
		for(int i=0;i<fieldcount;i++)
		{
			int field = (int)packStream.ReadUint8();
			switch(field)
			{
				//反序列化exp
			case FIELD_EXP:
				recvObj.exp = packStream.ReadInt32();
				break;
				//反序列化cash
			case FIELD_CASH:
				recvObj.cash = packStream.ReadInt32();
				break;
				//反序列化items
			case FIELD_ITEMS:
				ItemInf[] tempItems;
				int itemslen = (int)packStream.ReadUint8();
				// Because of &&, the marker byte is consumed only when the length is 0. Bytes 0,0
				// give null. Bytes 0,1 give a new ItemImpl[0]. Bytes 2,... skip the marker and
				// read two items.
				if (itemslen == 0 && packStream.ReadUint8() == 0) 
				{
		            tempItems = null;
		        } 
				else 
				{
					// Each slot gets a fresh ItemImpl, which ItemImpl.Deserialize fills. Its
					// return value is not used, so the slot holds whatever that call changed on
					// the object passed in.
					tempItems = new ItemImpl[itemslen];
					for (int j = 0; j < tempItems.Length; j++) 
					{
						tempItems[j] = new ItemImpl();
						ItemImpl.Deserialize(packStream, tempItems[j]);
					}
		        }	
				recvObj.items = tempItems;
				break;
				//反序列化generalIds
			case FIELD_GENERALIDS:
				int[] tempGeneralIds;
				int generalIdslen = (int)packStream.ReadUint8();
				// Same null/empty marker rule as items, with Int32 elements in place of nested
				// records.
				if (generalIdslen == 0 && packStream.ReadUint8() == 0) 
				{
		            tempGeneralIds = null;
		        } 
				else 
				{
					tempGeneralIds = new int[generalIdslen];
					for (int j = 0; j < tempGeneralIds.Length; j++) 
					{
						tempGeneralIds[j] = packStream.ReadInt32();
					}
		        }	
				recvObj.generalIds = tempGeneralIds;
				break;
				//反序列化goldCoin
			case FIELD_GOLDCOIN:
				recvObj.goldCoin = packStream.ReadInt32();
				break;
				//反序列化fightScore
			case FIELD_FIGHTSCORE:
				recvObj.fightScore = packStream.ReadInt32();
				break;
				//反序列化showMsg
			case FIELD_SHOWMSG:
				recvObj.showMsg = packStream.ReadInt8();
				break;
				//反序列化zhanGong
			case FIELD_ZHANGONG:
				recvObj.zhanGong = packStream.ReadInt32();
				break;
				//反序列化isChaoYue
			case FIELD_ISCHAOYUE:
				recvObj.isChaoYue = packStream.ReadBool();
				break;
				//反序列化bookIds
			case FIELD_BOOKIDS:
				int[] tempBookIds;
				int bookIdslen = (int)packStream.ReadUint8();
				// Same null/empty marker rule again, for the bookIds array.
				if (bookIdslen == 0 && packStream.ReadUint8() == 0) 
				{
		            tempBookIds = null;
		        } 
				else 
				{
					tempBookIds = new int[bookIdslen];
					for (int j = 0; j < tempBookIds.Length; j++) 
					{
						tempBookIds[j] = packStream.ReadInt32();
					}
		        }	
				recvObj.bookIds = tempBookIds;
				break;
			default:
				break;
			}
		}
		
		return recvObj;
	}

	/// <summary>
	/// Array fields are copied by reference. After a merge, mergeOb and srcOb share the same items,
	/// generalIds and bookIds arrays, and a change to an element is seen through both.
	/// </summary>
	public static void Merge(BonusImpl srcOb, BonusInf mergeOb)
	{
		if (srcOb.hasExp())
			mergeOb.exp = srcOb.exp;
		if (srcOb.hasCash())
			mergeOb.cash = srcOb.cash;
		if (srcOb.hasItems())
			mergeOb.items = srcOb.items;
		if (srcOb.hasGeneralIds())
			mergeOb.generalIds = srcOb.generalIds;
		if (srcOb.hasGoldCoin())
			mergeOb.goldCoin = srcOb.goldCoin;
		if (srcOb.hasFightScore())
			mergeOb.fightScore = srcOb.fightScore;
		if (srcOb.hasShowMsg())
			mergeOb.showMsg = srcOb.showMsg;
		if (srcOb.hasZhanGong())
			mergeOb.zhanGong = srcOb.zhanGong;
		if (srcOb.hasIsChaoYue())
			mergeOb.isChaoYue = srcOb.isChaoYue;
		if (srcOb.hasBookIds())
			mergeOb.bookIds = srcOb.bookIds;
	}
}// End Class
/// <summary>
/// Uses the same count-and-id wire format, but Serialize takes the fields to write from its caller,
/// not from the set-flags.
/// </summary>
public class BookImpl : BookInf {
	public const int FIELD_CLASSID = 1;
	public const int FIELD_LEVEL = 2;
	public const int FIELD_ID = 3;
	private int _classId;
	private bool isclassIdChanged;
	private int _level;
	private bool islevelChanged;
	private int _id;
	private bool isidChanged;

	public BookImpl ()
	{

	}

	/// <summary>
	/// Lists all three book field ids, in a form a caller can pass as the fields argument of
	/// Serialize.
	/// </summary>
	public static int[] FIELD_BOOK_ARR = new int[]{FIELD_CLASSID,FIELD_LEVEL,FIELD_ID};

	/**
	* Checks to see if the value has been set.
	*/
	public bool hasClassId()
	{
		return isclassIdChanged;
	}

	/**
	 * 
	 * class id
	 */
	public int classId
	{
		get{ return _classId;}
		set{isclassIdChanged = true;_classId = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasLevel()
	{
		return islevelChanged;
	}

	/**
	 * 
	 * 等级
	 */
	public int level
	{
		get{ return _level;}
		set{islevelChanged = true;_level = value;}
	}


	/**
	* Checks to see if the value has been set.
	*/
	public bool hasId()
	{
		return isidChanged;
	}

	/**
	 * 
	 * id
	 */
	public int id
	{
		get{ return _id;}
		set{isidChanged = true;_id = value;}
	}

	/*
	*	序列化方法
	*/
	public static void Serialize(PackOutstream packStream, BookInf packOb, int[] fields)
	{
		// A null book is written as a lone zero count, which Deserialize reads as an empty record.
		if (packOb == null)
		{
			packStream.WriteUint8(0);
			return;
		}

		// A null fields array throws here. An empty one writes a zero count, as for a null book.
		int fieldCount = fields.Length;
		if (fieldCount < 1) 
		{
			packStream.WriteUint8(0);
			return;
		}
		// Fields are written in the caller's order, and a repeated id is written again. For
		// example, fields {3, 1} gives count 2, byte 3, id as Int32, byte 1, classId as Int16.
		// Unset fields are written with their default value of 0.
		packStream.WriteUint8((uint)fieldCount);
		for (int i = 0; i < fieldCount; i++) 
		{
			int field = (int)fields[i];
			packStream.WriteUint8((uint)field);
			// An id that matches no case is still counted and its byte still written, but no value
			// follows it.
			switch(field)
			{
			case FIELD_CLASSID:
				packStream.WriteInt16(packOb.classId);
				break;
			case FIELD_LEVEL:
				packStream.WriteInt16(packOb.level);
				break;
			case FIELD_ID:
				packStream.WriteInt32(packOb.id);
				break;
			default:
				break;
			}		
		}
	}

	/*
	*	反序列化方法
	*/
	public static BookInf Deserialize(PackInstream packStream, BookInf recvObj)
	{
		int fieldcount = (int)packStream.ReadUint8();
		if( fieldcount <= 0 ) return recvObj;
		
		for(int i=0;i<fieldcount;i++)
		{
			int field = (int)packStream.ReadUint8();
			switch(field)
			{
				//反序列化classId
			case FIELD_CLASSID:
				// classId and level are read as Int16 and id as Int32, the same widths Serialize
				// writes.
				recvObj.classId = packStream.ReadInt16();
				break;
				//反序列化level
			case FIELD_LEVEL:
				recvObj.level = packStream.ReadInt16();
				break;
				//反序列化id
			case FIELD_ID:
				recvObj.id = packStream.ReadInt32();
				break;
			default:
				break;
			}
		}
		
		return recvObj;
	}

	/// <summary>
	/// Unlike Serialize, Merge does use the set-flags, so only assigned fields of srcOb reach
	/// mergeOb.
	/// </summary>
	public static void Merge(BookImpl srcOb, BookInf mergeOb)
	{
		if (srcOb.hasClassId())
			mergeOb.classId = srcOb.classId;
		if (srcOb.hasLevel())
			mergeOb.level = srcOb.level;
		if (srcOb.hasId())
			mergeOb.id = srcOb.id;
	}
}// End Class
/// <summary>
/// A command with an empty body: only the prefix, the opcode 10193 and a zero length are sent.
/// </summary>
public class CMD_ADD_AUTO_FIGHT_COUNT : FunctionMessageSerialize
{
	public CMD_ADD_AUTO_FIGHT_COUNT()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		// Every command shown writes this same three-byte prefix before its opcode.
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		// The opcode is written as uint16. Each command class here uses a different value.
		packStream.WriteUint16(10193);

		// Records where the length goes, then reserves two bytes so the body can be written before
		// its size is known.
		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		// With no arguments the body is empty. bodyStartPos is the placeholder position plus 2, so
		// the patched length is 0.
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		// The length counts only the body bytes after the placeholder, hence the subtraction of 2.
		// For example, a placeholder at 5 with the seek at 11 after the body gives 4.
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		// Puts the seek back at the end of the body, so whatever is written next follows the
		// message and does not overwrite it.
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		// No body is read, so the handler gets only the channel and message number.
		MessageDispatcher.ProcessCommand(channel, msgNo);
	}

	/// <summary>
	/// Returns 4, the same value as every command in this file.
	/// </summary>
	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_ADD_CAMPAIGN_POINT : FunctionMessageSerialize
{
	public CMD_ADD_CAMPAIGN_POINT()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10175);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		MessageDispatcher.ProcessCommand(channel, msgNo);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_ADD_CASH : FunctionMessageSerialize
{
	public CMD_ADD_CASH()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10259);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: cash, type:short
		packStream.WriteInt16((int)args[0]);
		//write field: result, type:boolean
		packStream.WriteBool((bool)args[1]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		// Same back-patch as the other commands. Here the length covers the Int16 and the bool
		// written above.
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		// Reads in the order the fields were written: Int16 first, then the bool. Swapping the
		// order would misread both values.
		int field1 = (int)packStream.ReadInt16();
		bool field2 = packStream.ReadBool();

		// The decoded values are passed on positionally, so the handler's parameters must match
		// this order and these types.
		MessageDispatcher.ProcessCommand(channel, msgNo, (int)field1, (bool)field2);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_ADD_CHALLENGE_POINT : FunctionMessageSerialize
{
	public CMD_ADD_CHALLENGE_POINT()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10147);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		MessageDispatcher.ProcessCommand(channel, msgNo);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_ADD_CON_POINT : FunctionMessageSerialize
{
	public CMD_ADD_CON_POINT()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10183);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: force, type:byte
		packStream.WriteInt8((int)args[0]);
		//write field: num, type:short
		packStream.WriteInt16((int)args[1]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		int field1 = (int)packStream.ReadInt8();
		int field2 = (int)packStream.ReadInt16();

		// Two ints reach the handler: the byte value first, then the Int16.
		MessageDispatcher.ProcessCommand(channel, msgNo, (int)field1, (int)field2);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_ADD_FRIEND : FunctionMessageSerialize
{
	public CMD_ADD_FRIEND()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10119);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: name, type:String
		packStream.WriteString((string)args[0]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		string field1 = packStream.ReadString();

		MessageDispatcher.ProcessCommand(channel, msgNo, (string)field1);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_ADD_GROUND : FunctionMessageSerialize
{
	public CMD_ADD_GROUND()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10211);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: newName, type:String
		packStream.WriteString((string)args[0]);
		//write field: type, type:byte
		packStream.WriteInt8((int)args[1]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		string field1 = packStream.ReadString();
		int field2 = (int)packStream.ReadInt8();

		MessageDispatcher.ProcessCommand(channel, msgNo, (string)field1, (int)field2);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_ADD_JUNLING : FunctionMessageSerialize
{
	public CMD_ADD_JUNLING()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10227);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: val, type:int
		packStream.WriteInt32((int)args[0]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		// Reads the Int32 back and forwards it unchanged.
		int field1 = packStream.ReadInt32();

		MessageDispatcher.ProcessCommand(channel, msgNo, (int)field1);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_ADD_MATERIAL_CAPACITY : FunctionMessageSerialize
{
	public CMD_ADD_MATERIAL_CAPACITY()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10189);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		// Empty body, so nothing is read before dispatch.
		MessageDispatcher.ProcessCommand(channel, msgNo);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_ADD_MIBAO_DEFENSE : FunctionMessageSerialize
{
	public CMD_ADD_MIBAO_DEFENSE()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10159);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: mibaoId, type:byte
		packStream.WriteInt8((int)args[0]);
		//write field: num, type:short
		packStream.WriteInt16((int)args[1]);
		//write field: isbuy, type:boolean
		packStream.WriteBool((bool)args[2]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		int field1 = (int)packStream.ReadInt8();
		int field2 = (int)packStream.ReadInt16();
		bool field3 = packStream.ReadBool();

		// All three decoded values are forwarded in their wire order.
		MessageDispatcher.ProcessCommand(channel, msgNo, (int)field1, (int)field2, (bool)field3);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_APPLY_CHARGE : FunctionMessageSerialize
{
	public CMD_APPLY_CHARGE()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10239);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: action, type:int
		packStream.WriteInt32((int)args[0]);
		//write field: source, type:String
		packStream.WriteString((string)args[1]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		int field1 = packStream.ReadInt32();
		// The string is read after the Int32, matching the write order in Serialize.
		string field2 = packStream.ReadString();

		MessageDispatcher.ProcessCommand(channel, msgNo, (int)field1, (string)field2);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_AUTO_FIGHT : FunctionMessageSerialize
{
	public CMD_AUTO_FIGHT()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10191);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: count, type:short
		packStream.WriteInt16((int)args[0]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		int field1 = (int)packStream.ReadInt16();

		MessageDispatcher.ProcessCommand(channel, msgNo, (int)field1);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_BUY_ITEM : FunctionMessageSerialize
{
	public CMD_BUY_ITEM()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10223);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: id, type:short
		packStream.WriteInt16((int)args[0]);
		//write field: num, type:short
		packStream.WriteInt16((int)args[1]);
		//write field: merchantId, type:byte
		packStream.WriteInt8((int)args[2]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		int field1 = (int)packStream.ReadInt16();
		int field2 = (int)packStream.ReadInt16();
		int field3 = (int)packStream.ReadInt8();

		// The handler receives id, num and merchantId in that order.
		MessageDispatcher.ProcessCommand(channel, msgNo, (int)field1, (int)field2, (int)field3);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_BUY_SENTRY : FunctionMessageSerialize
{
	public CMD_BUY_SENTRY()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10219);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: id, type:short
		packStream.WriteInt16((int)args[0]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		int field1 = (int)packStream.ReadInt16();

		// The decoded id is forwarded as an int.
		MessageDispatcher.ProcessCommand(channel, msgNo, (int)field1);
	}

	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
public class CMD_CHARGE_RET : FunctionMessageSerialize
{
	public CMD_CHARGE_RET()
	{
	}
	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10241);

		int pkgLenPos = packStream.GetSeek();
		packStream.WriteUint16(0);
		//write field: url, type:String
		packStream.WriteString((string)args[0]);
		int bodyStartPos = packStream.GetSeek();

		packStream.SetSeek(pkgLenPos);
		packStream.WriteUint16((uint)(bodyStartPos - pkgLenPos - 2));
		packStream.SetSeek(bodyStartPos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{
		string field1 = packStream.ReadString();

		// The single string is forwarded with no checks on it.
		MessageDispatcher.ProcessCommand(channel, msgNo, (string)field1);
	}

	/// <summary>
	/// Returns the same policy value, 4, as every other command in this file.
	/// </summary>
	public int GetPolicy()
	{
		//auto_gen
		return 4;
	}
}// End Class
