/// <summary>
/// Frames a signed byte, a 32-bit integer and a partial daily-task record under code 10230.
/// Deserialize reads the three in that order and dispatches them together.
/// </summary>
public class MSG_DAILY_TASK_REFRESH : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_DAILY_TASK_REFRESH()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10230);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt8((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		// The payload length becomes 1 + 4 plus the record's encoded size.
		PartialDailyTaskImpl.Serialize(packStream, (PartialDailyTaskImpl)args[2]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int sorting = packStream.ReadInt8();
		int index = packStream.ReadInt32();
		
		PartialDailyTaskInf _Task = new PartialDailyTaskImpl();
		
		// The dispatched task is the value returned by PartialDailyTaskImpl.Deserialize, not
		// necessarily the instance created above.
		_Task = PartialDailyTaskImpl.Deserialize(packStream, _Task);
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{sorting, index, _Task});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
