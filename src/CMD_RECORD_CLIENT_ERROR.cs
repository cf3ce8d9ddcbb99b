/*
 * Encodes message 10197 with two strings, the first written by WriteString and the second by
 * WriteString4. Deserialize reads them with the matching ReadString and ReadString4 and forwards
 * both to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10197
/// </summary>
public class CMD_RECORD_CLIENT_ERROR : FunctionMessageSerialize
{
	public CMD_RECORD_CLIENT_ERROR(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10197);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		// The two strings use different write methods, so their order must match the reads in
		// Deserialize exactly.
		packStream.WriteString4((string)args[1]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string clientVersion = packStream.ReadString();
		string compressData = packStream.ReadString4();
		MessageDispatcher.ProcessCommand(channel,msgNo,clientVersion,compressData);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
