/*
 * Builds and parses message 10196, which has no body: Serialize emits only the fixed header and a
 * length of zero, and Deserialize forwards just the channel and message number to
 * MessageDispatcher.
 */
using U2D.Communication;
using U2D;

public class MSG_START_PLAY_VIDEO : FunctionMessageSerialize
{
	public MSG_START_PLAY_VIDEO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10196);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);


		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		// Nothing was written after the placeholder, so this patches in 0.
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		MessageDispatcher.ProcessCommand(channel, msgNo);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
