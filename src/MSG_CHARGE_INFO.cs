/// <summary>
/// Frames a string followed by a 32-bit integer under code 10302. Deserialize reads them in that
/// order and dispatches both, string first.
/// </summary>
public class MSG_CHARGE_INFO : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_CHARGE_INFO()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10302);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteString((string)args[0]);
		packStream.WriteInt32((int)args[1]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		string id = packStream.ReadString();
		// The integer can only be read after the string, whose encoded size sets where the integer
		// begins.
		int amount = packStream.ReadInt32();
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{id, amount});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
