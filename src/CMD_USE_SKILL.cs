/*
 * Builds and parses the skill request: srcId and skillId as Int32, randomKey as Int8, and a
 * length-prefixed list of Int32 source values, after the header and patched length. Deserialize
 * reads the same layout and forwards all four values to MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10105
/// The player's own skill in a PK combat; the same fields as MSG_COMBAT_USE_SKILL, which relays
/// it to the opponent.
/// </summary>
public class CMD_USE_SKILL : FunctionMessageSerialize
{
	public CMD_USE_SKILL(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10105);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt32((int)args[0]);
		packStream.WriteInt32((int)args[1]);
		packStream.WriteInt8((int)args[2]);
		int[] source = (int[])args[3];
		// null goes out as 0,0 and an empty array as 0,1, so the reader can tell them apart; {3,
		// 9} goes out as 2, 3, 9 with no marker.
		if(source == null){
			packStream.WriteUint8((uint)0);
			packStream.WriteUint8((uint)0);
		}else{
			packStream.WriteUint8((uint)(source.Length));
			if(source.Length==0){
				packStream.WriteUint8((uint)1);
			}else{
				for(int sourceIndex = 0; sourceIndex < source.Length; sourceIndex++){
					packStream.WriteInt32(source[sourceIndex]);
				}
			}
		}
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int srcId = packStream.ReadInt32();
		int skillId = packStream.ReadInt32();
		int randomKey = packStream.ReadInt8();
		int[] source;
		int sourceLength = (int)packStream.ReadUint8();
		// The marker byte is read only for a zero count; any nonzero marker gives an empty array.
		if(sourceLength == 0 && packStream.ReadUint8() == 0){
			source = null;
		}else{
			source = new int[sourceLength];
			for(int sourceIndex = 0; sourceIndex < source.Length; sourceIndex++){
				source[sourceIndex] = packStream.ReadInt32();
			}
		}
		MessageDispatcher.ProcessCommand(channel,msgNo,srcId,skillId,randomKey,source);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
