/*
 * Encodes message 10201 with two int16 values. Deserialize reads them back as dataNo1 and dataNo2
 * in the same order and passes both to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10201
/// </summary>
public class CMD_QUAN_GENERAL : FunctionMessageSerialize
{
	public CMD_QUAN_GENERAL(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10201);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt16((int)args[0]);
		packStream.WriteInt16((int)args[1]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// Two two-byte fields follow the placeholder, so newSeek - oldSeek is 6 and the stored
		// length is 4.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int dataNo1 = packStream.ReadInt16();
		int dataNo2 = packStream.ReadInt16();
		MessageDispatcher.ProcessCommand(channel,msgNo,dataNo1,dataNo2);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
