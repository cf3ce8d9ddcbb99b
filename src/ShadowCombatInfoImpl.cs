/*
 * Holds shadow combat state: three counters, a win list of strings, an open-box flag, item records
 * and general ids, each with a has-flag. Unlike the explicit-list serializers, Serialize picks the
 * fields itself from those flags, so only assigned fields go out, always in id order. Arrays use a
 * length byte plus a marker byte that tells null apart from empty. Item elements are nested
 * records handed to ItemImpl's own Serialize and Deserialize. Merge copies flagged fields, arrays
 * included, by reference.
 */
using U2D.Communication;
using System;
public class ShadowCombatInfoImpl:ShadowCombatInfoInf{
	public const int FIELD_CHALLENGEPOINT=1;
	public const int FIELD_LEFTREFRESHENEMY=2;
	public const int FIELD_LEFTREFRESHCHALLENGEPOINT=3;
	public const int FIELD_WINLIST=4;
	public const int FIELD_OPENBOXFLAG=5;
	public const int FIELD_ITEMS=6;
	public const int FIELD_GENERALIDS=7;
	private int _challengePoint;
	private bool ischallengePointChanged;
	private int _leftRefreshEnemy;
	private bool isleftRefreshEnemyChanged;
	private int _leftRefreshChallengePoint;
	private bool isleftRefreshChallengePointChanged;
	private string[] _winList;
	private bool iswinListChanged;
	private bool _openBoxFlag;
	private bool isopenBoxFlagChanged;
	private ItemInf[] _items;
	private bool isitemsChanged;
	private int[] _generalIds;
	private bool isgeneralIdsChanged;
	public ShadowCombatInfoImpl(){
	}
	public static int[] FIELD_SHADOWCOMBATINFO_ARR=new int[]{FIELD_CHALLENGEPOINT,FIELD_LEFTREFRESHENEMY,FIELD_LEFTREFRESHCHALLENGEPOINT,FIELD_WINLIST,FIELD_OPENBOXFLAG,FIELD_ITEMS,FIELD_GENERALIDS};
	public bool hasChallengePoint(){
		return ischallengePointChanged;
	}
	public int challengePoint{
		set{this.ischallengePointChanged=true;this._challengePoint=value;}
		get{return this._challengePoint;}
	}
	public bool hasLeftRefreshEnemy(){
		return isleftRefreshEnemyChanged;
	}
	public int leftRefreshEnemy{
		set{this.isleftRefreshEnemyChanged=true;this._leftRefreshEnemy=value;}
		get{return this._leftRefreshEnemy;}
	}
	public bool hasLeftRefreshChallengePoint(){
		return isleftRefreshChallengePointChanged;
	}
	public int leftRefreshChallengePoint{
		set{this.isleftRefreshChallengePointChanged=true;this._leftRefreshChallengePoint=value;}
		get{return this._leftRefreshChallengePoint;}
	}
	public bool hasWinList(){
		return iswinListChanged;
	}
	public string[] winList{
		set{this.iswinListChanged=true;this._winList=value;}
		get{return this._winList;}
	}
	public bool hasOpenBoxFlag(){
		return isopenBoxFlagChanged;
	}
	public bool openBoxFlag{
		set{this.isopenBoxFlagChanged=true;this._openBoxFlag=value;}
		get{return this._openBoxFlag;}
	}
	public bool hasItems(){
		return isitemsChanged;
	}
	public ItemInf[] items{
		set{this.isitemsChanged=true;this._items=value;}
		get{return this._items;}
	}
	public bool hasGeneralIds(){
		return isgeneralIdsChanged;
	}
	public int[] generalIds{
		set{this.isgeneralIdsChanged=true;this._generalIds=value;}
		get{return this._generalIds;}
	}
	public static void Serialize(PackOutstream packStream,ShadowCombatInfoImpl packOb)
	{
		if(packOb==null)
		{
			packStream.WriteUint8(0);
			return ;
		}
		// One slot per field, filled in declared order whatever order the setters ran in. For
		// example, if only items and challengePoint are set, me becomes {1,6,0,0,0,0,0}, len is 2,
		// and fields is {1,6}.
		int[] me ={0,0,0,0,0,0,0};
		int len = 0;
		if(packOb.hasChallengePoint())
			me[len++]=FIELD_CHALLENGEPOINT;
		if(packOb.hasLeftRefreshEnemy())
			me[len++]=FIELD_LEFTREFRESHENEMY;
		if(packOb.hasLeftRefreshChallengePoint())
			me[len++]=FIELD_LEFTREFRESHCHALLENGEPOINT;
		if(packOb.hasWinList())
			me[len++]=FIELD_WINLIST;
		if(packOb.hasOpenBoxFlag())
			me[len++]=FIELD_OPENBOXFLAG;
		if(packOb.hasItems())
			me[len++]=FIELD_ITEMS;
		if(packOb.hasGeneralIds())
			me[len++]=FIELD_GENERALIDS;
		int[] fields = new int[len];
		for(int i=0;i<len;i++)
			fields[i]=me[i];
		// Zero set fields means only a zero count byte is written.
		len=fields.Length;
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
			case FIELD_CHALLENGEPOINT:
				// challengePoint travels as Int16, while both refresh counters travel as Int32.
				packStream.WriteInt16(packOb.challengePoint);
				break;
			case FIELD_LEFTREFRESHENEMY:
				packStream.WriteInt32(packOb.leftRefreshEnemy);
				break;
			case FIELD_LEFTREFRESHCHALLENGEPOINT:
				packStream.WriteInt32(packOb.leftRefreshChallengePoint);
				break;
			case FIELD_WINLIST:
			// Array layout is a length byte then the elements; an empty array writes length 0 plus
			// a marker 1, and null writes 0 then 0, so the reader can tell the two apart.
			string[] winList_arr = packOb.winList;
			if(winList_arr!=null)
			{
				packStream.WriteUint8((uint)winList_arr.Length);
				if(winList_arr.Length == 0)
					packStream.WriteUint8(1);
				else{
					for(int ix=0;ix<winList_arr.Length;ix++)
					{
						packStream.WriteString(winList_arr[ix]);
					}
				}
			}else{
				packStream.WriteUint8(0);
				packStream.WriteUint8(0);
			}
				break;
			case FIELD_OPENBOXFLAG:
				packStream.WriteBool(packOb.openBoxFlag);
				break;
			case FIELD_ITEMS:
			ItemInf[] items_arr = packOb.items;
			if(items_arr!=null)
			{
				packStream.WriteUint8((uint)items_arr.Length);
				if(items_arr.Length == 0)
					packStream.WriteUint8(1);
				else{
					for(int ix=0;ix<items_arr.Length;ix++)
					{
						// Each element is cast to ItemImpl and writes its own count byte and
						// flagged fields, nested inside this record's stream.
						ItemImpl.Serialize(packStream,(ItemImpl)items_arr[ix]);
					}
				}
			}else{
				packStream.WriteUint8(0);
				packStream.WriteUint8(0);
			}
				break;
			case FIELD_GENERALIDS:
			int[] generalIds_arr = packOb.generalIds;
			if(generalIds_arr!=null)
			{
				packStream.WriteUint8((uint)generalIds_arr.Length);
				if(generalIds_arr.Length == 0)
					packStream.WriteUint8(1);
				else{
					for(int ix=0;ix<generalIds_arr.Length;ix++)
					{
						packStream.WriteInt32(generalIds_arr[ix]);
					}
				}
			}else{
				packStream.WriteUint8(0);
				packStream.WriteUint8(0);
			}
				break;
			default:
				break;
		}
		}//end for
	}
	public static ShadowCombatInfoInf Deserialize(PackInstream packStream,ShadowCombatInfoInf recvObj){
		int len = (int)packStream.ReadUint8();
		if(len<=0)
			return recvObj;
		for(int i=0;i<len;i++)
		{
		int field = (int)packStream.ReadUint8();
		switch(field)
		{
			case FIELD_CHALLENGEPOINT:
				recvObj.challengePoint=(Int16)packStream.ReadInt16();
				break;
			case FIELD_LEFTREFRESHENEMY:
				recvObj.leftRefreshEnemy=(Int32)packStream.ReadInt32();
				break;
			case FIELD_LEFTREFRESHCHALLENGEPOINT:
				recvObj.leftRefreshChallengePoint=(Int32)packStream.ReadInt32();
				break;
			case FIELD_WINLIST:
			{int lenx = (int)packStream.ReadUint8();
				string[] temp_arr;
			if(lenx==0&&packStream.ReadUint8()==0)
				temp_arr = null;
			else{
				temp_arr =new string[lenx];
				for(int ix=0;ix<temp_arr.Length;ix++)
				{
					temp_arr[ix]=(string)packStream.ReadString();
				}
			}
				recvObj.winList=temp_arr;}
				break;
			case FIELD_OPENBOXFLAG:
				recvObj.openBoxFlag=(bool)packStream.ReadBool();
				break;
			case FIELD_ITEMS:
			{int lenx = (int)packStream.ReadUint8();
				ItemInf[] temp_arr;
			if(lenx==0&&packStream.ReadUint8()==0)
				temp_arr = null;
			else{
				temp_arr =new ItemImpl[lenx];
				for(int ix=0;ix<temp_arr.Length;ix++)
				{
					// Each slot gets a fresh ItemImpl that ItemImpl.Deserialize fills from the
					// stream, so the array holds ItemImpl instances.
					temp_arr[ix]=new ItemImpl();
					ItemImpl.Deserialize(packStream,(ItemImpl)temp_arr[ix]);
				}
			}
				recvObj.items=temp_arr;}
				break;
			case FIELD_GENERALIDS:
			{int lenx = (int)packStream.ReadUint8();
				int[] temp_arr;
			if(lenx==0&&packStream.ReadUint8()==0)
				temp_arr = null;
			else{
				temp_arr =new int[lenx];
				for(int ix=0;ix<temp_arr.Length;ix++)
				{
					temp_arr[ix]=(int)packStream.ReadInt32();
				}
			}
				recvObj.generalIds=temp_arr;}
				break;
			default:
				break;
		}
		}//end for
		return recvObj;
	}
	/// <summary>
	/// Arrays are assigned, not copied, so after a merge both objects share the same array
	/// instance.
	/// </summary>
	public static void Merge(ShadowCombatInfoImpl srcOb,ShadowCombatInfoInf mergeOb){
		if(srcOb.hasChallengePoint())
			mergeOb.challengePoint=srcOb.challengePoint;
		if(srcOb.hasLeftRefreshEnemy())
			mergeOb.leftRefreshEnemy=srcOb.leftRefreshEnemy;
		if(srcOb.hasLeftRefreshChallengePoint())
			mergeOb.leftRefreshChallengePoint=srcOb.leftRefreshChallengePoint;
		if(srcOb.hasWinList())
			mergeOb.winList=srcOb.winList;
		if(srcOb.hasOpenBoxFlag())
			mergeOb.openBoxFlag=srcOb.openBoxFlag;
		if(srcOb.hasItems())
			mergeOb.items=srcOb.items;
		if(srcOb.hasGeneralIds())
			mergeOb.generalIds=srcOb.generalIds;
	}

}
