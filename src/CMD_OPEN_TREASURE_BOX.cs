/*
 * Encodes message 10151, which carries no payload fields. Deserialize consumes nothing and calls
 * MessageDispatcher.ProcessCommand with just the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10151
/// </summary>
public class CMD_OPEN_TREASURE_BOX : FunctionMessageSerialize
{
	public CMD_OPEN_TREASURE_BOX(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10151);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// Only the two-byte placeholder lies between oldSeek and newSeek, so the length written
		// here is 2 - 2 = 0.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		MessageDispatcher.ProcessCommand(channel,msgNo);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
