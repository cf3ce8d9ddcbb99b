/*
 * Encodes message 10205 with a one-string payload. Deserialize reads that string back and hands
 * it, with the channel and message number, to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10205
/// </summary>
public class CMD_LEAVE_FARM : FunctionMessageSerialize
{
	public CMD_LEAVE_FARM(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10205);
		int oldSeek = packStream.GetSeek();
		// Zero placeholder for the length. Once the payload is written it is overwritten with
		// newSeek - oldSeek - 2, which is the payload size without this two-byte field.
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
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
