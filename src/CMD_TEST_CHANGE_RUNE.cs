/*
 * Builds and parses the rune-change test request: x and y as one-byte values and classId as two
 * bytes, after the header and patched length. The values are then forwarded to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10133
/// GM test command: changes the rune at (x, y) into classId.
/// </summary>
public class CMD_TEST_CHANGE_RUNE : FunctionMessageSerialize
{
	public CMD_TEST_CHANGE_RUNE(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10133);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt8((int)args[0]);
		packStream.WriteInt8((int)args[1]);
		packStream.WriteInt16((int)args[2]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		// Reads must match the write order and widths exactly; swapping x and y on one side only
		// would silently exchange the coordinates.
		int x = packStream.ReadInt8();
		int y = packStream.ReadInt8();
		int classId = packStream.ReadInt16();
		MessageDispatcher.ProcessCommand(channel,msgNo,x,y,classId);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
