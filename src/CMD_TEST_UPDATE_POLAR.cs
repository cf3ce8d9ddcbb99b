/*
 * Builds and parses the polar test request: an Int32 character id, the polar name as a string and
 * an Int32 value, after the header and patched length. Deserialize reads them in that order and
 * passes them to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10135
/// GM test command: sets one polar value of a combat character.
/// </summary>
public class CMD_TEST_UPDATE_POLAR : FunctionMessageSerialize
{
	public CMD_TEST_UPDATE_POLAR(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10135);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt32((int)args[0]);
		// The string sits between the two Int32 values, so its encoded size decides where value
		// starts on the reading side.
		packStream.WriteString((string)args[1]);
		packStream.WriteInt32((int)args[2]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int id = packStream.ReadInt32();
		string polar = packStream.ReadString();
		int value = packStream.ReadInt32();
		MessageDispatcher.ProcessCommand(channel,msgNo,id,polar,value);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
