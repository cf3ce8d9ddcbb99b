/*
 * Encodes message 10127 with one int32. Deserialize reads it as friend_num and forwards it to
 * MessageDispatcher.ProcessCommand alongside the channel and message number.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10127
/// </summary>
public class CMD_REFRESH_ALL_FRIEND : FunctionMessageSerialize
{
	public CMD_REFRESH_ALL_FRIEND(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10127);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		// args[0] must be a boxed int; a boxed long or short fails the (int) unboxing.
		packStream.WriteInt32((int)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// A four-byte payload makes newSeek - oldSeek 6, so the length stored is 4.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int friend_num = packStream.ReadInt32();
		MessageDispatcher.ProcessCommand(channel,msgNo,friend_num);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
