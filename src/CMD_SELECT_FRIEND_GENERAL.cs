/*
 * Encodes message 10137 with an empty payload. Deserialize consumes nothing and calls
 * MessageDispatcher.ProcessCommand with only the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10137
/// </summary>
public class CMD_SELECT_FRIEND_GENERAL : FunctionMessageSerialize
{
	public CMD_SELECT_FRIEND_GENERAL(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10137);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// newSeek equals oldSeek + 2 here, because only the placeholder was written.
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// No payload is written, so 2 - 2 = 0 goes into the length field.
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
