/// <summary>
/// Frames a signed byte and a 32-bit integer under code 10244. Deserialize reads them in that order
/// and dispatches both.
/// </summary>
public class MSG_DAILY_TASK_REFRESH_OTHER : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_DAILY_TASK_REFRESH_OTHER()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10244);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt8((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		// One Int8 plus one Int32 gives a 5-byte payload, so the patched length is 5.
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int sorting = packStream.ReadInt8();
		int index = packStream.ReadInt32();
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{sorting, index});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
