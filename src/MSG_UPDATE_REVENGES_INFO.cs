/*
 * Carries message 10242 as a signed 8-bit value followed by an array of FriendInfoImpl entries
 * that may be null, empty or filled; Deserialize reconstructs the array as FriendInfoImpl objects
 * typed FriendInfoInf[] and dispatches both values.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_REVENGES_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_REVENGES_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10242);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		packStream.WriteInt8((int)args[0]);
		FriendInfoImpl[] op25322_vals = (FriendInfoImpl[])args[1];
		// A null array is written as two zero bytes so the receiver can tell it apart from an
		// empty one, which is written as 0 then 1.
		if(op25322_vals == null)
		{
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			packStream.WriteUint8((uint)op25322_vals.Length);
			if(op25322_vals.Length == 0)
			{
				packStream.WriteUint8(1);
			}
			else
			{
				for(int op_i=0; op_i < op25322_vals.Length; op_i++)
				{
					FriendInfoImpl.Serialize(packStream, op25322_vals[op_i]);
				}
			}
		}

		int op_cur_pos = packStream.GetSeek();
		packStream.SetSeek(op_length_pos);
		packStream.WriteUint16((uint)(op_cur_pos - op_length_pos - 2));
		packStream.SetSeek(op_cur_pos);
	}

	public void Deserialize(Channel channel, int msgNo, PackInstream packStream)
	{	
		int op_4751_val = packStream.ReadInt8();
		FriendInfoInf[] op19827_val;
		int op19827_valCount = (int)packStream.ReadUint8();
		// When the count byte is nonzero, the && stops before the second read, so for e.g. count 4
		// the next bytes are the first element's encoding.
		if(op19827_valCount == 0 && packStream.ReadUint8() == 0)
		{
			op19827_val = null;
		}
		else
		{
			op19827_val = new FriendInfoImpl[op19827_valCount];
			for(int op_i = 0; op_i < op19827_val.Length; op_i++)
			{
				op19827_val[op_i] = new FriendInfoImpl();
				FriendInfoImpl.Deserialize(packStream, op19827_val[op_i]);
			}
		}
		MessageDispatcher.ProcessCommand(channel, msgNo, op_4751_val, op19827_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
