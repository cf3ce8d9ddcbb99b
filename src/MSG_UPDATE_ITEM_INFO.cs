/*
 * Carries one ItemImpl under message id 10172, delegating its encoding to ItemImpl.Serialize and
 * its decoding to ItemImpl.Deserialize, whose result is dispatched with the channel and message
 * number.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_ITEM_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_ITEM_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10172);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// args[0] is cast to the concrete ItemImpl class before encoding; ItemImpl alone decides
		// which fields are written.
		ItemImpl.Serialize(packStream, (ItemImpl)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		ItemInf op_18791_val = new ItemImpl();
		op_18791_val = ItemImpl.Deserialize(packStream, op_18791_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_18791_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
