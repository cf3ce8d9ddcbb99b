/*
 * Encodes message 10187, whose payload is one string written by WriteString4. Deserialize reads it
 * with the matching ReadString4 and forwards it to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10187
/// </summary>
public class CMD_LOG_TO_SERVER : FunctionMessageSerialize
{
	public CMD_LOG_TO_SERVER(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10187);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// The cast throws InvalidCastException if args[0] is not a string, while null passes the
		// cast. This write must stay paired with ReadString4 in Deserialize.
		packStream.WriteString4((string)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string uiBitmapHexStr = packStream.ReadString4();
		MessageDispatcher.ProcessCommand(channel,msgNo,uiBitmapHexStr);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
