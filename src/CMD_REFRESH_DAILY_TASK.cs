/*
 * Encodes message 10177 with one int8 taken from args[0]. Deserialize reads it as free_times and
 * passes it to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10177
/// </summary>
public class CMD_REFRESH_DAILY_TASK : FunctionMessageSerialize
{
	public CMD_REFRESH_DAILY_TASK(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10177);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// Only one byte is written, but args[0] must still be a boxed int. The length patched in
		// below comes out as 1.
		packStream.WriteInt8((int)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int free_times = packStream.ReadInt8();
		MessageDispatcher.ProcessCommand(channel,msgNo,free_times);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
