/*Auto Generate. Do not Edit!!!*/

using U2D.Communication;

public class PassiveSkillImpl: PassiveSkillInf
{
	public const int FIELD_INDEX = 1;
	public const int FIELD_CLASSID = 2;
	public const int FIELD_ACTIVE = 3;
	
   	public static int[] FIELD_PASSIVESKILL_ARR = new int[] {
		FIELD_INDEX,
		FIELD_CLASSID,
		FIELD_ACTIVE,
    };

	private int _index;
	private bool isindexChanged;

	public bool hasIndex()
	{
	    return isindexChanged;
	}
	
	public int index
	{
		get{ return _index;}
	 	set 
	 	{	
	 		isindexChanged = true;
	   		_index = value;
	   	}
	}
	
	private int _classId;
	private bool isclassIdChanged;

	public bool hasClassId()
	{
	    return isclassIdChanged;
	}
	
	public int classId
	{
		get{ return _classId;}
	 	set 
	 	{	
	 		isclassIdChanged = true;
	   		_classId = value;
	   	}
	}
	
	private bool _active;
	private bool isactiveChanged;

	public bool hasActive()
	{
	    return isactiveChanged;
	}
	
	public bool active
	{
		get{ return _active;}
	 	set 
	 	{	
	 		isactiveChanged = true;
	   		_active = value;
	   	}
	}
	
	public static void Serialize(PackOutstream packStream, PassiveSkillImpl packOb)
   	{
   		if (packOb == null)
   		{
   			packStream.WriteUint8(0);
   			return;
   		}
		int[] udArr = new int[FIELD_PASSIVESKILL_ARR.Length];
		int udCount = 0;
		if (packOb.hasIndex())
		{
			udArr[udCount++] = FIELD_INDEX;
		}
		if (packOb.hasClassId())
		{
			udArr[udCount++] = FIELD_CLASSID;
		}
		if (packOb.hasActive())
		{
			udArr[udCount++] = FIELD_ACTIVE;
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
				case FIELD_INDEX:
					packStream.WriteInt16(packOb.index);
					break;
				case FIELD_CLASSID:
					packStream.WriteInt16(packOb.classId);
					break;
				case FIELD_ACTIVE:
					packStream.WriteBool(packOb.active);
					break;
			}
		}
   	}
    
	public static PassiveSkillInf Deserialize(PackInstream packStream, PassiveSkillInf recvObj)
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
				case FIELD_INDEX:
					recvObj.index = packStream.ReadInt16();
					break;
				case FIELD_CLASSID:
					recvObj.classId = packStream.ReadInt16();
					break;
				case FIELD_ACTIVE:
					recvObj.active = packStream.ReadBool();
					break;
			}
		}
	    return recvObj;
	}
	
	public static void Merge(PassiveSkillImpl srcOb, PassiveSkillInf mergeOb)
	{
		if (srcOb.hasIndex())
		{
			mergeOb.index = srcOb.index;
		}
		if (srcOb.hasClassId())
		{
			mergeOb.classId = srcOb.classId;
		}
		if (srcOb.hasActive())
		{
			mergeOb.active = srcOb.active;
		}
	}
}
