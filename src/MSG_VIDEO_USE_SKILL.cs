/*
 * Encodes message 10200 as two 32-bit integers, a signed 8-bit integer and an int array whose
 * count and marker bytes keep null and empty distinct; Deserialize reads them in order and
 * dispatches all four values.
 */
using U2D.Communication;
using U2D;

public class MSG_VIDEO_USE_SKILL : FunctionMessageSerialize
{
	public MSG_VIDEO_USE_SKILL() 
	{
	}

	public void Serialize(PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10200);

		int op_length_pos = packStream.GetSeek();
		packStream.WriteUint16(0);

		packStream.WriteInt32((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		// The 8-bit field is passed as a boxed int, so args[2] must be an int even though it is
		// written with WriteInt8.
		packStream.WriteInt8((int)args[2]);
		int[] op30321_vals = (int[])args[3];
		if(op30321_vals == null)
		{
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			// The count is one byte; e.g. {5, 9} is written as 2 followed by the two values, with
			// no marker byte.
			packStream.WriteUint8((uint)op30321_vals.Length);
			if(op30321_vals.Length == 0)
			{
				packStream.WriteUint8(1);
			}
			else
			{
				for(int op_i=0; op_i < op30321_vals.Length; op_i++)
				{
					packStream.WriteInt32((int)op30321_vals[op_i]);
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
		int op_44929_val = packStream.ReadInt32();
		int op_63541_val = packStream.ReadInt32();
		int op_61804_val = packStream.ReadInt8();
		int[] op46080_val;
		int op46080_valCount = (int)packStream.ReadUint8();
		// For count 0 the next byte decides: 0 means null, and anything else means an empty int
		// array.
		if(op46080_valCount == 0 && packStream.ReadUint8() == 0)
		{
			op46080_val = null;
		}
		else
		{
			op46080_val = new int[op46080_valCount];
			for(int op_i = 0; op_i < op46080_val.Length; op_i++)
			{
				op46080_val[op_i] = packStream.ReadInt32();
			}
		}
		MessageDispatcher.ProcessCommand(channel, msgNo, op_44929_val, op_63541_val, op_61804_val, op46080_val);
	}

	public int GetPolicy()
	{
		return 4;
	}
}
