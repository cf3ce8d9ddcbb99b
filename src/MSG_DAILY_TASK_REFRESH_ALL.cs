/// <summary>
/// Frames a signed byte, a 32-bit integer and a list of full daily-task records under code 10228,
/// and decodes them back. Each record is serialized with FullDailyTaskImpl.FIELD_FULLDAILYTASK_ARR,
/// while decoding calls FullDailyTaskImpl.Deserialize without it. Lists use a count byte, plus a
/// marker byte after a zero count.
/// </summary>
public class MSG_DAILY_TASK_REFRESH_ALL : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_DAILY_TASK_REFRESH_ALL()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10228);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt8((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		// args[2] is cast to the interface array type, so any FullDailyTaskInf elements are
		// accepted here.
		FullDailyTaskInf[] _All = (FullDailyTaskInf[])args[2];
		if(_All == null)
		{
			// Null is written as count 0 followed by marker 0.
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			packStream.WriteUint8((uint)_All.Length);
			if(_All.Length == 0)
			{
				// Empty is written as count 0 followed by marker 1, and the reader turns that into
				// a zero-length array.
				packStream.WriteUint8(1); 
			}
			else
			{
				for(int i = 0; i < _All.Length; ++i)
				{
					FullDailyTaskImpl.Serialize(packStream, _All[i], FullDailyTaskImpl.FIELD_FULLDAILYTASK_ARR);			
				}
			}
		}
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int sorting = packStream.ReadInt8();
		int index = packStream.ReadInt32();
		
		FullDailyTaskInf[] _All;
		int len9 = (int)packStream.ReadUint8();
		// The && stops the marker read for a nonzero count. With len9 = 4, the four records follow
		// the count byte directly.
		if(len9 == 0 && packStream.ReadUint8() == 0)
		{
			_All = null;
		}
		else
		{
			System.Collections.ArrayList item9 = new System.Collections.ArrayList(len9);
			for(int i = 0; i < len9; ++i)
			{
				FullDailyTaskImpl tmp9;
				tmp9 = new FullDailyTaskImpl();
				FullDailyTaskImpl.Deserialize(packStream, tmp9);			
				item9.Add(tmp9);		
			}
			// ToArray with typeof(FullDailyTaskImpl) builds a typed array, so the cast succeeds
			// and the array fits the FullDailyTaskInf[] variable.
			_All = (FullDailyTaskImpl[])item9.ToArray(typeof(FullDailyTaskImpl));
		}
		
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{sorting, index, _All});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
