/// <summary>
/// Frames a signed byte and a 32-bit integer under code 10308. Deserialize reads them in that order
/// and passes both to MessageDispatcher.ProcessCommand.
/// </summary>
public class MSG_DO_LOTTERY : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_DO_LOTTERY()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10308);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt8((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		// The payload is 1 + 4 = 5 bytes, so 5 is written into the length field.
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int type = packStream.ReadInt8();
		int num = packStream.ReadInt32();
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{type, num});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
