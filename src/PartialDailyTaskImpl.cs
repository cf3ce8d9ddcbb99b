/*Auto Generate. Do not Edit!!!*/

using U2D.Communication;

public class PartialDailyTaskImpl: PartialDailyTaskInf
{
	public const int FIELD_TASKINDEX = 1;
	public const int FIELD_TASKSTAR = 2;
	public const int FIELD_JUNLING = 3;
	public const int FIELD_RECEIVETIME = 4;
	public const int FIELD_TASKBONUS = 5;
	public const int FIELD_MAXTIMES = 6;
	public const int FIELD_CURTIMES = 7;
	public const int FIELD_TASKDESC = 8;
	public const int FIELD_ISEND = 9;
	public const int FIELD_TASKNAME = 10;
	
   	public static int[] FIELD_PARTIALDAILYTASK_ARR = new int[] {
		FIELD_TASKINDEX,
		FIELD_TASKSTAR,
		FIELD_JUNLING,
		FIELD_RECEIVETIME,
		FIELD_TASKBONUS,
		FIELD_MAXTIMES,
		FIELD_CURTIMES,
		FIELD_TASKDESC,
		FIELD_ISEND,
		FIELD_TASKNAME,
    };

	private int _taskIndex;
	private bool istaskIndexChanged;

	public bool hasTaskIndex()
	{
	    return istaskIndexChanged;
	}
	
	public int taskIndex
	{
		get{ return _taskIndex;}
	 	set 
	 	{	
	 		istaskIndexChanged = true;
	   		_taskIndex = value;
	   	}
	}
	
	private int _taskStar;
	private bool istaskStarChanged;

	public bool hasTaskStar()
	{
	    return istaskStarChanged;
	}
	
	public int taskStar
	{
		get{ return _taskStar;}
	 	set 
	 	{	
	 		istaskStarChanged = true;
	   		_taskStar = value;
	   	}
	}
	
	private int _junLing;
	private bool isjunLingChanged;

	public bool hasJunLing()
	{
	    return isjunLingChanged;
	}
	
	public int junLing
	{
		get{ return _junLing;}
	 	set 
	 	{	
	 		isjunLingChanged = true;
	   		_junLing = value;
	   	}
	}
	
	private long _receiveTime;
	private bool isreceiveTimeChanged;

	public bool hasReceiveTime()
	{
	    return isreceiveTimeChanged;
	}
	
	public long receiveTime
	{
		get{ return _receiveTime;}
	 	set 
	 	{	
	 		isreceiveTimeChanged = true;
	   		_receiveTime = value;
	   	}
	}
	
	private string _taskBonus;
	private bool istaskBonusChanged;

	public bool hasTaskBonus()
	{
	    return istaskBonusChanged;
	}
	
	public string taskBonus
	{
		get{ return _taskBonus;}
	 	set 
	 	{	
	 		istaskBonusChanged = true;
	   		_taskBonus = value;
	   	}
	}
	
	private int _maxTimes;
	private bool ismaxTimesChanged;

	public bool hasMaxTimes()
	{
	    return ismaxTimesChanged;
	}
	
	public int maxTimes
	{
		get{ return _maxTimes;}
	 	set 
	 	{	
	 		ismaxTimesChanged = true;
	   		_maxTimes = value;
	   	}
	}
	
	private int _curTimes;
	private bool iscurTimesChanged;

	public bool hasCurTimes()
	{
	    return iscurTimesChanged;
	}
	
	public int curTimes
	{
		get{ return _curTimes;}
	 	set 
	 	{	
	 		iscurTimesChanged = true;
	   		_curTimes = value;
	   	}
	}
	
	private string _taskDesc;
	private bool istaskDescChanged;

	public bool hasTaskDesc()
	{
	    return istaskDescChanged;
	}
	
	public string taskDesc
	{
		get{ return _taskDesc;}
	 	set 
	 	{	
	 		istaskDescChanged = true;
	   		_taskDesc = value;
	   	}
	}
	
	private int _isEnd;
	private bool isisEndChanged;

	public bool hasIsEnd()
	{
	    return isisEndChanged;
	}
	
	public int isEnd
	{
		get{ return _isEnd;}
	 	set 
	 	{	
	 		isisEndChanged = true;
	   		_isEnd = value;
	   	}
	}
	
	private string _taskName;
	private bool istaskNameChanged;

	public bool hasTaskName()
	{
	    return istaskNameChanged;
	}
	
	public string taskName
	{
		get{ return _taskName;}
	 	set 
	 	{	
	 		istaskNameChanged = true;
	   		_taskName = value;
	   	}
	}
	
