/*
 * Sends and receives message 10234, whose body is a bool followed by a signed 8-bit integer; both
 * ends use the same header-plus-patched-length framing, and Deserialize hands the two values to
 * MessageDispatcher in wire order.
 */
using U2D.Communication;
using U2D;

public class MSG_SUB_MIBAO_DEFENSE : FunctionMessageSerialize
{
	public MSG_SUB_MIBAO_DEFENSE() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10234);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// args[0] must box a bool and args[1] an int; unboxing any other type, or null, throws.
		packStream.WriteBool((bool)args[0]);
		packStream.WriteInt8((int)args[1]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		bool op_63233_val = packStream.ReadBool();
		int op_13400_val = packStream.ReadInt8();
		MessageDispatcher.ProcessCommand(channel, msgNo, op_63233_val, op_13400_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
