/*
 * Encodes message 10235 with one string. Deserialize reads it back as uid and hands it, along with
 * the channel and message number, to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10235
/// </summary>
public class CMD_REMOVE_REVENGE : FunctionMessageSerialize
{
	public CMD_REMOVE_REVENGE(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10235);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// args[0] is cast to string, so a non-string argument throws InvalidCastException here,
		// after the header and placeholder are already written.
		packStream.WriteString((string)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string uid = packStream.ReadString();
		MessageDispatcher.ProcessCommand(channel,msgNo,uid);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
