/*
 * Encodes message 10025, whose payload is one CombatParaImpl written and read by CombatParaImpl's
 * static Serialize and Deserialize. The decoded object is forwarded to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10025
/// </summary>
public class CMD_START_COMBAT : FunctionMessageSerialize
{
	public CMD_START_COMBAT(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10025);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		CombatParaImpl.Serialize(packStream,(CombatParaImpl)args[0]);
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		CombatParaInf combatPara = new CombatParaImpl();
		// The value returned by CombatParaImpl.Deserialize replaces the freshly created instance,
		// so what is dispatched is whatever that call returns.
		combatPara = CombatParaImpl.Deserialize(packStream,combatPara);
		MessageDispatcher.ProcessCommand(channel,msgNo,combatPara);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
