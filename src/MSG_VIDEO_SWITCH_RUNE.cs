/*
 * Encodes message 10198 as three 32-bit signed integers in argument order; Deserialize reads them
 * back in the same order and dispatches all three.
 */
using U2D.Communication;
using U2D;

public class MSG_VIDEO_SWITCH_RUNE : FunctionMessageSerialize
{
	public MSG_VIDEO_SWITCH_RUNE() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10198);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// Each of args[0] to args[2] must box an int; a boxed long or short throws on unboxing.
		packStream.WriteInt32((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		packStream.WriteInt32((int)args[2]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		int op_7461_val = packStream.ReadInt32();
		int op_58199_val = packStream.ReadInt32();
		int op_52529_val = packStream.ReadInt32();
		// Dispatch order matches write order, so the handler receives args[0], args[1] and args[2]
		// as sent.
		MessageDispatcher.ProcessCommand(channel, msgNo, op_7461_val, op_58199_val, op_52529_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
