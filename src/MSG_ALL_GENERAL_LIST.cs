/// <summary>
/// Frames a 32-bit integer and a list of general records under code 10176, then decodes them for
/// MessageDispatcher.ProcessCommand. The list uses a one-byte count. A second byte follows only
/// when the count is zero: 0 there means null and 1 means empty.
/// </summary>
public class MSG_ALL_GENERAL_LIST : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_ALL_GENERAL_LIST()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10176);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt32((int)args[0]);
		GeneralImpl[] _GeneralList = (GeneralImpl[])args[1];
		if(_GeneralList == null)
		{
			// Null becomes the pair 0, 0, so the reader returns null rather than an empty array.
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			packStream.WriteUint8((uint)_GeneralList.Length);
			if(_GeneralList.Length == 0)
			{
				// Empty becomes 0, 1. The reader then skips the null branch and builds a
				// zero-length array.
				packStream.WriteUint8(1); 
			}
			else
			{
				for(int i = 0; i < _GeneralList.Length; ++i)
				{
					GeneralImpl.Serialize(packStream, _GeneralList[i]);			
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
	
		int pageNo = packStream.ReadInt32();
		
		GeneralInf[] _GeneralList;
		int len44 = (int)packStream.ReadUint8();
		// The second ReadUint8 runs only when len44 is zero. For a count such as 3, the next bytes
		// go straight to the three records.
		if(len44 == 0 && packStream.ReadUint8() == 0)
		{
			_GeneralList = null;
		}
		else
		{
			System.Collections.ArrayList item44 = new System.Collections.ArrayList(len44);
			for(int i = 0; i < len44; ++i)
			{
				GeneralImpl tmp44;
				tmp44 = new GeneralImpl();
				GeneralImpl.Deserialize(packStream, tmp44);			
				item44.Add(tmp44);		
			}
			// ToArray with the element type produces a real GeneralImpl array, so the cast
			// succeeds and the array fits the GeneralInf[] variable.
			_GeneralList = (GeneralImpl[])item44.ToArray(typeof(GeneralImpl));
		}
		
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{pageNo, _GeneralList});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
