/// <summary>
/// Frames three 32-bit integers under code 10158. Deserialize reads them in the same order and
/// dispatches all three.
/// </summary>
public class MSG_COMBAT_SWITCH_RUNE : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_COMBAT_SWITCH_RUNE()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10158);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt32((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		// Three Int32 fields make a fixed 12-byte payload, so the length patched below is always
		// 12.
		packStream.WriteInt32((int)args[2]);
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int index = packStream.ReadInt32();
		int direction = packStream.ReadInt32();
		int oldBold = packStream.ReadInt32();
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{index, direction, oldBold});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
