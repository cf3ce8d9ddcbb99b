/*
 * Holds a sentry's leftTime, classId, catchRate and countRatio, where each setter also raises a
 * has-flag. Serialize writes a caller-chosen list of field ids as a count byte followed by id and
 * value pairs. Deserialize assigns whatever ids it meets into a given object, and Merge copies
 * only flagged fields from one object to another.
 */
using U2D.Communication;
using System;
public class SentryImpl:SentryInf{
	public const int FIELD_LEFTTIME=1;
	public const int FIELD_CLASSID=2;
	public const int FIELD_CATCHRATE=3;
	public const int FIELD_COUNTRATIO=4;
	private Int64 _leftTime;
	private bool isleftTimeChanged;
	private int _classId;
	private bool isclassIdChanged;
	private int _catchRate;
	private bool iscatchRateChanged;
	private int _countRatio;
	private bool iscountRatioChanged;
	public SentryImpl(){
	}
	/// <summary>
	/// Lists every field id in wire order, so passing it to Serialize sends all four values.
	/// </summary>
	public static int[] FIELD_SENTRY_ARR=new int[]{FIELD_LEFTTIME,FIELD_CLASSID,FIELD_CATCHRATE,FIELD_COUNTRATIO};
	public bool hasLeftTime(){
		return isleftTimeChanged;
	}
	public long leftTime{
		set{this.isleftTimeChanged=true;this._leftTime=value;}
		get{return this._leftTime;}
	}
	public bool hasClassId(){
		return isclassIdChanged;
	}
	public int classId{
		set{this.isclassIdChanged=true;this._classId=value;}
		get{return this._classId;}
	}
	public bool hasCatchRate(){
		return iscatchRateChanged;
	}
	public int catchRate{
		set{this.iscatchRateChanged=true;this._catchRate=value;}
		get{return this._catchRate;}
	}
	public bool hasCountRatio(){
		return iscountRatioChanged;
	}
	public int countRatio{
		set{this.iscountRatioChanged=true;this._countRatio=value;}
		get{return this._countRatio;}
	}
	/// <summary>
	/// fields must not be null because its Length is read first. A repeated id is written twice,
	/// and Deserialize then assigns it twice, so the last value wins.
	/// </summary>
	public static void Serialize(PackOutstream packStream,SentryInf packOb,int[] fields)
	{
		if(packOb==null)
		{
			packStream.WriteUint8(0);
			return ;
		}
		int len = fields.Length;
		// With no fields requested only a zero count byte is written.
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
			case FIELD_LEFTTIME:
				// leftTime is the only 64-bit value here; the other three ints are written as
				// Int16, and the reader casts them back through Int16.
				packStream.WriteInt64(packOb.leftTime);
				break;
			case FIELD_CLASSID:
				packStream.WriteInt16(packOb.classId);
				break;
			case FIELD_CATCHRATE:
				packStream.WriteInt16(packOb.catchRate);
				break;
			case FIELD_COUNTRATIO:
				packStream.WriteInt16(packOb.countRatio);
				break;
			default:
				break;
		}
		}//end for
	}
	/// <summary>
	/// Reads a count byte, then one id and its value per entry. It returns recvObj itself, and any
	/// field not in the stream is left as it was.
	/// </summary>
	public static SentryInf Deserialize(PackInstream packStream,SentryInf recvObj){
		int len = (int)packStream.ReadUint8();
		if(len<=0)
			return recvObj;
		for(int i=0;i<len;i++)
		{
		int field = (int)packStream.ReadUint8();
		switch(field)
		{
			case FIELD_LEFTTIME:
				recvObj.leftTime=(Int64)packStream.ReadInt64();
				break;
			case FIELD_CLASSID:
				recvObj.classId=(Int16)packStream.ReadInt16();
				break;
			case FIELD_CATCHRATE:
				recvObj.catchRate=(Int16)packStream.ReadInt16();
				break;
			case FIELD_COUNTRATIO:
				recvObj.countRatio=(Int16)packStream.ReadInt16();
				break;
			default:
				break;
		}
		}//end for
		return recvObj;
	}
	/// <summary>
	/// Skips source fields that were never assigned, so their default values never overwrite
	/// mergeOb.
	/// </summary>
	public static void Merge(SentryImpl srcOb,SentryInf mergeOb){
		if(srcOb.hasLeftTime())
			mergeOb.leftTime=srcOb.leftTime;
		if(srcOb.hasClassId())
			mergeOb.classId=srcOb.classId;
		if(srcOb.hasCatchRate())
			mergeOb.catchRate=srcOb.catchRate;
		if(srcOb.hasCountRatio())
			mergeOb.countRatio=srcOb.countRatio;
	}

}
