/*
 * Encodes message 10115 with an int32 and two int8 values. Deserialize reads them as genId,
 * teamNum and pos in that order and forwards all three to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10115
/// </summary>
public class CMD_SET_GENERAL_FLAG : FunctionMessageSerialize
{
	public CMD_SET_GENERAL_FLAG(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10115);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt32((int)args[0]);
		packStream.WriteInt8((int)args[1]);
		packStream.WriteInt8((int)args[2]);
		// Four plus one plus one bytes make newSeek - oldSeek 8, so the stored length is 6.
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int genId = packStream.ReadInt32();
		int teamNum = packStream.ReadInt8();
		int pos = packStream.ReadInt8();
		MessageDispatcher.ProcessCommand(channel,msgNo,genId,teamNum,pos);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
