/*
 * Frames message 10264 as a bool followed by an array of ShadowInfoImpl entries; the array uses a
 * one-byte count plus a marker byte, written only when the count is 0, so null and empty arrive
 * distinct, and Deserialize dispatches the flag and the array.
 */
using U2D.Communication;
using U2D;

public class MSG_YZZ_REVENGE_LIST : FunctionMessageSerialize
{
	public MSG_YZZ_REVENGE_LIST() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10264);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		packStream.WriteBool((bool)args[0]);
		// A null args[1] is legal and is encoded, not rejected.
		ShadowInfoImpl[] op8263_vals = (ShadowInfoImpl[])args[1];
		if(op8263_vals == null)
		{
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			packStream.WriteUint8((uint)op8263_vals.Length);
			if(op8263_vals.Length == 0)
			{
				packStream.WriteUint8(1);
			}
			else
			{
				// Each element goes through ShadowInfoImpl.Serialize with no per-element
				// separator.
				for(int op_i=0; op_i < op8263_vals.Length; op_i++)
				{
					ShadowInfoImpl.Serialize(packStream, op8263_vals[op_i]);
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
		bool op_447_val = packStream.ReadBool();
		ShadowInfoInf[] op34160_val;
		int op34160_valCount = (int)packStream.ReadUint8();
		if(op34160_valCount == 0 && packStream.ReadUint8() == 0)
		{
			op34160_val = null;
		}
		else
		{
			op34160_val = new ShadowInfoImpl[op34160_valCount];
			for(int op_i = 0; op_i < op34160_val.Length; op_i++)
			{
				op34160_val[op_i] = new ShadowInfoImpl();
				// The return value of ShadowInfoImpl.Deserialize is ignored here; the array keeps
				// the fresh instance it was given.
				ShadowInfoImpl.Deserialize(packStream, op34160_val[op_i]);
			}
		}
		MessageDispatcher.ProcessCommand(channel, msgNo, op_447_val, op34160_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
