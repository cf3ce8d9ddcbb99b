/*
 * Encodes message 10207 with a string, an int8 and an int16. Deserialize reads them in the same
 * order and sizes and passes all three to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10207
/// </summary>
public class CMD_PLANT_CROP : FunctionMessageSerialize
{
	public CMD_PLANT_CROP(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10207);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// args must hold a string and then two boxed ints. Unboxing a boxed short or long with
		// (int) throws InvalidCastException.
		packStream.WriteString((string)args[0]);
		packStream.WriteInt8((int)args[1]);
		packStream.WriteInt16((int)args[2]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string uId = packStream.ReadString();
		int crop = packStream.ReadInt8();
		int field = packStream.ReadInt16();
		MessageDispatcher.ProcessCommand(channel,msgNo,uId,crop,field);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
