/*
 * Holds one shadow opponent's gid, level, icon, name, win flag, iid and zhanGong, where each
 * setter raises a has-flag. Serialize builds its field list from those flags, so only assigned
 * fields are sent, in id order 1 to 7. It writes them as a count byte followed by id and value
 * pairs. Deserialize assigns each id it reads into a supplied object, and Merge copies only
 * flagged fields onto another object.
 */
using U2D.Communication;
using System;
public class ShadowInfoImpl:ShadowInfoInf{
	public const int FIELD_GID=1;
	public const int FIELD_LEVEL=2;
	public const int FIELD_ICON=3;
	public const int FIELD_NAME=4;
	public const int FIELD_WINFLAG=5;
	public const int FIELD_IID=6;
	public const int FIELD_ZHANGONG=7;
	private string _gid;
	private bool isgidChanged;
	private int _level;
	private bool islevelChanged;
	private string _icon;
	private bool isiconChanged;
	private string _name;
	private bool isnameChanged;
	private bool _winFlag;
	private bool iswinFlagChanged;
	private string _iid;
	private bool isiidChanged;
	private int _zhanGong;
	private bool iszhanGongChanged;
	public ShadowInfoImpl(){
	}
	/// <summary>
	/// Lists all seven ids in wire order; Serialize here takes no field list, so it builds its own
	/// from the has-flags.
	/// </summary>
	public static int[] FIELD_SHADOWINFO_ARR=new int[]{FIELD_GID,FIELD_LEVEL,FIELD_ICON,FIELD_NAME,FIELD_WINFLAG,FIELD_IID,FIELD_ZHANGONG};
	public bool hasGid(){
		return isgidChanged;
	}
	public string gid{
		set{this.isgidChanged=true;this._gid=value;}
		get{return this._gid;}
	}
	public bool hasLevel(){
		return islevelChanged;
	}
	public int level{
		set{this.islevelChanged=true;this._level=value;}
		get{return this._level;}
	}
	public bool hasIcon(){
		return isiconChanged;
	}
	public string icon{
		set{this.isiconChanged=true;this._icon=value;}
		get{return this._icon;}
	}
	public bool hasName(){
		return isnameChanged;
	}
	public string name{
		set{this.isnameChanged=true;this._name=value;}
		get{return this._name;}
	}
	public bool hasWinFlag(){
		return iswinFlagChanged;
	}
	public bool winFlag{
		set{this.iswinFlagChanged=true;this._winFlag=value;}
		get{return this._winFlag;}
	}
	public bool hasIid(){
		return isiidChanged;
	}
	public string iid{
		set{this.isiidChanged=true;this._iid=value;}
		get{return this._iid;}
	}
	public bool hasZhanGong(){
		return iszhanGongChanged;
	}
	public int zhanGong{
		set{this.iszhanGongChanged=true;this._zhanGong=value;}
		get{return this._zhanGong;}
	}
	public static void Serialize(PackOutstream packStream,ShadowInfoImpl packOb)
	{
		if(packOb==null)
		{
			packStream.WriteUint8(0);
			return ;
		}
		// Seven slots, one per field. Flagged ids are packed to the front, then copied into an
		// array of exactly len entries. For example, with name and level set, fields becomes
		// {2,4}, since level has the lower id.
		int[] me ={0,0,0,0,0,0,0};
		int len = 0;
		if(packOb.hasGid())
			me[len++]=FIELD_GID;
		if(packOb.hasLevel())
			me[len++]=FIELD_LEVEL;
		if(packOb.hasIcon())
			me[len++]=FIELD_ICON;
		if(packOb.hasName())
			me[len++]=FIELD_NAME;
		if(packOb.hasWinFlag())
			me[len++]=FIELD_WINFLAG;
		if(packOb.hasIid())
			me[len++]=FIELD_IID;
		if(packOb.hasZhanGong())
			me[len++]=FIELD_ZHANGONG;
		int[] fields = new int[len];
		for(int i=0;i<len;i++)
			fields[i]=me[i];
		len=fields.Length;
		// Nothing set means only a zero count byte is written for the reader.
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
			case FIELD_GID:
				packStream.WriteString(packOb.gid);
				break;
			case FIELD_LEVEL:
				// level is sent as Int16 and read back through an Int16 cast, while zhanGong uses
				// the full Int32.
				packStream.WriteInt16(packOb.level);
				break;
			case FIELD_ICON:
				packStream.WriteString(packOb.icon);
				break;
			case FIELD_NAME:
				packStream.WriteString(packOb.name);
				break;
			case FIELD_WINFLAG:
				// winFlag is the only boolean here; the four string fields all go through
				// WriteString.
				packStream.WriteBool(packOb.winFlag);
				break;
			case FIELD_IID:
				packStream.WriteString(packOb.iid);
				break;
			case FIELD_ZHANGONG:
				packStream.WriteInt32(packOb.zhanGong);
				break;
			default:
				break;
		}
		}//end for
	}
	/// <summary>
	/// Reads a count byte, then one id and its value per entry, assigning through recvObj's
	/// setters. It returns the same object, and fields absent from the stream keep their values.
	/// </summary>
	public static ShadowInfoInf Deserialize(PackInstream packStream,ShadowInfoInf recvObj){
		int len = (int)packStream.ReadUint8();
		if(len<=0)
			return recvObj;
		for(int i=0;i<len;i++)
		{
		int field = (int)packStream.ReadUint8();
		switch(field)
		{
			case FIELD_GID:
				recvObj.gid=(string)packStream.ReadString();
				break;
			case FIELD_LEVEL:
				recvObj.level=(Int16)packStream.ReadInt16();
				break;
			case FIELD_ICON:
				recvObj.icon=(string)packStream.ReadString();
				break;
			case FIELD_NAME:
				recvObj.name=(string)packStream.ReadString();
				break;
			case FIELD_WINFLAG:
				recvObj.winFlag=(bool)packStream.ReadBool();
				break;
			case FIELD_IID:
				recvObj.iid=(string)packStream.ReadString();
				break;
			case FIELD_ZHANGONG:
				recvObj.zhanGong=(Int32)packStream.ReadInt32();
				break;
			default:
				break;
		}
		}//end for
		return recvObj;
	}
	/// <summary>
	/// Only fields flagged on srcOb are copied, so mergeOb keeps its own value for anything srcOb
	/// never set.
	/// </summary>
	public static void Merge(ShadowInfoImpl srcOb,ShadowInfoInf mergeOb){
		if(srcOb.hasGid())
			mergeOb.gid=srcOb.gid;
		if(srcOb.hasLevel())
			mergeOb.level=srcOb.level;
		if(srcOb.hasIcon())
			mergeOb.icon=srcOb.icon;
		if(srcOb.hasName())
			mergeOb.name=srcOb.name;
		if(srcOb.hasWinFlag())
			mergeOb.winFlag=srcOb.winFlag;
		if(srcOb.hasIid())
			mergeOb.iid=srcOb.iid;
		if(srcOb.hasZhanGong())
			mergeOb.zhanGong=srcOb.zhanGong;
	}

}
