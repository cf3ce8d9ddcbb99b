using U2D.Communication;

/// <summary>
/// MessageCode: 10103
/// The player's own rune switch in a PK combat; the same fields as MSG_COMBAT_SWITCH_RUNE, which
/// relays it to the opponent.
/// </summary>
public class CMD_SWITCH_RUNE : FunctionMessageSerialize
{
	public CMD_SWITCH_RUNE(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10103);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt32((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		packStream.WriteInt32((int)args[2]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int index = packStream.ReadInt32();
		int direction = packStream.ReadInt32();
		int oldBold = packStream.ReadInt32();
		MessageDispatcher.ProcessCommand(channel,msgNo,index,direction,oldBold);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
