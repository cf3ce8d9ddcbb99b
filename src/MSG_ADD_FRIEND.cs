/// <summary>
/// Frames a string followed by a friend record under code 10192 and decodes them back in that
/// order. The decoded string and record reach MessageDispatcher.ProcessCommand as a two-element
/// array, string first.
/// </summary>
public class MSG_ADD_FRIEND : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_ADD_FRIEND()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10192);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteString((string)args[0]);
		FriendInfoImpl.Serialize(packStream, (FriendInfoImpl)args[1]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		// This read comes first because Serialize writes the string before the record, and
		// swapping the reads would misparse both.
		string acceptTo = packStream.ReadString();
		
		FriendInfoInf _FriendInfo = new FriendInfoImpl();
		
		_FriendInfo = FriendInfoImpl.Deserialize(packStream, _FriendInfo);
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{acceptTo, _FriendInfo});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
