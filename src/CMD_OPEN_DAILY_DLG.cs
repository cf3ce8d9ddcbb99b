/*
 * Encodes message 10179 with an empty payload: three fixed bytes, the code and a length field.
 * Deserialize reads nothing and forwards only the channel and message number to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10179
/// </summary>
public class CMD_OPEN_DAILY_DLG : FunctionMessageSerialize
{
	public CMD_OPEN_DAILY_DLG(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10179);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// Nothing follows the placeholder, so newSeek - oldSeek is 2 and the patched length is 0.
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
