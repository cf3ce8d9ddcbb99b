/// <summary>
/// Sends and receives a frame with code 10300 that carries no payload. Deserialize reads nothing
/// and calls ProcessCommand with an empty argument array.
/// </summary>
public class MSG_CLOSE_WAITSERVERDATADLG : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_CLOSE_WAITSERVERDATADLG()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10300);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		// The patched length is 0 because only the placeholder itself lies between the two
		// positions.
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
