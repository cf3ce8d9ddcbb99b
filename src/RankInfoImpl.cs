/*
 * Holds a ranking entry's rank, name and para, where each setter also raises a flag that its
 * has-method reports. Serialize writes the field ids the caller picks as a count byte followed by
 * id and value pairs. Deserialize reads that layout into an existing object, and Merge copies
 * across only the flagged fields.
 */
using U2D.Communication;
using System;
public class RankInfoImpl:RankInfoInf{
	public const int FIELD_RANK=1;
	public const int FIELD_NAME=2;
	public const int FIELD_PARA=3;
	private int _rank;
	/// <summary>
	/// Set by the rank setter and never cleared in this class, so hasRank stays true after any
	/// assignment, even one of 0.
	/// </summary>
	private bool isrankChanged;
	private string _name;
	private bool isnameChanged;
	private int _para;
	private bool isparaChanged;
	public RankInfoImpl(){
	}
	/// <summary>
	/// Lists every field id in wire order, so passing it to Serialize writes all three fields.
	/// </summary>
	public static int[] FIELD_RANKINFO_ARR=new int[]{FIELD_RANK,FIELD_NAME,FIELD_PARA};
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
	public bool hasPara(){
		return isparaChanged;
	}
	public int para{
		set{this.isparaChanged=true;this._para=value;}
		get{return this._para;}
	}
	public static void Serialize(PackOutstream packStream,RankInfoInf packOb,int[] fields)
	{
		if(packOb==null)
		{
			// A null object yields the same single zero byte as an empty field list, and
			// Deserialize reads that byte as nothing to set.
			packStream.WriteUint8(0);
			return ;
		}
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
			case FIELD_PARA:
				packStream.WriteInt16(packOb.para);
				break;
			default:
				break;
		}
		}//end for
	}
	/// <summary>
	/// Fills recvObj in place and returns that same object, and any field absent from the stream
	/// keeps its value. For example, the bytes 1, 3, then a 16-bit value set only para.
	/// </summary>
	public static RankInfoInf Deserialize(PackInstream packStream,RankInfoInf recvObj){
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
			case FIELD_PARA:
				recvObj.para=(Int16)packStream.ReadInt16();
				break;
			default:
				break;
		}
		}//end for
		return recvObj;
	}
	public static void Merge(RankInfoImpl srcOb,RankInfoInf mergeOb){
		if(srcOb.hasRank())
			mergeOb.rank=srcOb.rank;
		if(srcOb.hasName())
			mergeOb.name=srcOb.name;
		if(srcOb.hasPara())
			mergeOb.para=srcOb.para;
	}

}