	public static void Serialize(PackOutstream packStream, PartialDailyTaskImpl packOb)
   	{
   		if (packOb == null)
   		{
   			packStream.WriteUint8(0);
   			return;
   		}
		int[] udArr = new int[FIELD_PARTIALDAILYTASK_ARR.Length];
		int udCount = 0;
		if (packOb.hasTaskIndex())
		{
			udArr[udCount++] = FIELD_TASKINDEX;
		}
		if (packOb.hasTaskStar())
		{
			udArr[udCount++] = FIELD_TASKSTAR;
		}
		if (packOb.hasJunLing())
		{
			udArr[udCount++] = FIELD_JUNLING;
		}
		if (packOb.hasReceiveTime())
		{
			udArr[udCount++] = FIELD_RECEIVETIME;
		}
		if (packOb.hasTaskBonus())
		{
			udArr[udCount++] = FIELD_TASKBONUS;
		}
		if (packOb.hasMaxTimes())
		{
			udArr[udCount++] = FIELD_MAXTIMES;
		}
		if (packOb.hasCurTimes())
		{
			udArr[udCount++] = FIELD_CURTIMES;
		}
		if (packOb.hasTaskDesc())
		{
			udArr[udCount++] = FIELD_TASKDESC;
		}
		if (packOb.hasIsEnd())
		{
			udArr[udCount++] = FIELD_ISEND;
		}
		if (packOb.hasTaskName())
		{
			udArr[udCount++] = FIELD_TASKNAME;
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
				case FIELD_TASKINDEX:
					packStream.WriteInt8(packOb.taskIndex);
					break;
				case FIELD_TASKSTAR:
					packStream.WriteInt8(packOb.taskStar);
					break;
				case FIELD_JUNLING:
					packStream.WriteInt8(packOb.junLing);
					break;
				case FIELD_RECEIVETIME:
					packStream.WriteInt64(packOb.receiveTime);
					break;
				case FIELD_TASKBONUS:
					packStream.WriteString(packOb.taskBonus);
					break;
				case FIELD_MAXTIMES:
					packStream.WriteInt8(packOb.maxTimes);
					break;
				case FIELD_CURTIMES:
					packStream.WriteInt8(packOb.curTimes);
					break;
				case FIELD_TASKDESC:
					packStream.WriteString(packOb.taskDesc);
					break;
				case FIELD_ISEND:
					packStream.WriteInt8(packOb.isEnd);
					break;
				case FIELD_TASKNAME:
					packStream.WriteString(packOb.taskName);
					break;
			}
		}
   	}
    
	public static PartialDailyTaskInf Deserialize(PackInstream packStream, PartialDailyTaskInf recvObj)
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
				case FIELD_TASKINDEX:
					recvObj.taskIndex = packStream.ReadInt8();
					break;
				case FIELD_TASKSTAR:
					recvObj.taskStar = packStream.ReadInt8();
					break;
				case FIELD_JUNLING:
					recvObj.junLing = packStream.ReadInt8();
					break;
				case FIELD_RECEIVETIME:
					recvObj.receiveTime = packStream.ReadInt64();
					break;
				case FIELD_TASKBONUS:
					recvObj.taskBonus = packStream.ReadString();
					break;
				case FIELD_MAXTIMES:
					recvObj.maxTimes = packStream.ReadInt8();
					break;
				case FIELD_CURTIMES:
					recvObj.curTimes = packStream.ReadInt8();
					break;
				case FIELD_TASKDESC:
					recvObj.taskDesc = packStream.ReadString();
					break;
				case FIELD_ISEND:
					recvObj.isEnd = packStream.ReadInt8();
					break;
				case FIELD_TASKNAME:
					recvObj.taskName = packStream.ReadString();
					break;
			}
		}
	    return recvObj;
	}
	
	public static void Merge(PartialDailyTaskImpl srcOb, PartialDailyTaskInf mergeOb)
	{
		if (srcOb.hasTaskIndex())
		{
			mergeOb.taskIndex = srcOb.taskIndex;
		}
		if (srcOb.hasTaskStar())
		{
			mergeOb.taskStar = srcOb.taskStar;
		}
		if (srcOb.hasJunLing())
		{
			mergeOb.junLing = srcOb.junLing;
		}
		if (srcOb.hasReceiveTime())
		{
			mergeOb.receiveTime = srcOb.receiveTime;
		}
		if (srcOb.hasTaskBonus())
		{
			mergeOb.taskBonus = srcOb.taskBonus;
		}
		if (srcOb.hasMaxTimes())
		{
			mergeOb.maxTimes = srcOb.maxTimes;
		}
		if (srcOb.hasCurTimes())
		{
			mergeOb.curTimes = srcOb.curTimes;
		}
		if (srcOb.hasTaskDesc())
		{
			mergeOb.taskDesc = srcOb.taskDesc;
		}
		if (srcOb.hasIsEnd())
		{
			mergeOb.isEnd = srcOb.isEnd;
		}
		if (srcOb.hasTaskName())
		{
			mergeOb.taskName = srcOb.taskName;
		}
	}
}
