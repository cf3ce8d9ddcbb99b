/*
 * Builds and parses the guide-state request: a guide type string and a finished flag written with
 * WriteBool, after the header and patched length. Both are then dispatched to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10237
/// Saves the state of one newbie guide: started or finished.
/// </summary>
public class CMD_UPDATE_GUIDE_INFO : FunctionMessageSerialize
{
	public CMD_UPDATE_GUIDE_INFO(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10237);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteString((string)args[0]);
		// args[1] must be a boxed bool; passing 0 or 1 as an int throws InvalidCastException.
		packStream.WriteBool((bool)args[1]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		string type = packStream.ReadString();
		bool finish = packStream.ReadBool();
		MessageDispatcher.ProcessCommand(channel,msgNo,type,finish);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
