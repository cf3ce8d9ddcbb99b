/*
 * Encodes message 10199, which carries one int16 taken from args[0]. Deserialize reads it as
 * stageId and forwards it to MessageDispatcher.ProcessCommand with the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10199
/// </summary>
public class CMD_QUICK_END_DAILY_TASK : FunctionMessageSerialize
{
	public CMD_QUICK_END_DAILY_TASK(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10199);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt16((int)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// One two-byte field follows the placeholder, so newSeek - oldSeek is 4 and the length
		// stored is 2.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int stageId = packStream.ReadInt16();
		MessageDispatcher.ProcessCommand(channel,msgNo,stageId);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
