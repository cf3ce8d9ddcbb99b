/*Auto Generate. Do not Edit!!!*/

using U2D.Communication;

public class MiBaoImpl: MiBaoInf
{
	public const int FIELD_TYPE = 1;
	public const int FIELD_LEVEL = 2;
	public const int FIELD_DEFENSE = 3;
	public const int FIELD_COMPOSELEFTTIME = 4;
	public const int FIELD_ISCOMPOSING = 5;
	public const int FIELD_ISWAITGET = 6;
	public const int FIELD_ISCANCOMPOSE = 7;
	
   	public static int[] FIELD_MIBAO_ARR = new int[] {
		FIELD_TYPE,
		FIELD_LEVEL,
		FIELD_DEFENSE,
		FIELD_COMPOSELEFTTIME,
		FIELD_ISCOMPOSING,
		FIELD_ISWAITGET,
		FIELD_ISCANCOMPOSE,
    };

	private int _type;
	private bool istypeChanged;

	public bool hasType()
	{
	    return istypeChanged;
	}
	
	public int type
	{
		get{ return _type;}
	 	set 
	 	{	
	 		istypeChanged = true;
	   		_type = value;
	   	}
	}
	
	private int _level;
	private bool islevelChanged;

	public bool hasLevel()
	{
	    return islevelChanged;
	}
	
	public int level
	{
		get{ return _level;}
	 	set 
	 	{	
	 		islevelChanged = true;
	   		_level = value;
	   	}
	}
	
	private int _defense;
	private bool isdefenseChanged;

	public bool hasDefense()
	{
	    return isdefenseChanged;
	}
	
	public int defense
	{
		get{ return _defense;}
	 	set 
	 	{	
	 		isdefenseChanged = true;
	   		_defense = value;
	   	}
	}
	
	private int _composeLeftTime;
	private bool iscomposeLeftTimeChanged;

	public bool hasComposeLeftTime()
	{
	    return iscomposeLeftTimeChanged;
	}
	
	public int composeLeftTime
	{
		get{ return _composeLeftTime;}
	 	set 
	 	{	
	 		iscomposeLeftTimeChanged = true;
	   		_composeLeftTime = value;
	   	}
	}
	
	private bool _isComposing;
	private bool isisComposingChanged;

	public bool hasIsComposing()
	{
	    return isisComposingChanged;
	}
	
	public bool isComposing
	{
		get{ return _isComposing;}
	 	set 
	 	{	
	 		isisComposingChanged = true;
	   		_isComposing = value;
	   	}
	}
	
	private bool _isWaitGet;
	private bool isisWaitGetChanged;

	public bool hasIsWaitGet()
	{
	    return isisWaitGetChanged;
	}
	
	public bool isWaitGet
	{
		get{ return _isWaitGet;}
	 	set 
	 	{	
	 		isisWaitGetChanged = true;
	   		_isWaitGet = value;
	   	}
	}
	
	private bool _isCanCompose;
	private bool isisCanComposeChanged;

	public bool hasIsCanCompose()
	{
	    return isisCanComposeChanged;
	}
	
	public bool isCanCompose
	{
		get{ return _isCanCompose;}
	 	set 
	 	{	
	 		isisCanComposeChanged = true;
	   		_isCanCompose = value;
	   	}
	}
	
	public static void Serialize(PackOutstream packStream, MiBaoImpl packOb)
   	{
   		if (packOb == null)
   		{
   			packStream.WriteUint8(0);
   			return;
   		}
		int[] udArr = new int[FIELD_MIBAO_ARR.Length];
		int udCount = 0;
		if (packOb.hasType())
		{
			udArr[udCount++] = FIELD_TYPE;
		}
		if (packOb.hasLevel())
		{
			udArr[udCount++] = FIELD_LEVEL;
		}
		if (packOb.hasDefense())
		{
			udArr[udCount++] = FIELD_DEFENSE;
		}
		if (packOb.hasComposeLeftTime())
		{
			udArr[udCount++] = FIELD_COMPOSELEFTTIME;
		}
		if (packOb.hasIsComposing())
		{
			udArr[udCount++] = FIELD_ISCOMPOSING;
		}
		if (packOb.hasIsWaitGet())
		{
			udArr[udCount++] = FIELD_ISWAITGET;
		}
		if (packOb.hasIsCanCompose())
		{
			udArr[udCount++] = FIELD_ISCANCOMPOSE;
		}
		int[] data = new int[udCount];
		for (int i = 0 ; i < udCount; i++)
		{
			data[i] = udArr[i];
		}
		int size = data.Length;
		if (size < 1)
		{
			packStream.WriteUint8(0);
			return;
		}
		packStream.WriteUint8((uint)size);
		
		for (int i = 0; i < size; i++)
		{
			int pos = data[i];
			packStream.WriteUint8((uint)pos);
			switch(pos)
			{
				case FIELD_TYPE:
					packStream.WriteInt8(packOb.type);
					break;
				case FIELD_LEVEL:
					packStream.WriteInt16(packOb.level);
					break;
				case FIELD_DEFENSE:
					packStream.WriteInt16(packOb.defense);
					break;
				case FIELD_COMPOSELEFTTIME:
					packStream.WriteInt32(packOb.composeLeftTime);
					break;
				case FIELD_ISCOMPOSING:
					packStream.WriteBool(packOb.isComposing);
					break;
				case FIELD_ISWAITGET:
					packStream.WriteBool(packOb.isWaitGet);
					break;
				case FIELD_ISCANCOMPOSE:
					packStream.WriteBool(packOb.isCanCompose);
					break;
			}
		}
   	}
    
	public static MiBaoInf Deserialize(PackInstream packStream, MiBaoInf recvObj)
	{
		int size = (int)packStream.ReadUint8();
		if (size <= 0)
		{
		    return recvObj;		
		}
		
		for(int i = 0; i < size; i++)
		{
    		int pos = (int)packStream.ReadUint8();
			switch(pos)
			{
				case FIELD_TYPE:
					recvObj.type = packStream.ReadInt8();
					break;
				case FIELD_LEVEL:
					recvObj.level = packStream.ReadInt16();
					break;
				case FIELD_DEFENSE:
					recvObj.defense = packStream.ReadInt16();
					break;
				case FIELD_COMPOSELEFTTIME:
					recvObj.composeLeftTime = packStream.ReadInt32();
					break;
				case FIELD_ISCOMPOSING:
					recvObj.isComposing = packStream.ReadBool();
					break;
				case FIELD_ISWAITGET:
					recvObj.isWaitGet = packStream.ReadBool();
					break;
				case FIELD_ISCANCOMPOSE:
					recvObj.isCanCompose = packStream.ReadBool();
					break;
			}
		}
	    return recvObj;
	}
	
	public static void Merge(MiBaoImpl srcOb, MiBaoInf mergeOb)
	{
		if (srcOb.hasType())
		{
			mergeOb.type = srcOb.type;
		}
		if (srcOb.hasLevel())
		{
			mergeOb.level = srcOb.level;
		}
		if (srcOb.hasDefense())
		{
			mergeOb.defense = srcOb.defense;
		}
		if (srcOb.hasComposeLeftTime())
		{
			mergeOb.composeLeftTime = srcOb.composeLeftTime;
		}
		if (srcOb.hasIsComposing())
		{
			mergeOb.isComposing = srcOb.isComposing;
		}
		if (srcOb.hasIsWaitGet())
		{
			mergeOb.isWaitGet = srcOb.isWaitGet;
		}
		if (srcOb.hasIsCanCompose())
		{
			mergeOb.isCanCompose = srcOb.isCanCompose;
		}
	}
}
