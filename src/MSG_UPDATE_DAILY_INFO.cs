/*
 * Encodes message 10216 as a 32-bit integer followed by an array of DailyInfoInf entries, using an
 * encoding that keeps null and empty arrays distinct; Deserialize rebuilds the array as
 * DailyInfoImpl objects and dispatches both values.
 */
using U2D.Communication;
using U2D;

public class MSG_UPDATE_DAILY_INFO : FunctionMessageSerialize
{
	public MSG_UPDATE_DAILY_INFO() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10216);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		packStream.WriteInt32((int)args[0]);
		DailyInfoInf[] op7586_vals = (DailyInfoInf[])args[1];
		// Null becomes count 0 plus marker 0, while an empty array becomes count 0 plus marker 1.
		if(op7586_vals == null)
		{
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			packStream.WriteUint8((uint)op7586_vals.Length);
			if(op7586_vals.Length == 0)
			{
				packStream.WriteUint8(1);
			}
			else
			{
				// Non-empty arrays write no marker byte; e.g. two entries produce count 2 and then
				// two DailyInfoImpl encodings.
				for(int op_i=0; op_i < op7586_vals.Length; op_i++)
				{
					DailyInfoImpl.Serialize(packStream, op7586_vals[op_i], DailyInfoImpl.FIELD_DAILYINFO_ARR);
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
		int op_14142_val = packStream.ReadInt32();
		DailyInfoInf[] op24074_val;
		int op24074_valCount = (int)packStream.ReadUint8();
		// The marker is read only when the count is 0, since && short-circuits; marker 0 gives
		// null, and any other marker gives an empty array.
		if(op24074_valCount == 0 && packStream.ReadUint8() == 0)
		{
			op24074_val = null;
		}
		else
		{
			op24074_val = new DailyInfoImpl[op24074_valCount];
			for(int op_i = 0; op_i < op24074_val.Length; op_i++)
			{
				op24074_val[op_i] = new DailyInfoImpl();
				DailyInfoImpl.Deserialize(packStream, op24074_val[op_i]);
			}
		}
		MessageDispatcher.ProcessCommand(channel, msgNo, op_14142_val, op24074_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
