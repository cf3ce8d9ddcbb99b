/*
 * Sends one SkillImpl as message 10170; decoding creates a SkillImpl, passes it to
 * SkillImpl.Deserialize and dispatches whatever that call returns.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_SKILL_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_SKILL_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10170);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// The whole body is SkillImpl's encoding, so the back-patched length equals its byte
		// count.
		SkillImpl.Serialize(packStream, (SkillImpl)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		SkillInf op_30661_val = new SkillImpl();
		op_30661_val = SkillImpl.Deserialize(packStream, op_30661_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_30661_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
