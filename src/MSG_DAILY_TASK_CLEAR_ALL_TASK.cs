/// <summary>
/// Sends and receives a frame with code 10246 and no payload. Deserialize dispatches an empty
/// argument array.
/// </summary>
public class MSG_DAILY_TASK_CLEAR_ALL_TASK : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_DAILY_TASK_CLEAR_ALL_TASK()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10246);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		// No payload lies between the two positions, so the written length is 0.
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
