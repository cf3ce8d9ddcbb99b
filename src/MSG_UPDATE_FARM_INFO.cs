/*
 * Wraps one FarmImpl object as message 10280 and delegates its field encoding to
 * FarmImpl.Serialize; Deserialize decodes it with FarmImpl.Deserialize and dispatches the result.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_FARM_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_FARM_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10280);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		FarmImpl.Serialize(packStream, (FarmImpl)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		FarmInf op_26810_val = new FarmImpl();
		// The value dispatched is whatever FarmImpl.Deserialize returns, which need not be the
		// instance created above.
		op_26810_val = FarmImpl.Deserialize(packStream, op_26810_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_26810_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
