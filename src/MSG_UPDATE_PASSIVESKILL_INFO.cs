/*
 * Sends one PassiveSkillImpl as message 10174 and, when it is received, decodes it with
 * PassiveSkillImpl.Deserialize and forwards it to MessageDispatcher.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_PASSIVESKILL_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_PASSIVESKILL_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10174);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// The patched length will equal the byte count PassiveSkillImpl.Serialize produces, since
		// it writes the entire body.
		PassiveSkillImpl.Serialize(packStream, (PassiveSkillImpl)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		PassiveSkillInf op_26866_val = new PassiveSkillImpl();
		// The dispatched object is the one returned here.
		op_26866_val = PassiveSkillImpl.Deserialize(packStream, op_26866_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_26866_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
