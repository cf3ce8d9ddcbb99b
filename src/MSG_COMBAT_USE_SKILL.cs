/// <summary>
/// Frames two 32-bit integers, a signed byte and a list of 32-bit integers under code 10160, then
/// decodes them in that order. The list is a count byte followed by the values. A marker byte
/// follows only a zero count: 0 means null and 1 means empty.
/// </summary>
public class MSG_COMBAT_USE_SKILL : U2D.Communication.FunctionMessageSerialize 
{
	public MSG_COMBAT_USE_SKILL()
	{
	}
	
	public void Serialize(U2D.Communication.PackOutstream packStream, params object[] args)
	{
		packStream.WriteUint8(77);
		packStream.WriteUint8(90);
		packStream.WriteUint8(0);
		packStream.WriteUint16(10160);
	
		int positionLen = packStream.GetSeek();
		packStream.WriteUint16(0);	
		
		packStream.WriteInt32((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		// For a three-value list the payload is 4 + 4 + 1 + 1 + 12 = 22 bytes. For an empty list
		// it is 4 + 4 + 1 + 2 = 11.
		packStream.WriteInt8((int)args[2]);
		int[] _source = (int[])args[3];
		if(_source == null)
		{
			// Null becomes the byte pair 0, 0.
			packStream.WriteUint8(0);
			packStream.WriteUint8(0);
		}
		else
		{
			packStream.WriteUint8((uint)_source.Length);
			if(_source.Length == 0)
			{
				packStream.WriteUint8(1); 
			}
			else
			{
				for(int i = 0; i < _source.Length; ++i)
				{
					packStream.WriteInt32(_source[i]);			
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
	
		int srcId = packStream.ReadInt32();
		int skillId = packStream.ReadInt32();
		int randomKey = packStream.ReadInt8();
		
		int[] _source;
		int len18 = (int)packStream.ReadUint8();
		// The marker is read only when len18 is zero, thanks to && short-circuiting.
		if(len18 == 0 && packStream.ReadUint8() == 0)
		{
			_source = null;
		}
		else
		{
			System.Collections.ArrayList item18 = new System.Collections.ArrayList(len18);
			for(int i = 0; i < len18; ++i)
			{
				int tmp18;
				tmp18 = packStream.ReadInt32();			
				item18.Add(tmp18);		
			}
			// The ArrayList holds boxed ints. ToArray with typeof(int) unboxes them into the int[]
			// that the cast expects.
			_source = (int[])item18.ToArray(typeof(int));
		}
		
	
		U2D.Communication.MessageDispatcher.ProcessCommand(channel, msgNo, new object[]{srcId, skillId, randomKey, _source});
	}
	
	public int GetPolicy()
	{
		return 4;
	}	
}
