/// <summary>
/// Frames one byte array under code 10156, written with WriteBuffer2 and read back with
/// ReadBuffer2. The array is dispatched unchanged as the only argument.
/// </summary>
public class MSG_COMBAT_INFO : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_COMBAT_INFO()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10156);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteBuffer2((byte[])args[0]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		// The length counts the bytes WriteBuffer2 emitted, including any size prefix it writes.
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		byte[] info = packStream.ReadBuffer2();
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{info});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
