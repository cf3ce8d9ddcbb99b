/*
 * Builds and parses the water-plot request: the farm owner's gid as a string and the plot index as
 * Int8, after the header and patched length. Both are then forwarded to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10213
/// Waters plot index on the farm of the player gid.
/// </summary>
public class CMD_WATER_GROUND : FunctionMessageSerialize
{
	public CMD_WATER_GROUND(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10213);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		// args[1] must be a boxed int even though only one byte goes out.
		packStream.WriteInt8((int)args[1]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string gid = packStream.ReadString();
		int index = packStream.ReadInt8();
		MessageDispatcher.ProcessCommand(channel,msgNo,gid,index);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
