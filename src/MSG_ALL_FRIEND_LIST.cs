/// <summary>
/// Frames a 32-bit integer and a list of friend records under code 10184, and decodes them back. A
/// list is a count byte followed by its records. A marker byte follows only a zero count, which
/// keeps a null list distinct from an empty one.
/// </summary>
public class MSG_ALL_FRIEND_LIST : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_ALL_FRIEND_LIST()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10184);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt32((int)args[0]);
		FriendInfoImpl[] _FriendList = (FriendInfoImpl[])args[1];
		if(_FriendList == null)
		{
			// A null list is written as count 0 followed by marker 0.
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			packStream.WriteUint8((uint)_FriendList.Length);
			if(_FriendList.Length == 0)
			{
				// An empty list is count 0 followed by marker 1. The reader sees the nonzero
				// marker, loops zero times and returns an empty array.
				packStream.WriteUint8(1); 
			}
			else
			{
				for(int i = 0; i < _FriendList.Length; ++i)
				{
					FriendInfoImpl.Serialize(packStream, _FriendList[i]);			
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
		
		FriendInfoInf[] _FriendList;
		int len6 = (int)packStream.ReadUint8();
		// Because && short-circuits, the marker is read only after a zero count. Otherwise the
		// next byte already starts the first record.
		if(len6 == 0 && packStream.ReadUint8() == 0)
		{
			_FriendList = null;
		}
		else
		{
			System.Collections.ArrayList item6 = new System.Collections.ArrayList(len6);
			for(int i = 0; i < len6; ++i)
			{
				FriendInfoImpl tmp6;
				tmp6 = new FriendInfoImpl();
				FriendInfoImpl.Deserialize(packStream, tmp6);			
				item6.Add(tmp6);		
			}
			_FriendList = (FriendInfoImpl[])item6.ToArray(typeof(FriendInfoImpl));
		}
		
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{pageNo, _FriendList});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
