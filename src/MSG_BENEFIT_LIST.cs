/// <summary>
/// Frames a signed byte and a list of benefit records under code 10322, and decodes them back. The
/// list is encoded as a count byte plus the records, with a trailing marker only after a zero
/// count. Deserialize passes the byte and the rebuilt list to MessageDispatcher.ProcessCommand.
/// </summary>
public class MSG_BENEFIT_LIST : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_BENEFIT_LIST()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10322);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		// This is a single signed byte, read back by ReadInt8 in Deserialize.
		packStream.WriteInt8((int)args[0]);
		BenefitImpl[] _BenefitList = (BenefitImpl[])args[1];
		if(_BenefitList == null)
		{
			// Null is encoded as count 0 followed by marker 0.
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			packStream.WriteUint8((uint)_BenefitList.Length);
			if(_BenefitList.Length == 0)
			{
				// Empty is encoded as count 0 followed by marker 1, so it decodes as an empty
				// array, not null.
				packStream.WriteUint8(1); 
			}
			else
			{
				for(int i = 0; i < _BenefitList.Length; ++i)
				{
					BenefitImpl.Serialize(packStream, _BenefitList[i]);			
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
	
		int type = packStream.ReadInt8();
		
		BenefitInf[] _BenefitList;
		int len2 = (int)packStream.ReadUint8();
		// The marker is consumed only for a zero count. For two benefits, the count byte 2 is
		// followed directly by both records.
		if(len2 == 0 && packStream.ReadUint8() == 0)
		{
			_BenefitList = null;
		}
		else
		{
			System.Collections.ArrayList item2 = new System.Collections.ArrayList(len2);
			for(int i = 0; i < len2; ++i)
			{
				BenefitImpl tmp2;
				tmp2 = new BenefitImpl();
				BenefitImpl.Deserialize(packStream, tmp2);			
				item2.Add(tmp2);		
			}
			_BenefitList = (BenefitImpl[])item2.ToArray(typeof(BenefitImpl));
		}
		
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{type, _BenefitList});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
