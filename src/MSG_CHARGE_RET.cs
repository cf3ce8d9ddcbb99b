/// <summary>
/// Frames a single string under code 10326. Deserialize reads it back and dispatches it as a
/// one-element array.
/// </summary>
public class MSG_CHARGE_RET : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_CHARGE_RET()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10326);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteString((string)args[0]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		// The length is the encoded size of the string, whatever WriteString emitted between the
		// placeholder and the current position.
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		string result = packStream.ReadString();
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{result});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
