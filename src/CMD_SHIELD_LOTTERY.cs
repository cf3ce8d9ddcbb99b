/*
 * Encodes message 10249 with one int8. Deserialize reads it as shield and hands it to
 * MessageDispatcher.ProcessCommand with the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10249
/// </summary>
public class CMD_SHIELD_LOTTERY : FunctionMessageSerialize
{
	public CMD_SHIELD_LOTTERY(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10249);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// Only one byte is written, but args[0] must be a boxed int. The length patched in below
		// is 1.
		packStream.WriteInt8((int)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int shield = packStream.ReadInt8();
		MessageDispatcher.ProcessCommand(channel,msgNo,shield);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
