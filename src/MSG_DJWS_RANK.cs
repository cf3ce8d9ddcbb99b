/// <summary>
/// Frames a 16-bit integer and a list of rank records under code 10304, and decodes them back for
/// MessageDispatcher.ProcessCommand. The list is a count byte followed by records written with
/// RankInfoImpl.FIELD_RANKINFO_ARR. A marker byte follows only a zero count, so null and empty stay
/// distinct.
/// </summary>
public class MSG_DJWS_RANK : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_DJWS_RANK()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10304);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt16((int)args[0]);
		RankInfoInf[] _RankInfo = (RankInfoInf[])args[1];
		if(_RankInfo == null)
		{
			// Null is written as count 0 followed by marker 0.
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			packStream.WriteUint8((uint)_RankInfo.Length);
			if(_RankInfo.Length == 0)
			{
				// Empty is written as count 0 followed by marker 1.
				packStream.WriteUint8(1); 
			}
			else
			{
				for(int i = 0; i < _RankInfo.Length; ++i)
				{
					RankInfoImpl.Serialize(packStream, _RankInfo[i], RankInfoImpl.FIELD_RANKINFO_ARR);			
				}
			}
		}
		
		int positionWriting = packStream.GetSeek();	
		packStream.SetSeek(positionLen);
		packStream.WriteUint16((uint)(positionWriting - positionLen - 2));
		packStream.SetSeek(positionWriting);
	}
	
	public void Deserialize(U2D.Communication.Channel channel, int msgNo, U2D.Communication.PackInstream packStream)
	{
	
		int rank = packStream.ReadInt16();
		
		RankInfoInf[] _RankInfo;
		int len31 = (int)packStream.ReadUint8();
		// The marker byte is read only when the count is zero. A count such as 5 leads straight
		// into five records.
		if(len31 == 0 && packStream.ReadUint8() == 0)
		{
			_RankInfo = null;
		}
		else
		{
			System.Collections.ArrayList item31 = new System.Collections.ArrayList(len31);
			for(int i = 0; i < len31; ++i)
			{
				RankInfoImpl tmp31;
				tmp31 = new RankInfoImpl();
				RankInfoImpl.Deserialize(packStream, tmp31);			
				item31.Add(tmp31);		
			}
			// The typed ToArray makes the RankInfoImpl[] cast succeed, and the result fits the
			// RankInfoInf[] variable.
			_RankInfo = (RankInfoImpl[])item31.ToArray(typeof(RankInfoImpl));
		}
		
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{rank, _RankInfo});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
