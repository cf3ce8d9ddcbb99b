/*
 * Frames a single string under message id 10262; Deserialize reads it back with ReadString and
 * dispatches it with the channel and message number.
 */
using U2D.Communication;
using U2D;

public class MSG_SYSTEM_TIPS : FunctionMessageSerialize
{
	public MSG_SYSTEM_TIPS() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10262);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// The string goes through WriteString, so the reader must use ReadString rather than
		// ReadString4 to stay in step.
		packStream.WriteString((string)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		string op_2985_val = packStream.ReadString();
		MessageDispatcher.ProcessCommand(channel, msgNo, op_2985_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
