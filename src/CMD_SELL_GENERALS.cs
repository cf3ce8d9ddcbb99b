/*
 * Encodes message 10113 with an int array, written as a one-byte count and int32 values.
 * Deserialize rebuilds it as oldIdList, keeping null apart from empty, and passes it to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10113
/// </summary>
public class CMD_SELL_GENERALS : FunctionMessageSerialize
{
	public CMD_SELL_GENERALS(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10113);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		int[] genId = (int[])args[0];
		// A null genId becomes the bytes 0, 0 and an empty one becomes 0, 1. The marker byte
		// therefore exists only when the count is 0.
		if(genId == null){
			packStream.WriteUint8((uint)0);
			packStream.WriteUint8((uint)0);
		}else{
			packStream.WriteUint8((uint)(genId.Length));
			if(genId.Length==0){
				packStream.WriteUint8((uint)1);
			}else{
				for(int genIdIndex = 0; genIdIndex < genId.Length; genIdIndex++){
					packStream.WriteInt32(genId[genIdIndex]);
				}
			}
		}
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int[] oldIdList;
		int oldIdListLength = (int)packStream.ReadUint8();
		// The second byte is read only for a zero count: 0 means null, anything else a zero-length
		// array. A count of 3 reads three int32 values.
		if(oldIdListLength == 0 && packStream.ReadUint8() == 0){
			oldIdList = null;
		}else{
			oldIdList = new int[oldIdListLength];
			for(int oldIdListIndex = 0; oldIdListIndex < oldIdList.Length; oldIdListIndex++){
				oldIdList[oldIdListIndex] = packStream.ReadInt32();
			}
		}
		MessageDispatcher.ProcessCommand(channel,msgNo,oldIdList);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
