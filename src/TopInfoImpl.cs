/*
 * Holds a leaderboard row's rank, name and zhanGong, where each setter raises a has-flag.
 * Serialize writes a caller-chosen list of field ids as a count byte followed by id and value
 * pairs. Deserialize assigns what it reads into a supplied object, and Merge copies only flagged
 * fields.
 */
using U2D.Communication;
using System;
public class TopInfoImpl:TopInfoInf{
	public const int FIELD_RANK=1;
	public const int FIELD_NAME=2;
	public const int FIELD_ZHANGONG=3;
	private int _rank;
	private bool isrankChanged;
	private string _name;
	private bool isnameChanged;
	private int _zhanGong;
	private bool iszhanGongChanged;
	public TopInfoImpl(){
	}
	/// <summary>
	/// Lists all three ids in wire order, so passing it to Serialize writes a complete row.
	/// </summary>
	public static int[] FIELD_TOPINFO_ARR=new int[]{FIELD_RANK,FIELD_NAME,FIELD_ZHANGONG};
	public bool hasRank(){
		return isrankChanged;
	}
	public int rank{
		set{this.isrankChanged=true;this._rank=value;}
		get{return this._rank;}
	}
	public bool hasName(){
		return isnameChanged;
	}
	public string name{
		set{this.isnameChanged=true;this._name=value;}
		get{return this._name;}
	}
	public bool hasZhanGong(){
		return iszhanGongChanged;
	}
	public int zhanGong{
		set{this.iszhanGongChanged=true;this._zhanGong=value;}
		get{return this._zhanGong;}
	}
	public static void Serialize(PackOutstream packStream,TopInfoInf packOb,int[] fields)
	{
		if(packOb==null)
		{
			packStream.WriteUint8(0);
			return ;
		}
		// fields must not be null because its Length is read before anything else is written.
		int len = fields.Length;
		// An empty field list becomes a single zero count byte.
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
			case FIELD_RANK:
				packStream.WriteInt16(packOb.rank);
				break;
			case FIELD_NAME:
				packStream.WriteString(packOb.name);
				break;
			case FIELD_ZHANGONG:
				// rank goes out as Int16, but zhanGong uses the full Int32 width.
				packStream.WriteInt32(packOb.zhanGong);
				break;
			default:
				break;
		}
		}//end for
	}
	/// <summary>
	/// Returns recvObj itself; with a zero count byte it returns the object unchanged.
	/// </summary>
	public static TopInfoInf Deserialize(PackInstream packStream,TopInfoInf recvObj){
		int len = (int)packStream.ReadUint8();
		if(len<=0)
			return recvObj;
		for(int i=0;i<len;i++)
		{
		int field = (int)packStream.ReadUint8();
		switch(field)
		{
			case FIELD_RANK:
				recvObj.rank=(Int16)packStream.ReadInt16();
				break;
			case FIELD_NAME:
				recvObj.name=(string)packStream.ReadString();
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
	public static void Merge(TopInfoImpl srcOb,TopInfoInf mergeOb){
		if(srcOb.hasRank())
			mergeOb.rank=srcOb.rank;
		if(srcOb.hasName())
			mergeOb.name=srcOb.name;
		if(srcOb.hasZhanGong())
			mergeOb.zhanGong=srcOb.zhanGong;
	}

}
