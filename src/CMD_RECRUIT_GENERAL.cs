/*
 * Encodes message 10149 with an int8 followed by an int16. Deserialize reads them as times and
 * free_times in that order and passes both to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10149
/// </summary>
public class CMD_RECRUIT_GENERAL : FunctionMessageSerialize
{
	public CMD_RECRUIT_GENERAL(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10149);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt8((int)args[0]);
		packStream.WriteInt16((int)args[1]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// A one-byte and a two-byte field give newSeek - oldSeek of 5 and a stored length of 3.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int times = packStream.ReadInt8();
		int free_times = packStream.ReadInt16();
		MessageDispatcher.ProcessCommand(channel,msgNo,times,free_times);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
