/*
 * Encodes message 10101 with one int32. Deserialize reads it as roundId and passes it to
 * MessageDispatcher.ProcessCommand with the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10101
/// </summary>
public class CMD_START_NEW_ROUND : FunctionMessageSerialize
{
	public CMD_START_NEW_ROUND(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10101);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt32((int)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// A single int32 after the placeholder gives newSeek - oldSeek of 6 and a stored length of
		// 4.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int roundId = packStream.ReadInt32();
		MessageDispatcher.ProcessCommand(channel,msgNo,roundId);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
