/*
 * Builds and parses the view-farm request, whose whole body is the gid string written after the
 * header and patched length. Deserialize reads that one string and passes it to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10225
/// Asks for the farm of the player gid.
/// </summary>
public class CMD_VIEW_FARM : FunctionMessageSerialize
{
	public CMD_VIEW_FARM(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10225);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		// The patched length equals the encoded size of the gid string alone.
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string gid = packStream.ReadString();
		MessageDispatcher.ProcessCommand(channel,msgNo,gid);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
