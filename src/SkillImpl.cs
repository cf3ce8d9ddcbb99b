/*
 * Holds a skill's slot index, class id, level, cooldown, active flag, rune count, a list of polar
 * records and a string, each with a has-flag. Serialize builds its field list from the flags and
 * writes a count byte followed by id and value pairs. The small counters travel as single signed
 * bytes. The polar list is a nested array whose elements PolarInfoImpl writes with every one of
 * its fields. Deserialize fills a supplied object, creating a fresh PolarInfoImpl per element, and
 * Merge copies only flagged fields.
 */
using U2D.Communication;
using System;
public class SkillImpl:SkillInf{
	public const int FIELD_INDEX=1;
	public const int FIELD_CLASSID=2;
	public const int FIELD_LEVEL=3;
	public const int FIELD_CD=4;
	public const int FIELD_ISACTIVE=5;
	public const int FIELD_NEEDRUNENUM=6;
	public const int FIELD_NEEDPOLAR=7;
	public const int FIELD_NOCOSTROUNDPOLAR=8;
	private int _index;
	private bool isindexChanged;
	private int _classId;
	private bool isclassIdChanged;
	private int _level;
	private bool islevelChanged;
	private int _cd;
	private bool iscdChanged;
	private bool _isActive;
	private bool isisActiveChanged;
	private int _needRuneNum;
	private bool isneedRuneNumChanged;
	private PolarInfoInf[] _needPolar;
	private bool isneedPolarChanged;
	private string _noCostRoundPolar;
	private bool isnoCostRoundPolarChanged;
	public SkillImpl(){
	}
	/// <summary>
	/// Lists all eight ids in wire order.
	/// </summary>
	public static int[] FIELD_SKILL_ARR=new int[]{FIELD_INDEX,FIELD_CLASSID,FIELD_LEVEL,FIELD_CD,FIELD_ISACTIVE,FIELD_NEEDRUNENUM,FIELD_NEEDPOLAR,FIELD_NOCOSTROUNDPOLAR};
	public bool hasIndex(){
		return isindexChanged;
	}
	public int index{
		set{this.isindexChanged=true;this._index=value;}
		get{return this._index;}
	}
	public bool hasClassId(){
		return isclassIdChanged;
	}
	public int classId{
		set{this.isclassIdChanged=true;this._classId=value;}
		get{return this._classId;}
	}
	public bool hasLevel(){
		return islevelChanged;
	}
	public int level{
		set{this.islevelChanged=true;this._level=value;}
		get{return this._level;}
	}
	public bool hasCd(){
		return iscdChanged;
	}
	public int cd{
		set{this.iscdChanged=true;this._cd=value;}
		get{return this._cd;}
	}
	public bool hasIsActive(){
		return isisActiveChanged;
	}
	public bool isActive{
		set{this.isisActiveChanged=true;this._isActive=value;}
		get{return this._isActive;}
	}
	public bool hasNeedRuneNum(){
		return isneedRuneNumChanged;
	}
	public int needRuneNum{
		set{this.isneedRuneNumChanged=true;this._needRuneNum=value;}
		get{return this._needRuneNum;}
	}
	public bool hasNeedPolar(){
		return isneedPolarChanged;
	}
	public PolarInfoInf[] needPolar{
		set{this.isneedPolarChanged=true;this._needPolar=value;}
		get{return this._needPolar;}
	}
	public bool hasNoCostRoundPolar(){
		return isnoCostRoundPolarChanged;
	}
	public string noCostRoundPolar{
		set{this.isnoCostRoundPolarChanged=true;this._noCostRoundPolar=value;}
		get{return this._noCostRoundPolar;}
	}
	public static void Serialize(PackOutstream packStream,SkillImpl packOb)
	{
		if(packOb==null)
		{
			packStream.WriteUint8(0);
			return ;
		}
		// Eight slots, one per field, packed in id order; for example, with cd and index set,
		// fields becomes {1,4}.
		int[] me ={0,0,0,0,0,0,0,0};
		int len = 0;
		if(packOb.hasIndex())
			me[len++]=FIELD_INDEX;
		if(packOb.hasClassId())
			me[len++]=FIELD_CLASSID;
		if(packOb.hasLevel())
			me[len++]=FIELD_LEVEL;
		if(packOb.hasCd())
			me[len++]=FIELD_CD;
		if(packOb.hasIsActive())
			me[len++]=FIELD_ISACTIVE;
		if(packOb.hasNeedRuneNum())
			me[len++]=FIELD_NEEDRUNENUM;
		if(packOb.hasNeedPolar())
			me[len++]=FIELD_NEEDPOLAR;
		if(packOb.hasNoCostRoundPolar())
			me[len++]=FIELD_NOCOSTROUNDPOLAR;
		int[] fields = new int[len];
		for(int i=0;i<len;i++)
			fields[i]=me[i];
		len=fields.Length;
		// A skill with no fields set writes only a zero count.
		if(len<1)
		{
			packStream.WriteUint8(0);
			return;
		}
		packStream.WriteUint8((uint)len);
		for(int i=0;i<len;i++)
		{
		int field = fields[i];
		packStream.WriteUint8((uint)field);
		switch(field)
		{
			case FIELD_INDEX:
				// index, cd and needRuneNum are sent as Int8. The reader casts them through SByte,
				// so what comes back always lies within -128 to 127.
				packStream.WriteInt8(packOb.index);
				break;
			case FIELD_CLASSID:
				packStream.WriteInt16(packOb.classId);
				break;
			case FIELD_LEVEL:
				packStream.WriteInt16(packOb.level);
				break;
			case FIELD_CD:
				packStream.WriteInt8(packOb.cd);
				break;
			case FIELD_ISACTIVE:
				packStream.WriteBool(packOb.isActive);
				break;
			case FIELD_NEEDRUNENUM:
				packStream.WriteInt8(packOb.needRuneNum);
				break;
			case FIELD_NEEDPOLAR:
			// Array layout is a length byte then the elements; an empty array adds a marker 1 and
			// null writes 0 then 0, which is how the reader tells null from empty.
			PolarInfoInf[] needPolar_arr = packOb.needPolar;
			if(needPolar_arr!=null)
			{
				packStream.WriteUint8((uint)needPolar_arr.Length);
				if(needPolar_arr.Length == 0)
					packStream.WriteUint8(1);
				else{
					for(int ix=0;ix<needPolar_arr.Length;ix++)
					{
						// Each polar element is written with the full FIELD_POLARINFO_ARR, so all
						// its fields go out regardless of which were set, each element carrying
						// its own count byte.
						PolarInfoImpl.Serialize(packStream,needPolar_arr[ix],PolarInfoImpl.FIELD_POLARINFO_ARR);
					}
				}
			}else{
				packStream.WriteUint8(0);
				packStream.WriteUint8(0);
			}
				break;
			case FIELD_NOCOSTROUNDPOLAR:
				packStream.WriteString(packOb.noCostRoundPolar);
				break;
			default:
				break;
		}
		}//end for
	}
	public static SkillInf Deserialize(PackInstream packStream,SkillInf recvObj){
		int len = (int)packStream.ReadUint8();
		if(len<=0)
			return recvObj;
		for(int i=0;i<len;i++)
		{
		int field = (int)packStream.ReadUint8();
		switch(field)
		{
			case FIELD_INDEX:
				recvObj.index=(SByte)packStream.ReadInt8();
				break;
			case FIELD_CLASSID:
				recvObj.classId=(Int16)packStream.ReadInt16();
				break;
			case FIELD_LEVEL:
				recvObj.level=(Int16)packStream.ReadInt16();
				break;
			case FIELD_CD:
				recvObj.cd=(SByte)packStream.ReadInt8();
				break;
			case FIELD_ISACTIVE:
				recvObj.isActive=(bool)packStream.ReadBool();
				break;
			case FIELD_NEEDRUNENUM:
				recvObj.needRuneNum=(SByte)packStream.ReadInt8();
				break;
			case FIELD_NEEDPOLAR:
			{int lenx = (int)packStream.ReadUint8();
				PolarInfoInf[] temp_arr;
			// The marker byte is consumed only when lenx is 0, since && short-circuits. So 0,0
			// yields null, 0,1 yields an empty array, and 2 followed by two polar records yields
			// two elements.
			if(lenx==0&&packStream.ReadUint8()==0)
				temp_arr = null;
			else{
				temp_arr =new PolarInfoImpl[lenx];
				for(int ix=0;ix<temp_arr.Length;ix++)
				{
					// A fresh PolarInfoImpl per slot is filled in place by
					// PolarInfoImpl.Deserialize.
					temp_arr[ix]=new PolarInfoImpl();
					PolarInfoImpl.Deserialize(packStream,temp_arr[ix]);
				}
			}
				recvObj.needPolar=temp_arr;}
				break;
			case FIELD_NOCOSTROUNDPOLAR:
				recvObj.noCostRoundPolar=(string)packStream.ReadString();
				break;
			default:
				break;
		}
		}//end for
		return recvObj;
	}
	/// <summary>
	/// Copies flagged fields only, and needPolar is copied by reference, so both objects end up
	/// sharing the same array.
	/// </summary>
	public static void Merge(SkillImpl srcOb,SkillInf mergeOb){
		if(srcOb.hasIndex())
			mergeOb.index=srcOb.index;
		if(srcOb.hasClassId())
			mergeOb.classId=srcOb.classId;
		if(srcOb.hasLevel())
			mergeOb.level=srcOb.level;
		if(srcOb.hasCd())
			mergeOb.cd=srcOb.cd;
		if(srcOb.hasIsActive())
			mergeOb.isActive=srcOb.isActive;
		if(srcOb.hasNeedRuneNum())
			mergeOb.needRuneNum=srcOb.needRuneNum;
		if(srcOb.hasNeedPolar())
			mergeOb.needPolar=srcOb.needPolar;
		if(srcOb.hasNoCostRoundPolar())
			mergeOb.noCostRoundPolar=srcOb.noCostRoundPolar;
	}

}
