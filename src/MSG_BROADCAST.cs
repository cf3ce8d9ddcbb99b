/// <summary>
/// Frames a signed byte and a string under code 10344. The string is written with WriteString4 and
/// read back with ReadString4, and the byte and string are dispatched in that order.
/// </summary>
public class MSG_BROADCAST : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_BROADCAST()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10344);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt8((int)args[0]);
		packStream.WriteString4((string)args[1]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int type = packStream.ReadInt8();
		// ReadString4 pairs with the WriteString4 call in Serialize. The two must stay matched for
		// the frame to parse.
		string content = packStream.ReadString4();
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{type, content});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
