/*
 * Builds and parses the treasure-combat request: a string gid, a one-byte type and a two-byte
 * classId, written after the usual header and patched length. Deserialize reads them back in that
 * order and forwards them to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10171
/// Starts a treasure combat against the player gid: type 1 is revenge, 2 is plunder of the treasure classId.
/// </summary>
public class CMD_SUB_MIBAO_DEFENSE : FunctionMessageSerialize
{
	public CMD_SUB_MIBAO_DEFENSE(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10171);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		// args[1] and args[2] must be boxed ints; a boxed byte or short throws
		// InvalidCastException on the (int) unbox.
		packStream.WriteInt8((int)args[1]);
		packStream.WriteInt16((int)args[2]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string gid = packStream.ReadString();
		int type = packStream.ReadInt8();
		int classId = packStream.ReadInt16();
		MessageDispatcher.ProcessCommand(channel,msgNo,gid,type,classId);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
