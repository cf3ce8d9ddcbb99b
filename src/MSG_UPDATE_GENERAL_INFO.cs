/*
 * Wraps one GeneralImpl object as message 10168; GeneralImpl handles the field encoding, and
 * Deserialize dispatches the GeneralInf returned by GeneralImpl.Deserialize.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_GENERAL_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_GENERAL_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10168);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		GeneralImpl.Serialize(packStream, (GeneralImpl)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		// A fresh GeneralImpl is handed to GeneralImpl.Deserialize, and that call's return value
		// is what gets dispatched.
		GeneralInf op_52_val = new GeneralImpl();
		op_52_val = GeneralImpl.Deserialize(packStream, op_52_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_52_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
