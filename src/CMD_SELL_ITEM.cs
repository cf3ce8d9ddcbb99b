/*
 * Encodes message 10185 with an int16 followed by an ItemImpl array. Each element is written by
 * ItemImpl.Serialize and read back by ItemImpl.Deserialize, and both values go to
 * MessageDispatcher.ProcessCommand.
 */
using U2D.Communication;

/// <summary>
/// MessageCode: 10185
/// </summary>
public class CMD_SELL_ITEM : FunctionMessageSerialize
{
	public CMD_SELL_ITEM(){
	}
	
	public void Serialize(PackOutstream packStream, params object[] args){
		packStream.WriteUint8((uint)77);
		packStream.WriteUint8((uint)90);
		packStream.WriteUint8((uint)0);
		packStream.WriteUint16((uint)10185);
		int oldSeek = packStream.GetSeek();
		packStream.WriteUint16((uint)0);
		packStream.WriteInt16((int)args[0]);
		ItemImpl[] itemList = (ItemImpl[])args[1];
		// Null is written as 0, 0 and an empty array as 0, 1. Otherwise the count byte comes
		// first, followed by each serialized item.
		if(itemList == null){
			packStream.WriteUint8((uint)0);
			packStream.WriteUint8((uint)0);
		}else{
			packStream.WriteUint8((uint)(itemList.Length));
			if(itemList.Length==0){
				packStream.WriteUint8((uint)1);
			}else{
				for(int itemListIndex = 0; itemListIndex < itemList.Length; itemListIndex++){
					ItemImpl.Serialize(packStream,itemList[itemListIndex]);
				}
			}
		}
		int newSeek = packStream.GetSeek();
		packStream.SetSeek(oldSeek);
		packStream.WriteUint16((uint)(newSeek-oldSeek-2));
		packStream.SetSeek(newSeek);
	}
	
	public void Deserialize(Channel channel, int msgNo, PackInstream packStream){
		int sourceType = packStream.ReadInt16();
		ItemInf[] itemList;
		int itemListLength = (int)packStream.ReadUint8();
		// A zero count triggers one extra byte read: 0 gives a null itemList, anything else an
		// empty array.
		if(itemListLength == 0 && packStream.ReadUint8() == 0){
			itemList = null;
		}else{
			itemList = new ItemImpl[itemListLength];
			for(int itemListIndex = 0; itemListIndex < itemList.Length; itemListIndex++){
				// ItemImpl.Deserialize receives a newly created ItemImpl for every slot, and its
				// return value is not used.
				itemList[itemListIndex] = new ItemImpl();
				ItemImpl.Deserialize(packStream, itemList[itemListIndex]);
			}
		}
		MessageDispatcher.ProcessCommand(channel,msgNo,sourceType,itemList);
	}
	
	public int GetPolicy(){
		return 4;
	}
}
