/*
 * Encodes message 10257 with one string. Deserialize reads it as id and forwards it to
 * MessageDispatcher.ProcessCommand with the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10257
/// </summary>
public class CMD_REPLACE_NAME : FunctionMessageSerialize
{
	public CMD_REPLACE_NAME(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10257);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		// Restores the write position to the end of the payload, so later writes follow this
		// message instead of overwriting it.
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string id = packStream.ReadString();
		MessageDispatcher.ProcessCommand(channel,msgNo,id);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
