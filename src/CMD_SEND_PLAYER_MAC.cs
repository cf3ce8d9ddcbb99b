/*
 * Encodes message 10261 with a string and a 64-bit integer. Deserialize reads them as id and
 * address and passes both to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10261
/// </summary>
public class CMD_SEND_PLAYER_MAC : FunctionMessageSerialize
{
	public CMD_SEND_PLAYER_MAC(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10261);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		// args[1] must be a boxed long. A boxed int, such as an int literal, makes the (long)
		// unboxing throw InvalidCastException.
		packStream.WriteInt64((long)args[1]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string id = packStream.ReadString();
		long address = packStream.ReadInt64();
		MessageDispatcher.ProcessCommand(channel,msgNo,id,address);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
