/// <summary>
/// Sends and receives a frame with code 10334 and no payload. Deserialize reads nothing and
/// dispatches an empty argument array.
/// </summary>
public class MSG_AUTOFIGHT_FAIL : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_AUTOFIGHT_FAIL()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10334);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		// Nothing follows the placeholder, so positionWriting equals positionLen + 2 and the
		// patched length is 0.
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
