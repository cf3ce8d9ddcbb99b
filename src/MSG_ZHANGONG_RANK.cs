/*
 * Encodes message 10288 as eleven fields: a 16-bit integer, a string, a 64-bit integer, seven
 * strings written with WriteString4 and a trailing bool; Deserialize reads the same sequence and
 * dispatches all eleven values in order.
 */
using U2D.Communication;
using U2D;

public class MSG_ZHANGONG_RANK : FunctionMessageSerialize
{
	public MSG_ZHANGONG_RANK() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10288);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		packStream.WriteInt16((int)args[0]);
		packStream.WriteString((string)args[1]);
		// args[2] must box a long; an int there throws on unboxing even though the value would
		// fit.
		packStream.WriteInt64((long)args[2]);
		// These seven use WriteString4, a different encoding from WriteString above, so the reader
		// must call ReadString4 for exactly these positions.
		packStream.WriteString4((string)args[3]);
		packStream.WriteString4((string)args[4]);
		packStream.WriteString4((string)args[5]);
		packStream.WriteString4((string)args[6]);
		packStream.WriteString4((string)args[7]);
		packStream.WriteString4((string)args[8]);
		packStream.WriteString4((string)args[9]);
		packStream.WriteBool((bool)args[10]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		int op_14274_val = packStream.ReadInt16();
		string op_64945_val = packStream.ReadString();
		long op_11077_val = packStream.ReadInt64();
		string op_42131_val = packStream.ReadString4();
		string op_17540_val = packStream.ReadString4();
		string op_17541_val = packStream.ReadString4();
		string op_17542_val = packStream.ReadString4();
		string op_17543_val = packStream.ReadString4();
		string op_17544_val = packStream.ReadString4();
		string op_17545_val = packStream.ReadString4();
		// The bool is last, so any mismatch in the string encodings before it would shift this
		// read.
		bool op_63516_val = packStream.ReadBool();
		MessageDispatcher.ProcessCommand(channel, msgNo, op_14274_val, op_64945_val, op_11077_val, op_42131_val, op_17540_val, op_17541_val, op_17542_val, op_17543_val, op_17544_val, op_17545_val, op_63516_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
