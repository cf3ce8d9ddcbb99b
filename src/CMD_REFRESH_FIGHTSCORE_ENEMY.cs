/*
 * Encodes message 10231, which has no payload. Deserialize reads nothing and calls
 * MessageDispatcher.ProcessCommand with only the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10231
/// </summary>
public class CMD_REFRESH_FIGHTSCORE_ENEMY : FunctionMessageSerialize
{
	public CMD_REFRESH_FIGHTSCORE_ENEMY(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10231);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// The stored length is 0 here, because only the placeholder itself sits between oldSeek
		// and newSeek.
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
