/*
 * Carries one signed 8-bit value under message id 10258: Serialize writes it after the header and
 * a reserved length slot, and Deserialize reads it back and passes it to MessageDispatcher.
 */
using U2D.Communication;
using U2D;

public class MSG_STRENGTH_GENERAL : FunctionMessageSerialize
{
	public MSG_STRENGTH_GENERAL() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10258);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		packStream.WriteInt8((int)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		// The length counts only body bytes, because the slot's own two bytes are subtracted; e.g.
		// a slot at seek 5 and an end at seek 8 give 8 - 5 - 2 = 1.
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		int op_43236_val = packStream.ReadInt8();
		MessageDispatcher.ProcessCommand(channel, msgNo, op_43236_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
