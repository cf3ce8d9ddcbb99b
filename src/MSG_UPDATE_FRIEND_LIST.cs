/*
 * Sends a single FriendInfoImpl as message 10186 and, on receipt, rebuilds it through
 * FriendInfoImpl.Deserialize before handing it to MessageDispatcher.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_FRIEND_LIST : FunctionMessageSerialize
{
	public MSG_UPDATE_FRIEND_LIST() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10186);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		// All friend data sits between the length slot and the end, so the patched length equals
		// FriendInfoImpl's encoded size.
		FriendInfoImpl.Serialize(packStream, (FriendInfoImpl)args[0]);

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		FriendInfoInf op_16376_val = new FriendInfoImpl();
		op_16376_val = FriendInfoImpl.Deserialize(packStream, op_16376_val);
		MessageDispatcher.ProcessCommand(channel, msgNo, op_16376_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
