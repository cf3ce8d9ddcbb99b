/*
 * Frames one MiBaoImpl as message 10236 and decodes it on receipt; the body between the length
 * slot and the patched end is whatever MiBaoImpl.Serialize writes.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_MIBAO_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_MIBAO_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10236);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		MiBaoImpl.Serialize(packStream, (MiBaoImpl)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		MiBaoInf op_6094_val = new MiBaoImpl();
		// MiBaoImpl.Deserialize's return value replaces the placeholder instance and is the object
		// passed to MessageDispatcher.
		op_6094_val = MiBaoImpl.Deserialize(packStream, op_6094_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_6094_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
