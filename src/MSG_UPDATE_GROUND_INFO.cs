/*
 * Encodes message 10266 as a string followed by a GroundImpl object; Deserialize reads them in
 * that order and dispatches the string and the GroundInf together.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_GROUND_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_GROUND_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10266);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		packStream.WriteString((string)args[0]);
		// The GroundImpl encoding must come after the string, because Deserialize reads the string
		// first and only then calls GroundImpl.Deserialize.
		GroundImpl.Serialize(packStream, (GroundImpl)args[1]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		string op_17759_val = packStream.ReadString();
		GroundInf op_35124_val = new GroundImpl();
		op_35124_val = GroundImpl.Deserialize(packStream, op_35124_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_17759_val, op_35124_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
