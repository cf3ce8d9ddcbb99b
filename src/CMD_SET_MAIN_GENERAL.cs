/*
 * Encodes message 10125 with an int32 followed by a bool. Deserialize reads them as genId and on
 * and passes both to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10125
/// </summary>
public class CMD_SET_MAIN_GENERAL : FunctionMessageSerialize
{
	public CMD_SET_MAIN_GENERAL(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10125);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt32((int)args[0]);
		// args[0] must be a boxed int and args[1] a boxed bool, or the unboxing casts throw
		// InvalidCastException.
		packStream.WriteBool((bool)args[1]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int genId = packStream.ReadInt32();
		bool on = packStream.ReadBool();
		MessageDispatcher.ProcessCommand(channel,msgNo,genId,on);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
