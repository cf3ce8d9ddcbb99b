/*
 * Encodes message 10195 with one int32 taken from args[0]. Deserialize reads it as combatId and
 * passes it, with the channel and message number, to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10195
/// </summary>
public class CMD_REMOVE_COMBAT : FunctionMessageSerialize
{
	public CMD_REMOVE_COMBAT(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10195);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt32((int)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// For the four-byte payload, newSeek - oldSeek is 6 and the length written is 4.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int combatId = packStream.ReadInt32();
		MessageDispatcher.ProcessCommand(channel,msgNo,combatId);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
