/*
 * Encodes message 10245 with a single bool. Deserialize reads it as free and forwards it to
 * MessageDispatcher.ProcessCommand with the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10245
/// </summary>
public class CMD_REFRESH_LOTTERY : FunctionMessageSerialize
{
	public CMD_REFRESH_LOTTERY(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10245);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// The (bool) cast unboxes args[0]. A non-bool or null throws here, after the header and
		// placeholder are already in the stream.
		packStream.WriteBool((bool)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		bool free = packStream.ReadBool();
		MessageDispatcher.ProcessCommand(channel,msgNo,free);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
