/*
 * Builds and parses the life test request: a character id and a life value, each written as Int32
 * after the header and patched length, and dispatched to MessageDispatcher.ProcessCommand in that
 * order.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10131
/// GM test command: sets a combat character's life.
/// </summary>
public class CMD_TEST_UPDATE_LIFE : FunctionMessageSerialize
{
	public CMD_TEST_UPDATE_LIFE(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10131);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt32((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// The two Int32 values are the whole body, so the patched length covers just them and not
		// the header.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int id = packStream.ReadInt32();
		int life = packStream.ReadInt32();
		MessageDispatcher.ProcessCommand(channel,msgNo,id,life);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
