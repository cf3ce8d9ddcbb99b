/*
 * Encodes message 10292 as a string followed by a ShadowInfoImpl; Deserialize reads both back in
 * that order and dispatches them together.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_REVENGE : FunctionMessageSerialize
{
	public MSG_UPDATE_REVENGE() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10292);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		packStream.WriteString((string)args[0]);
		// ShadowInfoImpl.Serialize writes straight after the string, so the reader finds the
		// shadow data only by first consuming the string with ReadString.
		ShadowInfoImpl.Serialize(packStream, (ShadowInfoImpl)args[1]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		string op_21917_val = packStream.ReadString();
		ShadowInfoInf op_44147_val = new ShadowInfoImpl();
		op_44147_val = ShadowInfoImpl.Deserialize(packStream, op_44147_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_21917_val, op_44147_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
