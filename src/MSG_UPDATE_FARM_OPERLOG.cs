/*
 * Carries one FarmOperLogInf under message id 10270; Serialize passes FarmOperLogImpl the
 * FIELD_FARMOPERLOG_ARR field argument, while Deserialize calls FarmOperLogImpl.Deserialize
 * without it and dispatches the returned object.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_FARM_OPERLOG : FunctionMessageSerialize
{
	public MSG_UPDATE_FARM_OPERLOG() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10270);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// The argument is cast to the interface, so any FarmOperLogInf implementation is accepted
		// here, not just FarmOperLogImpl.
		FarmOperLogImpl.Serialize(packStream, (FarmOperLogInf)args[0], FarmOperLogImpl.FIELD_FARMOPERLOG_ARR);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		FarmOperLogInf op_11393_val = new FarmOperLogImpl();
		op_11393_val = FarmOperLogImpl.Deserialize(packStream, op_11393_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_11393_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
