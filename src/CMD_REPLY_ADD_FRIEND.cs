/*
 * Encodes message 10121 with a string followed by a bool. Deserialize reads them as uid and accept
 * in that order and passes both to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10121
/// </summary>
public class CMD_REPLY_ADD_FRIEND : FunctionMessageSerialize
{
	public CMD_REPLY_ADD_FRIEND(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10121);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		// args[1] must be a boxed bool. The bool goes after the string, matching the read order in
		// Deserialize.
		packStream.WriteBool((bool)args[1]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string uid = packStream.ReadString();
		bool accept = packStream.ReadBool();
		MessageDispatcher.ProcessCommand(channel,msgNo,uid,accept);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
