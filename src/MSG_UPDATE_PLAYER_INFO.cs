/*
 * Wraps one PlayerImpl as message 10166; Serialize reserves a two-byte length, lets
 * PlayerImpl.Serialize write the body and then patches the length, while Deserialize dispatches
 * the decoded PlayerInf.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_PLAYER_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_PLAYER_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10166);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// This is a reference cast, so a PlayerImpl subclass is accepted too, while any other type
		// throws InvalidCastException.
		PlayerImpl.Serialize(packStream, (PlayerImpl)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		PlayerInf op_34105_val = new PlayerImpl();
		op_34105_val = PlayerImpl.Deserialize(packStream, op_34105_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_34105_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
