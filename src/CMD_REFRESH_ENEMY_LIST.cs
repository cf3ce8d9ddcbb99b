/*
 * Encodes message 10145 with one bool. Deserialize reads it as sendToGS and forwards it to
 * MessageDispatcher.ProcessCommand with the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10145
/// </summary>
public class CMD_REFRESH_ENEMY_LIST : FunctionMessageSerialize
{
	public CMD_REFRESH_ENEMY_LIST(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10145);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// args[0] must be a boxed bool; any other boxed type makes the (bool) unboxing throw
		// InvalidCastException.
		packStream.WriteBool((bool)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		bool sendToGS = packStream.ReadBool();
		MessageDispatcher.ProcessCommand(channel,msgNo,sendToGS);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
