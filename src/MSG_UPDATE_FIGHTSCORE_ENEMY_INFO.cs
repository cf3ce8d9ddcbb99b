/*
 * Frames a FightScoreEnemyInfoImpl as message 10284 and decodes it back, leaving all field-level
 * encoding to FightScoreEnemyInfoImpl's static Serialize and Deserialize.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_FIGHTSCORE_ENEMY_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_FIGHTSCORE_ENEMY_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10284);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// The cast is to the concrete FightScoreEnemyInfoImpl class, so another
		// FightScoreEnemyInfoInf implementation in args[0] throws InvalidCastException.
		FightScoreEnemyInfoImpl.Serialize(packStream, (FightScoreEnemyInfoImpl)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		FightScoreEnemyInfoInf op_16019_val = new FightScoreEnemyInfoImpl();
		// The returned object, not necessarily the one just created, is what gets dispatched.
		op_16019_val = FightScoreEnemyInfoImpl.Deserialize(packStream, op_16019_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_16019_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
