/// <summary>
/// Frames two 16-bit integers under code 10294 and decodes them in the same order for
/// MessageDispatcher.ProcessCommand.
/// </summary>
public class MSG_BUY_ITEM : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_BUY_ITEM()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10294);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt16((int)args[0]);
		packStream.WriteInt16((int)args[1]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		// Two Int16 fields make a 4-byte payload, so the patched length is 4.
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int itemId = packStream.ReadInt16();
		int num = packStream.ReadInt16();
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{itemId, num});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
