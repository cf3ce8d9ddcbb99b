/*
 * Frames message 10268 as a string followed by a SentryInf; Serialize passes SentryImpl the
 * FIELD_SENTRY_ARR argument, and Deserialize reads the string and sentry back and dispatches both.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_SENTRY_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_SENTRY_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10268);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		packStream.WriteString((string)args[0]);
		// The cast is to the SentryInf interface, so any implementation is accepted as args[1],
		// not only SentryImpl.
		SentryImpl.Serialize(packStream, (SentryInf)args[1], SentryImpl.FIELD_SENTRY_ARR);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		string op_14198_val = packStream.ReadString();
		SentryInf op_29521_val = new SentryImpl();
		op_29521_val = SentryImpl.Deserialize(packStream, op_29521_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_14198_val, op_29521_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
