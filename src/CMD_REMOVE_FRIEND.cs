/*
 * Encodes message 10123 with one string. Deserialize reads it as uId and forwards it with the
 * channel and message number to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10123
/// </summary>
public class CMD_REMOVE_FRIEND : FunctionMessageSerialize
{
	public CMD_REMOVE_FRIEND(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10123);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// Back-patches the length with the bytes written after oldSeek minus the two-byte length
		// field, which is the size of the encoded string.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string uId = packStream.ReadString();
		MessageDispatcher.ProcessCommand(channel,msgNo,uId);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
